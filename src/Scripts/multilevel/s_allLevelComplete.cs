/*
 * Runs the results popup shown when a level is won, and in normal mode it also sends one-time
 * game-complete analytics. The Start coroutine grades the run as one to three stars from score
 * over max score, reads the level's stored row, merges and writes it back, picks a coin or gem
 * reward, then opens the popup and starts the star and score animations. select_Data must run
 * after current_Time is measured, since it folds that time into the stored times and then calls
 * insert_Data; the reward choice depends on the star count it loads into total_star. Taps go from
 * Update to touch_handler, where allow_click is a gate that each button clears before acting. The
 * close and menu paths reset shared gameplay statics, destroy gameplay objects and bring back the
 * level-select or main screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using UnityEngine;

public class s_allLevelComplete : MonoBehaviour
{
    public AudioClip star_1;
    public AudioClip star_2;
    public AudioClip star_3;
    public AudioClip tap_sound;
    public AudioClip high_score_sound;
    public AudioClip score_count;
    /// <summary>
    /// Stored best score for this level as read by select_Data. It is not updated after the write,
    /// so later code compares the new score against the value from before this run.
    /// </summary>
    int high_score;
    int coins;
    int gems;
    /// <summary>
    /// Stars earned by this run (1 to 3). Start sets it before select_Data, so insert_Data can
    /// merge it with the stored count.
    /// </summary>
    int star_val;
    int totalRetry_Count;
    /// <summary>
    /// Stars stored for the level before this run. Zero means the row had no stars yet, which
    /// selects the first-clear reward table in Start.
    /// </summary>
    int total_star;
    int level_no;
    int star_sum_val;
    /// <summary>
    /// Seconds since scr_CannonMove.levelStartTime. select_Data raises it to the stored levelTime
    /// if that is larger, and insert_Data saves it as levelTime.
    /// </summary>
    float current_Time;
    float BestTime;
    float levelTime;
    GameObject high_Score_image;
    bool episod_unlocked;
    /// <summary>
    /// Gate for every button and the back key. Start sets it once the popup is open, and each
    /// handler clears it before starting so a second tap does nothing while the first is still
    /// running.
    /// </summary>
    bool allow_click;
    IDbCommand dbcmd;
    IDataReader reader;
    /// <summary>
    /// Picks which table select_Data and insert_Data query. Start sets it to levelInfo in normal
    /// mode and to special_edition when SocialHandler.specialMode is non-empty.
    /// </summary>
    string table_name = string.Empty;

    IEnumerator Start()
    {
        // Removes any leftover p_TTRInst clone before the results are shown.
        if (GameObject.Find("p_TTRInst(Clone)"))
        {
            Destroy(GameObject.Find("p_TTRInst(Clone)"));
        }
        if (SocialHandler.specialMode == string.Empty)
        {
            table_name = "levelInfo";
        }
        else
        {
            table_name = "special_edition";
            // In special mode this sends one Halloween progress event; storing 20 in the pref
            // keeps it from being sent again.
            if (UnityEngine.PlayerPrefs.GetInt("halloweenFlurrySet", 0) < 20)
            {
                SocialHandler.FLURRYHALPER("Halloween_UserPlaying", "UserCurrentLevel", "Level-20");
                UnityEngine.PlayerPrefs.SetInt("halloweenFlurrySet", 20);
            }
        }
        //Flurry
        if (UnityEngine.PlayerPrefs.GetInt("allLevelCompletedCount", 0) == 0 && SocialHandler.specialMode == string.Empty)
        {
            UnityEngine.PlayerPrefs.SetInt("last_unlocked_level", s_mainCamera.lastLevel);
            SocialHandler.FLURRYHALPER("Game Complete", "01_Total_Users_Complete_The_Game", "1");

            if (UnityEngine.PlayerPrefs.GetInt("DoneInapp", 0) == 0)
            {
                SocialHandler.FLURRYHALPER("Game Complete", "02_In_App_Purchased", "Yes");
            }
            else
            {
                SocialHandler.FLURRYHALPER("Game Complete", "02_In_App_Purchased", "No");
            }
            int totalRemainingGems = int.Parse(s_mainCamera.Gems.ToString());
            int totalRemainingCoins = int.Parse(s_mainCamera.Coins.ToString());

            // Gem balances go into buckets: 10 or less, above 31, or a five-wide range built from
            // the value. For example, 23 gives 23 - 3 + 1 = 21 and 23 - 3 + 5 = 25, so the event
            // value is "21-25".
            if (totalRemainingGems <= 10)
            {
                SocialHandler.FLURRYHALPER("Game Complete", "03_Gems_Pending", "0-10");
            }
            else if (totalRemainingGems > 31)
            {
                SocialHandler.FLURRYHALPER("Game Complete", "03_Gems_Pending", "31 or above");
            }
            else
            {
                int range1 = totalRemainingGems - totalRemainingGems % 5 + 1;
                int range2 = totalRemainingGems - totalRemainingGems % 5 + 5;

                SocialHandler.FLURRYHALPER("Game Complete", "03_Gems_Pending", string.Empty + range1 + "-" + range2 + string.Empty);
            }

            // Coin balances use the same scheme with 50-wide buckets. For example, 237 gives 237 -
            // 37 + 1 = 201 and 237 - 37 + 50 = 250, which reports "201-250".
            if (totalRemainingCoins <= 100)
            {
                SocialHandler.FLURRYHALPER("Game Complete", "04_Coins_Pending", "0-100");
            }
            else if (totalRemainingCoins > 301)
            {
                SocialHandler.FLURRYHALPER("Game Complete", "04_Coins_Pending", "301 or above");
            }
            else
            {
                int range1 = totalRemainingCoins - totalRemainingCoins % 50 + 1;
                int range2 = totalRemainingCoins - totalRemainingCoins % 50 + 50;

                SocialHandler.FLURRYHALPER("Game Complete", "04_Coins_Pending", string.Empty + range1 + "-" + range2 + string.Empty);
            }

            Dictionary<string, string> dict_episod = new Dictionary<string, string>();
            string episodCompleted = "7";

            dict_episod.Add("01_Shop_Visited_Episode_" + episodCompleted, UnityEngine.PlayerPrefs.GetInt("shopVisitedCount", 0).ToString());
            dict_episod.Add("02_Coin_Item_Clicked_Episode_" + episodCompleted, UnityEngine.PlayerPrefs.GetInt("coinsItemClickedCount", 0).ToString());
            dict_episod.Add("03_Gems_Item_Clicked_Episode_" + episodCompleted, UnityEngine.PlayerPrefs.GetInt("gemsItemClickedCount", 0).ToString());

            dict_episod.Add("04_Coin_Item_Purchase_Episode_" + episodCompleted, UnityEngine.PlayerPrefs.GetInt("coinsItemPurchasedCount", 0).ToString());
            dict_episod.Add("05_Gems_Item_Purchase_Episode_" + episodCompleted, UnityEngine.PlayerPrefs.GetInt("gemsItemPurchasedCount", 0).ToString());

            dict_episod.Add("06_Zombies_Item_Clicked_Episode_" + episodCompleted, UnityEngine.PlayerPrefs.GetInt("zombiesItemClickedCount", 0).ToString());
            dict_episod.Add("07_Zombies_Item_Purchase_Episode_" + episodCompleted, UnityEngine.PlayerPrefs.GetInt("zombiesItemPurchasedCount", 0).ToString());

            dict_episod = null;

            // Clears the shop click and purchase counters read above, so they start again from
            // zero.
            UnityEngine.PlayerPrefs.SetInt("shopVisitedCount", 0);

            UnityEngine.PlayerPrefs.SetInt("coinsItemClickedCount", 0);
            UnityEngine.PlayerPrefs.SetInt("gemsItemClickedCount", 0);
            UnityEngine.PlayerPrefs.SetInt("zombiesItemClickedCount", 0);

            UnityEngine.PlayerPrefs.SetInt("coinsItemPurchasedCount", 0);
            UnityEngine.PlayerPrefs.SetInt("gemsItemPurchasedCount", 0);
            UnityEngine.PlayerPrefs.SetInt("zombiesItemPurchasedCount", 0);

            Dictionary<string, string> dict_CoinsGems = new Dictionary<string, string>();

            dict_CoinsGems.Add("Total_Coins_Earned", UnityEngine.PlayerPrefs.GetInt("coinsEarned", 0).ToString());
            dict_CoinsGems.Add("Total_Coins_Purchased_InApp", UnityEngine.PlayerPrefs.GetInt("coinsPurchased", 0).ToString());
            dict_CoinsGems.Add("Total_Coins_Spend", UnityEngine.PlayerPrefs.GetInt("coinsSpend", 0).ToString());
            dict_CoinsGems.Add("Total_Coins_Balance", s_mainCamera.Coins.ToString());

            dict_CoinsGems.Add("Total_Gems_Earned", UnityEngine.PlayerPrefs.GetInt("gamesEarned", 0).ToString());
            dict_CoinsGems.Add("Total_Gems_Purchased_InApp", UnityEngine.PlayerPrefs.GetInt("gemsPurchased", 0).ToString());
            dict_CoinsGems.Add("Total_Gems_Spend", UnityEngine.PlayerPrefs.GetInt("gemsSpend", 0).ToString());
            dict_CoinsGems.Add("Total_Gems_Balance", s_mainCamera.Gems.ToString());

            dict_CoinsGems.Add("Episode_" + episodCompleted + "_Stars", UnityEngine.PlayerPrefs.GetInt("episod_" + episodCompleted + "_star", 0).ToString() + " Star");

            dict_CoinsGems = null;

            // Clears the earned, purchased and spent tallies read above. The same coinsEarned and
            // gamesEarned keys are read again later in Start and get this run's reward added to
            // them.
            UnityEngine.PlayerPrefs.SetInt("coinsEarned", 0);
            UnityEngine.PlayerPrefs.SetInt("coinsPurchased", 0);
            UnityEngine.PlayerPrefs.SetInt("coinsSpend", 0);
            UnityEngine.PlayerPrefs.SetInt("coinsBalance", 0);

            UnityEngine.PlayerPrefs.SetInt("gamesEarned", 0);
            UnityEngine.PlayerPrefs.SetInt("gemsPurchased", 0);
            UnityEngine.PlayerPrefs.SetInt("gemsSpend", 0);
            UnityEngine.PlayerPrefs.SetInt("gemsBalance", 0);
            episodCompleted = null;
        }
        // Stops the popup's audio, pauses gameplay and blocks cannon touches during the 1.5 s
        // delay before grading.
        audio.Stop();
        scr_MC_Play.Pause_active = 1;
        scr_CannonMove.allowTouch = 0;
        yield return new WaitForSeconds(1.5f);

        scr_MC_Play.zombiTarget = 0;

        UnityEngine.PlayerPrefs.SetInt("NumberOfRetry", 0);

        // A free power flagged as 1 or 2 is used up here. It is cleared and FreeRetryTime gets a
        // new timestamp in DateTime.ToBinary form.
        if (UnityEngine.PlayerPrefs.GetInt("gotFreePower") == 1 || UnityEngine.PlayerPrefs.GetInt("gotFreePower") == 2)
        {
            UnityEngine.PlayerPrefs.SetInt("gotFreePower", 0);
            UnityEngine.PlayerPrefs.SetString("FreeRetryTime", DateTime.Now.ToBinary().ToString());
        }

        // The cast makes this float division, so 1700 / 2000 gives 85 rather than 0. If maxScore
        // is zero, a positive score gives infinity (three stars), and a zero score gives NaN,
        // which fails both tests and falls through to one star.
        float starPercent = (float)scr_MC_Play.newScore / scr_MC_Play.maxScore * 100;

        // 85 % or more earns three stars. For example, 1300 / 2000 = 65 % lands in the two-star
        // branch and 1100 / 2000 = 55 % gives one star. Two or three stars add one energy, up to
        // FullEnergy.
        if (starPercent >= 85)
        {
            star_val = 3;
            if (s_mainCamera.energy < s_mainCamera.FullEnergy)
            {
                s_mainCamera.energy++;
                UnityEngine.PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);

                // ReadSavedTime is called only on the step that makes energy exactly full.
                if (s_mainCamera.energy == s_mainCamera.FullEnergy)
                {
                    s_mainCamera.ReadSavedTime();
                }
            }
        }
        else if (starPercent >= 60 && starPercent < 85)
        {
            star_val = 2;
            if (s_mainCamera.energy < s_mainCamera.FullEnergy)
            {
                s_mainCamera.energy++;
                UnityEngine.PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);

                if (s_mainCamera.energy == s_mainCamera.FullEnergy)
                {
                    s_mainCamera.ReadSavedTime();
                }
            }
            UnityEngine.PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
        }
        else
        {
            star_val = 1;
        }

        // Hides the high-score share badge and makes it untappable. starAnimation shows it again
        // only when the run beats a non-zero stored best.
        high_Score_image = transform.FindChild("FB_Share_Score").gameObject;
        high_Score_image.collider.enabled = false;
        high_Score_image.renderer.enabled = false;
        high_Score_image.transform.FindChild("innerarrow").renderer.enabled = false;

        // The order here matters: the elapsed time must be set before select_Data merges it, and
        // total_star and high_score are loaded by select_Data before the reward branches and
        // starAnimation use them.
        current_Time = Time.time - scr_CannonMove.levelStartTime;
        select_Data();
        int coinCount = UnityEngine.PlayerPrefs.GetInt("coinsEarned", 0);
        int gemsCount = UnityEngine.PlayerPrefs.GetInt("gamesEarned", 0);

        // First clear of the row. One star pays 5 to 10 coins and two stars pay 15 to 25, because
        // Random.Range with ints excludes its upper bound.
        if (total_star == 0)
        {
            if (star_val == 1)
            {
                coins = UnityEngine.Random.Range(5, 11);
                gems = 0;
            }
            else if (star_val == 2)
            {
                coins = UnityEngine.Random.Range(15, 26);
                gems = 0;
            }
            else if (star_val == 3)
            {
                // Three stars pay one gem for each of the first six three-star clears per episode,
                // counted in a per-episode pref. After that they pay 40 to 50 coins.
                if (UnityEngine.PlayerPrefs.GetInt("3starCount_episod_" + s_menu.episod_no, 0) < 6)
                {
                    int count = UnityEngine.PlayerPrefs.GetInt("3starCount_episod_" + s_menu.episod_no, 0);
                    count++;
                    UnityEngine.PlayerPrefs.SetInt("3starCount_episod_" + s_menu.episod_no, count);
                    coins = 0;
                    gems = 1;
                }
                else
                {
                    coins = UnityEngine.Random.Range(40, 51);
                    gems = 0;
                }
            }
            // The collectCoins message gets only the coin amount, even when the reward is a gem.
            Camera.main.SendMessage("collectCoins", coins);

            UnityEngine.PlayerPrefs.SetInt("gamesEarned", gemsCount + gems);
            UnityEngine.PlayerPrefs.SetInt("coinsEarned", coinCount + coins);
        }
        else
        {
            // On a replay, coins are paid only when the star count rises: 1 to 2 pays 10 to 25, 1
            // to 3 pays 10 to 50, and 2 to 3 pays 25 to 50. Any other case pays nothing, and
            // replays never pay gems.
            if (total_star == 1 && star_val > 1)
            {
                if (star_val == 2)
                    coins = UnityEngine.Random.Range(10, 26);
                else if (star_val == 3)
                    coins = UnityEngine.Random.Range(10, 51);
            }
            else if (total_star == 2 && star_val > 2)
            {
                if (star_val == 3)
                {
                    coins = UnityEngine.Random.Range(25, 51);
                }
            }
            else
            {
                coins = 0;
            }
            gems = 0;
            Camera.main.SendMessage("collectCoins", coins);

            UnityEngine.PlayerPrefs.SetInt("gamesEarned", gemsCount + gems);
            UnityEngine.PlayerPrefs.SetInt("coinsEarned", coinCount + coins);
        }

        // Must follow the reward choice, because text_assign prints coins, gems and star_val.
        text_assign();

        // Shown once: the status pref is set before the popup opens. The background sits at z -8
        // and the popup at z -9, so the popup draws in front of it.
        if (UnityEngine.PlayerPrefs.GetInt("episod_0_status", 0) == 0)
        {
            GameObject Black_bg = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
            UnityEngine.PlayerPrefs.SetInt("episod_0_status", 1);
            if (!Black_bg.activeSelf)
            {
                Black_bg.SetActive(true);
                Black_bg.renderer.material.color = new Color(1, 1, 1, 1);
            }
            Black_bg.transform.localPosition = new Vector3(0, 0, -8f);
            GameObject episod_locked = (GameObject)Instantiate(Resources.Load("prefab/authorizePopUp"));
            episod_locked.transform.localPosition = new Vector3(episod_locked.transform.localPosition.x, episod_locked.transform.localPosition.y, -9);
            episod_locked.AddComponent<LabUnlock>();
            episod_locked.GetComponent<LabUnlock>().halloweenPopUp = "completed40";
            Camera.main.SendMessage("OpenPopUps", episod_locked);

            episod_locked = null;
        }

        yield return new WaitForSeconds(0.5f);
        // Every star's glow starts hidden at zero scale. In starAnimation only the CountryCode
        // "in" path grows it back.
        for (int i = 1; i <= 3; i++)
        {
            transform.FindChild("star_" + i).transform.FindChild("jyot").localScale = new Vector3(0, 0, 1);
            transform.FindChild("star_" + i).transform.FindChild("jyot").gameObject.SetActive(false);
        }

        // Opens this popup through the camera's OpenPopUps handler with a 0.7 s open time, and the
        // wait below matches it before clicks are allowed.
        s_touch_handler.openPopupTime = 0.7f;
        Camera.main.SendMessage("OpenPopUps", transform.gameObject);
        yield return new WaitForSeconds(0.7f);
        if (s_SettingScreen.sound_status == 1)
        {
            audio.volume = 1;
            audio.Play();
        }
        allow_click = true;
        // The reward goes into the shared balances only now, after the popup is open. They are
        // saved as floats under TotalCoins and TotalGems.
        if (coins + gems > 0)
        {
            s_mainCamera.Coins += coins;
            s_mainCamera.Gems += gems;

            UnityEngine.PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
            UnityEngine.PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
        }

        StartCoroutine(starAnimation());

        // Marks game completion so the one-time analytics block at the top of Start is skipped
        // next time.
        UnityEngine.PlayerPrefs.SetInt("allLevelCompletedCount", 1);
    }

    /// <summary>
    /// Destroys every GamePlayObject in the scene, then asks Unity to unload assets that nothing
    /// references any more.
    /// </summary>
    void GC_Collect()
    {
        var objects = FindObjectsOfType(typeof(GamePlayObject)) as GamePlayObject[];
        foreach (GamePlayObject gameObject in objects)
        {
            Destroy(gameObject.gameObject);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Fades the sprite in by raising alpha by 0.03 about every 0.01 s: 0, 0.03 … about 0.99,
    /// roughly 34 steps. The loop ends once the value passes 1, so the last alpha set is about
    /// 0.99.
    /// </summary>
    IEnumerator SetOpacity(tk2dSprite t)
    {
        float i = 0;
        while (i <= 1)
        {
            t.color = new Color(1, 1, 1, i);
            yield return new WaitForSeconds(0.01f);
            i += 0.03f;
        }
    }
    /// <summary>
    /// score_counter is started first so the score count runs alongside the star reveal. Each
    /// earned star takes about 0.5 s before the next one begins.
    /// </summary>
    IEnumerator starAnimation()
    {
        StartCoroutine(score_counter());
        for (int i = 1; i <= 3; i++)
        {
            if (star_val >= i)
            {
                GameObject star = GameObject.Find("star_" + i).transform.FindChild("star_active").gameObject;
                star.active = true;

                // Localized builds for CountryCode "in" snap the star to full size and fade it in.
                // All other cases bounce-scale it with iTween.
                if(SocialHandler.isLocalized && SocialHandler.CountryCode == "in")
                {
                    star.transform.localScale = Vector3.one;
                    StartCoroutine(SetOpacity(star.GetComponent<tk2dSprite>()));
                }
                else
                {
                    iTween.ScaleTo(star, iTween.Hash("x", 1, "y", 1, "easeType", "easeOutBounce", "time", 0.6f));
                }

                // Each star gets its own pooled firework, named by index, placed just in front at
                // z -5.5. destroyStars removes it after one second.
                GameObject star_particle = PoolManager.Spawn("CFXM_Firework_" + i.ToString());
                StartCoroutine(destroyStars(star_particle));
                star_particle.transform.position = new Vector3(star.transform.position.x, star.transform.position.y, -5.5f);
                star_particle = null;
                star = null;

                // Star sounds play only after Start has set allow_click, and only with sound on.
                if (allow_click && s_SettingScreen.sound_status == 1)
                {
                    if (i == 1)
                        audio.PlayOneShot(star_1);
                    else if (i == 2)
                        audio.PlayOneShot(star_2);
                    else if (i == 3)
                        audio.PlayOneShot(star_3);
                }
                transform.FindChild("star_" + i).transform.FindChild("star_inactive").gameObject.active = false;

                // This glow path checks only CountryCode, not isLocalized. It waits 0.2 s, grows
                // the glow to 0.42 over 0.3 s, spins its first child in an endless loop, and waits
                // 0.3 s, for the same 0.5 s as the other branch.
                if(SocialHandler.CountryCode == "in")
                {
                    yield return new WaitForSeconds(0.2f);
                    GameObject jyot = transform.FindChild("star_" + i).FindChild("jyot").gameObject;

                    jyot.transform.localScale = new Vector3(0, 0, 1);
                    jyot.SetActive(true);

                    iTween.ScaleTo(jyot, iTween.Hash("x", 0.42f, "y", 0.42f, "time", 0.3f, "easeType", "linear"));
                    iTween.RotateBy(jyot.transform.GetChild(0).gameObject, iTween.Hash("x", 0, "y", 0, "z", -2f, "time", 6, "loopType", "loop", "easeType", "linear"));

                    jyot = null;
                    yield return new WaitForSeconds(0.3f);
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);
                }                
            }
            else
            {
                transform.FindChild("star_" + i).transform.FindChild("star_inactive").gameObject.active = true;
                transform.FindChild("star_" + i).transform.FindChild("star_active").gameObject.active = false;
            }
        }

        // A stored best of zero means no earlier score was saved, so a first clear never shows the
        // new-best badge.
        if (scr_MC_Play.newScore > high_score && high_score != 0)
        {
            yield return new WaitForSeconds(0.5f);
            if (allow_click)
            {
                if (s_SettingScreen.sound_status == 1)
                {
                    audio.clip = high_score_sound;
                    audio.Play();
                }
                yield return new WaitForSeconds(0.2f);
                // The badge shrinks in from five times its size over 0.9 s. Its collider is turned
                // on only after 0.8 s, so it cannot be tapped mid-animation.
                high_Score_image.renderer.enabled = true;
                high_Score_image.transform.FindChild("innerarrow").renderer.enabled = true;
                iTween.ScaleFrom(high_Score_image, iTween.Hash("x", 5, "y", 5, "easeType", "linear", "time", 0.9f));
                yield return new WaitForSeconds(0.8f);
                high_Score_image.collider.enabled = true;
                if (allow_click)
                {
                    GameObject highScore_particle = PoolManager.Spawn("LevelComplete-new Best");
                    highScore_particle.transform.position = new Vector3(high_Score_image.transform.position.x, high_Score_image.transform.position.y, -5.5f);

                    iTween.ShakeRotation(transform.gameObject, iTween.Hash("x", 8, "y", 8, "z", 8, "time", 0.5f));
                    highScore_particle = null;
                }
                yield return new WaitForSeconds(0.8f);
            }
        }
    }

    /// <summary>
    /// Waits one second, then destroys the particle object spawned for a star.
    /// </summary>
    IEnumerator destroyStars(GameObject star)
    {
        yield return new WaitForSeconds(1f);
        Destroy(star);
    }

    /// <summary>
    /// Fills the reward labels. The format "#,###0" turns 1234 into "1,234" and 0 into "0".
    /// </summary>
    void text_assign()
    {
        tk2dTextMesh coin_text = transform.FindChild("reward").FindChild("coin_text").GetComponent<tk2dTextMesh>();
        coin_text.text = coins.ToString("#,###0");
        coin_text.Commit();
        coin_text = null;

        tk2dTextMesh gems_text = transform.FindChild("reward").FindChild("gems_text").GetComponent<tk2dTextMesh>();
        gems_text.text = gems.ToString("#,###0");
        gems_text.Commit();
        gems_text = null;

        tk2dTextMesh energy_text = transform.FindChild("reward").FindChild("energy_text").GetComponent<tk2dTextMesh>();
        // The label shows +1 for two or more stars, which matches the energy added in Start, and
        // -1 otherwise.
        if (star_val >= 2)
        {
            energy_text.text = "+1";
            energy_text.Commit();
            energy_text = null;
        }
        else
        {
            energy_text.text = "-1";
            energy_text.Commit();
            energy_text = null;
        }

        // In special mode the popup is laid out again: new title and footer text, the brag button
        // hidden, and the friend button moved into the freed space.
        if (SocialHandler.specialMode != string.Empty)
        {
            tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
            title_text.text = "Congratulations, Halloween Mode Completed!";
            title_text.scale = new Vector3(0.53f, 0.6f, 1);
            title_text.Commit();
            title_text = null;

            tk2dSlicedSprite text_back = transform.FindChild("text_back").GetComponent<tk2dSlicedSprite>();
            text_back.transform.localPosition = new Vector3(0, 1.15f, -0.5f);
            text_back.scale = new Vector3(6.82f, 1.29f, 1);

            tk2dTextMesh text_2 = text_back.transform.FindChild("text_2").GetComponent<tk2dTextMesh>();
            text_2.transform.localPosition = new Vector3(0, 0.33f, -0.6f);
            text_2.Commit();
            text_2 = null;

            text_2 = text_back.transform.FindChild("text_3").GetComponent<tk2dTextMesh>();
            text_2.transform.localPosition = new Vector3(0, -0.24f, -0.72f);
            text_2.text = "Please Share And Review Game!";
            text_2.Commit();
            text_2 = null;

            text_back = null;

            text_back = transform.FindChild("text_back_2").GetComponent<tk2dSlicedSprite>();
            text_back.transform.localPosition = new Vector3(0, -0.38f, -0.5f);
            text_back.scale = new Vector3(12.5f, 1.78f, 1);

            // The footer label is the first child of text_back_2, so its order under that object
            // matters.
            text_2 = text_back.transform.GetChild(0).GetComponent<tk2dTextMesh>();
            text_2.transform.localPosition = new Vector3(0, 0.0281f, -0.72f);
            text_2.text = "Stay Tuned With Zombie Ragdoll and Keep Playing.\nWe'll Keep Adding More Levels To Make Your Holidays Special.";
            text_2.Commit();
            text_back = null;
            text_2 = null;
            text_2 = null;

            GameObject btn_bag = transform.FindChild("btn_FB_All_Brag").gameObject;
            btn_bag.SetActive(false);
            btn_bag = null;

            btn_bag = transform.FindChild("btn_FB_Friend").gameObject;
            btn_bag.transform.localPosition = new Vector3(0.2062f, btn_bag.transform.localPosition.y, btn_bag.transform.localPosition.z);
            btn_bag = null;
        }
    }

    /// <summary>
    /// Counts the score labels up in ten steps, about 0.1 s each, while the stars animate. Both
    /// branches end by writing the exact values, which hides float rounding from the steps.
    /// </summary>
    IEnumerator score_counter()
    {
        tk2dTextMesh score_text = GameObject.Find("score").transform.FindChild("score_text").GetComponent<tk2dTextMesh>();
        tk2dTextMesh high_score_text = GameObject.Find("highScore").transform.FindChild("highscore_text").GetComponent<tk2dTextMesh>();
        if (s_SettingScreen.sound_status == 1)
        {
            audio.PlayOneShot(score_count);
        }
        float score;
        // A new best drives both labels to newScore. For example, with 1500 the step is 150,
        // showing 0, 150 … 1500 over about 1.1 s.
        if (high_score < scr_MC_Play.newScore)
        {
            score = scr_MC_Play.newScore;
            score = score / 10;
            for (float i = 0; i <= scr_MC_Play.newScore; i += score)
            {
                score_text.text = i.ToString("#,###0");
                score_text.Commit();
                high_score_text.text = i.ToString("#,###0");
                high_score_text.Commit();
                yield return new WaitForSeconds(0.1f);
            }
            score_text.text = scr_MC_Play.newScore.ToString("#,###0");
            score_text.Commit();
            high_score_text.text = scr_MC_Play.newScore.ToString("#,###0");
            high_score_text.Commit();
        }
        else
        {
            // Otherwise the count runs to the stored best, and the score label stops once it
            // passes newScore. For example, best 2000 and new 1300 step by 200, so the score label
            // shows 1200 last and then gets set to exactly 1300.
            score = high_score;
            score = score / 10;
            for (float i = 0; i <= high_score; i += score)
            {
                if (i <= scr_MC_Play.newScore)
                {
                    score_text.text = i.ToString("#,###0");
                    score_text.Commit();
                }

                high_score_text.text = i.ToString("#,###0");
                high_score_text.Commit();
                yield return new WaitForSeconds(0.1f);
            }

            score_text.text = scr_MC_Play.newScore.ToString("#,###0");
            score_text.Commit();

            high_score_text.text = high_score.ToString("#,###0");
            high_score_text.Commit();
        }
        score_text = null;
        high_score_text = null;
    }

    /// <summary>
    /// Loads the stored row for the level whose id is LevelEditor.EditLevel_ID, which int.Parse
    /// must be able to read. If no row matches, the fields keep their earlier values; if several
    /// match, the last one read wins.
    /// </summary>
    void select_Data()
    {
        dbcmd = s_mainCamera.dbcon.CreateCommand();
        string sql = "SELECT totalRetry,levelScore,levelTime,levelBestTime,totalStar FROM " + table_name + " WHERE id = " + (int.Parse(LevelEditor.EditLevel_ID)) + string.Empty;
        dbcmd.CommandText = sql;
        reader = dbcmd.ExecuteReader();
        while (reader.Read())
        {
            totalRetry_Count = reader.GetInt32(0);
            high_score = reader.GetInt32(1);
            levelTime = reader.GetFloat(2);
            BestTime = reader.GetFloat(3);
            total_star = reader.GetInt16(4);
        }
        dbcmd.Dispose();
        dbcmd = null;

        reader.Close();
        reader = null;
        sql = null;
        // A stored best time of zero counts as unset and is replaced. Otherwise the shorter time
        // wins: stored 45 and current 40 give 40.
        if (BestTime == 0 || BestTime > current_Time)
        {
            BestTime = current_Time;
        }
        // levelTime keeps the larger value. For example, stored 50 and current 40 raise
        // current_Time to 50, which insert_Data then saves.
        if (levelTime > current_Time)
        {
            current_Time = levelTime;
        }
        // The write has to run here, after the merged times and total_star are known.
        insert_Data();
    }

    /// <summary>
    /// Saves the merged results back to the same row. Stars and score each keep the higher of the
    /// stored and new values. Outside special mode it also starts
    /// CloudDataController.UpdateLevelData with the same stars, score and best time.
    /// </summary>
    void insert_Data()
    {
        dbcmd = s_mainCamera.dbcon.CreateCommand();
        string sql;

        float star_val_final;

        // check star progress 
        if (total_star > star_val)
        {
            star_val_final = total_star;
        }
        else
        {
            star_val_final = star_val;
        }

        // If the stored best is higher it is written back unchanged. Otherwise, on a tie or a new
        // best, this run's score is written.
        if (high_score > scr_MC_Play.newScore)
        {
            sql = "UPDATE " + table_name + " SET levelScore = " + high_score + ",levelTime = " + current_Time + ",levelBestTime = " + BestTime + ",totalStar = " + star_val_final + " WHERE id = " + (int.Parse(LevelEditor.EditLevel_ID)) + string.Empty;
            if (SocialHandler.specialMode == string.Empty)
                StartCoroutine(Camera.main.GetComponent<CloudDataController>().UpdateLevelData(int.Parse(LevelEditor.EditLevel_ID), 1, int.Parse(star_val_final.ToString()), high_score, BestTime));
        }
        else
        {
            sql = "UPDATE " + table_name + " SET levelScore = " + scr_MC_Play.newScore + ",levelTime = " + current_Time + ",levelBestTime = " + BestTime + ",totalStar = " + star_val_final + " WHERE id = " + (int.Parse(LevelEditor.EditLevel_ID)) + string.Empty;
            if (SocialHandler.specialMode == string.Empty)
                StartCoroutine(Camera.main.GetComponent<CloudDataController>().UpdateLevelData(int.Parse(LevelEditor.EditLevel_ID), 1, int.Parse(star_val_final.ToString()), scr_MC_Play.newScore, BestTime));
        }
        // The UPDATE runs through ExecuteReader, and the returned reader is not kept.
        dbcmd.CommandText = sql;
        dbcmd.ExecuteReader();

        dbcmd.Dispose();
        dbcmd = null;
        sql = null;
    }

    void Update()
    {
        // Only the first touch counts, and only when it ends or is cancelled. An object tagged
        // GUI_Button under it is passed to touch_handler.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag == "GUI_Button")
                    {
                        StartCoroutine(touch_handler(hit.transform.gameObject));
                    }
                }
            }
        }

        // The back key follows the close path without the button's 0.6 s delay. It needs
        // allow_click and the shared allow_backPress flag.
        if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
        {
            allow_click = false;
            scr_MC_Play.level_complete_called = 0;
            StartCoroutine(OnClose());
        }
    }

    /// <summary>
    /// Returns to level select. It clears the shared round statics, removes gameplay objects, and
    /// sets the episode from the level id in blocks of 20: id 40 gives 2, id 41 gives ceil(2.05) =
    /// 3.
    /// </summary>
    IEnumerator OnClose()
    {
        scr_MC_Play.zombiTarget = 0;
        scr_MC_Play.newScore = 0;
        scr_MC_Play.maxScore = 0;
        GC_Collect();
        yield return new WaitForSeconds(0.6f);
        s_levelPower.levelPower_Active = false;
        s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20f);
        s_menu_scroll.do_click = 0;
        yield return new WaitForSeconds(0.5f);
        s_touch_handler.closePopupTime = 0.5f;
        Camera.main.SendMessage("ClosePopUps", transform.gameObject);
        scr_MC_Play.game_mode = 0;
        // Deactivating gameplay_top recursively and then reactivating only its root leaves all its
        // children turned off.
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
        // The level-select scripts are enabled again, after the screen's objects are reactivated.
        level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
        level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
        level_Screen = null;
        menu = null;
        gameplay_top = null;
    }

    IEnumerator touch_handler(GameObject Btn)
    {
        // Runs on every GUI tap, even one that the allow_click gate ignores.
        scr_MC_Play.level_complete_called = 0;
        if (Btn.name == "btn_close" && allow_click)
        {
            allow_click = false;
            scr_MC_Play.level_complete_called = 0;
            iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            // Waits 0.6 s so the punch animation and tap sound can play before the popup starts
            // closing.
            yield return new WaitForSeconds(0.6f);
            StartCoroutine(OnClose());
        }
        else if (Btn.name == "btn_menu" && allow_click)
        {
            allow_click = false;
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            StartCoroutine(onMenuClick());
        }
        else if (Btn.name == "btn_rate" && allow_click)
        {
            allow_click = false;
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));

            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            yield return new WaitForSeconds(0.5f);
            // Only the online path sets allow_click back to true; the offline path leaves it false
            // while the alert is open. The alert gets an s_closeZombieShop component, and
            // last_Screen is set to allLevelCompleted before it opens.
            if (s_mainCamera.isInternetAvailable())
            {
                SocialHandler.FLURRYHALPER("Rate Us", "03_Rate_Us_Location", "All Level Complete");
                SocialHandler.FLURRYHALPER("Rate Us", "01_Rate_Us_YES", s_mainCamera.lastLevel.ToString());

                allow_click = true;
                Application.OpenURL(SocialHandler.RateUrl);
            }
            else
            {
                // Slides this popup off to x = -20 before opening the connection alert on top.
                iTween.MoveTo(transform.gameObject, iTween.Hash("x", -20, "easeType", "linear", "time", 0.25f));
                GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                connection_error.AddComponent<s_closeZombieShop>();
                s_touch_handler.openPopupTime = 0.3f;
                ShopDetails_Weapon.last_Screen = "allLevelCompleted";
                Camera.main.SendMessage("OpenPopUps", connection_error);
            }
        }
        else if (Btn.name == "btn_FB_Friend" && allow_click)
        {
            allow_click = false;
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            yield return new WaitForSeconds(0.5f);
            if (s_mainCamera.isInternetAvailable())
            {
                // Tells the Facebook flow which screen it came from. allow_click stays false after
                // this call.
                h_FBLoadData.FB_lastScreen = "FinallevelComplete";
                GameObject.Find("menu").SendMessage("FBLevelComplete");
            }
            else
            {
                s_FBConnectionError.lastPopUp = "allLevelComplete";
                iTween.MoveTo(transform.gameObject, iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.2f));
                GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                connectionError.AddComponent<s_FBConnectionError>();
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", connectionError);
            }
        }
        else if (Btn.name == "btn_FB_All_Brag" && allow_click)
        {
            allow_click = false;
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            yield return new WaitForSeconds(0.5f);
            if (s_mainCamera.isInternetAvailable())
            {
                h_FBLoadData.FB_lastScreen = "FinallevelComplete";
                GameObject.Find("menu").SendMessage("Facebook_FinalComp_Brag_FR");
                // The brag path is the only Facebook branch here that turns allow_click back on,
                // 0.5 s after sending.
                yield return new WaitForSeconds(0.5f);
                allow_click = true;
            }
            else
            {
                s_FBConnectionError.lastPopUp = "allLevelComplete";
                iTween.MoveTo(transform.gameObject, iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.2f));
                GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                connectionError.AddComponent<s_FBConnectionError>();
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", connectionError);
            }
        }
        else if (Btn.name == "FB_Share_Score" && allow_click)
        {
            allow_click = false;
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tap_sound);
            }
            yield return new WaitForSeconds(0.5f);
            if (s_mainCamera.isInternetAvailable())
            {
                h_FBLoadData.FB_lastScreen = "FinallevelComplete";

                // Passes star_val to the menu's share handler. With RequireReceiver, Unity logs an
                // error if nothing on the menu handles the message. The badge's collider is then
                // turned off so it cannot be shared again from this popup.
                GameObject.Find("menu").SendMessage("Facebook_LevelCom_highScore", star_val, SendMessageOptions.RequireReceiver);
                Btn.collider.enabled = false;
            }
            else
            {
                iTween.MoveTo(transform.gameObject, iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.2f));
                // This offline path waits an extra 0.3 s for the slide-out before opening the
                // alert.
                yield return new WaitForSeconds(0.3f);
                GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                connection_error.AddComponent<s_closeZombieShop>();
                s_touch_handler.openPopupTime = 0.3f;
                ShopDetails_Weapon.last_Screen = "FB_zombie_Completed";
                Camera.main.SendMessage("OpenPopUps", connection_error);
                connection_error = null;
            }
        }
    }

    /// <summary>
    /// Returns to the main menu instead of level select. On top of the close path's resets, it
    /// clears the retry count and free-power flag and stamps FreeRetryTime with the current time.
    /// </summary>
    IEnumerator onMenuClick()
    {
        UnityEngine.PlayerPrefs.SetInt("NumberOfRetry", 0);
        UnityEngine.PlayerPrefs.SetInt("gotFreePower", 0);
        UnityEngine.PlayerPrefs.SetString("FreeRetryTime", DateTime.Now.ToBinary().ToString());
        scr_MC_Play.zombiTarget = 0;
        scr_MC_Play.newScore = 0;
        scr_MC_Play.maxScore = 0;
        s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20f);
        s_menu_scroll.do_click = 0;
        s_menu_scroll.menu_flag = true;
        yield return new WaitForSeconds(0.6f);
        GC_Collect();
        yield return new WaitForSeconds(0.5f);
        s_levelPower.levelPower_Active = false;
        // Sets the episode number again with the same ceil(id / 20) formula used above.
        s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20f);
        s_menu_scroll.do_click = 0;
        yield return new WaitForSeconds(0.5f);
        s_touch_handler.closePopupTime = 0.5f;
        Camera.main.SendMessage("ClosePopUps", transform.gameObject);
        scr_MC_Play.game_mode = 0;
        GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
        gameplay_top.SetActiveRecursively(false);
        gameplay_top.active = true;
        // Sets the shared flags that the main menu scripts read once they are enabled below.
        s_menu.episod_rays = true;
        s_menu_scroll.pop_up_Flag = false;
        GameObject menu = GameObject.Find("menu").gameObject;
        menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
        menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
        GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
        main_Screen.SetActiveRecursively(true);
        main_Screen.GetComponent<s_menu>().enabled = true;
        main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
        menu = null;
        main_Screen = null;
        gameplay_top = null;
    }

    /// <summary>
    /// Picks the badge's inner sprite by name: 0 shows the arrow and 1 shows the accept mark. Any
    /// other value keeps the current sprite, yet every call still turns on the badge's collider.
    /// </summary>
    void changeHighScoreImage(int check)
    {
        tk2dSprite high_Score_image_check = transform.FindChild("FB_Share_Score").FindChild("innerarrow").GetComponent<tk2dSprite>();
        transform.FindChild("FB_Share_Score").collider.enabled = true;
        if (check == 0)
        {
            high_Score_image_check.spriteId = high_Score_image_check.GetSpriteIdByName("new-best-arrow");
        }
        else if (check == 1)
        {
            high_Score_image_check.spriteId = high_Score_image_check.GetSpriteIdByName("new-best-accept");
        }
    }

    /// <summary>
    /// Sets allow_click back to true and, with sound on, restores full volume. No code in this
    /// class calls it.
    /// </summary>
    void setBool()
    {
        allow_click = true;
        if (s_SettingScreen.sound_status == 1)
        {
            audio.volume = 1;
        }
    }
}
