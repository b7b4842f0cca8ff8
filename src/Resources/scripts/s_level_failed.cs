/*
 * Shows the level-failed popup and handles everything the player can do from it. Start records
 * retry and offer counters in PlayerPrefs, sends analytics, reads star totals and retry/next-level
 * data from the level database, lays out the buttons, plays a looping zombie animation and counts
 * the score up. Update turns taps on GUI_Button colliders and the Escape key into touch_handler or
 * OnClose. Those methods reset shared static game state, destroy gameplay objects, and move the
 * player to the menu, power screen, energy popups, shop or an episode-unlock popup. The order in
 * Start matters: table_name must be set before the database reads, and select_Data must fill
 * next_status before the button layout and the retry check. Most actions clear allow_click before
 * their first wait so that later taps are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Data;
using System;

public class s_level_failed : MonoBehaviour
{
    /// <summary>
    /// Public static flag that ResetConditions sets to 1 on every failure this class handles;
    /// nothing in this class clears it.
    /// </summary>
    public static int resetConditions = 0;
    private int coins;
    /// <summary>
    /// Shared by getTotalStar and select_Data; each creates a new command from s_mainCamera.dbcon
    /// and nulls it when finished.
    /// </summary>
    IDbCommand dbcmd;
    IDataReader reader;
    string completedLevel = string.Empty;
    /// <summary>
    /// The totalRetry column of the failed level's row, read in select_Data and used only by
    /// update_Data when choosing a retry milestone event.
    /// </summary>
    int totalRetry_Count;
    /// <summary>
    /// Either "special_edition" or "levelInfo", chosen in Start before any query; both database
    /// methods build their SQL from it.
    /// </summary>
    string table_name = string.Empty;
    private tk2dAnimatedSprite a_zombie1;
    private tk2dAnimatedSprite a_zombie2;
    private tk2dAnimatedSprite a_zombie3;
    public AudioClip level_failed;
    public AudioClip tap_sound;
    public AudioClip score_count;
    private bool allow_click;
    /// <summary>
    /// The status column of the row for the level after the failed one; 0 hides btn_next and allows
    /// CheckNumberOfRetry to run.
    /// </summary>
    int next_status;
    private int episod1Score;
    int star_sum_val;
    /// <summary>
    /// Set by CheckEpisodunlock and cleared by callEpisodeUnlock; it decides whether btn_next opens
    /// an episode popup or starts the next level.
    /// </summary>
    private bool episod_unlocked;
    private int playheavenCalled;
    /// <summary>
    /// Makes VideoEndEvent start the replay at most once for each popup instance, even if the
    /// video-end event is raised again.
    /// </summary>
    private bool isVieoEndCalled;
    /// <summary>
    /// Runs as a coroutine, so the waits below split the popup setup across frames while input
    /// stays blocked through allow_click.
    /// </summary>
    IEnumerator Start()
    {
        // This key is written as 1 here before CheckEpisodunlock reads it, so the inner branch of
        // CheckEpisodunlock always runs during this flow.
        PlayerPrefs.SetInt("EpisodeInAppDone", 1);
        int levelNo = int.Parse(LevelEditor.EditLevel_ID);
        // Per-level retry counting applies only to levels above 60. Example: failing 65 twice in a
        // row stores 1 and then 2 under "level65retry", and playing 66 in between resets it to 1.
        if (levelNo > 60)
        {
            int lastPlayed = PlayerPrefs.GetInt("lastPlayedLevel", 0);
            int retry = PlayerPrefs.GetInt("level" + levelNo + "retry", 0);
            if (levelNo != lastPlayed)
            {
                retry = 1;
            }
            else
            {
                retry += 1;
            }
            PlayerPrefs.SetInt("level" + levelNo + "retry", retry);
            PlayerPrefs.SetInt("lastPlayedLevel", levelNo);
            // Flushes both keys to disk at once, so the counter survives even if the app is killed
            // while the popup is open.
            PlayerPrefs.Save();
        }


        // Blocks cannon input while the popup is up.
        scr_CannonMove.allowTouch = 0;
        // A Pause_active value of 1 means a popup is already open. This instance marks the state 2
        // and destroys itself, and the setup below is skipped. Destroy takes effect at the end of
        // the frame, so the three calls after the if/else still run.
        if (scr_MC_Play.Pause_active == 1)
        {
            scr_MC_Play.Pause_active = 2;
            Destroy(transform.gameObject);
        }
        else
        {
            if (SocialHandler.specialMode == "halloween")
            {
                table_name = "special_edition";
            }
            else
            {
                table_name = "levelInfo";
            }
            // These three must run after table_name is set, because getTotalStar queries that
            // table.
            setFlurry();
            getTotalStar();
            ResetConditions();
            // When ZPReload is positive, the lock overlay is removed from the shop button.
            // FindChild("btn_shop") must exist, or this line throws.
            if (PlayerPrefs.GetInt("ZPReload", 0) > 0 && transform.FindChild("btn_shop").FindChild("lockImage") != null)
            {
                Destroy(transform.FindChild("btn_shop").FindChild("lockImage").gameObject);

            }
            // The country code "in" switches the shop button to its own animation clip.
            if (SocialHandler.CountryCode == "in")
            {
                tk2dAnimatedSprite shopAnim = transform.FindChild("btn_shop").FindChild("zombieanim_shop").GetComponent<tk2dAnimatedSprite>();
                shopAnim.clipId = shopAnim.GetClipIdByName("ShopAnim_in");
                shopAnim.Play();
            }
            // Marks the popup as open, so a second level-failed popup created now takes the
            // destroy branch above.
            scr_MC_Play.Pause_active = 1;
            allow_click = false;
            s_touch_handler.openPopupTime = 0.7f;
            Camera.main.SendMessage("OpenPopUps", transform.gameObject);
            // GameObject.Find returns null for a missing object and GetComponent would then throw,
            // so the null checks below only cover a missing sprite component. The sprites stay
            // hidden until play_animation shows them.
            a_zombie2 = GameObject.Find("ZombieAnimation2").GetComponent<tk2dAnimatedSprite>();
            a_zombie3 = GameObject.Find("ZombieAnimation3").GetComponent<tk2dAnimatedSprite>();
            if (a_zombie2 != null)
            {
                a_zombie2.renderer.enabled = false;
            }
            if (a_zombie3 != null)
            {
                a_zombie3.renderer.enabled = false;
            }
            // The database reads and allow_click wait 0.3 seconds, until the popup's open
            // animation has started.
            yield return new WaitForSeconds(0.3f);
            // CheckEpisodunlock must run before the layout check below, which reads
            // episod_unlocked. select_Data must run before it too, because it fills next_status
            // and writes the title and score texts.
            CheckEpisodunlock();
            select_Data();
            allow_click = true;
            // When the next level's status is 0, the next button is hidden and shop, retry and
            // friends are spread across the row.
            if (next_status == 0)
            {
                transform.FindChild("btn_shop").localPosition = new Vector3(-2.54f, -2.98f, -1f);
                transform.FindChild("btn_retry").localPosition = new Vector3(0.75f, -2.98f, -1f);
                transform.FindChild("btn_FB_Friend").localPosition = new Vector3(3.76f, -2.98f, -1f);
                transform.FindChild("btn_next").gameObject.SetActive(false);
            }
            else if (int.Parse(LevelEditor.EditLevel_ID) == Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20) * 20 && PlayerPrefs.GetInt("episod_" + (Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20) + 1) + "_status", 0) == 0 && episod_unlocked == false)
            {
                // The same layout is used for the last level of an episode whose next episode is
                // still locked and was not just unlocked. Example: 40 equals ceil(40/20)*20, so
                // episod_3_status is checked; 41 gives ceil(2.05)*20 = 60, which does not match.
                transform.FindChild("btn_shop").localPosition = new Vector3(-2.54f, -2.98f, -1f);
                transform.FindChild("btn_retry").localPosition = new Vector3(0.75f, -2.98f, -1f);
                transform.FindChild("btn_FB_Friend").localPosition = new Vector3(3.76f, -2.98f, -1f);
                transform.FindChild("btn_next").gameObject.SetActive(false);
            }

            // Runs after the layout, because when a video is available it hides every button just
            // positioned and shows WatchVideo instead.
            WatchVideoCondition();

            /***For Non Potential Player offer ****/
            if (int.Parse(LevelEditor.EditLevel_ID) > 20 && scr_MC_Play.zombiTarget == 1 && PlayerPrefs.GetInt("lastFailedlevel", 0) == int.Parse(LevelEditor.EditLevel_ID))
            {
                // Counts consecutive failures of the same level above 20 while zombiTarget is 1.
                // Example: the first failure of 25 stores last=25, count=1; the next failures
                // raise the count to 2, 3, 4, 5, and at 5 the event is logged and both keys reset.
                // Any other failure clears both keys.
                int levleFailedCount = PlayerPrefs.GetInt("nonpotentialOfferCount", 0);
                levleFailedCount++;
                PlayerPrefs.SetInt("nonpotentialOfferCount", levleFailedCount);
                if (levleFailedCount > 4)
                {
                    // Needs an s_newOffers component on the main camera; GetComponent returns null
                    // otherwise and the call throws.
                    Camera.main.GetComponent<s_newOffers>().sendFlurryLog("offer_10_np", "NonPotential", "Level-Failed");

                    PlayerPrefs.SetInt("lastFailedlevel", 0);
                    PlayerPrefs.SetInt("nonpotentialOfferCount", 0);
                }
            }
            else if (int.Parse(LevelEditor.EditLevel_ID) > 20 && scr_MC_Play.zombiTarget == 1 && PlayerPrefs.GetInt("lastFailedlevel", 0) != int.Parse(LevelEditor.EditLevel_ID))
            {
                // The first qualifying failure of a new level starts its count at 1, so the offer
                // event fires on the fifth failure in a row.
                PlayerPrefs.SetInt("lastFailedlevel", int.Parse(LevelEditor.EditLevel_ID));
                PlayerPrefs.SetInt("nonpotentialOfferCount", 1);
            }
            else
            {
                PlayerPrefs.SetInt("lastFailedlevel", 0);
                PlayerPrefs.SetInt("nonpotentialOfferCount", 0);
            }

            // The failure jingle plays only when s_SettingScreen.sound_status is 1.
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(level_failed);
            }
            yield return new WaitForSeconds(0.3f);
            // Levels below 9 give back one energy, capped at FullEnergy, and hide the energy
            // reward image. Example: energy 4 of 5 becomes 5 and is saved; energy 5 stays 5.
            if (int.Parse(LevelEditor.EditLevel_ID) < 9)
            {
                if (s_mainCamera.energy < s_mainCamera.FullEnergy)
                {
                    s_mainCamera.energy++;
                    PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
                }
                GameObject.Find("reward_image").transform.FindChild("energy_image").gameObject.SetActive(false);
            }
            // Fetched only now, just before play_animation first uses it after its 0.7-second
            // wait.
            a_zombie1 = GameObject.Find("ZombieAnimation1").GetComponent<tk2dAnimatedSprite>();
            StartCoroutine("play_animation");
            // The retry bonus check runs for levels from 9 onward and only when next_status is 0,
            // delayed 0.5 seconds by Invoke.
            if (int.Parse(LevelEditor.EditLevel_ID) >= 9 && next_status == 0)
            {
                Invoke("CheckNumberOfRetry", 0.5f);
            }
            // Runs alongside play_animation. It restarts the score text at 0, replacing the final
            // score that text_assign wrote during select_Data.
            StartCoroutine(scoreCounter());
        }
        // These run on both branches, including the self-destroy branch, because the destroy is
        // deferred to the end of the frame.
        checkFBCondition();
        Camera.main.SendMessage("UpdateLevelDataOnFail");
        transform.FindChild("banner1").gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the video button only when the device is online, the mode is not "halloween", the
    /// level is above 4, and SuperSonicController reports a video for the fail screen. When shown,
    /// it hides retry, next, shop and friends; nothing here shows them again.
    /// </summary>
    public void WatchVideoCondition()
    {
        bool shouldShowVideoButton = false;
        if (s_mainCamera.isInternetAvailable() && SocialHandler.specialMode != "halloween")
        {
            if (int.Parse(LevelEditor.EditLevel_ID) > 4 && SuperSonicController.instance.IsVideoAvailable(fromFail: true))
                shouldShowVideoButton = true;
        }
        if (shouldShowVideoButton)
        {
            transform.FindChild("btn_retry").gameObject.SetActive(false);
            transform.FindChild("btn_next").gameObject.SetActive(false);
            transform.FindChild("btn_shop").gameObject.SetActive(false);
            transform.FindChild("btn_FB_Friend").gameObject.SetActive(false);
            transform.FindChild("WatchVideo").gameObject.SetActive(true);
        }
    }


    void OnEnable()
    {
        // Subscribes while enabled and unsubscribes in OnDisable, so a video that ends after the
        // popup is gone cannot call VideoEndEvent.
        SuperSonicController.onSupersonicVideoEnd += this.VideoEndEvent;
    }

    void OnDisable()
    {
        SuperSonicController.onSupersonicVideoEnd -= this.VideoEndEvent;
    }

    /// <summary>
    /// Keeps a "timestamp_level" record of when the player first failed the current level. It is
    /// created only when online and empty. After that it is replaced only when the failed level
    /// changes. Example: a record for 34 is kept on further failures of 34, and a failure of 35
    /// writes a new timestamp with 35.
    /// </summary>
    void checkFBCondition()
    {
        if (s_mainCamera.isInternetAvailable() && PlayerPrefs.GetString("FBPost_StuckOnLevel", string.Empty) == string.Empty)
        {
            string timestamp = s_userCategory.getUnixTimeStamp();
            string value = timestamp + "_" + LevelEditor.EditLevel_ID;
            PlayerPrefs.SetString("FBPost_StuckOnLevel", value);
        }
        else if (PlayerPrefs.GetString("FBPost_StuckOnLevel", string.Empty) != string.Empty)
        {
            string record = PlayerPrefs.GetString("FBPost_StuckOnLevel", string.Empty);
            // Index 1 is the text after the first underscore, which is the level id written by the
            // branches above.
            string levelNo = record.Split('_')[1];
            if (int.Parse(levelNo) != int.Parse(LevelEditor.EditLevel_ID))
            {
                string timestamp = s_userCategory.getUnixTimeStamp();
                string value = timestamp + "_" + LevelEditor.EditLevel_ID;
                PlayerPrefs.SetString("FBPost_StuckOnLevel", value);
            }
            record = string.Empty;
        }
    }

    /// <summary>
    /// Detects that the failed level is the last one of an episode the player has reached and whose
    /// next episode is still locked. The episode is ceil(level/20), so 40 gives 2 and 41 gives 3.
    /// Level 20 is handled on its own, unlocking episode 2 directly; levels equal to
    /// s_mainCamera.lastLevel are excluded.
    /// </summary>
    void CheckEpisodunlock()
    {
        int episod = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
        int currLevelNo = int.Parse(LevelEditor.EditLevel_ID);
        if (int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("last_level_reached", 1) == 20 && PlayerPrefs.GetInt("episod_2_status", 0) == 0)
        {
            episod_unlocked = true;
            PlayerPrefs.SetInt("active_episod", 2);
            PlayerPrefs.SetInt("last_played_level", 20);
            PlayerPrefs.SetInt("episodToUnlock", 2);
            s_menu.episod_unlocked = true;
        }
        else if (currLevelNo == episod * 20 && PlayerPrefs.GetInt("last_level_reached", 1) == episod * 20 && PlayerPrefs.GetInt("episod_" + (episod + 1) + "_status", 0) == 0 && currLevelNo != s_mainCamera.lastLevel)
        {
            episod_unlocked = true;
            
            // Stores the episode's last level as the last played level. The inner branch then
            // points active_episod and episodToUnlock at the next episode; for level 40 that is 3.
            PlayerPrefs.SetInt("last_played_level", episod * 20);
            if (PlayerPrefs.GetInt("EpisodeInAppDone", 0) == 1)
            {
                PlayerPrefs.SetInt("episodToUnlock", Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20) + 1);
                PlayerPrefs.SetInt("active_episod", Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20) + 1);
                s_menu.episod_unlocked = true;
            }
        }
        else
        {
            // Any other level clears the flag, so the next button starts the following level
            // normally.
            episod_unlocked = false;
        }
    }

    /// <summary>
    /// Fills the score, reward and title texts. "#,###0" groups digits by the current culture, so
    /// 12345 shows as "12,345" where the separator is a comma, and 0 shows as "0".
    /// </summary>
    void text_assign()
    {
        tk2dTextMesh score_tk2dText = transform.FindChild("score_image").FindChild("score").GetComponent<tk2dTextMesh>();
        score_tk2dText.text = scr_MC_Play.newScore.ToString("#,###0");
        score_tk2dText.Commit();

        tk2dTextMesh reward_tk2dText = transform.FindChild("reward_image").GetChild(0).GetChild(0).GetComponent<tk2dTextMesh>();
        // The reward text shows the coins field.
        reward_tk2dText.text = coins.ToString("#,###0");
        reward_tk2dText.Commit();
        tk2dTextMesh tktext = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
        if (SocialHandler.specialMode == string.Empty)
        {
            tktext.text = "Level " + LevelEditor.EditLevel_ID.ToString() + " Failed!";
        }
        else
        {
            // Any non-empty special mode numbers levels relative to specialModeLevel. Example:
            // specialModeLevel 100 and level 103 show "Level 3 Failed!".
            tktext.text = "Level " + (int.Parse(LevelEditor.EditLevel_ID) - SocialHandler.specialModeLevel) + " Failed!";
        }
        tktext.Commit();
        score_tk2dText = null;
        tktext = null;
        reward_tk2dText = null;
    }

    /// <summary>
    /// Counts the score display up in ten equal steps, one every 0.17 seconds. Example: newScore
    /// 1000 gives a step of 100 and shows 0, 100, … 1000, eleven values over about 1.9 seconds.
    /// </summary>
    IEnumerator scoreCounter()
    {
        tk2dTextMesh score_text = transform.FindChild("score_image").FindChild("score").GetComponent<tk2dTextMesh>();
        float score = scr_MC_Play.newScore;

        score /= 10;
        float i = 0;
        while (i <= scr_MC_Play.newScore)
        {
            score_text.text = i.ToString("#,###0");
            score_text.Commit();
            yield return new WaitForSeconds(0.17f);
            i += score;
        }
    }
    /// <summary>
    /// Destroys every GamePlayObject in the scene, forces a generation-0 collection and unloads
    /// unused assets. Each leave path (close, home, next, replay) calls it before switching
    /// screens.
    /// </summary>
    void GC_Collect()
    {
        GamePlayObject[] GameObjs = GameObject.FindObjectsOfType(typeof(GamePlayObject)) as GamePlayObject[];
        foreach (GamePlayObject go in GameObjs)
        {
            Destroy(go.gameObject);
        }
        System.GC.Collect(0, GCCollectionMode.Forced);
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Advances the saved retry count and may grant a free power or offer more zombies. With the
    /// key missing, the first call stores 2, so the grant at count 5 happens on the fourth call.
    /// After a leave path stores 0, it happens on the fifth call.
    /// </summary>
    void CheckNumberOfRetry()
    {
        int retryCount = PlayerPrefs.GetInt("NumberOfRetry", 1);
        retryCount++;
        PlayerPrefs.SetInt("NumberOfRetry", retryCount);
        int getPower = 0;
        if (PlayerPrefs.GetString("FreeRetryTime") != string.Empty)
        {
            // FreeRetryTime holds a DateTime.ToBinary value as text, written by the grant below
            // and by the leave paths; Convert.ToInt64 throws if the text is not a number.
            long temp = Convert.ToInt64(PlayerPrefs.GetString("FreeRetryTime"));
            // now get the Date corresponding to the ticks stored in this string
            DateTime oldDate = DateTime.FromBinary(temp);
            // test the difference between the two times
            TimeSpan difference = DateTime.Now - oldDate;
            // A power never given makes the player eligible whatever the stored time.
            if (PlayerPrefs.GetInt("OncePowerGiven", 0) == 0)
            {
                getPower = 1;
            }
            else if (PlayerPrefs.GetInt("OncePowerGiven", 0) == 1)
            {
                // After one grant, the player becomes eligible again only when at least 24 hours
                // have passed since the stored time.
                if (difference.TotalHours >= 24)
                {
                    getPower = 1;
                }
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("OncePowerGiven", 0) == 0)
            {
                getPower = 1;
            }
        }
        if (getPower == 1)
        {
            if (retryCount == 5 && PlayerPrefs.GetInt("gotFreePower", 0) == 0)
            {

                // The grant applies only while last_played_level, default 1, is at most 62. It
                // stamps the current time so the 24-hour window starts now.
                if (PlayerPrefs.GetInt("last_played_level", 1) <= 62)
                {
                    PlayerPrefs.SetInt("gotFreePower", 1);
                    PlayerPrefs.SetInt("OncePowerGiven", 1);
                    PlayerPrefs.SetString("FreeRetryTime", DateTime.Now.ToBinary().ToString());
                }
            }
            else if (PlayerPrefs.GetInt("ZPReload", 0) >= 1 && playheavenCalled == 0 && scr_CannonMove.TotalZombies == 0 && retryCount == 3 && scr_CannonMove.ZPUSED <= 0 && PlayerPrefs.GetInt("GetMoreZombiesShowed", 0) < 3 && PlayerPrefs.GetInt("ZPIntroducesLevel", 0) != int.Parse(LevelEditor.EditLevel_ID))
            {
                // The zombie offer appears only on the third retry: ZPReload is set, no zombies
                // remain and none were used from packs, it has been shown fewer than 3 times, and
                // it was not introduced on this level. Clearing allow_click keeps this popup from
                // reacting while the new one is open.
                GameObject go_getMoreZombies = (GameObject)Instantiate(Resources.Load("prefab/getMoreZombies"));
                Camera.main.SendMessage("OpenPopUps", go_getMoreZombies);
                allow_click = false;
                go_getMoreZombies = null;
                PlayerPrefs.SetInt("ZPIntroducesLevel", 0);

            }

        }

    }

    /// <summary>
    /// Runs when SuperSonicController raises its video-end event. It records this level under
    /// AddBulletsLevel and then replays the level exactly as the retry button does.
    /// </summary>
    void VideoEndEvent()
    {
        if (!isVieoEndCalled)
        {
            PlayerPrefs.SetInt("AddBulletsLevel", int.Parse(LevelEditor.EditLevel_ID));

            isVieoEndCalled = true;
            StartCoroutine("onReplayButtonClick");
        }
    }

    /// <summary>
    /// Sends the fail and played counts for the level's episode, then one event for each power
    /// boost by code. The code -3 goes to the free-boost group and -2 to the selected-and-used
    /// group. Ghost and tap-to-remove are reset to 0 after logging; magnet and trajectory keep
    /// their values.
    /// </summary>
    void setFlurry()
    {
        completedLevel = LevelEditor.EditLevel_ID;
        SocialHandler.FLURRYHALPER("Levels - Episode " + Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20), "2_Level_Fail", "Level-" + completedLevel);
        SocialHandler.FLURRYHALPER("Levels - Episode " + Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20), "1_Level_Played_Total_Times", "Level-" + completedLevel);

        // ZPUSED values of 0 or more are saved under ZombiePack and logged as a zombie pack used
        // on a failed level.
        if (scr_CannonMove.ZPUSED >= 0)
        {
            PlayerPrefs.SetInt("ZombiePack", scr_CannonMove.ZPUSED);
            SocialHandler.FLURRYHALPER("Zombie Pack", "03_Zombie_Pack_Used_Level_Failed", "Level-" + completedLevel);
        }
        if (scr_CannonMove.magnet_power == -3)
        {
            SocialHandler.FLURRYHALPER("Free_Power_Boost_Level_Action_Play", "04_Magnet_Boost_Level_Fail", "Level-" + completedLevel);
        }
        if (scr_CannonMove.trj_power == -3)
        {
            SocialHandler.FLURRYHALPER("Free_Power_Boost_Level_Action_Play", "02_Trajectory_Boost_Level_Fail", "Level-" + completedLevel);
        }
        if (scr_CannonMove.flurry_Ghost == -3)
        {
            scr_CannonMove.flurry_Ghost = 0;
            SocialHandler.FLURRYHALPER("Free_Power_Boost_Level_Action_Play", "08_Ghost_Boost_Level_Fail", "Level-" + completedLevel);
        }
        if (scr_CannonMove.flurry_TTR == -3)
        {
            scr_CannonMove.flurry_TTR = 0;
            SocialHandler.FLURRYHALPER("Free_Power_Boost_Level_Action_Play", "10_TapToRemove_Boost_Level_Fail", "Level-" + completedLevel);
        }

        if (scr_CannonMove.magnet_power == -2)
        {
            SocialHandler.FLURRYHALPER("Power Boost Selected And Used", "04_Magnet_Boost_Level_Failed", "Level-" + completedLevel);
        }
        if (scr_CannonMove.trj_power == -2)
        {
            SocialHandler.FLURRYHALPER("Power Boost Selected And Used", "02_Trajectory_Boost_Level_Failed", "Level-" + completedLevel);
        }
        if (scr_CannonMove.flurry_Ghost == -2)
        {
            scr_CannonMove.flurry_Ghost = 0;
            SocialHandler.FLURRYHALPER("Power Boost Selected And Used", "08_Ghost_Boost_Level_Failed", "Level-" + completedLevel);
        }
        if (scr_CannonMove.flurry_TTR == -2)
        {
            scr_CannonMove.flurry_TTR = 0;
            SocialHandler.FLURRYHALPER("Power Boost Selected And Used", "10_TapToRemove_Boost_Level_Failed", "Level-" + completedLevel);
        }
    }

    void setBool()
    {
        // Turns input and the audio source back on together; setBoolFalse turns both off.
        allow_click = true;
        audio.enabled = true;
    }

    void setBoolFalse()
    {
        allow_click = false;
        audio.enabled = false;
    }

    /// <summary>
    /// Resets progress to 0 for each unfinished "3stars" goal still below its limit. A null goal
    /// list is skipped, but resetConditions is set either way.
    /// </summary>
    void ResetConditions()
    {
        if (s_mainCamera.mlist_notCompletedGoals != null)
        {
            foreach (goals temp in s_mainCamera.mlist_notCompletedGoals)
            {
                if (temp.shortName == "3stars" && (temp.currentValue < temp.limit) && temp.status == 0)
                {
                    temp.currentValue = 0;
                }

            }
        }

        resetConditions = 1;

    }

    /// <summary>
    /// Plays the failure sequence: zombie 1 after 0.7 seconds for 0.7 seconds, zombie 3 for 2.4
    /// seconds, then zombie 2. The source's clip plays 0.39 seconds into zombie 2 and is cut after
    /// 1 second. Clip names end in the country code, as in "FailedZombie1_" followed by
    /// SocialHandler.CountryCode.
    /// </summary>
    IEnumerator play_animation()
    {
        yield return new WaitForSeconds(0.7f);
        if (a_zombie1 != null)
        {
            a_zombie1.renderer.enabled = true;
            a_zombie1.clipId = a_zombie1.GetClipIdByName("FailedZombie1_" + SocialHandler.CountryCode);
            a_zombie1.PlayFromFrame(0);
        }
        yield return new WaitForSeconds(0.7f);
        if (a_zombie1 != null)
        {
            a_zombie1.renderer.enabled = false;
            a_zombie1.Stop();
        }
        if (a_zombie3 != null)
        {
            a_zombie3.renderer.enabled = true;
            a_zombie3.clipId = a_zombie3.GetClipIdByName("FailedZombie3_" + SocialHandler.CountryCode);
            a_zombie3.PlayFromFrame(0);
        }
        yield return new WaitForSeconds(2.4f);
        if (a_zombie3 != null)
        {
            a_zombie3.renderer.enabled = false;
            a_zombie3.Stop();
        }
        if (a_zombie2 != null)
        {
            a_zombie2.renderer.enabled = true;
            a_zombie2.clipId = a_zombie2.GetClipIdByName("FailedZombie2_" + SocialHandler.CountryCode);
            a_zombie2.PlayFromFrame(0);
        }
        yield return new WaitForSeconds(0.39f);
        // audio.Play uses the AudioSource's own clip, not level_failed, which Start plays through
        // PlayOneShot.
        if (s_SettingScreen.sound_status == 1)
        {
            audio.Play();
        }
        yield return new WaitForSeconds(1f);
        if (audio.isPlaying)
        {
            audio.Stop();
        }
        yield return new WaitForSeconds(0.53f);
        if (a_zombie2 != null)
        {
            a_zombie2.renderer.enabled = false;
            a_zombie2.Stop();
        }
        StartCoroutine(playSounds());
    }

    /// <summary>
    /// Repeats the zombie 3 and zombie 2 part forever by starting itself again at the end. Each
    /// cycle lasts 4.8 + 0.39 + 1 + 0.53 = 6.72 seconds. Unity stops the chain when this GameObject
    /// is destroyed or deactivated.
    /// </summary>
    IEnumerator playSounds()
    {
        a_zombie3.renderer.enabled = true;
        a_zombie3.clipId = a_zombie3.GetClipIdByName("FailedZombie3_" + SocialHandler.CountryCode);
        a_zombie3.PlayFromFrame(0);
        yield return new WaitForSeconds(4.8f);
        a_zombie3.renderer.enabled = false;
        a_zombie3.Stop();
        a_zombie2.renderer.enabled = true;
        a_zombie2.clipId = a_zombie2.GetClipIdByName("FailedZombie2_" + SocialHandler.CountryCode);
        a_zombie2.PlayFromFrame(0);
        yield return new WaitForSeconds(0.39f);
        if (s_SettingScreen.sound_status == 1)
        {
            audio.Play();
        }
        yield return new WaitForSeconds(1f);
        if (audio.isPlaying)
        {
            audio.Stop();
        }
        yield return new WaitForSeconds(0.53f);
        a_zombie2.renderer.enabled = false;
        a_zombie2.Stop();
        StartCoroutine(playSounds());
    }

    /// <summary>
    /// Runs two queries, for id = level and id = level + 1. The first gives totalRetry_Count and
    /// the second gives next_status. Example: level 12 reads rows 12 and 13. With no row 13,
    /// next_status keeps its earlier value, 0 on a fresh popup.
    /// </summary>
    void select_Data()
    {
        /*Level Tabel add next button */

        try
        {
            dbcmd = s_mainCamera.dbcon.CreateCommand();
            for (int i = 0; i <= 1; i++)
            {
                // The id comes from int.Parse, so only a number is put into the SQL text.
                string query = "SELECT totalRetry,status FROM " + table_name + " WHERE id = " + (int.Parse(LevelEditor.EditLevel_ID) + i) + "";
                dbcmd.CommandText = query;
                reader = dbcmd.ExecuteReader();

                while (reader.Read())
                {
                    if (i == 0)
                    {
                        totalRetry_Count = reader.GetInt32(0);
                    }
                    else if (i == 1)
                    {
                        next_status = reader.GetInt32(1);
                    }
                }
                reader.Close();
                reader = null;
                query = null;
            }
            dbcmd.Dispose();
            dbcmd = null;
        }
        catch (UnityEngine.UnityException e)
        {

        }
        // Runs even when the block above throws a UnityException, so the title and score texts are
        // always filled; other exception types escape before this line.
        text_assign();
    }

    /// <summary>
    /// Logs a retry milestone when the stored count is 6, 11, 16 … 51: above 5, below 52 and one
    /// more than a multiple of 5. Example: 11 produces "More_Than_10_Retry_Level_No".
    /// </summary>
    void update_Data()
    {
        string zombie_Count = "Level-" + LevelEditor.EditLevel_ID;
        if (totalRetry_Count > 5 && (totalRetry_Count % 5) == 1 && totalRetry_Count < 52)
        {
            SocialHandler.FLURRYHALPER("Level Retry More than No. Of Times", "More_Than_" + ((int)totalRetry_Count - 1) + "_Retry_Level_No", "Level " + zombie_Count);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only the first touch counts, and only when it ends or is cancelled. A 3D raycast from
        // the main camera must hit a collider tagged GUI_Button; touch_handler then checks
        // allow_click itself.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button")
                {
                    StartCoroutine(touch_handler(hit.transform.gameObject));
                }
            }
        }
        // Escape also needs the global allow_backPress. allow_click is cleared first so that
        // repeated presses cannot start OnClose twice.
        if (Input.GetKeyUp(KeyCode.Escape) && allow_click == true && s_touch_handler.allow_backPress)
        {
            allow_click = false;
            StartCoroutine(OnClose());
        }
    }

    /// <summary>
    /// Sums stars over the failed level's episode. In normal mode the episode is n = ceil(level/20)
    /// and the ids run from 20n-19 to 20n; level 27 gives 21 to 40. Special mode uses
    /// specialModeLevel+1 to specialModeLevel+20 and leaves n at 0. Episode 1 also sums levelScore
    /// into episod1Score.
    /// </summary>
    void getTotalStar()
    {
        try
        {
            int episodeHaveLevel = 0;
            int episodeFirstLevel = 0;
            int episodeNo = 0;
            if (SocialHandler.specialMode == string.Empty)
            {
                episodeNo = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
                s_menu.episod_no = episodeNo;
                episodeHaveLevel = (20 * s_menu.episod_no);
            }
            else
            {
                episodeHaveLevel = SocialHandler.specialModeLevel + 20;
            }
            episodeFirstLevel = episodeHaveLevel - 19;

            dbcmd = s_mainCamera.dbcon.CreateCommand();
            string query;
            if (episodeNo == 1)
            {
                query = "SELECT SUM(totalStar),SUM(levelScore) FROM " + table_name + " where id <= " + episodeHaveLevel + " AND id >= " + episodeFirstLevel;
            }
            else
            {
                query = "SELECT SUM(totalStar) FROM " + table_name + " where id <= " + episodeHaveLevel + " AND id >= " + episodeFirstLevel;
            }

            dbcmd.CommandText = query;
            reader = dbcmd.ExecuteReader();

            while (reader.Read())
            {
                star_sum_val = reader.GetInt32(0);
                // The total is saved as "episod_<n>_star", which in special mode is
                // "episod_0_star".
                PlayerPrefs.SetInt("episod_" + episodeNo + "_star", reader.GetInt32(0));
                if (episodeNo == 1)
                {
                    episod1Score = reader.GetInt32(1);
                }
            }
            dbcmd.Dispose();
            dbcmd = null;
            reader.Close();
            reader = null;
        }
        catch (UnityEngine.UnityException e)
        {
            Debug.LogError("Error : " + e.StackTrace);
        }
    }

    /// <summary>
    /// Chooses popup 0, the episode-unlocked popup, or popup 1, the lab pass popup. Popup 1 is used
    /// only when the episode is not 1 and EpisodeInAppDone is 0. Start writes 1 to that key, so
    /// popup 0 is used unless the key changes in between.
    /// </summary>
    void set_active()
    {
        int current_episod = Mathf.CeilToInt(PlayerPrefs.GetInt("last_level_reached", 1) / 20);
        if (current_episod == 1)
        {
            StartCoroutine(callEpisodeUnlock(0));
        }
        else
        {
            if (PlayerPrefs.GetInt("EpisodeInAppDone", 0) == 0)
            {
                StartCoroutine(callEpisodeUnlock(1));
            }
            else
            {
                StartCoroutine(callEpisodeUnlock(0));
            }
        }
    }

    /// <summary>
    /// Closes this popup, waits for the close, and leaves game mode. It hides gameplay_top's
    /// children while keeping the root active, opens the chosen popup, brings the menu back and
    /// clears episod_unlocked.
    /// </summary>
    IEnumerator callEpisodeUnlock(int i)
    {
        s_touch_handler.closePopupTime = 0.3f;
        Camera.main.SendMessage("ClosePopUps", transform.gameObject);
        yield return new WaitForSeconds(0.3f);
        scr_MC_Play.game_mode = 0;
        GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
        // SetActiveRecursively(false) hides the whole hierarchy, and setting active on the root
        // alone makes only gameplay_top itself active again.
        gameplay_top.SetActiveRecursively(false);
        gameplay_top.active = true;
        s_touch_handler.openPopupTime = 0.3f;
        if (i == 0)
        {
            // Points the menu at the episode after the level's own; for level 40 that is ceil(2)+1
            // = 3.
            s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20) + 1;
            GameObject newEpisodUnlocked = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
            Camera.main.SendMessage("OpenPopUps", newEpisodUnlocked);
            newEpisodUnlocked = null;
        }
        else if (i == 1)
        {
            PlayerPrefs.SetInt("last_played_level", int.Parse(LevelEditor.EditLevel_ID));
            GameObject labPassPopUp = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up"));
            Camera.main.SendMessage("OpenPopUps", labPassPopUp);
            labPassPopUp = null;
        }
        GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
        GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
        GameObject.Find("menu").transform.FindChild("main_screen").gameObject.SetActiveRecursively(true);
        episod_unlocked = false;
    }

    /// <summary>
    /// Leaves to the level select screen. It resets the score statics and the retry count and
    /// destroys gameplay objects. After 0.5 seconds it closes the popup, hides the gameplay layer,
    /// shows the level screen and enables its s_level and s_level_lock scripts.
    /// </summary>
    IEnumerator OnClose()
    {
        // Friend data is refreshed only when online and logged in.
        if (s_mainCamera.isInternetAvailable() == true && fbModule.userLoggedIn())
        {
            Camera.main.SendMessage("getFriendsData");
        }
        scr_MC_Play.zombiTarget = 0;
        scr_MC_Play.newScore = 0;
        scr_MC_Play.maxScore = 0;
        // When a free power was granted, the current time is stamped so the 24-hour check in
        // CheckNumberOfRetry counts from leaving.
        if (PlayerPrefs.GetInt("gotFreePower") == 1)
        {
            PlayerPrefs.SetString("FreeRetryTime", DateTime.Now.ToBinary().ToString());
        }
        PlayerPrefs.SetInt("NumberOfRetry", 0);
        audio.enabled = false;
        s_levelPower.levelPower_Active = false;
        GC_Collect();
        s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
        s_menu_scroll.do_click = 0;
        yield return new WaitForSeconds(0.5f);
        Camera.main.SendMessage("ClosePopUps", transform.gameObject);
        scr_MC_Play.game_mode = 0;
        GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
        gameplay_top.SetActiveRecursively(false);
        gameplay_top.active = true;
        s_menu_scroll.pop_up_Flag = false;
        s_level_lock.level_flag = true;
        GameObject menu = GameObject.Find("menu").gameObject;
        menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
        menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
        GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
        level_Screen.SetActiveRecursively(true);
        level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
        level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
        level_Screen = null;
        menu = null;
        gameplay_top = null;
    }

    /// <summary>
    /// Dispatches on the tapped object's name, and every branch requires allow_click. close_btn has
    /// its own if, so the chain below is still evaluated after it, but allow_click is false by then
    /// and none of the chain runs.
    /// </summary>
    IEnumerator touch_handler(GameObject Btn)
    {
        if (Btn.name == "close_btn" && allow_click == true)
        {
            audio.Stop();
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            allow_click = false;
            yield return new WaitForSeconds(0.6f);
            StartCoroutine(OnClose());
        }
        if (Btn.name == "banner1" && allow_click == true)
        {
            allow_click = false;
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            yield return new WaitForSeconds(0.5f);
            Application.OpenURL(s_mainCamera.Banner_URL);
            // Only the banner branch gives input back, because the popup stays open after the URL
            // is opened.
            allow_click = true;
        }
        else if (Btn.name == "btn_retry" && allow_click == true)
        {
            // Retry logs the event and then uses onReplayButtonClick, which clears allow_click
            // before its first wait.
            SocialHandler.FLURRYHALPER("Levels - Episode " + Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20), "4_Level_Retry", "Level-" + LevelEditor.EditLevel_ID);
            audio.Stop();
            Btn.animation.Stop();
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
            StartCoroutine("onReplayButtonClick");
        }
        else if (Btn.name == "btn_watchvideo" && allow_click == true)
        {
            audio.Stop();
            Btn.animation.Stop();
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
            // The watch-video branch does not clear allow_click here; onWatchVideoClick does it
            // only when a video can be shown.
            onWatchVideoClick();

        }
        else if (Btn.name == "btn_shop" && allow_click == true)
        {
            audio.Stop();
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            allow_click = false;
            // With ZPReload set, the popup slides off to x = -20 and the zombie shop opens.
            // Otherwise an alert popup with an s_closeZombieShop component is shown. Both record
            // "zombie_Failed" as the screen to return to.
            if (PlayerPrefs.GetInt("ZPReload", 0) > 0)
            {
                //Zombie shop pop up
                yield return new WaitForSeconds(0.5f);
                PlayerPrefs.SetString("shopVisit_Type", "natural");
                // Requires at least one entry in s_userCategory.mlist_userCategory.
                s_userCategory.mlist_userCategory[0].very_interested += 1;
                audio.enabled = false;
                iTween.MoveTo(transform.gameObject, iTween.Hash("x", -20, "time", 0.3f, "easeType", "easeInBack"));
                ShopDetails_Weapon.last_Screen = "zombie_Failed";
                yield return new WaitForSeconds(0.3f);
                GameObject zombie_shop = (GameObject)Instantiate(Resources.Load("prefab/zombie_shop"));
                zombie_shop.SendMessage("offerCheck");
                Camera.main.SendMessage("OpenPopUps", zombie_shop);
                zombie_shop = null;

            }
            else
            {
                audio.enabled = false;
                ShopDetails_Weapon.purchaseFailed = false;
                iTween.MoveTo(transform.gameObject, iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.2f));
                GameObject alert = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alert.AddComponent<s_closeZombieShop>();
                s_touch_handler.openPopupTime = 0.3f;
                ShopDetails_Weapon.last_Screen = "zombie_Failed";
                Camera.main.SendMessage("OpenPopUps", alert);

            }
        }
        else if (Btn.name == "btn_home" && allow_click == true)
        {
            // Returns to the main screen. It resets scores and the retry count, clears
            // gotFreePower and restamps the time when it was set, and destroys gameplay objects.
            // If s_menu.episod_unlocked was set by CheckEpisodunlock, the episode-unlocked popup
            // opens instead of re-enabling the menu scripts.
            allow_click = false;
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            scr_MC_Play.zombiTarget = 0;
            scr_MC_Play.newScore = 0;
            scr_MC_Play.maxScore = 0;
            yield return new WaitForSeconds(0.5f);
            audio.enabled = false;
            PlayerPrefs.SetInt("NumberOfRetry", 0);
            if (PlayerPrefs.GetInt("gotFreePower") == 1)
            {
                PlayerPrefs.SetInt("gotFreePower", 0);
                PlayerPrefs.SetString("FreeRetryTime", DateTime.Now.ToBinary().ToString());
            }
            GC_Collect();
            s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
            s_menu_scroll.do_click = 0;
            yield return new WaitForSeconds(0.5f);
            scr_MC_Play.game_mode = 0;
            GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
            gameplay_top.SetActiveRecursively(false);
            gameplay_top.active = true;
            s_menu.episod_rays = true;
            s_menu_scroll.pop_up_Flag = false;
            GameObject menu = GameObject.Find("menu").gameObject;
            menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
            menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
            GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
            main_Screen.SetActiveRecursively(true);
            if (s_menu.episod_unlocked)
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                GameObject episodUnlock = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", episodUnlock);
                episodUnlock = null;
            }
            else
            {
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                main_Screen.GetComponent<s_menu>().enabled = true;
                main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
            }
            s_menu_scroll.menu_flag = true;
        }
        else if (Btn.name == "btn_next" && allow_click == true)
        {
            // Moves to the next level: after cleanup, EditLevel_ID is advanced, so "12" becomes
            // "13", before the next screen is picked.
            allow_click = false;
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            yield return new WaitForSeconds(0.5f);
            audio.enabled = false;
            PlayerPrefs.SetInt("NumberOfRetry", 0);
            if (PlayerPrefs.GetInt("gotFreePower", 0) == 1)
            {
                PlayerPrefs.SetInt("gotFreePower", 0);
                PlayerPrefs.SetString("FreeRetryTime", DateTime.Now.ToBinary().ToString());
            }
            GC_Collect();
            yield return new WaitForSeconds(0.2f);
            LevelEditor.EditLevel_ID = (int.Parse(LevelEditor.EditLevel_ID) + 1).ToString();
            scr_MC_Play.zombiTarget = 0;
            scr_MC_Play.newScore = 0;
            scr_MC_Play.maxScore = 0;
            s_touch_handler.openPopupTime = 0.3f;
            s_touch_handler.closePopupTime = 0.3f;
            if (episod_unlocked == false)
            {
                // The screen depends on energy. With energy, the power screen opens. With none,
                // the free-energy reload popup opens once, marked by "ReloadEnergy" = "true".
                // Every later time with no energy, the energy purchase popup opens.
                if (s_mainCamera.energy > 0)
                {
                    Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                    yield return new WaitForSeconds(0.3f);
                    GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
                    power_screen.SetActiveRecursively(true);
                    power_screen.SendMessage("checkForPowerUnlock");
                    Camera.main.SendMessage("OpenPopUps", power_screen);
                    power_screen = null;
                }
                else if (PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty)
                {
                    Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                    yield return new WaitForSeconds(0.4f);
                    k_ReloadFreeEnergyScript.lastScreen = "level_failed";
                    GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
                    Camera.main.SendMessage("OpenPopUps", reload);
                    PlayerPrefs.SetString("ReloadEnergy", "true");
                    reload = null;
                }
                else
                {
                    Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                    yield return new WaitForSeconds(0.4f);
                    s_energy_pop_up.lastScreen = "level_failed";
                    PlayerPrefs.SetString("energyIAPLocation", "Level Failed");
                    GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
                    Camera.main.SendMessage("OpenPopUps", energy_pop_up);
                    energy_pop_up = null;
                }
            }
            else
            {
                // For a just-unlocked episode, set_active shows the episode or lab pass popup
                // instead of starting a level.
                set_active();

            }
        }
        else if (Btn.name == "btn_FB_Friend" && allow_click == true)
        {
            // Online, it records "levelFailed" as the return screen and asks the menu to start its
            // FBLevelComplete flow. Offline, it slides the popup away and shows an alert marked
            // "FB_zombie_Failed".
            allow_click = false;
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            yield return new WaitForSeconds(0.5f);
            audio.enabled = false;
            if (s_mainCamera.isInternetAvailable() == true)
            {
                h_FBLoadData.FB_lastScreen = "levelFailed";
                GameObject.Find("menu").SendMessage("FBLevelComplete");
            }
            else
            {
                iTween.MoveTo(transform.gameObject, iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.2f));
                GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                connection_error.AddComponent<s_closeZombieShop>();
                s_touch_handler.openPopupTime = 0.3f;
                ShopDetails_Weapon.last_Screen = "FB_zombie_Failed";
                Camera.main.SendMessage("OpenPopUps", connection_error);
            }
        }
    }
    /// <summary>
    /// Checks availability again before showing the video. Start_Click gives input back after 3
    /// seconds whether or not the video has ended. The replay itself starts from VideoEndEvent.
    /// </summary>
    private void onWatchVideoClick()
    {
        if (s_mainCamera.isInternetAvailable() && SuperSonicController.instance.IsVideoAvailable(fromFail: true))
        {
            allow_click = false;
            Invoke("Start_Click", 3f);
            FlurryController.instance.LogFlurryEvent("Replay_with_Video", "1_Area_Retry_With_Video", LevelEditor.EditLevel_ID + string.Empty);
            SuperSonicController.instance.ShowVideoAd(0f, false, true);
        }
    }
    private void Start_Click()
    {
        allow_click = true;
    }
    /// <summary>
    /// Replays the failed level without changing EditLevel_ID. It clears input, disables audio,
    /// destroys gameplay objects and logs any retry milestone. It then resets scores and opens the
    /// power screen with energy, or the free-reload or purchase popup without it.
    /// </summary>
    IEnumerator onReplayButtonClick()
    {
        if (s_SettingScreen.sound_status == 1)
        {
            audio.PlayOneShot(tap_sound);
        }
        allow_click = false;
        yield return new WaitForSeconds(0.5f);
        audio.enabled = false;
        GC_Collect();
        update_Data();
        yield return new WaitForSeconds(0.3f);
        scr_MC_Play.zombiTarget = 0;
        scr_MC_Play.newScore = 0;
        scr_MC_Play.maxScore = 0;
        s_touch_handler.closePopupTime = 0.3f;
        s_touch_handler.openPopupTime = 0.3f;
        if (s_mainCamera.energy > 0)
        {
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            yield return new WaitForSeconds(0.3f);
            GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
            power_screen.SetActiveRecursively(true);
            power_screen.SendMessage("checkForPowerUnlock");
            Camera.main.SendMessage("OpenPopUps", power_screen);
            power_screen = null;
        }
        else if (PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty)
        {
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            // In the popup branches the popup is created before the 0.3-second wait and opened
            // after it, while this popup closes.
            GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
            yield return new WaitForSeconds(0.3f);
            Camera.main.SendMessage("OpenPopUps", reload);
            reload = null;
        }
        else
        {
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
            PlayerPrefs.SetString("energyIAPLocation", "Level Failed");
            yield return new WaitForSeconds(0.3f);
            Camera.main.SendMessage("OpenPopUps", energy_pop_up);
            s_energy_pop_up.lastScreen = "level_failed";
            energy_pop_up = null;
        }
    }
}
