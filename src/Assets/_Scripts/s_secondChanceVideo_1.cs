/*
 * Runs a second-chance popup like the other variant, with watch-ad, pay-gems and decline choices.
 * Start also picks which power the reward shows. When power 4 is locked, the ghost entry is hidden
 * and a magnet or trajectory entry takes its place, based on power 2. Update sends taps and Escape
 * to touch_handler or OnNoClick, and allow_click gates them. Ad results reach VideoEndEvent and
 * HandleOnAdVideoFailed through static AdMobController events. videoResponce writes the reward
 * keys according to isGhostPower, updates the cannon and closes the popup, at most once per
 * instance.
 */
using UnityEngine;
using System.Collections;

public class s_secondChanceVideo_1 : MonoBehaviour
{
    
    public AudioClip bg_sound;
    public AudioClip tap_sound;
    bool breakFlag;
    /// <summary>
    /// Cleared when any branch starts. It is restored by UpdateGemsValue or by an ad failure this
    /// popup caused.
    /// </summary>
    bool allow_click ;
    public GameObject Zombietext;
    public GameObject GhostZombie;
    public GameObject MagnetPower;
    public GameObject TrajectoryPower;
    public Sprite IndianZombie;

    /// <summary>
    /// Chosen in Start and read by videoResponce to decide which reward values are saved.
    /// </summary>
    private bool isGhostPower = true;

    public static int ZPUSED;
    /// <summary>
    /// Reset on enable. It stops a repeated completion event from rewarding twice.
    /// </summary>
    bool isVieoEndCalled=false;
    /// <summary>
    /// Marks an ad started here, so events from other screens' ads are ignored.
    /// </summary>
    bool isClicked = false;
    /// <summary>
    /// Set at the top of videoResponce before any wait, so a second call never gets past the check.
    /// </summary>
    bool chance_given = false;

    /// <summary>
    /// Gem price of the second chance.
    /// </summary>
    int required_gems = 5;

  

    IEnumerator Start ()
    {
        tk2dTextMesh gemsValue = transform.Find("coin-value").Find("watchVideoText").GetComponent<tk2dTextMesh>();
        gemsValue.text = s_mainCamera.Gems.ToString("#,###0");
        gemsValue.Commit();

        allow_click = true;
        breakFlag = true;
        // When the country code is "in", the sprite behind the reward text is swapped.
        if(SocialHandler.CountryCode == "in")
        {
            Zombietext.transform.parent.GetComponent<SpriteRenderer>().sprite = IndianZombie;
        }

        if( !AdMobController.Instance.IsAdAvailable() )
        {
            transform.Find ("btn_yes").gameObject.SetActive(false);
            // With no ad ready, the watch button is hidden and the gem button is moved to x 0 and
            // down to y -2.
            transform.Find("btn_shopyes").localPosition = new Vector3(0, -2, -0.3f);
        }

        
        // A key that was never stored reads as 0, so power 4 counts as locked until it is saved as
        // unlocked.
        if(PlayerPrefs.GetInt("power_4_unlocked")==0)
        {
            isGhostPower = false;
            GhostZombie.SetActive (false);
            if(PlayerPrefs.GetInt("power_2_unlocked")==1){
                MagnetPower.SetActive (true);
            }else
                TrajectoryPower.SetActive (true);
            // Replaces the reward count label whenever the ghost entry is hidden.
            Zombietext.GetComponent<TextMesh>().text = "+3";

        }
        if (s_SettingScreen.sound_status == 1) {
            GetComponent<AudioSource> ().PlayOneShot (bg_sound);
        }
        yield return new WaitForSeconds (0.5f);
    }

    /// <summary>
    /// Refreshes the gem label for outside callers and re-enables the buttons, for example after a
    /// visit to the shop.
    /// </summary>
    public void UpdateGemsValue()
    {
        allow_click = true;
        tk2dTextMesh gemsValue = transform.Find("coin-value").Find("watchVideoText").GetComponent<tk2dTextMesh>();
        gemsValue.text = s_mainCamera.Gems.ToString("#,###0");
        gemsValue.Commit();
    }
    
