/*
 * Runs one play session. Static score counters, level-complete state and pause state are shared
 * with other scripts. This component handles the back key, the level-complete sequence, quitting
 * to the level menu, and buying powers in the level with gems. levelComplete moves
 * level_complete_called from 0 to 1, and then it or Update (on a touch release or Escape) sets it
 * to 2 and calls callLCPopUps. Because of that, the completion popup opens only once while the
 * flag stays at 2. To buy a power, its scr_CannonMove field is first marked with -5; gpBuyPower
 * opens the in-app screen, and then checkForInappPower charges for the marked power or
 * resetPowerValues clears the marks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scr_MC_Play : MonoBehaviour
{

    /// <summary>
    /// Gates sounds and the bonus countdown: both run only while this is above zero. callQuit and
    /// OnDestroy set it back to 0.
    /// </summary>
    public static int zombiTarget = 0;
    /// <summary>
    /// Built up with += in levelComplete, and cleared in this component only by OnDestroy.
    /// </summary>
    public static int maxScore = 0;
    public static int newScore = 0;
    /// <summary>
    /// 0 means the level is not complete yet, 1 means the bonus sequence is running and can be
    /// skipped, and 2 means the completion popup has been opened.
    /// </summary>
    public static int level_complete_called = 0;
    /// <summary>
    /// Set to 5000 by scoreTimer and lowered by 100 per second for at most 25 seconds, so it never
    /// ends below 2500.
    /// </summary>
    public static int bonousScore = 0;

    public static int TOTALTARGETS = 0;
    /// <summary>
    /// levelComplete turns 75% of this count, rounded down, into obstacle points.
    /// </summary>
    public static int TOTALOBSTACLES = 0;

    /// <summary>
    /// Static and found by object name, so the lookup happens only on the first init_gameplay call
    /// while the field is null.
    /// </summary>
    public static tk2dTextMesh txtMScore;
    public static tk2dTextMesh txtMTarget;

    GameObject go_inApp;
    /// <summary>
    /// Compared with scr_CannonMove.TotalZombies in callQuit and used in levelComplete to score
    /// each allowed zombie the level did not require.
    /// </summary>
    public static int ALLOWED_ZOMBIE = 12;

    private static AudioSource audioSource;
    public static List<AudioClip> ac_CommonSounds;
    public static List<int> zombieTypes;

    GameObject goGPPower;

    /// <summary>
    /// 1 while the pause popup or the in-app screen is open. levelComplete opens the completion
    /// popup itself only when this is 0.
    /// </summary>
    public static int Pause_active;
    /// <summary>
    /// Escape opens the pause popup only in mode 1; callQuit sets it to 0 when it returns to the
    /// menu.
    /// </summary>
    public static int game_mode;

    /// <summary>
    /// Must run before playCommonSounds, which reads audioSource and ac_CommonSounds without null
    /// checks. Each cache is filled only while null, so later calls reuse the static values.
    /// </summary>
    void init_gameplay()
    {
        if (txtMScore == null)
        {
            txtMScore = GameObject.Find("Score").GetComponent<tk2dTextMesh>();
        }

        if (txtMTarget == null)
        {
            txtMTarget = GameObject.Find("Targets").GetComponent<tk2dTextMesh>();
        }

        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        if (ac_CommonSounds == null)
        {
            // The order of these loads is the id that playCommonSounds takes: 0–4 are collision
            // and rolling sounds, 5–7 are screams, and 8–10 are the gore versions of 5–7 in the
            // same order.
            ac_CommonSounds = new List<AudioClip>();

            ac_CommonSounds.Add((AudioClip)Resources.Load("ZombieObjectCollide"));
            ac_CommonSounds.Add((AudioClip)Resources.Load("WoodenCollide"));
            ac_CommonSounds.Add((AudioClip)Resources.Load("WoodenStickCollide"));
            ac_CommonSounds.Add((AudioClip)Resources.Load("MetalCollide"));
            ac_CommonSounds.Add((AudioClip)Resources.Load("WheelRolling"));

            ac_CommonSounds.Add((AudioClip)Resources.Load("Zombie Scream/ZombieScreamSpike"));
            ac_CommonSounds.Add((AudioClip)Resources.Load("Zombie Scream/ZombieScreamCut"));
            ac_CommonSounds.Add((AudioClip)Resources.Load("Zombie Scream/ZombieGirlKill"));
            ac_CommonSounds.Add((AudioClip)Resources.Load("Zombie Scream/ZombieScreamSpike-Gore"));
            ac_CommonSounds.Add((AudioClip)Resources.Load("Zombie Scream/ZombieScreamCut-Gore"));
            ac_CommonSounds.Add((AudioClip)Resources.Load("Zombie Scream/ZombieGirlKill-Gore"));

        }
    }

    /// <summary>
    /// Plays a cached clip on the shared source only when the sound setting is 1 and targets
    /// remain. For example, id 6 plays ZombieScreamCut at the given volume.
    /// </summary>
    public static void playCommonSounds(int id, float volume)
    {
        if (s_SettingScreen.sound_status == 1 && zombiTarget > 0)
        {
            audioSource.volume = volume;
            audioSource.PlayOneShot(ac_CommonSounds[id]);
        }
    }

    /// <summary>
    /// Resets the score text, waits one second, then takes 100 off the 5000 bonus before each
    /// one-second wait. If the targets reach 0 after 10 passes, the bonus stays at 4000.
    /// </summary>
    IEnumerator scoreTimer()
    {
        bonousScore = 5000;

        txtMScore.text = "0";
        // tk2d text meshes show a new text only after Commit.
        txtMScore.Commit();
        yield return new WaitForSeconds(1f);

        int time = 25;
        while (time > 0 && zombiTarget > 0)
        {
            time--;

            bonousScore -= 100;
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Clamps energy to 0–10 before saving, so an energy of 12 is stored as 10. Coins and gems are
    /// saved unchanged.
    /// </summary>
    void updateData()
    {
        if (s_mainCamera.energy > 10)
        {
            s_mainCamera.energy = 10;
        }

        if (s_mainCamera.energy < 0)
        {
            s_mainCamera.energy = 0;
        }

        PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
        PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
        PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
    }

    void Update()
    {
        // A tap lets the player skip the bonus animation. The flag is set to 2 before the popup
        // opens, so the check at the end of levelComplete, which needs 1, does not open it again.
        if (level_complete_called == 1 && Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                level_complete_called = 2;

                StopAllCoroutines();
                Destroy(GameObject.Find("BonusSettingObject"));

                callLCPopUps();
            }
        }

        if ((Input.GetKeyDown(KeyCode.Escape)))
        {
            // A pause opens only during play, while targets remain, when touch is allowed and when
            // no pause is open yet.
            if (game_mode == 1 && zombiTarget > 0 && scr_CannonMove.allowTouch == 1 && Pause_active == 0)
            {
                if (scr_CannonMove.TotalZombies > 0 || scr_CannonMove.ZPUSED >= 0)
                {
                    Pause_active = 1;
                    scr_CannonMove.allowTouch = 0;

                    GameObject goPopup = (GameObject)Instantiate(Resources.Load("prefab/pause"));

                    if (s_SettingScreen.sound_status == 1)
                    {
                        goPopup.audio.Play();
                    }

                    s_touch_handler.openPopupTime = 0.7f;

                    Camera.main.SendMessage("OpenPopUps", goPopup);

                    // Saves the kill count when the game pauses.
                    PlayerPrefs.SetInt("TotalKilledZombie", scr_CannonMove.TOTALKILLEDZOMBIE);
                    goPopup = null;
                }
            }

            // Escape also skips the level-complete wait, in the same way as a tap.
            if (level_complete_called == 1)
            {
                level_complete_called = 2;

                StopAllCoroutines();
                Destroy(GameObject.Find("BonusSettingObject"));

                callLCPopUps();
            }
        }
    }

    /// <summary>
    /// Turns off touch and cannon movement first, so nothing fires during the quit. With no power
    /// cut, it returns straight to the menu if TotalZombies still equals ALLOWED_ZOMBIE or, for
    /// levels 1–9, if the reduce_energy pref is 0. Every other case freezes physics and asks for
    /// confirmation.
    /// </summary>
    IEnumerator callQuit()
    {
        scr_CannonMove.allowTouch = 0;
        scr_CannonMove.allowCannonMove = 0;

        if (scr_CannonMove.powerCut == 0)
        {
            if (scr_CannonMove.TotalZombies == ALLOWED_ZOMBIE || (PlayerPrefs.GetInt("reduce_energy", 0) == 0 && int.Parse(LevelEditor.EditLevel_ID) <= 9))
            {
                s_menu_scroll.pop_up_Flag = true;

                PlayerPrefs.SetInt("NumberOfRetry", 0);

                zombiTarget = 0;
                newScore = 0;

                // Gives back one energy, but only when the reduce_energy pref is set and energy is
                // below 10.
                if (s_mainCamera.energy < 10 && PlayerPrefs.GetInt("reduce_energy", 0) > 0)
                {
                    s_mainCamera.energy = s_mainCamera.energy + 1;
                }

                // Adds the coins and gems collected in the level to the totals.
                s_mainCamera.Coins += s_levelPower.totalCoins;
                s_mainCamera.Gems += s_levelPower.totalGems;

                if (PlayerPrefs.GetInt("gotFreePower") == 1)
                {
                    PlayerPrefs.SetInt("gotFreePower", 0);
                    // Stores the current time as the string form of DateTime.ToBinary.
                    PlayerPrefs.SetString("FreeRetryTime", DateTime.Now.ToBinary().ToString());
                }

                s_levelPower.levelPower_Active = false;
                GC_Collect();

                // Uses float division so that rounding up works: level 20 gives episode 1, and
                // level 21 gives 21/20 = 1.05, which rounds up to 2.
                s_menu.episod_no = Mathf.CeilToInt( (float.Parse(LevelEditor.EditLevel_ID) / 20));
                yield return new WaitForSeconds(0.5f);

                // load back menu
                game_mode = 0;

                // Hides gameplay_top and all its children, then turns only the root back on, so
                // its children stay hidden.
                GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
                gameplay_top.SetActiveRecursively(false);
                gameplay_top.active = true;

               
                Pause_active = 0;

                s_menu_scroll.do_click = 0;
                s_menu_scroll.pop_up_Flag = false;

                GameObject menu = GameObject.Find("menu").gameObject;
                menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
                menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);

                GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
                level_Screen.SetActiveRecursively(true);
                level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
                level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;

                s_level_lock.level_flag = true;
            }
            else
            {
                // Saves each zombie's current velocity in SleepVelocity before putting its
                // rigidbody to sleep. This keeps the motion value that Sleep would otherwise stop.
                foreach (GameObject GPO in FindObjectsOfType(typeof(GameObject)))
                {
                    if (GPO.GetComponent<Rigidbody>() != null)
                    {
                        if (GPO.gameObject.GetComponent<scr_Zombi>() != null)
                        {
                            GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity = GPO.gameObject.rigidbody.velocity;
                        }
                        GPO.rigidbody.Sleep();
                    }
                }
                
				yield return new WaitForSeconds(0.6f);

                GameObject quit_confirm = (GameObject)Instantiate(Resources.Load("prefab/p_quit_confirm"));
                s_touch_handler.openPopupTime = 0.7f;
                Camera.main.SendMessage("OpenPopUps", quit_confirm);
            }
        }
        else
        {
            // While powerCut is nonzero, quitting always freezes physics and asks for
            // confirmation.
            foreach (GameObject GPO in FindObjectsOfType(typeof(GameObject)))
            {
                if (GPO.GetComponent<Rigidbody>() != null)
                {
                    if (GPO.gameObject.GetComponent<scr_Zombi>() != null)
                    {
                        GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity = GPO.gameObject.rigidbody.velocity;
                    }
                    GPO.rigidbody.Sleep();
                }
            }
            
            yield return new WaitForSeconds(0.6f);

            GameObject quit_confirm = (GameObject)Instantiate(Resources.Load("prefab/p_quit_confirm"));
            s_touch_handler.openPopupTime = 0.7f;
            Camera.main.SendMessage("OpenPopUps", quit_confirm);
        }
    }

    /// <summary>
    /// Destroys the whole GameObject of every GamePlayObject in the scene.
    /// </summary>
    void GC_Collect()
    {
        foreach (GamePlayObject destroyobj in FindObjectsOfType(typeof(GamePlayObject)))
        {
            Destroy(destroyobj.gameObject);
        }
    }

    /// <summary>
    /// Does not reset level_complete_called or bonousScore.
    /// </summary>
    void OnDestroy()
    {
        newScore = 0;
        zombiTarget = 0;
        maxScore = 0;
    }

    /// <summary>
    /// Adds the level's maximum score, then plays the bonus animation for unused zombies before
    /// opening the completion popup. Example: requireZombie 5 gives hskZombie 3 and nkZombie 2,
    /// which is 4500 + 1500. The unused allowance gives (12 - 5) × 3000 = 21000, and 20 obstacles
    /// give floor(15) × 25 = 375. Together that adds 27375.
    /// </summary>
    public static IEnumerator levelComplete()
    {
        if (level_complete_called == 0)
        {
            level_complete_called = 1;

            int requireZombie = 0;

            if (SocialHandler.specialMode == string.Empty)
            {
                // Normal level IDs start at 1 and index mlist_zombie from 0. Special-mode levels
                // are offset by specialModeLevel + 1.
                requireZombie = s_mainCamera.mlist_zombie[int.Parse(LevelEditor.EditLevel_ID) - 1].zombieCount;
            }
            else
            {
                requireZombie = s_mainCamera.mlist_zombieSpecialEdition[(int.Parse(LevelEditor.EditLevel_ID) - (SocialHandler.specialModeLevel + 1))].zombieCount;
            }

            int hskZombie = Mathf.CeilToInt(requireZombie / 2f);
            int nkZombie = requireZombie - hskZombie;

            maxScore += hskZombie * 1500;
            maxScore += nkZombie * 750;

            maxScore += (ALLOWED_ZOMBIE - requireZombie) * 3000;

            int obstaclesScore = Mathf.FloorToInt(TOTALOBSTACLES * 75f / 100f);
            maxScore += obstaclesScore * 25;

            // A magnet_power of -2 or below marks a magnet that is in use (checkForInappPower sets
            // -2), so its sound object is removed here.
            if (scr_CannonMove.magnet_power <= -2)
            {
                Destroy(GameObject.Find("p_MgtSound(Clone)0"));
            }


            if (scr_CannonMove.skip_power != -2 && int.Parse(LevelEditor.EditLevel_ID) > 5)
            {
                //level was not skiped. Then only show ttc button

                GameObject goTTC = null;
                // The TTC bonus button appears at most three times, counted in PlayerPrefs across
                // all sessions.
                int BtnTTCCount = PlayerPrefs.GetInt("BtnTTCCount", 0);
                if (BtnTTCCount < 3)
                {
                    goTTC = (GameObject)Instantiate(Resources.Load("LC_Objects/Others/p_BonusTTC"));
                    BtnTTCCount++;
                    PlayerPrefs.SetInt("BtnTTCCount", BtnTTCCount);
                }

                GameObject goCannon = null;
                // Looks for a spawned cannon first and falls back to a cannon placed in the scene.
                goCannon = GameObject.Find("p_Cannon(Clone)");

                if (goCannon == null)
                {
                    goCannon = GameObject.Find("p_Cannon");
                }

                // With more than 5 zombies left, it waits 5 + 0.5 per zombie, so 8 zombies give 9
                // seconds. With 1–5 zombies it waits 0.5 each, so 4 give 2 seconds. With none left
                // there is no wait.
                if (scr_CannonMove.TotalZombies > 5)
                {
                    if (goTTC != null)
                    {
                        iTween.MoveTo(goTTC, iTween.Hash("y", -4.3f, "easeType", "linear", "time", 0.5f, "delay", 2));
                    }

                    goCannon.SendMessage("bonusZombieAnimation1");
                    yield return new WaitForSeconds(5f + 0.5f * scr_CannonMove.TotalZombies);
                }
                else if (scr_CannonMove.TotalZombies > 0)
                {
                    if (goTTC != null)
                    {
                        iTween.MoveTo(goTTC, iTween.Hash("y", -4.3f, "easeType", "linear", "time", 0.5f));    
                    }

                    goCannon.SendMessage("bonusZombieAnimation2");
                    yield return new WaitForSeconds(0.5f * scr_CannonMove.TotalZombies);
                }

                if (goTTC != null)
                {
                    // Sets the button at the end point of its tween directly.
                    goTTC.transform.position = new Vector3(0f, -4.3f, -4f);    
                }
                
                goTTC = null;
            }
            else
            {
                // A skipped level or a level up to 5 has no bonus stage, so the pause flag is
                // cleared and the popup opens at once.
                Pause_active = 0;
            }


            // If a tap or Escape already set the flag to 2 during the wait, callLCPopUps is not
            // called a second time.
            if (Pause_active == 0 && level_complete_called == 1)
            {
                level_complete_called = 2;
                callLCPopUps();
            }
        }
    }

    private static void callLCPopUps()
    {
        Destroy(GameObject.Find("p_BonusTTC(Clone)"));

        // Each zombie left adds 3000 plus 100 per zombie left. For example, 4 zombies add 4 × 3400
        // = 13600.
        newScore += (scr_CannonMove.TotalZombies * (3000 + scr_CannonMove.TotalZombies * 100));

        GameObject goDL;

        // Reuses an existing level_completed child under menu. Otherwise it creates one, parents
        // it to menu and names it, so later lookups find it.
        if (GameObject.Find("menu").transform.FindChild("level_completed") == null)
        {
            goDL = (GameObject)Instantiate(Resources.Load("level_completed"));
            goDL.transform.parent = GameObject.Find("menu").transform;
            goDL.name = "level_completed";
        }
        else
        {
            goDL = GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
        }

        goDL.SetActiveRecursively(true);

        goDL.transform.GetComponent<s_level_completed>().enabled = true;

        goDL.SendMessage("init_levelComplete");
        goDL = null;
    }

    /// <summary>
    /// Stores the power button for checkForInappPower, opens the in-app screen and freezes physics.
    /// After 0.8 seconds it marks the game paused and asks the screen to load coin data.
    /// RequireReceiver makes Unity log an error if nothing handles LoadCoinData.
    /// </summary>
    IEnumerator gpBuyPower(GameObject goPower)
    {
        goGPPower = goPower;

        go_inApp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
        go_inApp.SetActive(true);

        s_menu_scroll.pop_up_Flag = true;
        scr_CannonMove.allowTouch = 0;

        foreach (GameObject GPO in FindObjectsOfType(typeof(GameObject)))
        {
            if (GPO.GetComponent<Rigidbody>() != null)
            {
                if (GPO.gameObject.GetComponent<scr_Zombi>() != null)
                {
                    GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity = GPO.gameObject.rigidbody.velocity;
                }
                GPO.rigidbody.Sleep();
            }
        }
        
        yield return new WaitForSeconds(0.8f);

        PlayerPrefs.SetString("shopVisit_Type", "defined");
        // Counts this visit as interest for the first user category.
        s_userCategory.mlist_userCategory[0].very_interested++;

        scr_CannonMove.allowTouch = 0;

        Pause_active = 1;
        scr_CannonMove.allowCannonMove = 0;

        int inAppValue = 2;

        GameObject inapp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
        inapp.SetActive(true);

        PlayerPrefs.SetString("gemsIAPLocation", "GamePlay Powers");

        ShopDetails_Weapon.last_Screen = string.Empty;

        s_touch_handler.openPopupTime = 0.7f;

        inapp.SendMessage("LoadCoinData", inAppValue, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Handles only the first power field that holds -5, checked in this order: ghost, magnet,
    /// sticky, trajectory, skip, ttr. Prices are looked up by power_id: 4, 2, 1, 7 and 5. If there
    /// are enough gems, the price is taken and the power turned on; otherwise the field goes back
    /// to 0.
    /// </summary>
    void checkForInappPower()
    {
        int gamePrice = 0;
        // A snapshot taken before any charge, so the spendGems call at the end reports the amount
        // charged. For example, 50 gems before and a price of 30 sends 30, and a failed purchase
        // sends 0.
        float gems = s_mainCamera.Gems;

        if (scr_CannonMove.ghost_power == -5)
        {
            try
            {
                gamePrice = s_levelPower.mlist_power.Find(p => (p.power_id == 4)).gamePrice;
            }
            catch (UnityException ex)
            {
                Debug.LogError("Error : " + ex.StackTrace);
            }

            if (gamePrice <= s_mainCamera.Gems)
            {
                s_mainCamera.Gems -= gamePrice;

                // A bought ghost or ttr power shows a quantity of "1" on its button in place of
                // the label.
                scr_CannonMove.ghost_power = 1;
                scr_CannonMove.allowTouch = 1;

                goGPPower.transform.FindChild("label").transform.gameObject.SetActiveRecursively(false);

                tk2dTextMesh txtMesh = goGPPower.transform.FindChild("qty_text").GetComponent<tk2dTextMesh>();
                txtMesh.gameObject.SetActiveRecursively(true);
                txtMesh.text = "1";

                txtMesh.Commit();

                txtMesh = null;
            }
            else
            {
                scr_CannonMove.ghost_power = 0;
            }
        }
        else if (scr_CannonMove.magnet_power == -5)
        {
            try
            {
                gamePrice = s_levelPower.mlist_power.Find(p => (p.power_id == 2)).gamePrice;
            }
            catch (UnityException ex)
            {
                Debug.LogError("Error : " + ex.StackTrace);
            }

            if (gamePrice <= s_mainCamera.Gems)
            {
                s_mainCamera.Gems -= gamePrice;

                // Makes the button fully opaque, switches it to the sprite named after the button
                // object, and changes the label to the done icon.
                tk2dSprite sprite = goGPPower.transform.GetComponent<tk2dSprite>();
                sprite.color = new Color(1f, 1f, 1f, 1f);
                sprite.spriteId = sprite.GetSpriteIdByName(goGPPower.name);
                sprite = null;

                GameObject label = goGPPower.transform.FindChild("label").gameObject;

                label.GetComponent<tk2dSprite>().spriteId = label.GetComponent<tk2dSprite>().GetSpriteIdByName("sml-done-icon");
                label.SetActive(true);
                label.transform.FindChild("qty_text").gameObject.SetActive(false);

                goGPPower.transform.FindChild("qty_text").gameObject.SetActive(false);
                label = null;

                scr_CannonMove player = FindObjectOfType(typeof(scr_CannonMove)) as scr_CannonMove;
                player.SendMessage("addMegnetCollider");
                player = null;

                // -2 marks an active magnet; levelComplete checks for this value.
                scr_CannonMove.magnet_power = -2;
                scr_CannonMove.allowTouch = 1;
            }
            else
            {
                scr_CannonMove.magnet_power = 0;
            }
        }
        else if (scr_CannonMove.sticky_power == -5)
        {
            scr_CannonMove.sticky_power = 1;
        }
        else if (scr_CannonMove.trj_power == -5)
        {
            try
            {
                gamePrice = s_levelPower.mlist_power.Find(p => (p.power_id == 1)).gamePrice;
            }
            catch (UnityException ex)
            {
                Debug.LogError("Error : " + ex.StackTrace);
            }

            if (gamePrice <= s_mainCamera.Gems)
            {
                s_mainCamera.Gems -= gamePrice;

                // Holds 1 while TrajectoryStuff runs, because SendMessage calls it at once, and
                // then becomes -2.
                scr_CannonMove.trj_power = 1;

                tk2dSprite sprite = goGPPower.transform.GetComponent<tk2dSprite>();
                sprite.color = new Color(1f, 1f, 1f, 1f);
                sprite.spriteId = sprite.GetSpriteIdByName(goGPPower.name);
                sprite = null;

                GameObject label = goGPPower.transform.FindChild("label").gameObject;

                label.GetComponent<tk2dSprite>().spriteId = label.GetComponent<tk2dSprite>().GetSpriteIdByName("sml-done-icon");
                label.SetActive(true);
                label.transform.FindChild("qty_text").gameObject.SetActive(false);

                goGPPower.transform.FindChild("qty_text").gameObject.SetActive(false);
                label = null;

                scr_CannonMove player = FindObjectOfType(typeof(scr_CannonMove)) as scr_CannonMove;
                player.SendMessage("TrajectoryStuff");
                player = null;

                scr_CannonMove.trj_power = -2;
                scr_CannonMove.allowTouch = 1;
            }
            else
            {
                scr_CannonMove.trj_power = 0;
            }
        }
        else if (scr_CannonMove.skip_power == -5)
        {
            try
            {
                gamePrice = s_levelPower.mlist_power.Find(p => (p.power_id == 7)).gamePrice;
            }
            catch (UnityException ex)
            {
                Debug.LogError("Error : " + ex.StackTrace);
            }

            if (gamePrice <= s_mainCamera.Gems)
            {
                s_mainCamera.Gems -= gamePrice;

                tk2dSprite sprite = goGPPower.transform.GetComponent<tk2dSprite>();
                sprite.color = new Color(1f, 1f, 1f, 1f);
                sprite.spriteId = sprite.GetSpriteIdByName(goGPPower.name);
                sprite = null;

                GameObject label = goGPPower.transform.FindChild("label").gameObject;

                label.GetComponent<tk2dSprite>().spriteId = label.GetComponent<tk2dSprite>().GetSpriteIdByName("sml-done-icon");
                label.SetActive(true);
                label.transform.FindChild("qty_text").gameObject.SetActive(false);

                goGPPower.transform.FindChild("qty_text").gameObject.SetActive(false);
                label = null;

                // Spawns the level-skip saw and replaces its scr_BonusSaw_Update with
                // scr_LevelSkipSaw on the saw child.
                GameObject goSaw = (GameObject)Instantiate(Resources.Load("Powers/p_LevelSkip_Update"));
                Destroy(goSaw.GetComponentInChildren<scr_BonusSaw_Update>());
                goSaw.transform.FindChild("saw").gameObject.AddComponent<scr_LevelSkipSaw>();

                goSaw = null;

                scr_CannonMove player = FindObjectOfType(typeof(scr_CannonMove)) as scr_CannonMove;
                player.SendMessage("levelSkipStuff");
                player = null;

                // -2 tells levelComplete to skip the bonus stage, and cannon movement stays off.
                scr_CannonMove.skip_power = -2;
                scr_CannonMove.allowCannonMove = 0;
            }
            else
            {
                scr_CannonMove.skip_power = 0;
            }
        }
        else if (scr_CannonMove.ttr_power == -5)
        {
            try
            {
                gamePrice = s_levelPower.mlist_power.Find(p => (p.power_id == 5)).gamePrice;
            }
            catch (UnityException ex)
            {
                Debug.LogError("Error : " + ex.StackTrace);
            }

            if (gamePrice <= s_mainCamera.Gems)
            {
                s_mainCamera.Gems -= gamePrice;

                scr_CannonMove.ttr_power = 1;
                scr_CannonMove.allowTouch = 1;

                goGPPower.transform.FindChild("label").transform.gameObject.SetActiveRecursively(false);

                tk2dTextMesh txtMesh = goGPPower.transform.FindChild("qty_text").GetComponent<tk2dTextMesh>();
                txtMesh.gameObject.SetActiveRecursively(true);
                txtMesh.text = "1";

                txtMesh.Commit();

                txtMesh = null;
            }
            else
            {
                scr_CannonMove.ttr_power = 0;
            }
        }


        Camera.main.SendMessage("spendGems", (int)(gems - s_mainCamera.Gems));
    }

    /// <summary>
    /// Unlike checkForInappPower, this clears every -5 mark, not just the first. It waits 0.5
    /// seconds before turning touch back on.
    /// </summary>
    IEnumerator resetPowerValues()
    {
        if (scr_CannonMove.ghost_power == -5)
        {
            scr_CannonMove.ghost_power = 0;
        }
        if (scr_CannonMove.magnet_power == -5)
        {
            scr_CannonMove.magnet_power = 0;
        }
        if (scr_CannonMove.sticky_power == -5)
        {
            scr_CannonMove.sticky_power = 0;
        }
        if (scr_CannonMove.trj_power == -5)
        {
            scr_CannonMove.trj_power = 0;
        }
        if (scr_CannonMove.skip_power == -5)
        {
            scr_CannonMove.skip_power = 0;
        }
        if (scr_CannonMove.ttr_power == -5)
        {
            scr_CannonMove.ttr_power = 0;
        }

        yield return new WaitForSeconds(0.5f);

        scr_CannonMove.allowTouch = 1;
    }

    void setBackGrounds()
    {
        GameObject goBackGround = GameObject.Find("gameplay_top").transform.FindChild("back").gameObject;

        // Episodes are blocks of 20 levels, for example level 41 gives episode 3. Materials are
        // loaded again only when the episode differs from the cached episod_id.
        int p_epn = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
        if (p_epn != ReadFullLevel.episod_id)
        {
            goBackGround.renderer.material = (Material)Resources.Load("gameplay_material/m_episod_" + p_epn + "");
            goBackGround.transform.parent.FindChild("top").renderer.material = (Material)Resources.Load("gameplay_material/m_episod_top_" + p_epn + "");

            ReadFullLevel.episod_id = p_epn;
        }

        // Halloween mode always uses the episode 0 materials, unless they are already set.
        if (SocialHandler.specialMode == "halloween" && !goBackGround.renderer.material.name.Contains("m_episod_0"))
        {
            goBackGround.renderer.material = (Material)Resources.Load("gameplay_material/m_episod_0");
            goBackGround.transform.parent.FindChild("top").renderer.material = (Material)Resources.Load("gameplay_material/m_episod_top_0");

            ReadFullLevel.episod_id = p_epn;
        }

        // Scales the background width with the screen aspect and gives 18.3 at an aspect of 1.775.
        // At 4:3 (1.333) the width is about 13.75.
        goBackGround.transform.localScale = new Vector3((Camera.main.aspect * 18.3f / 1.775f), 10.3f, .1f);
        goBackGround.transform.parent.FindChild("top").localScale = new Vector3((Camera.main.aspect * 18.3f / 1.775f), 1.3f, .1f);

        goBackGround = null;
    }
}
