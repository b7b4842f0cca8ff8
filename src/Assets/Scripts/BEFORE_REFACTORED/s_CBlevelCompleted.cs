/*
 * Chooses what to surface after a level is finished. showAD parses the level number from
 * LevelEditor.EditLevel_ID. On the listed review levels, while DoneReview is 0, it runs
 * ADFunc("reviewUs"). Otherwise, while DoneInapp is 0, it picks video levels and runs
 * ADFunc("Video") when the device is online. ADFunc reports its choice through the static
 * socialPopup ("review" or "Video") or shows an ad directly. RateSession and VideoSession live
 * only as long as this component and stop repeats for a level. disableButtons makes four buttons
 * untappable for 1.5 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class s_CBlevelCompleted : MonoBehaviour
{

    float lastVideoWatchTime;
    float curruntTime;
    public static string socialPopup = string.Empty;
    private List<int> RateSession = new List<int>();    //To Ensure Review popup Shows only once per session
    private List<int> VideoSession = new List<int>();    //To Ensure Video Shows only once per level in a session
    private int levelNo;
    private int ShowVideoLevelNo;

    //Prevent clicking btn, Coroutine.
    IEnumerator disableButtons()
    {
        Transform btnRetry = transform.FindChild("btn_retry");
        Transform btnNext = transform.FindChild("btn_next");
        Transform btnShop = transform.FindChild("btn_shop");
        Transform btnFb = transform.FindChild("btn_FB_Friend");

        btnRetry.GetComponent<BoxCollider>().enabled = false;
        btnNext.GetComponent<BoxCollider>().enabled = false;
        btnShop.GetComponent<BoxCollider>().enabled = false;
        btnFb.GetComponent<BoxCollider>().enabled = false;
        
        yield return new WaitForSeconds(1.5f);
        btnRetry.GetComponent<BoxCollider>().enabled = true;
        btnNext.GetComponent<BoxCollider>().enabled = true;
        btnShop.GetComponent<BoxCollider>().enabled = true;
        btnFb.GetComponent<BoxCollider>().enabled = true;
    }

    bool isInternetAvailable()
    {
        // Only carrier data or a local network counts as online; NotReachable returns false.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
					Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            return true;

        return false;
    }

    void showAD()
    {
        // AddZombieAtLevel is read once and reset to 0. Any level it named goes into VideoSession,
        // so no video follows for that level in this instance.
        ShowVideoLevelNo = PlayerPrefs.GetInt("AddZombieAtLevel", 0);
        if (ShowVideoLevelNo > 0)
        {
            VideoSession.Add(ShowVideoLevelNo);
        }
        PlayerPrefs.SetInt("AddZombieAtLevel", 0);
        // int.Parse throws if EditLevel_ID is not a plain integer.
        levelNo = int.Parse(LevelEditor.EditLevel_ID);

        bool allowToSVideo = false;
        bool allowRateUs = false;
        // Clearing socialPopup on every call means only this call's choice remains.
        socialPopup = string.Empty;
        switch (levelNo)
        {
            case 7:
            case 15:
            case 25:
            case 36:
            case 57:
            case 80:
            case 100:
            case 120:
                if (PlayerPrefs.GetInt("DoneReview", 0) == 0)
                {
                    allowRateUs = true;
                    StartCoroutine(ADFunc("reviewUs"));
                }
                break;
            default:
                break;
        }

        // A review level blocks videos for that call even if ADFunc later skips the review because
        // the device is offline.
        if (!allowRateUs)
        {
            if (PlayerPrefs.GetInt("DoneInapp", 0) == 0)
            {
                switch (levelNo)
                {
					case 8:
					case 13:
					case 18:
					case 23:
					case 28:
					case 33:
					case 38:
					case 43:
					case 46:
					case 49:
					case 52:
					case 55:
					case 58:
					case 61:
					case 64:
					case 67:
					case 70:
					case 73:
					case 76:
					case 79:
						allowToSVideo = true;
						break;

                    default:
                        allowToSVideo = false;
                        break;
                } // End of switch case

				// Beyond 80, levels divisible by 3 but not by 20 qualify. For example, 81 and 99
				// qualify, while 82 and 120 do not.
				if(!allowToSVideo && levelNo > 80)
				{
					if(levelNo%3==0 && levelNo%20!=0)
					{
						allowToSVideo = true;
					}
				}
            }
        }

        if (allowToSVideo && isInternetAvailable())
        {
            StartCoroutine(ADFunc("Video"));
        }
    }

    IEnumerator ADFunc(string show)
    {
        if (show == "Video")
        {
            socialPopup = "Video";
            int VideoCount = PlayerPrefs.GetInt("ShowVideoCount", 0);

            // ShowVideoLevelNo can be 0, which matches no real level.
            if (!VideoSession.Contains(levelNo) && !VideoSession.Contains(ShowVideoLevelNo))
            {
                // At most 3 videos are counted through ShowVideoCount, but the count only rises
                // for levels 41 to 79. When the video is refused, two interstitial controllers are
                // tried in order.
                if (VideoCount < 3 && SuperSonicController.instance.IsVideoAvailable(true))
                {
                    VideoSession.Add(levelNo);
                    if (levelNo > 40 && levelNo < 80)
                    {
                        VideoCount++;
                        PlayerPrefs.SetInt("ShowVideoCount", VideoCount);
                    }

                    SuperSonicController.instance.ShowVideoAd(0, false, true);
                }
                else if (ChartboostAdsController.instance.IsInterstitialAvailable(true))
                {
                    ChartboostAdsController.instance.ShowInterstitial(0);
                }
                else if (GoogleMobieAdController.instance.IsInterstitialAvailable(true))
                {
                    GoogleMobieAdController.instance.ShowInterstitial(0);
                }
            }
        }
        else if (show == "reviewUs" && PlayerPrefs.GetInt("DoneReview") == 0 && !RateSession.Contains(levelNo))
        {
            try
            {
                RateSession.Add(levelNo);
                if (s_mainCamera.isInternetAvailable())
                {
                    socialPopup = "review";
                }
            }
            catch (UnityException ue)
            {
                Debug.LogError("Error : " + ue.StackTrace);
            }
        }
        // All work happens before this single yield.
        yield return 0;
    }
}