    void Update ()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch is read, and only on release or cancel. The raycast then needs
            // a collider tagged GUI_Button.
            Touch theTouch = Input.GetTouch(0);
            if (theTouch.phase == TouchPhase.Ended || theTouch.phase == TouchPhase.Canceled)
            {
                RaycastHit playerTouched;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(theTouch.position), out playerTouched))
                {
                    if(playerTouched.transform.tag == "GUI_Button")
                    {
                        StartCoroutine(touch_handler(playerTouched.transform.gameObject));
                    }
                }
            }
        }
        
        // Escape declines, but only when this popup and the global back-press flag both allow it.
        if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
            StartCoroutine(OnNoClick());
        }
    } 

    private IEnumerator touch_handler(GameObject Btn)
    {

        // Every tap starts its own coroutine, and allow_click stops a second tap while one branch
        // runs.
        if (Btn.name == "btn_yes" && allow_click) {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1) {
                GetComponent<AudioSource> ().PlayOneShot (tap_sound);
            }
            iTween.PunchScale (Btn, iTween.Hash ("x", 0.8F, "y", -0.8F, "easeType", "linear", "time", 1F));
            // Acts halfway through the 1 s punch scale.
            yield return new WaitForSeconds (0.5f); 


            // The popup sound is silenced before the ad begins.
            transform.GetComponent<AudioSource>().enabled = false;
            GetComponent<AudioSource> ().Stop ();

            
            bool isRewardedVideoAvailable  = false;
            if ( AdMobController.Instance.IsAdAvailable() )
            {
                Debug.Log ("Ads : s_secondChanceVideo_1 ShowRewardedVideo");
                isRewardedVideoAvailable = true;
                isClicked = true;
                AdMobController.Instance.ShowRewardedVideo ();
            }

            if( !isRewardedVideoAvailable )
            {
                // isClicked is set so that HandleOnAdVideoFailed re-enables the buttons after the
                // no-video message shows.
                GameObject.Find("menu").transform.Find("NovideoAvailable").gameObject.SetActiveRecursively(true);
                isClicked = true;
                HandleOnAdVideoFailed();
            }
        } else if (Btn.name == "btn_shopyes" && allow_click) {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1) {
                GetComponent<AudioSource> ().PlayOneShot (tap_sound);
            }
            iTween.PunchScale (Btn, iTween.Hash ("x", 0.8F, "y", -0.8F, "easeType", "linear", "time", 1F));
            yield return new WaitForSeconds (0.5f); 

            // With 6 gems, 1 remains and is saved. With 3 gems, the shop type is stored and
            // OutOfGems is sent.
            if (s_mainCamera.Gems >= required_gems) {
                s_mainCamera.Gems -= required_gems;
                PlayerPrefs.SetFloat ("TotalGems", s_mainCamera.Gems);
                // Unlike the ad path, the paid path does not set videogatrescueorboost.
                StartCoroutine (videoResponce (true));

                // The camera refresh message name depends on game_mode.
                if (scr_MC_Play.game_mode == 0) {
                    Camera.main.SendMessage ("update_Data");
                } else {
                    Camera.main.SendMessage ("updateData");
                }
            } else {

                yield return new WaitForSeconds (0.3f);
                PlayerPrefs.SetString ("shopVisit_Type", "defined");
                // No error is logged if no object handles OutOfGems.
                Camera.main.SendMessage ("OutOfGems", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if(Btn.name == "btn_no"  && allow_click)
        {
            allow_click = false;
            if(s_SettingScreen.sound_status == 1)
            {
                GetComponent<AudioSource> ().PlayOneShot (tap_sound);
            }
            iTween.PunchScale(Btn,iTween.Hash("x",0.8F,"y",-0.8F,"easeType","linear","time",1F ));
            yield return new WaitForSeconds(0.5f); 
            
            GetComponent<AudioSource> ().Stop ();
            
            // The close time is set before ClosePopUps. After the equal 0.3 s wait, level_failed
            // is spawned.
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage ("ClosePopUps", this.transform.gameObject);
            scr_MC_Play.Pause_active = 0;
            yield return new WaitForSeconds(0.3f);
            Instantiate (Resources.Load ("prefab/level_failed"));
            s_touch_handler.openPopupTime = 0.3f;
        }
    }



    
    void  OnEnable ( )
    {
        isVieoEndCalled = false;
        // The handlers are static, so they are removed again in OnDisable.
        AdMobController.OnAdVideoCompleted += VideoEndEvent;
        AdMobController.OnAdVideoFailed += HandleOnAdVideoFailed;
    }
    
    void OnDisable ( )
    {
        AdMobController.OnAdVideoCompleted -= VideoEndEvent;
        AdMobController.OnAdVideoFailed -= HandleOnAdVideoFailed;
    }

    
    void HandleOnAdVideoFailed()
    {
        Debug.Log ("Ads : s_secondChanceVideo_1 1 : HandleOnAdVideoFailed : isClicked : " + isClicked);
        // Only a failure of an ad this popup started turns the buttons back on.
        if (isClicked) {
            isClicked = false;
            allow_click = true;
        }
    }
    
    
    void VideoEndEvent ()
    {
        // Both flags are needed. isClicked ties the event to this popup, and isVieoEndCalled
        // blocks a repeat.
        if (isClicked && !isVieoEndCalled) {
            isVieoEndCalled = true;
            isClicked = false;

            PlayerPrefs.SetInt ("videogatrescueorboost", 1);
            StartCoroutine (videoResponce (true));
        }
    }


    public IEnumerator videoResponce (bool res ) 
	{
        Debug.Log ("Ads : s_secondChanceVideo_1 3 : chance_given : " + chance_given + " res : " + res );
		if (!chance_given) 
        {
		    chance_given = true;
			if (res) 
            {
				// With the ghost power, the saved values are 2 and ghost 1. Without it, they are
				// overwritten to 3 and ghost 0, and isOtherPowerCalled is set.
				PlayerPrefs.SetInt ("RescueVideoZombie", 2  );
				PlayerPrefs.SetInt ("RescueVideoGhostZombie",1 );
				if(!isGhostPower)
				{
					PlayerPrefs.SetInt("RescueVideoZombie", 3  );
					PlayerPrefs.SetInt ("RescueVideoGhostZombie",0 );
					PlayerPrefs.SetInt ("isOtherPowerCalled",1 );
				}
				// Tries the single cannon, then the cannon inside the three-cannon root. If
				// neither is found, only the popup closes.
				GameObject cannon =GameObject.Find("p_Cannon(Clone)");
				if (cannon != null) {
					cannon.GetComponent<scr_CannonMove> ().WatchVideoUpdate ();
				} else {
					cannon = GameObject.Find ("p_Cannon3Root(Clone)");
					if (cannon != null) {
						cannon.transform.Find ("p_Cannon3/p_Cannon").GetComponent<scr_CannonMove> ().WatchVideoUpdate ();
					}
				}
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage ("ClosePopUps", this.transform.gameObject);
				yield return new WaitForSeconds (0.5f);
			}
			else
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
				scr_MC_Play.Pause_active = 0;
				yield return new WaitForSeconds(0.3f);
				Instantiate (Resources.Load ("prefab/level_failed"));
				s_touch_handler.openPopupTime = 0.3f;
			}
		}
	}

    private IEnumerator OnNoClick ()
    {
        allow_click = false;
        transform.GetComponent<AudioSource>().enabled = false;

        
        // The target, the episode ray flag and the level power flag are reset before the scene
        // objects are cleared.
        scr_MC_Play.zombiTarget = -1;
        s_menu.episod_rays = true;
        s_levelPower.levelPower_Active = false;
        GC_Collect();	
        // Uses float division before rounding up. For example, "41" gives 2.05, which becomes 3.
        s_menu.episod_no = Mathf.CeilToInt((float.Parse (LevelEditor.EditLevel_ID)) / 20);
        
        yield return new WaitForSeconds (0.5f);
        
       
        
        s_touch_handler.closePopupTime = 0.3f;
        Camera.main.SendMessage ("ClosePopUps", this.transform.gameObject);
		scr_MC_Play.Pause_active = 0;
        yield return new WaitForSeconds(0.3f);
        Instantiate (Resources.Load ("prefab/level_failed"));
        s_touch_handler.openPopupTime = 0.3f;
    }
    
    private void GC_Collect () {
        // Destroys every GamePlayObject found in the scene.
        GamePlayObject[] gps = FindObjectsOfType (typeof(GamePlayObject)) as GamePlayObject[];
        foreach (GamePlayObject gp in gps) {
            Destroy (gp.gameObject);
        }
        
    }
}
