/*
 * Drives the lab-selection menu. On the first frame after it is shown, it rebuilds every lab's
 * look from saved progress. After that it reads touches and either swipes the menu sideways
 * between fixed stops or taps buttons and friend dialogs. Lab unlock state comes from the
 * PlayerPrefs keys "episod_N_status", and the labs handled run from 2 up to the last level divided
 * by 20, rounded up. The static menu_flag gates the one-time rebuild in Update; setActive clears
 * it and ends by calling setlimit, which picks the drag pair that swipe_func then uses as its
 * state. Friend markers are built only after FB_Update_Lab records a pending request and a later
 * graph event reports friends data.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class s_menu_scroll : MonoBehaviour {
	
	/// <summary>
	/// min_drag and max_drag are not bounds checked against the position; together they name the
	/// scroll stop the menu is at, and swipe_func matches exact pairs such as (-7.1, 0) or (-13.3,
	/// -7.1). max_drag starts at 0.
	/// </summary>
	float min_drag = -7.1f,max_drag;
    /// <summary>
    /// -1 means the finger moved left and the menu goes on to later labs; +1 means back toward
    /// earlier labs.
    /// </summary>
    float swipeDirection=-1;
    /// <summary>
    /// Set only when a Moved phase was seen and cleared when the touch ends, so a touch with no
    /// movement is handled as a tap.
    /// </summary>
    bool doSwipe;
    Vector2 startPos;
    Vector2 endPos;
    Vector3 startpos2;
    Vector3 endPos2;
    float startTime;
    float endTime; 
    /// <summary>
    /// Static flags are shared across scripts: menu_flag asks Update to rebuild the menu, and
    /// pop_up_Flag blocks touch handling and the escape quit.
    /// </summary>
    public static bool menu_flag=false,pop_up_Flag;
    /// <summary>
    /// Set to 1 by the first handled tap so no further button or dialog reacts; in this class only
    /// setActive puts it back to 0.
    /// </summary>
    public static int do_click = 0;
    /// <summary>
    /// Name of the action to run once friends data arrives; empty means nothing is pending.
    /// </summary>
    string sendMsgLabLock = string.Empty;

    /// <summary>
    /// Clears the popup and goal flags and raises menu_flag, so the first Update calls setActive.
    /// </summary>
    void Start () 
    {
		pop_up_Flag = false;
        s_goal.goal_active=false;
        menu_flag=true;
	}
	
    /// <summary>
    /// One-shot rebuild called from Update while menu_flag is true; clearing the flag first keeps
    /// it from running every frame.
    /// </summary>
    void setActive()
    {
        menu_flag=false;
        scr_MC_Play.game_mode=0;
        // The parent object receives count_star through SendMessage, so a matching method must
        // exist on that parent.
        transform.parent.SendMessage("count_star");     //count the total number of stars 
        Camera.main.audio.volume = 1.0f;
        GameObject.Find("menu").transform.FindChild("buttons").transform.localPosition = new Vector3(-0.681f,0.62f,0);
        
		GameObject myPipeObj;
        // Lab 1 always gets its unlocked texture, whatever its saved status.
        GameObject.Find("episod_1").renderer.material.mainTexture=(Texture2D)Resources.Load("gameplay_material/Labs/Lab Images/episod-1-1");
        myPipeObj = null;
        
        //set texture for earth
        if (GameObject.Find("episod_0") != null)
        {
            // Lab 0 is handled apart from the loop below: both status branches load the same
            // texture, and only pipe_0's children are shown or hidden.
            GameObject myEpState0 = GameObject.Find("episod_0");
            myPipeObj = GameObject.Find("pipe_0");
            
            //1st Lab
            if (PlayerPrefs.GetInt("episod_0_status", 0) == 0)
            {
            	try
   			         {
                    myEpState0.renderer.material.mainTexture = (Texture2D)Resources.Load("gameplay_material/Labs/Lab Images/episod-0-1");
                }
                catch (UnityException ue)
                {
                    Debug.LogError("Error : " + ue.StackTrace);
                }

                if (myPipeObj != null)
                {
                	foreach (Transform children in myPipeObj.transform)
                    {
                        children.gameObject.SetActive(false);	//disable pipe
                    }
                }
            }
            else            //2nd lab(learn)
            {
            	try
                {
                    myEpState0.renderer.material.mainTexture = (Texture2D)Resources.Load("gameplay_material/Labs/Lab Images/episod-0-1");
                }
                catch (UnityException ue)
                {
                    Debug.LogError("Error : " + ue.StackTrace);
                }
                //enable pipe
                if (myPipeObj != null)
                {
                    Vector3 angles = myPipeObj.transform.localEulerAngles;
                    
                    // A pipe with no Y rotation just has its children shown; a rotated one also
                    // has each child's local z set to 0.1.
                    if (angles.y == 0)
                    {
                        foreach (Transform children in myPipeObj.transform)
                        {
                            children.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        foreach (Transform children in myPipeObj.transform)
                        {
                            children.gameObject.SetActive(true);
                            children.localPosition = new Vector3(children.localPosition.x, children.localPosition.y, 0.1f);
                        }
                    }
                }
            }
            myPipeObj = null;
        }

        // Parsing the string into a float gives true division before rounding up, e.g. lastLevel
        // 45 -> 2.25 -> 3, so labs 2 and 3 are set; lastLevel 40 gives only lab 2, and 20 or less
        // skips the loop.
        for (int i = 2; i <= Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString()) / 20); i++)
        {
            // The status read below has no default, so a missing key reads as 0 and the lab is
            // treated as locked.
            GameObject myEpState = GameObject.Find("episod_" + i);

            //for next labs
            if (PlayerPrefs.GetInt("episod_" + i + "_status") == 1)
            {
                try
    			{
                    myEpState.renderer.material.mainTexture = (Texture2D)Resources.Load("gameplay_material/Labs/Lab Images/episod-" + i + "-1");
                }
                catch (UnityException ue)
                {
                    Debug.LogError("Error : " + ue.StackTrace);
                }

                // Unlocked labs hide the lock and show their star button, which is found by the
                // lab index in its name.
                myEpState.transform.FindChild("lock_image").gameObject.SetActive(false);    //deactivate lock image
                myEpState.transform.FindChild("btn_star_" + i).gameObject.SetActive(true);  //activate stars image

                //enable pipe
                myPipeObj = GameObject.Find("pipe_" + (i - 1));
                if (myPipeObj != null)
                {
                    Vector3 angles = myPipeObj.transform.localEulerAngles;
                    
                    if (angles.y == 0)
                    {
                        foreach (Transform children in myPipeObj.transform)
                        {
                            children.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        foreach (Transform children in myPipeObj.transform)
                        {
                            children.gameObject.SetActive(true);
                            children.localPosition = new Vector3(children.localPosition.x, children.localPosition.y, 0.1f);
                        }
                    }
                }
                myPipeObj = null;
            }
            else
            {
                try
    			{
                    // Locked labs load the "-0" texture variant, and unlocked ones load "-1".
                    myEpState.renderer.material.mainTexture = (Texture2D)Resources.Load("gameplay_material/Labs/Lab Images/episod-" + i + "-0");
                }
                catch (UnityException ue)
                {
                    Debug.LogError("Error : " + ue.StackTrace);
                }

                myEpState.transform.FindChild("lock_image").gameObject.SetActive(true);    //activate lock image
                myEpState.transform.FindChild("btn_star_" + i).gameObject.SetActive(false);  //deactivate stars image

                // The pipe leading into a locked lab is hidden.
                myPipeObj = GameObject.Find("pipe_" + (i - 1));
                if (myPipeObj != null)
                {
                	foreach (Transform children in myPipeObj.transform)
                    {
                        children.gameObject.SetActive(false);
                    }
                }
                myPipeObj = null;
            }
        
            myEpState = null;
        }

        // Resetting the popup and click flags here re-enables taps after the menu is rebuilt.
        pop_up_Flag = false;
        do_click = 0;
        // Old friend dialogs are cleared before the camera refreshes data, so stale markers are
        // not left on the labs.
        Destory_FBDialog_Child();       //call function to destroy the facebook popups
        Camera.main.SendMessage("update_Data");
        if (GameObject.Find("loadScreen") != null)
        {
            //remove loading screen after moving to next level scene
            Destroy(GameObject.Find("loadScreen"));
        }
        // Runs last so the drag pair matches the saved active_episod.
        setlimit();
        
    }
//============facebook friends============#
    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled menu receives no friend
        // events.
        fbModule.graphRequestEvent += graphRequestEvent;
    }

    void OnDisable()
    {
        fbModule.graphRequestEvent -= graphRequestEvent;
    }

    /// <summary>
    /// Acts only on a successful "friendsData" event while a request is pending, then clears the
    /// pending name so later events do not rebuild the dialogs again.
    /// </summary>
    void graphRequestEvent(bool isStatus, string msg)
    {
        if (isStatus && msg == "friendsData" && sendMsgLabLock.Length > 0)  //call after getting friends data with "friendsData"
        {
            if (sendMsgLabLock.Contains("FB_Update_Record_Lab"))
            {
                FB_Update_Record_Lab();
            }

            sendMsgLabLock = string.Empty;
        }
    }
    //=====update the getfb friend record=====#
    void FB_Update_Lab()
    {
        // Only when online and logged in: records the pending action, then asks the camera for
        // friends data. The dialogs are built later in graphRequestEvent, not here.
        if (s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()) 
        {
            sendMsgLabLock = "FB_Update_Record_Lab";
            Camera.main.SendMessage("getFriendsData");  //in s_mainCamera.cs, get friends data
        }
    }

    /// <summary>
    /// Empties each lab's FB_Dialog anchor over the same 2..ceil(lastLevel/20) range used by
    /// setActive. Destroy takes effect at the end of the frame.
    /// </summary>
    void Destory_FBDialog_Child()
    {
        GameObject menu_item;

        for (int i = 2; i <= Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString()) / 20); i++)
        {
            menu_item = transform.FindChild("episod_" + i).transform.FindChild("FB_Dialog").gameObject;
            
            foreach (Transform child in menu_item.transform)
            {
                Destroy(child.gameObject);
            }
        }

        menu_item = null;
    }

    /// <summary>
    /// Rebuilds the friend markers: clears the old ones, clamps friend levels, then for each locked
    /// lab adds either a single-friend dialog or a friend-count dialog.
    /// </summary>
    void FB_Update_Record_Lab()     //call in graphrequestevent() call after get facebook friends details using getfriendsdata()
    {
        Destory_FBDialog_Child();

        GameObject menu_item;
        GameObject btn_instanl_fb_dialog;
        
        //set all greater players lavel to lastlevel so that they are not shown in labs
        IOrderedEnumerable<fbModule.FacebookFriendsData> obj_ListSortDescending = fbModule.data
            .Where(p => p.level > s_mainCamera.lastLevel)
            .OrderByDescending(p => p.level);

        // Changes the shared fbModule.data entries in place, e.g. with lastLevel 45 a friend at
        // level 70 becomes 45 and then falls in lab 3's range of 41–60.
        if (obj_ListSortDescending.Count() > 0)
        {
            //sets after sorting the descending order
            foreach (fbModule.FacebookFriendsData fbItem in obj_ListSortDescending)
            {
                fbItem.level = s_mainCamera.lastLevel;  //change the greater levels to lastlevel
            }
        }

        //sorted list by level and greater users are set to lastlevel
        for (int i = 2; i <= Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString()) / 20); i++)
        {
            //get the dialog prefeb
            menu_item = transform.FindChild("episod_" + i).transform.FindChild("FB_Dialog").gameObject;

            //if lab is locked and ep is locked, then show frd list
            if (PlayerPrefs.GetInt("episod_" + i + "_status") == 0 && fbModule.me != "0")
            {
                //get begin and end level range by using 20 * i as end level and subtract 19 gives start level 
                int level_end1 = 20 * i;
                // Lab 3 gives end 60 and start 41, so each lab covers 20 levels.
                int level_start1 = level_end1 - 19;

                //select facebook fridns with current lab level range
                IEnumerable<fbModule.FacebookFriendsData> obj_ListFriends01 = fbModule.data.Where(p => p.level >= level_start1 && p.level <= level_end1 && p.id != fbModule.me);

                // Counts friends in the range, leaving out the player's own id, which was excluded
                // above.
                int frdsCount = obj_ListFriends01.Count();
                if (frdsCount > 0)  //if 0 then no friends in the list
                {
                    //if 1 fb friend is present in the list, then show thirt photot
                    if (frdsCount == 1)
                    {
                        // Named "FBLabDialogF_" + i. That string does not contain "FBLabDialog_",
                        // so the tap check in Update matches only the count dialog.
                        btn_instanl_fb_dialog = ((GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Lab_Friend")));

                        btn_instanl_fb_dialog.name = "FBLabDialogF_" + i;
                        // The world position is set before parenting, and the world position is
                        // kept when the parent is assigned.
                        btn_instanl_fb_dialog.transform.position = menu_item.transform.position;
                        btn_instanl_fb_dialog.transform.parent = menu_item.transform;

                        foreach (fbModule.FacebookFriendsData fb_List0 in obj_ListFriends01)
                        {
                            // The photo child is shown only once its texture has loaded; the level
                            // text is always set.
                            if (fb_List0.isImageLoaded)
                            {
                                btn_instanl_fb_dialog.transform.FindChild("FB_FR_Img").gameObject.SetActive(true);                    //activate image prefeb
                                btn_instanl_fb_dialog.transform.FindChild("FB_FR_Img").renderer.material.mainTexture = fb_List0.photoTexture;      //load profile image
                            }

                            btn_instanl_fb_dialog.transform.FindChild("txt_FB_Level").GetComponent<tk2dTextMesh>().text = fb_List0.level.ToString();  //show level
                            btn_instanl_fb_dialog.transform.FindChild("txt_FB_Level").GetComponent<tk2dTextMesh>().Commit();
                        }
                    }
                    else    //if more than 1 fb friend is present then show only the friends count
                    {
                        btn_instanl_fb_dialog = ((GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Lab_FriendCount")));

                        // Update passes this name to Facebook_LabList, so the lab index is carried
                        // in the suffix.
                        btn_instanl_fb_dialog.name = "FBLabDialog_" + i;
                        btn_instanl_fb_dialog.transform.position = menu_item.transform.position;
                        btn_instanl_fb_dialog.transform.parent = menu_item.transform;
                        
                        // The tk2d text only updates on screen after Commit.
                        btn_instanl_fb_dialog.transform.FindChild("txt_FB_FR_List").GetComponent<tk2dTextMesh>().text = frdsCount.ToString();
                        btn_instanl_fb_dialog.transform.FindChild("txt_FB_FR_List").GetComponent<tk2dTextMesh>().Commit();
                    }
                }
            }

            menu_item = null;
        }
    }
//============facebook friends============#

//	function to set drag limit
	void setlimit()
	{
		// Maps the saved episode to a drag pair used by swipe_func, e.g. active_episod 4 gives
		// (-13.3, -7.1). A missing key reads as 1 and gives the first pair. The menu's position is
		// not moved here.
		int temp=PlayerPrefs.GetInt("active_episod",1);
        
        if(temp <=2)
		{
            min_drag=-7.1f;
            max_drag=0;
		}
		else if(temp == 3)
		{
			min_drag=-13.3f;
            max_drag=0;
		}
		else if(temp == 4)
		{
			min_drag=-13.3f;
            max_drag=-7.1f;
		}
		else if(temp == 5)
		{
			min_drag=-19.3f;
            max_drag=-13.3f;
		}
		else if(temp == 6)
		{
			min_drag=-28.0f;
            max_drag=-19.3f;
		}
		else if(temp >= 7)
		{
			min_drag=-34.5f;
            max_drag=-28.0f;
		}
    }
	/// <summary>
	/// Each frame: runs the pending rebuild, handles the first touch as a swipe or a tap, closes
	/// popups, and checks escape.
	/// </summary>
	void Update ()
    {
        if (menu_flag)
        {
            setActive();
        }

        if (Input.touchCount > 0)
        {
            // Only the first finger is read; other touches are ignored.
            Touch touch = Input.GetTouch(0);
            if (!s_goal.goal_active && !pop_up_Flag)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    startPos = touch.position;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    endPos = touch.position;
                    doSwipe = true;
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    // Positive when the finger moved left, e.g. start x 300 and end x 250 gives
                    // 50, above the 20-pixel threshold, so the direction is -1 (next labs).
                    float moved = startPos.x - endPos.x;

                    if (doSwipe && Mathf.Abs(moved) > 20f)
                    {
                        {
                            swipeDirection = (moved > 0) ? -1f : 1f;
                            swipe_func(swipeDirection);
                        }
                    }
                    else
                    {
                        // Taps and short drags cast a ray from the touch point and act on whatever
                        // collider it hits first.
                        Ray ray = Camera.main.ScreenPointToRay(touch.position);
                        RaycastHit hit;

                        if (Physics.Raycast(ray, out hit))	//casting ray to obtain collision
                        {
                            if (Physics.Raycast(ray, out hit))	//casting ray to obtain collision
                            {
                                // Friend-count dialogs react only while no earlier click is
                                // pending.
                                if (hit.transform.name.Contains("FBLabDialog_") && do_click == 0)
                                {
                                    do_click = 1;

                                    if (s_SettingScreen.sound_status == 1)
                                    {
                                        Camera.main.audio.Play();
                                    }

                                    // The punch animation plays before the online check, so the
                                    // dialog reacts either way.
                                    iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));    //zoomin

                                    if (s_mainCamera.isInternetAvailable())
                                    {
                                        // The hit object's name is passed, so the receiver can
                                        // read the lab index from its suffix.
                                        GameObject.Find("menu").SendMessage("Facebook_LabList", hit.transform.name);
                                    }
                                    else
                                    {
                                        // When offline, a connection-error alert is built and
                                        // handed to the camera's OpenPopUps. The touch handler's
                                        // openPopupTime is set to 0.7 first.
                                        GameObject popup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                                        popup.AddComponent<s_connectionError>();
                                        ShopDetails_Weapon.last_Screen = string.Empty;
                                        ShopDetails_Weapon.purchaseFailed = false;
                                        s_touch_handler.openPopupTime = 0.7f;
                                        Camera.main.SendMessage("OpenPopUps", popup);
                                        popup = null;
                                    }
                                }
                                else if (hit.transform.tag == "GUI_Button" && do_click == 0)
                                {
                                    // Any object tagged GUI_Button is passed to the camera's
                                    // Btn_Clicked, and later taps are blocked.
                                    do_click = 1;
                                    Camera.main.SendMessage("Btn_Clicked", hit.transform.gameObject);
                                    //button clicked
                                }
                            }
                        }
                    }

                    // Every touch end, swipe or tap, destroys the parent menu's current popup if
                    // there is one.
                    if (transform.parent.GetComponent<s_menu>().pop_up != null)
                    {
                        Destroy(transform.parent.GetComponent<s_menu>().pop_up.gameObject);   //deactivate pop-up
                    }
                    // Cleared so the next touch starts as a tap unless it moves.
                    doSwipe = false;
                }
            }

            // Runs on every frame with a touch, even while goal or popup flags block the swipe
            // handling above.
            if (GameObject.Find("main_screen") != null)
            {
                if (s_mainCamera.energy == 0)
                {
                    if (GameObject.Find("main_screen").GetComponent<s_menu>().pop_up != null)
                    {
                        //set same variable to 2 to prevent showing low energy pop on facebook callback niputs
                        PlayerPrefs.SetInt("0_energy_pop_up", 2);
                        Destroy(GameObject.Find("main_screen").GetComponent<s_menu>().pop_up.gameObject);
                    }
                }
            }
        }
        //======================////
        
        if (Input.GetKeyUp(KeyCode.Escape) && do_click == 0  && pop_up_Flag == false && s_touch_handler.allow_backPress == true)   //click escape to exit game
        {
            // Quits only when no click is pending, no popup is open, and the touch handler allows
            // back presses.
            Application.Quit();
        }
    }

    /// <summary>
    /// Moves the menu between fixed stops: each branch matches the current (min_drag, max_drag)
    /// pair and direction, tweens x over 0.5 s with easeOutBack, and stores the new pair. Going
    /// forward: (-7.1,0) -&gt; (-13.3,0) -&gt; (-13.3,-7.1) -&gt; (-19.3,-13.3) -&gt; (-28,-19.3)
    /// -&gt; (-34.5,-28) -&gt; (-42,-34.5).
    /// </summary>
    void swipe_func(float swipe_Direction)
    {
        string ZYZ = "easeOutBack";
        float spd = 0.5f;
        // Most targets are shifted by this offset, e.g. -3.17 + -7.5 = -10.67 for the first
        // forward step.
        float mz=-7.5f;
        // Update calls this only when doSwipe is true, so this check passes on every call from
        // there.
        if (doSwipe)
        {
            if (min_drag == -7.1f && max_drag == 0 && swipe_Direction == 1)            //scroll to show labs from begaining
            {
                // Swiping back at the first stop tweens to -1.45 and keeps the same pair, so the
                // menu settles at its start.
                iTween.MoveTo(gameObject, iTween.Hash("x", -1.45f, "time", spd, "easeType", ZYZ));//moveTo
                min_drag = -7.1f; max_drag = 0;
            }
            else if (min_drag == -7.1f && max_drag == 0 && swipe_Direction == -1)           //scroll to next labs
            {    
                iTween.MoveTo(gameObject, iTween.Hash("x", -3.17f+mz, "time", spd, "easeType", ZYZ));//moveTo
                min_drag = -13.3f; max_drag = 0;
            }
            else if (min_drag == -13.3f && max_drag == 0 && swipe_Direction == 1)     //scroll to previous labs to begining
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -1.45f, "time", spd, "easeType", ZYZ));//moveTo
                min_drag = -7.1f; max_drag = 0;
            }
            else if (min_drag == -13.3f && max_drag == 0 && swipe_Direction == -1)
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -13.3f+mz, "time", spd, "easeType", ZYZ));//moveTo
                min_drag = -13.3f; max_drag = -7.1f;
            }
            else if (min_drag == -13.3f && max_drag == -7.1f && swipe_Direction == 1)  //scroll to begaining labs
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -7.1f+mz, "time", spd, "easeType", ZYZ));//moveTo
                min_drag = -13.3f; max_drag = 0;
            }
            else if (min_drag == -13.3f && max_drag == -7.1f && swipe_Direction == -1) //scroll to next labs
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -19.3f+mz, "time", spd, "easeType", ZYZ));//moveTo
                min_drag = -19.3f; max_drag = -13.3f;
            }
            else if (min_drag == -19.3f && max_drag == -13.3f && swipe_Direction == -1)    //scroll to next labs
            {
                // Moving from the fourth stop to the fifth credits the scroll goal before the
                // tween starts.
                checkScorllGoal();
                iTween.MoveTo(gameObject, iTween.Hash("x", -25.5f+mz, "time", spd, "easeType", ZYZ));
                min_drag = -28f; max_drag = -19.3f;
            }
            else if (min_drag == -19.3f && max_drag == -13.3f && swipe_Direction == 1)     //scroll to begaining labs
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -13.3f+mz, "time", spd, "easeType", ZYZ));
                min_drag = -13.3f; max_drag = -7.1f;
            }
            else if (min_drag == -28f && max_drag == -19.3f && swipe_Direction == 1)      //scroll to previous labs
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -19.3f+mz, "time", spd, "easeType", ZYZ));
                min_drag = -19.3f; max_drag = -13.3f;
            }
            else if (min_drag == -28f && max_drag == -19.3f && swipe_Direction == -1)
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -34.5f+mz, "time", spd, "easeType", ZYZ));
                min_drag = -34.5f; max_drag = -28f;
            }
            else if (min_drag == -34.5f && max_drag == -28f && swipe_Direction == -1)
            {
                // The last stop's target -42 has no offset added. A further forward swipe matches
                // no branch and does nothing.
                iTween.MoveTo(gameObject, iTween.Hash("x", -42f, "time", spd, "easeType", ZYZ));
                min_drag = -42f; max_drag = -34.5f;
            }
            else if (min_drag == -34.5f && max_drag == -28f && swipe_Direction == 1)      //scroll to previous labs
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -25.5f+mz, "time", spd, "easeType", ZYZ));
                min_drag = -28f; max_drag = -19.3f;
            }
            else if (min_drag == -42f && max_drag == -34.5f && swipe_Direction == 1)      //scroll to previous labs
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", -31.76f+mz, "time", spd, "easeType", ZYZ));
                min_drag = -34.5f; max_drag = -28f;
            }
            else if (swipeDirection == 1)     //scroll to begaining labs
            {
                if(transform.position.x < -15f)
                {
                    iTween.MoveTo(gameObject, iTween.Hash("x", -13.3f, "time", 0.5f));
                    min_drag = -13.3f; max_drag = -7.1f;
                }
            }
        }
    }

    /// <summary>
    /// Finds the first uncompleted goal named "scrollLab" with status 0 and currentValue below its
    /// limit.
    /// </summary>
    void checkScorllGoal()	//check whether player has done the goal or not by scorlling menu
    {
        if(s_mainCamera.mlist_notCompletedGoals!=null)
        foreach (goals myGoal in s_mainCamera.mlist_notCompletedGoals)
        {
            if (myGoal.shortName == "scrollLab" && myGoal.status == 0 && myGoal.currentValue < myGoal.limit)
            {
                // One scroll is enough: the value is set to 1, not incremented.
                myGoal.currentValue = 1;
                s_mainCamera.mlist_notCompletedGoals.IndexOf(myGoal);
                // The camera gets the goal's index in the not-completed list, and break stops the
                // search after the first match.
                Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(myGoal));
                break;
            }
        }
    }
}
