/*
 * Builds a 20-slot level-select page from the local SQLite-style database and keeps the energy
 * counter in the menu up to date. Whenever level_flag is true, Update restores the menu music and
 * calls fill_data once, which clears friend markers, reads status and stars for the page's level
 * range, styles each slot as unlocked or locked, and moves the active_level marker onto the last
 * unlocked level. When online, logged in and not in a special mode, it also places friend avatars
 * on levels friends have reached. OnEnable subscribes to graph requests, starts the energy
 * countdown and chooses which half of the page is shown. level_flag and level_end are static, so
 * any script can reach them.
 */
using UnityEngine;
using System.Collections;
using System.Data;
using System.Linq;

public class s_level_lock : MonoBehaviour {

    /// <summary>
    /// Index of the next slot child to fill; reset to 0 before the rows are read, so the i-th
    /// returned row styles child i.
    /// </summary>
    private int child_val;
    /// <summary>
    /// Last level id on the page: 20 * episode, or specialModeLevel + 20 in a special mode; for
    /// example, episode 3 gives 60 and a first level of 41.
    /// </summary>
    public static int level_end;
    /// <summary>
    /// While true, the next Update rebuilds the page; fill_data clears it, so the rebuild happens
    /// once per request, not every frame.
    /// </summary>
    public static bool level_flag;
    /// <summary>
    /// Highlight marker found as the sibling "active_level" under the grandparent; it is reparented
    /// onto whichever slot is current.
    /// </summary>
    GameObject active_level; 
    string txtDisplayTime;
    tk2dSprite paging1,paging2;
    /// <summary>
    /// Cursor into FB_Friend_Level_List, advanced each time a slot consumes the list's head.
    /// </summary>
    private int FB_CountList;
    /// <summary>
    /// Sorted, distinct levels in the current episode reached by friends other than the player.
    /// </summary>
    private int[] FB_Friend_Level_List;

    string sendMsgLevelLock = string.Empty;
   
	void Start ()
	{
        // Forces the first Update to build the page.
        level_flag = true;
        active_level = transform.parent.parent.FindChild("active_level").gameObject;
	}

    void Update()
    {
        if (level_flag)
        {
            // Music is only touched when music_status is 1.
            if (s_SettingScreen.music_status == 1)
            {
                GameObject GObj = GameObject.Find("menu");
                // Switches back to the main-screen track when the source is off or still holds a
                // gameplay track; nulling GObj after Play skips the second check below.
                if (!GObj.audio.enabled || GObj.audio.clip.name.Contains("GameplayBG-ZR") || GObj.audio.clip.name.Contains("IndianBG1"))
                {
                    GObj.audio.enabled = true;
                    if (!GObj.audio.clip.name.Contains("MainScreenBG"))
                    {
                        GObj.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
                        GObj.audio.Play();
                        GObj = null;
                    }
                }

                if (GObj != null)
                {

                    // Second check, reached only if the first block did not restart the track; it
                    // also covers the halloween track.
                    if (GObj.audio.clip.name.Contains("halloweenBG") || !GObj.audio.enabled)
                    {
                        GObj.audio.enabled = true;
                        if (!GObj.audio.clip.name.Contains("MainScreenBG"))
                        {
                            GObj.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
                            GObj.audio.Play();
                            GObj = null;
                        }
                    }
                }
                Camera.main.audio.volume = 1;
            }

            // Runs after the music handling; fill_data clears level_flag, so this branch stops
            // until the flag is set again.
            fill_data(s_menu.episod_no);
        }
    }
    IEnumerator SetTimer()
    {
        tk2dTextMesh energy_time = GameObject.Find("menu").transform.FindChild("btn_energy").transform.FindChild("text_energy_time").GetComponent<tk2dTextMesh>();
        tk2dTextMesh energy_value = GameObject.Find("menu").transform.FindChild("btn_energy").transform.FindChild("text_energy").GetComponent<tk2dTextMesh>();
        // If energy is below full when the coroutine starts, this loop never ends; it refreshes
        // both labels once per second until the object is disabled.
        if(s_mainCamera.energy < s_mainCamera.FullEnergy)
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                // Formats StartTime seconds as mm:ss, e.g. 125 gives "02:05".
                txtDisplayTime = string.Format("{0:00}:{1:00}", (int)((s_mainCamera.StartTime) / 60), (int)((s_mainCamera.StartTime) % 60));
               

               
                // Energy can refill while the loop runs, so the countdown text is blanked once it
                // reaches FullEnergy.
                if (s_mainCamera.energy == s_mainCamera.FullEnergy)
                {
                    energy_time.text = string.Empty;
                    energy_time.Commit();
                }
                else
                {
                    energy_time.text = "+1 in " + txtDisplayTime;
                    energy_time.Commit();
                }
                energy_value.text = s_mainCamera.energy.ToString();
                energy_value.Commit();
            }
        }
        
        // Reached only when energy was already at or above full at start; it clamps the value to
        // FullEnergy and saves it under "TotalEnergy".
        if (s_mainCamera.energy >= s_mainCamera.FullEnergy)
        {
            s_mainCamera.energy = s_mainCamera.FullEnergy;
            PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
            energy_value.text = s_mainCamera.energy.ToString();
            energy_value.Commit();
            energy_time.text = string.Empty;
            energy_time.Commit();
        }
        energy_value.text = s_mainCamera.energy.ToString();
        energy_value.Commit();
    }

    private void fill_data(int episod_no)
    {
        // Destory previous level
        Destory_Fb_Level();

        GameObject main_bg = transform.parent.parent.FindChild("main_bg").gameObject;
        // Stretches the background width with the screen aspect: 18.5 at aspect 1.775, and 18.5 *
        // 1.5 / 1.775 ≈ 15.63 at aspect 1.5.
        main_bg.transform.localScale = new Vector3((Camera.main.aspect * 18.5f) / 1.775f, main_bg.transform.localScale.y, main_bg.transform.localScale.z);
        main_bg = null;
        GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().starsInaRaw = 0;

        // Friend markers are only built online, when logged in, and outside special modes.
        if (s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn() && SocialHandler.specialMode == string.Empty)
        {
           
                FB_Update_Record_Level();
            
        }

        if(active_level!=null)
        {
            // Pulls the marker back to the grandparent before slots are restyled; activeAnimation
            // may attach it to a slot again.
            active_level.transform.parent = transform.parent.parent;
        }
        
        level_flag = false;
       
        s_menu_scroll.do_click = 0;

        GameObject.Find("menu").transform.FindChild("buttons").transform.position= new Vector3 (0.73f, 0.62f, 0f);
        child_val = 0;
        active_level.transform.parent = transform.parent.parent;
        // The marker stays hidden unless a slot matches last_unlocked_level below.
        active_level.SetActive(false);
        

        // Title sprite is "lab-" plus the special mode name, or plus the episode number.
        tk2dSprite title_img = GameObject.Find("title_image").GetComponent<tk2dSprite>();
        if (SocialHandler.specialMode != string.Empty)
        {
            title_img.spriteId = title_img.GetSpriteIdByName("lab-" + SocialHandler.specialMode);
            title_img = null;

        }
        else
        {
            title_img.spriteId = title_img.GetSpriteIdByName("lab-" + s_menu.episod_no);
            title_img = null;
        }
        
         
        // Range example: specialModeLevel 100 gives levels 101–120; episode 2 gives 21–40.
        if (SocialHandler.specialMode != string.Empty)
        {
            level_end = SocialHandler.specialModeLevel + 20;
        }
        else
        {
            level_end = 20 * s_menu.episod_no;
        }
        int level_start = level_end - 19;
        int star_count = 0;
        string table_name;
        int initial_value = 0;
        // Only "halloween" reads special_edition; any other special mode reads levelInfo using the
        // shifted range.
        if (SocialHandler.specialMode == "halloween")
        {
            table_name = "special_edition";
            initial_value = SocialHandler.specialModeLevel;
        }
        else
        { 
            table_name = "levelInfo";
        }

        // The query has no ORDER BY, so slots are filled in the order the database returns rows.
        string sql_query = "select status,totalStar,id from " + table_name + " where id IN (SELECT id from " + table_name + " WHERE id <= " + level_end + " AND id >= " + level_start + ")";
            
        IDbCommand dbcmd;
        IDataReader reader;
        dbcmd = s_mainCamera.dbcon.CreateCommand();
        dbcmd.CommandText = sql_query;
        reader = dbcmd.ExecuteReader();

        // At most 20 rows are used; if fewer come back, the remaining slots keep whatever styling
        // they had.
        while (reader.Read() && child_val < 20)
        {
            // Status 1 means unlocked and 0 locked; any other value leaves the slot unstyled but
            // still consumes it.
            int lock_type = reader.GetInt16(0);
            // The page total adds totalStar from every row, locked ones included.
            star_count = star_count + reader.GetInt16(1);
            int collected_star = reader.GetInt16(1);
            int level_no = reader.GetInt32(2);
            if (lock_type == 1)
            {
                tk2dSprite main_bg_sprite = transform.GetChild(child_val).transform.GetChild(1).GetComponent<tk2dSprite>();
                main_bg_sprite.gameObject.SetActive(true);
                if (SocialHandler.isLocalized && SocialHandler.CountryCode == "in")
                {
                    main_bg_sprite.spriteId = main_bg_sprite.GetSpriteIdByName("level-bg-1");
                }
                else
                {
                    main_bg_sprite.spriteId = main_bg_sprite.GetSpriteIdByName("level-bg-1");
                }
                transform.GetChild(child_val).transform.FindChild("2_star").transform.gameObject.SetActiveRecursively(true);
                transform.GetChild(child_val).transform.FindChild("text_" + (child_val + 1) + "").gameObject.SetActive(true);
                // Stars up to collected_star get the active sprite and the rest the inactive one;
                // with 2 stars, star_1 and star_2 are active and star_3 inactive. Sprite names
                // carry the country code as a suffix.
                for (int i = 1; i <= 3; i++)
                {
                    tk2dTextMesh info_txt = transform.GetChild(child_val).transform.FindChild("text_" + (child_val + 1) + "").GetComponent<tk2dTextMesh>();
                    info_txt.gameObject.SetActive(true);
                    if(SocialHandler.specialMode == string.Empty)
                    {
                        info_txt.text = level_no.ToString();
                    }
                    else
                    {
                        // Special modes show a relative number: level 105 with specialModeLevel
                        // 100 shows "5".
                        info_txt.text = (level_no - SocialHandler.specialModeLevel).ToString();
                    }
                    
                    info_txt.Commit();
                    if (i > collected_star)
                    {
                        tk2dSprite star_sprite = transform.GetChild(child_val).transform.FindChild("2_star").transform.FindChild("star_" + i + "").GetComponent<tk2dSprite>();
                        star_sprite.spriteId = star_sprite.GetSpriteIdByName("inactivelevel-star" + SocialHandler.CountryCode);
                        star_sprite = null;
                    }
                    else
                    {
                        tk2dSprite star_sprite = transform.GetChild(child_val).transform.FindChild("2_star").transform.FindChild("star_" + i + "").GetComponent<tk2dSprite>();
                        star_sprite.spriteId = star_sprite.GetSpriteIdByName("activelevel-star" + SocialHandler.CountryCode);
                        star_sprite = null;
                    }
                }
                // last_unlocked_level defaults to 1 when it has never been saved, so level 1 gets
                // the marker on a fresh install.
                if (level_no == PlayerPrefs.GetInt("last_unlocked_level", 1))
                {
                    activeAnimation(child_val);
                }

            }
            else if (lock_type == 0)
            {
                // Locked slots hide their stars and number and show the lock sprite.
                tk2dSprite main_bg_sprite = transform.GetChild(child_val).transform.GetChild(1).GetComponent<tk2dSprite>();
                transform.GetChild(child_val).transform.FindChild("2_star").transform.gameObject.SetActiveRecursively(false);
                transform.GetChild(child_val).transform.FindChild("text_" + (child_val + 1) + "").gameObject.SetActive(false);
                main_bg_sprite.spriteId = main_bg_sprite.GetSpriteIdByName("lock-level");
                main_bg_sprite = null;
            }
            else
            {
            }
            // Advances for every row, whatever its status, keeping row-to-slot mapping positional.
            child_val++;
        }
       
        dbcmd.Dispose();
        dbcmd = null;
        if (transform.parent.parent.FindChild("star").transform.childCount > 0)
        {
            tk2dTextMesh collected_star = transform.parent.parent.FindChild("star").transform.GetChild(0).GetComponent<tk2dTextMesh>();
            // Shown as collected out of 60, that is 20 levels times 3 stars.
            collected_star.text = string.Empty + star_count + "/" + 60;
            collected_star.Commit();
            collected_star = null;
        }
        Camera.main.SendMessage("update_Data");
    }
    void OnEnable()
    {
        // OnDisable removes the same method, so the handler is attached only while the page is
        // enabled.
        fbModule.graphRequestEvent += new System.Action<bool, string>(graphRequestEvent);
        // Each enable starts a fresh energy coroutine; Unity stops coroutines when the object is
        // disabled.
        StartCoroutine(SetTimer());
        //Added Paging
        if (paging1 == null || paging2 == null)
        {
            paging1 = transform.parent.parent.FindChild("paging_1").GetComponent<tk2dSprite>();
            paging2 = transform.parent.parent.FindChild("paging_2").GetComponent<tk2dSprite>();
        }
        GameObject btn_next_bottomRight = transform.parent.FindChild("btn_next_bottomRight").transform.gameObject;
        GameObject btn_next_bottomLeft = transform.parent.FindChild("btn_next_bottomLeft").transform.gameObject;
        // One-time hint: when the last unlocked level is 11–19 and the hint was never shown,
        // bouncing arrows appear and the flag is saved. In this branch the page-position logic in
        // the else block is skipped.
        if ((PlayerPrefs.GetInt("last_unlocked_level", 1) > 10 && (PlayerPrefs.GetInt("last_unlocked_level", 1) < 20)) && PlayerPrefs.GetInt("arrowOnLevelNext", 0) == 0)
        {
            btn_next_bottomRight.transform.GetChild(0).gameObject.SetActive(true);
            // Ping-pong bounce of 0.4 units over 0.8 seconds; the left arrow moves the opposite
            // way.
            iTween.MoveBy(btn_next_bottomRight.transform.GetChild(0).gameObject, iTween.Hash("y", -0.4f, "time", 0.8f, "looptype", "pingpong", "easeType", "linear"));
            btn_next_bottomLeft.transform.GetChild(0).gameObject.SetActive(true);
            iTween.MoveBy(btn_next_bottomLeft.transform.GetChild(0).gameObject, iTween.Hash("y", 0.4f, "time", 0.8f, "looptype", "pingpong", "easeType", "linear"));
            btn_next_bottomRight.SetActive(true);
            btn_next_bottomLeft.SetActive(false);
            paging1.spriteId = paging1.GetSpriteIdByName("paging-1");
            paging2.spriteId = paging2.GetSpriteIdByName("paging");
            PlayerPrefs.SetInt("arrowOnLevelNext", 1);
        }
        else
        {
            // Stops and hides both hint arrows and both buttons before the code below re-enables
            // the one matching the shown half.
            iTween.Stop(btn_next_bottomRight.transform.GetChild(0).gameObject);
            btn_next_bottomRight.transform.GetChild(0).gameObject.SetActive(false);
            iTween.Stop(btn_next_bottomLeft.transform.GetChild(0).gameObject);
            btn_next_bottomLeft.transform.GetChild(0).gameObject.SetActive(false);

            btn_next_bottomRight.SetActive(false);
            btn_next_bottomLeft.SetActive(false);
        

        if (SocialHandler.specialMode != string.Empty)
        {
            IDbCommand dbcmd1;
            IDataReader reader1;
            // Counts unlocked special-edition levels to pick the page half.
            string sql_query1 = "SELECT count(status) from special_edition where status = 1";
            dbcmd1 = s_mainCamera.dbcon.CreateCommand();
            dbcmd1.CommandText = sql_query1;
            reader1 = dbcmd1.ExecuteReader();
            while (reader1.Read())
            {
                // Up to 10 unlocked shows the first half at the rest position; more, e.g. 12,
                // slides the page left by 18 * PixelMultiplier to show the second half.
                if (reader1.GetInt32(0) <= 10)
                {
                    transform.position = new Vector3(0, -1, -2);
                    paging1.spriteId = paging1.GetSpriteIdByName("paging-1");
                    paging2.spriteId = paging2.GetSpriteIdByName("paging");
                    btn_next_bottomRight.SetActive(true);
                    btn_next_bottomLeft.SetActive(false);
                }
                else
                {
                    iTween.MoveTo(gameObject, iTween.Hash("x", -18 * PixelManager.PixelMultiplier, "time", 0.3f, "easeType", "easeOutBack"));
                    paging1.spriteId = paging1.GetSpriteIdByName("paging");
                    paging2.spriteId = paging2.GetSpriteIdByName("paging-1");
                    btn_next_bottomRight.SetActive(false);
                    btn_next_bottomLeft.SetActive(true);
                }
            }
            dbcmd1.Dispose();
            reader1.Close();
            reader1 = null;
            dbcmd1 = null;
            sql_query1 = null;
        }
        else
        {
            // Regular episodes compare against episode * 20 - 10: in episode 2, last unlocked 30
            // keeps the first half, and 31 slides to the second.
            if (PlayerPrefs.GetInt("last_unlocked_level", 1) <= s_menu.episod_no * 20 - 10)
            {
                transform.position = new Vector3(0, -1, -2);
                paging1.spriteId = paging1.GetSpriteIdByName("paging-1");
                paging2.spriteId = paging2.GetSpriteIdByName("paging");
                btn_next_bottomRight.SetActive(true);
                btn_next_bottomLeft.SetActive(false);
            }
            else
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -18 * PixelManager.PixelMultiplier, "time", 0.3f, "easeType", "easeOutBack"));
                paging1.spriteId = paging1.GetSpriteIdByName("paging");
                paging2.spriteId = paging2.GetSpriteIdByName("paging-1");
                btn_next_bottomRight.SetActive(false);
                btn_next_bottomLeft.SetActive(true);
            }
        }
        }
        btn_next_bottomRight = null;
        btn_next_bottomLeft = null;
    }
    void OnDisable() 
    {
        fbModule.graphRequestEvent -= new System.Action<bool, string>(graphRequestEvent);
    }
    private void graphRequestEvent(bool isStatus, string msg)
    {
        // On a successful "friendsData" response with a pending message, the pending message is
        // cleared; failures change nothing.
        if (isStatus)
        {
            if (msg == "friendsData" && sendMsgLevelLock.Length > 0)
            {
                if (sendMsgLevelLock.Contains("FB_Update_Record_Level"))
                {  
                    
                }
                sendMsgLevelLock = string.Empty;
            }
        }
        else
        {
        }
    }

    private void Destory_Fb_Level()
    {
        // Expects children level_1 to level_20; a missing child makes the .gameObject access
        // throw.
        for (int i_count = 1; i_count <= 20; i_count++)
        {
            GameObject child_lock = transform.FindChild("level_" + i_count).gameObject;
            
            if (child_lock.transform.FindChild("FBLevelCon_" + i_count))
            {
                Destroy(child_lock.transform.FindChild("FBLevelCon_" + i_count).gameObject);
            }
        }
    }

    private void FB_Update_Record_Level()
    {
        //if we have usefull records, let's sort them to get latest data from FB
        var friends = fbModule.data.Where(p => p.level > s_mainCamera.lastLevel).OrderByDescending(p => p.level);
        if (friends.Count() > 0)
        {
            foreach (fbModule.FacebookFriendsData item in friends)
            {
                item.level = s_mainCamera.lastLevel;
            }
        }

        // This local shadows the static level_end and always uses the regular episode range.
        int level_end = 20 * s_menu.episod_no;
        int level_start = level_end - 19;

        // Distinct sorted friend levels in range, excluding the player; friends at 23, 23 and 27
        // give [23, 27].
        var data = fbModule.data
        .Where(p => p.level >= level_start && p.level <= level_end && p.id != fbModule.me)
        .OrderBy(p => p.level)
        .Select(p => p.level)
        .Distinct()
        ;

        FB_Friend_Level_List = new int[data.Count()];
        FB_CountList = 0;
        foreach (var item in data)
        {
            FB_Friend_Level_List[FB_CountList] =item;
            FB_CountList++;
		}
        // The cursor is reset so the slot walk below starts at the list's head.
        FB_CountList = 0;
        data = null;
        // Slots are visited in ascending order, matching the list's sort, so each entry is
        // consumed at most once.
        for (int child_val1 = 1; child_val1 <= 20; child_val1++)
        {
            Dispaly_FB_Value(child_val1);
        }
    }
   
    
    private void Dispaly_FB_Value(int child_val1)
    {
            // Nothing is placed once every friend level has been consumed.
            if (FB_Friend_Level_List.Count() > FB_CountList)
            {
                // Absolute level for this slot: episode 2, slot 3 gives 23.
                int Current = (((s_menu.episod_no - 1) * 20) + child_val1);
                GameObject FBLevelCon;

                    // Only the list's head is compared; with [23, 27], slot 3 consumes 23 and slot
                    // 7 consumes 27.
                    if (FB_Friend_Level_List[FB_CountList] == Current)
                    {
                        var users = fbModule.data.Where(p1 => p1.level == Current && p1.id != fbModule.me);
                        int cnt = users.Count();
                        
                            // One container per matching slot, named with the slot number so
                            // Destory_Fb_Level can find it later.
                            FBLevelCon = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Level_Container"));
                            FBLevelCon.name = "FBLevelCon_" + child_val1;
                            FBLevelCon.transform.parent = transform.FindChild("level_" + child_val1);
                            // Copies the prefab's spawn position into the local position, so its
                            // offset becomes relative to the slot.
                            FBLevelCon.transform.localPosition = FBLevelCon.transform.position;

                            int j = 0;
                            foreach (var item in users)
                            {
                        
                                // Only the first friend on the level sets the photo and badge; j
                                // blocks the rest.
                                if (j == 0)
                                {
                                    j++;
                                    // The photo is shown only once that friend's image has loaded.
                                    if (item.isImageLoaded)
                                    {
                                        FBLevelCon.transform.FindChild("FB_FR_Img").gameObject.SetActive(true);
                                        FBLevelCon.transform.FindChild("FB_FR_Img").renderer.material.mainTexture = item.photoTexture;
                                    }
                                    // A single friend gets the one-friend badge; several friends
                                    // get the group badge, renamed FBLevelDialog_ plus the slot
                                    // number.
                                    if (cnt == 1)
                                    {
                                        FBLevelCon.transform.FindChild("fbLevel").GetComponent<tk2dSprite>().spriteId = FBLevelCon.transform.FindChild("fbLevel").GetComponent<tk2dSprite>().GetSpriteIdByName("Level_FB_FR1");
                                    }
                                    else
                                    {
                                        FBLevelCon.transform.FindChild("fbLevel").GetComponent<tk2dSprite>().spriteId = FBLevelCon.transform.FindChild("fbLevel").GetComponent<tk2dSprite>().GetSpriteIdByName("Level_FB_FR");
                                        FBLevelCon.transform.FindChild("fbLevel").name = "FBLevelDialog_" + child_val1.ToString();
                                    }
                                }

                                
                                
                            }

                            FB_CountList++;

                    }

                FBLevelCon = null;

                
            }
    }
    // active animation
    void activeAnimation(int id)
    {
        // id is a slot index from 0 to 19; the marker attaches only when it does not exceed
        // s_mainCamera.lastLevel, otherwise it returns to this object hidden.
        if (id <= s_mainCamera.lastLevel)
        {
            // Hides the slot's background child so the marker shows in its place.
            transform.GetChild(id).transform.GetChild(1).gameObject.SetActive(false);
            active_level.transform.localScale = new Vector3(1, 1, 1);
            active_level.transform.parent = transform.GetChild(id);
            active_level.SetActive(true);
            // Set after reparenting so the marker sits at the slot's origin.
            active_level.transform.localPosition = Vector3.zero;
            tk2dSprite active_level_img = active_level.GetComponent<tk2dSprite>();
            tk2dSprite img_sp = active_level.transform.GetChild(0).GetComponent<tk2dSprite>();
            StartCoroutine(startAnimation(img_sp));
            img_sp = null;
            active_level_img = null;
            // Tells the main camera to refresh, as fill_data does at its end.
            Camera.main.SendMessage("update_Data");
        }
        else
        {
            active_level.transform.parent = transform;
            active_level.SetActive(false);
        }
    }

    IEnumerator startAnimation(tk2dSprite child_image)
    {
        // Fades alpha from 0 to 1 in steps of 0.075 every 0.03 seconds, about 14 steps, then fades
        // back out.
        child_image.color = new Color(1, 1, 1, 0f);
        for (float i = 0; i <= 1f; i += 0.075f)
        {
            child_image.color = new Color(1, 1, 1, i);
            yield return new WaitForSeconds(0.03f);
        }
        child_image.color = new Color(1, 1, 1, 1);
        for (float i = 1; i >= 0f; i -= 0.075f)
        {
            child_image.color = new Color(1, 1, 1, i);
            yield return new WaitForSeconds(0.03f);
            // Near the bottom of the fade, at about 0.025, a new coroutine restarts the cycle, so
            // the pulse repeats until the object is disabled.
            if (i <= 0.05)
            {
                StartCoroutine(startAnimation(child_image));
                break;
            }
        }
        child_image = null;
    }
    void OnDestroy()
    {
        active_level = null;
        txtDisplayTime = null;
    }

}
