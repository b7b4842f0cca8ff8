/*
 * Drives a vertically scrolling list of goals by touch: dragging moves this object's transform
 * within 0 to ScrollEndPosition, a quick flick tweens it further, and a release outside that range
 * tweens it back just inside. A tap with almost no movement raycasts into the scene; a hit on an
 * open goal's box or on the close button locks further taps, plays the click sound if enabled and
 * starts a coroutine. Goal taps look up the goal by the number in the tapped object's grandparent
 * name and route to the episode, level, power or social screen, mostly by setting static flags on
 * other menu scripts, closing this popup through the main camera and activating screens after a
 * short wait. ScreenCalled records which screen was opened so OnDestroy can set the menu's popup
 * flag.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System;

public class Scroller : MonoBehaviour
{

    /// <summary>
    /// True once the first Moved phase of the current touch has stamped SwipeStartTime; cleared on
    /// Began so each new touch times its swipe from its first movement, not from touch-down.
    /// </summary>
    private bool hasTakenSwipeTime = false;

    /// <summary>
    /// Static, so its value is shared by every Scroller and outlives this one; Start clears it and
    /// OnDestroy reads it to decide the menu popup flag.
    /// </summary>
    public static string ScreenCalled = string.Empty;

    /// <summary>
    /// Upper limit of the scroll range in world units; the lower limit is fixed at 0, and positions
    /// outside 0..ScrollEndPosition are eased back just inside.
    /// </summary>
    private float ScrollEndPosition;
    /// <summary>
    /// Scaled sum of the vertical finger movement for the current touch; its size separates a tap
    /// (under 0.05) from a flick (over 0.3).
    /// </summary>
    private float TotalScrollDelta;
    private float SwipeStartTime;

    private Transform ScrollContainer;
    /// <summary>
    /// Cleared by the first accepted tap or Escape press, so a second tap cannot start another goal
    /// or close action while the first one's coroutine is running.
    /// </summary>
    private bool allowClick = true;

    // Use this for initialization
    void Start()
    {
        // ScreenCalled is cleared here so a value left by an earlier popup does not affect this
        // one's OnDestroy.
        ScrollContainer = transform;
        ScreenCalled = string.Empty;
    }

    private void setPos(int yVal)
    {
        // The absolute value is stored, so a negative argument still gives a positive upper limit;
        // for example setPos(-12) sets the range to 0..12.
        ScrollEndPosition = Mathf.Abs(yVal);
    }

    // Update is called once per frame
    void Update()
    {
        // Every active touch is processed in turn, so with several fingers each one's phases
        // update the same shared swipe fields.
        foreach (Touch touch in Input.touches)
        {


            if (touch.phase == TouchPhase.Began)
            {
                hasTakenSwipeTime = false;

                // Zeroing matters: if the touch ends without ever moving, SwipeStartTime stays 0,
                // the computed duration becomes the whole time since startup and the flick branch
                // cannot fire.
                SwipeStartTime = 0;
                TotalScrollDelta = 0;

                // Touching stops any running flick tween and the polling coroutine so the finger
                // takes over; setPosition can be stopped by name because it is started with its
                // string name.
                iTween.Stop(ScrollContainer.gameObject);
                StopCoroutine("setPosition");

                SetScrollToPosition();
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                if (!hasTakenSwipeTime)
                {
                    SwipeStartTime = Time.realtimeSinceStartup;
                    hasTakenSwipeTime = true;
                }

                // The delta is scaled by frame time; e.g. 20 px in a frame of 0.016 s adds 20 ×
                // 0.0192 = 0.384.
                TotalScrollDelta += touch.deltaPosition.y * (Time.smoothDeltaTime * 1.2f);

                Ray ray = Camera.main.ScreenPointToRay((Vector3)touch.position);

                // Frame moves of 30 px or more do not drag the container but still count toward
                // TotalScrollDelta.
                if (Mathf.Abs(touch.deltaPosition.y) < 30)
                {

                    // Clamp returns the value unchanged only inside 0..ScrollEndPosition, so this
                    // equality is a range test.
                    if (ScrollContainer.position.y == Mathf.Clamp(ScrollContainer.position.y, 0.0f, ScrollEndPosition))
                    {
                        ScrollContainer.position += new Vector3(0.0f, touch.deltaPosition.y * (Time.smoothDeltaTime * 1.5f), 0.0f);
                    }
        
                    else if (((ScrollContainer.position.y <= 0 && touch.deltaPosition.y * Time.deltaTime > 0) || (ScrollContainer.position.y >= ScrollEndPosition && (touch.deltaPosition.y * (Time.smoothDeltaTime * 1.5f)) < 0)))
                    {
                        // Outside the range the container may only move back toward it: below 0
                        // only upward, above ScrollEndPosition only downward; e.g. at y = -0.5 an
                        // upward delta of 10 px is applied while a downward one is dropped.
                        ScrollContainer.position += new Vector3(0.0f, touch.deltaPosition.y * (Time.smoothDeltaTime * 1.5f), 0.0f);
                    }
                }
            }

        

                // Checked for every touch, apart from the Began/Moved chain, and handles lift-off
                // for both ended and cancelled touches.
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    float SwipeDuration = Time.realtimeSinceStartup - SwipeStartTime;

                    // A flick needs over 0.3 of scaled movement within 0.3 s, with SwipeDuration
                    // measured from the first Moved frame.
                    if (Mathf.Abs(TotalScrollDelta) > 0.3f && Mathf.Abs(SwipeDuration) < 0.3f)
                    { //quick Swipe
                        if (ScrollContainer.position.y == Mathf.Clamp(ScrollContainer.position.y, 0.0f, ScrollEndPosition))
                        {

                            if (TotalScrollDelta > 0)
                            {

                                // The container travels twice the swipe total, taking half the
                                // total in seconds; e.g. a total of 0.8 moves 1.6 units over 0.4
                                // s. setPosition then watches for an overshoot of the range.
                                iTween.MoveBy(ScrollContainer.gameObject, iTween.Hash("y", TotalScrollDelta * 2.0f, "time", TotalScrollDelta * 0.5f));
                                StartCoroutine("setPosition");

                            }
                            else
                            {
                                // Same tween for a downward flick, with the duration made
                                // positive; e.g. -0.8 moves -1.6 units over 0.4 s.
                                iTween.MoveBy(ScrollContainer.gameObject, iTween.Hash("y", TotalScrollDelta * 2.0f, "time", Mathf.Abs(TotalScrollDelta * 0.5f)));
                                StartCoroutine("setPosition");
                            }
                        }
                        else
                        {
                            // A flick released while already outside the range just eases back
                            // instead of flinging further.
                            SetScrollToPosition();
                        }
                    }
                    else
                    {
                        // Any slower release first eases an out-of-range container back; a tap is
                        // then handled below as well.
                        SetScrollToPosition();

                        // Under 0.05 of total movement counts as a tap rather than a drag.
                        if (Mathf.Abs(TotalScrollDelta) < 0.05f)
                        { //clicked
                            Ray ray1 = Camera.main.ScreenPointToRay((Vector3)touch.position);
                            RaycastHit hit;

                            if ((Physics.Raycast(ray1, out hit)))
                            {
                                ray1 = Camera.main.ScreenPointToRay((Vector3)touch.position);

                                if ((Physics.Raycast(ray1, out hit)))
                                {
                                    if (hit.transform.name == "mainBox" && allowClick)
                                    {
                                        // Only boxes whose grandparent's name contains
                                        // "notcompleted" react; onGo_click reads the goal number
                                        // from that same grandparent name.
                                        if (hit.transform.parent.transform.parent.name.Contains("notcompleted"))
                                        {
                                            allowClick = false;

                                            // The click sound plays only when the settings value
                                            // equals 1.
                                            if (s_SettingScreen.sound_status == 1)
                                            {
                                                audio.Play();
                                            }
                                            iTween.Stop(ScrollContainer.gameObject);
                                            StartCoroutine(onGo_click(hit.transform.gameObject));
                                        }
                                    }

                                    else if (hit.transform.name == "btn_close" && allowClick)
                                    {
                                        allowClick = false;

                                        if (s_SettingScreen.sound_status == 1)
                                        {
                                            audio.Play();
                                        }

                                        iTween.Stop(ScrollContainer.gameObject);
                                        StartCoroutine(closeGoal(hit.transform.gameObject));
                                    }
                                }
                            }
                        }
                    }
                }
    }

        // Escape acts as back only when no tap is already being handled and the touch handler
        // currently allows back presses.
        if (Input.GetKeyUp(KeyCode.Escape) && allowClick && s_touch_handler.allow_backPress)
        {
            allowClick = false;
            transform.root.gameObject.SendMessage("closeGoal");
        }
    }

    /// <summary>
    /// Eases the container back only when it is outside the range, keeping a 0.2 margin inside:
    /// with ScrollEndPosition 10, y 10.7 tweens to 9.8 over 0.5 s and y -0.4 tweens to 0.2; in
    /// range it does nothing.
    /// </summary>
    private void SetScrollToPosition()
    {
        StopCoroutine("checkPos");

        if (ScrollContainer.position.y > ScrollEndPosition)
        {
            iTween.MoveTo(ScrollContainer.gameObject, iTween.Hash("y", ScrollEndPosition - 0.2f, "time", 0.5f));
        }
        else if (ScrollContainer.position.y < 0.0f)
        {
            iTween.MoveTo(ScrollContainer.gameObject, iTween.Hash("y", 0.2f, "time", 0.5f));
        }

    }

    /// <summary>
    /// Polls every 0.3 s after a flick: once the container leaves the range it stops the flick and
    /// eases back like SetScrollToPosition; while still inside, it starts a fresh copy of itself by
    /// name, so the chain runs until an overshoot or a new touch's StopCoroutine("setPosition").
    /// </summary>
    IEnumerator setPosition()
    {
        yield return new WaitForSeconds(0.3f);

        if (ScrollContainer.position.y > ScrollEndPosition)
        {
            iTween.Stop(transform.gameObject);

            iTween.MoveTo(ScrollContainer.gameObject, iTween.Hash("y", ScrollEndPosition - 0.2f, "time", 0.5f));
        }
        else if (ScrollContainer.position.y < 0.0f)
        {
            iTween.Stop(transform.gameObject);

            iTween.MoveTo(ScrollContainer.gameObject, iTween.Hash("y", 0.2f, "time", 0.5f));
        }

        else
        {
            StartCoroutine("setPosition");
        }
    }

    /// <summary>
    /// Plays a 0.5 s punch-scale on the tapped close button and, after 0.3 s, before the punch
    /// finishes, asks the root object to run its closeGoal handler.
    /// </summary>
    IEnumerator closeGoal(GameObject Btn)
    {
        iTween.Stop(transform.gameObject);

        iTween.PunchScale(Btn, iTween.Hash("x", 0.5f, "y", 0.5f, "easeType", "linear", "time", 0.5f));

        yield return new WaitForSeconds(0.3f);

        transform.root.gameObject.SendMessage("closeGoal");
    }

    /// <summary>
    /// Marks the goal popup inactive straight away, then after 0.3 s routes the tapped goal by its
    /// shortName; each route opens its target screen through another coroutine.
    /// </summary>
    IEnumerator onGo_click(GameObject go)
    {
        s_goal.goal_active = false;

        // All digits in the grandparent name are kept and joined, so "goal_3_notcompleted" gives
        // "3"; a name with no digits leaves an empty string, which int.Parse rejects with an
        // exception.
        string number = Regex.Replace(go.transform.parent.parent.name, "[^0-9]", string.Empty);

        yield return new WaitForSeconds(0.3f);

        // The number is 1-based, so "3" reads index 2 of the not-completed goal list.
        int id = s_mainCamera.mlist_notCompletedGoals[(int.Parse(number) - 1)].id;

        string goalName = s_mainCamera.mlist_notCompletedGoals[(int.Parse(number) - 1)].shortName;

        // Any shortName containing "FB_" goes to the social screen flow, which checks the
        // connection itself.
        if (goalName.Contains("FB_"))
        {
            StartCoroutine(callFBEpisodScreen(goalName));
        }
        else if (goalName == "gameDownload" || goalName == "logInGameCenter" ||goalName == "leadersBoard")
        {
            // These three goals close this popup first and wait for the close; with no connection
            // nothing else happens after it.
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", transform.root.gameObject);
            s_goal.goal_active = false;

            yield return new WaitForSeconds(0.3f);

            if (s_mainCamera.isInternetAvailable())
            {
                if(goalName == "gameDownload")
                {
                    StartCoroutine(callEpisodScreen());
                    
                    if (s_mainCamera.isInternetAvailable())
                    {
                        // Opens the external store page while the episode screen is being
                        // restored.
                        Application.OpenURL("https://play.google.com/store/apps/developer?id=RV+AppStudios");
                    }
                    else
                    {
                        // Reached only if the connection is lost between the two checks;
                        // "goal_click" is recorded before the message popup is created.
                        ShopDetails_Weapon.last_Screen = "goal_click";
                        GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/messagePopUp"));
                   
                        connection_error.AddComponent<s_connectionError>();   
                    }
                }
                else if (goalName == "logInGameCenter")
                {
                    StartCoroutine(callEpisodScreen());
                }
                else if (goalName == "leadersBoard")
                {
                    StartCoroutine(callEpisodScreen());
                }
            }
        }
        else if (goalName == "scrollLab" || goalName == "unlucky7" || goalName == "gemsWinDailySpin")
        {
            StartCoroutine(callEpisodScreen());
        }
        else if (goalName == "episodStar1")
        {
            // On a stored value of exactly 60 a goal_notIntroduced popup is created, sent 40
            // through updateGoalData, and the power screen opens; any other value opens episode
            // 1's level screen.
            if (PlayerPrefs.GetInt("episod_1_star", 0) == 60)
            {
                GameObject goalContainer = (GameObject)Instantiate(Resources.Load("prefab/goal_notIntroduced"));
                goalContainer.AddComponent<s_notintroducedGoal>();
                goalContainer.SendMessage("updateGoalData",40);
                StartCoroutine(callpowerScreen());
            }
            else
            {
                s_menu.episod_no = 1;
                StartCoroutine(callLevelScreen());
            }
        }
        else
        {
            // Every other goal name falls through to the power screen.
            StartCoroutine(callpowerScreen());
        }
	}

	/// <summary>
	/// Restores the main episode screen. Normal mode rebuilds the menu, closes this popup at once
	/// and activates the main screen after 0.3 s; editor mode waits 0.5 s first, then closes the
	/// popup, leaves editor mode and rebuilds everything in that frame. Other game_mode values do
	/// nothing.
	/// </summary>
	IEnumerator callEpisodScreen()
	{
		if (scr_MC_Play.game_mode == 0) {
			GameObject menu = GameObject.Find ("menu");
			// SetActiveRecursively(false) followed by SetActive(true) leaves the menu root active
			// with all its children off, so only the children re-enabled below show.
			menu.SetActiveRecursively (false);
			menu.SetActive (true);
			menu.transform.FindChild ("buttons").gameObject.SetActiveRecursively (true);
			menu.transform.FindChild ("btn_energy").gameObject.SetActiveRecursively (true);
			s_menu_scroll.menu_flag = true;	
			s_menu_scroll.do_click = 0;
			s_level_lock.level_flag = false;
			s_levelPower.levelPower_Active = false;
			s_menu.episod_rays = true;
			s_goal.goal_active = false;
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage ("update_Data");
			Camera.main.SendMessage ("ClosePopUps", transform.root.gameObject);

			yield return new WaitForSeconds (0.3f);

			GameObject main_Screen = menu.transform.FindChild ("main_screen").gameObject;
			main_Screen.SetActiveRecursively (true);
			main_Screen.GetComponent<s_menu> ().enabled = true;
			main_Screen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true;
			s_menu_scroll.pop_up_Flag = false;

		} else if (scr_MC_Play.game_mode == 1) {//editor-Mode
			// The episode is the editor level ID divided by 20, rounded up: "41" gives ceil(2.05)
			// = 3 and "40" gives 2; an ID that is not a number makes float.Parse throw.
			s_menu.episod_no = Mathf.CeilToInt (float.Parse (LevelEditor.EditLevel_ID) / 20.0f);
			s_menu_scroll.menu_flag = true;	
			yield return new WaitForSeconds (0.5f);
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage ("ClosePopUps", transform.root.gameObject);	
			scr_MC_Play.game_mode = 0; //editor-Mode-Off
			GameObject gameplay_top = GameObject.Find ("gameplay_top").gameObject;
			gameplay_top.SetActiveRecursively (false);
			// Children of gameplay_top are hidden while the object itself stays active.
			gameplay_top.active = true;
			s_menu.episod_rays = true;	
			s_menu_scroll.do_click = 0;
			s_goal.goal_active = false;
			GameObject menu = GameObject.Find ("menu"); 
			menu.SetActiveRecursively (false); 
			menu.SetActive (true); 
			menu.transform.FindChild ("buttons").gameObject.SetActiveRecursively (true); 
			menu.transform.FindChild ("btn_energy").gameObject.SetActiveRecursively (true); 
			GameObject main_Screen = menu.transform.FindChild ("main_screen").gameObject; 
			main_Screen.SetActiveRecursively (true); 
			main_Screen.GetComponent<s_menu> ().enabled = true; 
			main_Screen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true; 
			Camera.main.SendMessage ("update_Data"); 
			s_menu_scroll.pop_up_Flag = false;
		}
	}

    /// <summary>
    /// Opens the main screen and then the social screen matching the goal; without a connection it
    /// instead closes this popup and, 0.3 s later, opens an alert popup.
    /// </summary>
    IEnumerator callFBEpisodScreen(string goalShortName)
    {

        if (s_mainCamera.isInternetAvailable())
        {
            //start from main Screen
            GameObject menu = GameObject.Find("menu");
            menu.SetActiveRecursively(false);
            menu.SetActive(true);
            menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
            menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
            s_menu_scroll.menu_flag = true;
            s_menu_scroll.do_click = 0;
            s_level_lock.level_flag = false;
            s_levelPower.levelPower_Active = false;
            s_menu.episod_rays = true;
            s_goal.goal_active = false;
            // Normal mode closes this popup immediately; editor mode waits 0.5 s, then closes it
            // and leaves editor mode, so the main screen below is activated only after that wait.
            if (scr_MC_Play.game_mode == 0)
            { // Normal Play-Mode
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("update_Data");
                Camera.main.SendMessage("ClosePopUps", transform.root.gameObject);
            }
            else if (scr_MC_Play.game_mode == 1)
            {//editor-Mode
                s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20.0f);
                s_menu_scroll.menu_flag = true;
                yield return new WaitForSeconds(0.5f);
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("ClosePopUps", transform.root.gameObject);
                scr_MC_Play.game_mode = 0; //editor-Mode-Off
                GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
                gameplay_top.SetActiveRecursively(false); gameplay_top.active = true;
            }
            GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
            main_Screen.SetActiveRecursively(true);
            main_Screen.GetComponent<s_menu>().enabled = true;
            main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;

            // ScreenCalled is set to "FaceBook" on both branches so OnDestroy leaves pop_up_Flag
            // true; a logged-in user with an unmatched shortName gets only the main screen.
            if (fbModule.userLoggedIn())
            {
                ScreenCalled = "FaceBook";
                //open FaceBook-DesignScreen
                if (goalShortName == "FB_invite")
                {
                    //for invite user
                    GameObject.Find("menu").SendMessage("MainPage_InviteFri");
                }
                else if (goalShortName == "FB_askEnergy")
                {
                    //show Ask energy from fb-Friend
                    GameObject.Find("menu").SendMessage("FB_Ask_For_Energy");
                }
                else if (goalShortName == "FB_brag" || goalShortName == "FB_sendEnergy")
                {
                    //show brag in fb-Friend
                    GameObject.Find("menu").SendMessage("Facebook_OverAllList");
                }
            }
            else
            {
                ScreenCalled = "FaceBook";
                //open FaceBook-LoginScreen
                GameObject.Find("menu").SendMessage("Facebook_LoginPage");
            }
        }
        else
        {
            // The alert is created before the current popup closes and is handed to OpenPopUps
            // only after the 0.3 s close time.
            GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
            connection_error.AddComponent<s_connectionError>();	
            ShopDetails_Weapon.last_Screen = "goal_click";
            s_touch_handler.openPopupTime = 0.3f;
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", transform.root.gameObject);

            yield return new WaitForSeconds(0.3f);
            
            Camera.main.SendMessage("OpenPopUps", connection_error);

        }
    }

    /// <summary>
    /// Same flow as callEpisodScreen, but sets level_flag to true and activates the level screen
    /// with its s_level and s_level_lock scripts instead of the main screen.
    /// </summary>
    IEnumerator callLevelScreen()
    {
        if (scr_MC_Play.game_mode == 0)
        {

            GameObject menu = GameObject.Find("menu");
            menu.SetActiveRecursively(false);
            menu.SetActive(true);
            menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
            menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);

            s_menu_scroll.menu_flag = true;
            s_menu_scroll.do_click = 0;
            s_level_lock.level_flag = true;
            s_levelPower.levelPower_Active = false;
            s_menu.episod_rays = true;
            s_goal.goal_active = false;
            s_touch_handler.closePopupTime = 0.5f;

            Camera.main.SendMessage("update_Data");
            Camera.main.SendMessage("ClosePopUps", transform.root.gameObject);

            yield return new WaitForSeconds(0.3f);

            GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
            level_Screen.SetActiveRecursively(true);
            level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
            level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
            s_menu_scroll.pop_up_Flag = false;
        }
        else if (scr_MC_Play.game_mode == 1)
        {//editor-Mode
            s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20.0f);
            s_menu_scroll.menu_flag = true;
            yield return new WaitForSeconds(0.5f);
            s_touch_handler.closePopupTime = 0.5f;
            Camera.main.SendMessage("ClosePopUps", transform.root.gameObject);
            scr_MC_Play.game_mode = 0; //editor-Mode-Off
            GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
            gameplay_top.SetActiveRecursively(false);
            gameplay_top.active = true;
            s_menu.episod_rays = true;
            s_level_lock.level_flag = true;
            s_menu_scroll.do_click = 0;
            s_goal.goal_active = false;

            GameObject menu = GameObject.Find("menu");
            menu.SetActiveRecursively(false);
            menu.SetActive(true);
            menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
            menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
            GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
            level_Screen.SetActiveRecursively(true);
            level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
            level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
            s_menu_scroll.pop_up_Flag = false;
        }
    }
    /// <summary>
    /// With energy above 0, closes this popup, waits 0.3 s and opens the power screen for the last
    /// played level; with 0 or less, it opens a free-energy reload popup the first time and the
    /// energy purchase popup after that.
    /// </summary>
    IEnumerator callpowerScreen()
    {

		if (s_mainCamera.energy > 0)
		{
			s_levelPower.level_power_flag = true;
			s_goal.goal_active = false;
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps", transform.root.gameObject);
			
			yield return new WaitForSeconds(0.3f);
			s_menu_scroll.pop_up_Flag = true;

			// The power screen works on LevelEditor.EditLevel_ID, so it is set to the last played
			// level, or 1 if none is stored.
			LevelEditor.EditLevel_ID = PlayerPrefs.GetInt("last_played_level",1).ToString();
			
			GameObject power_Screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
			power_Screen.SetActiveRecursively(true);
			
			//for all value
			power_Screen.SendMessage("resetAllValue");
			
			//check for power unlock
			power_Screen.SendMessage("checkForPowerUnlock");
			
			// do_click records which mode the power screen was opened from: 1 for normal play, 2
			// for the level editor.
			if (scr_MC_Play.game_mode == 0)
			{ // Normal Play-Mode
				s_menu_scroll.do_click = 1;
			}
			else if (scr_MC_Play.game_mode == 1)
			{//Level-Editor-Mode 
				s_menu_scroll.do_click = 2;
			}
			
			s_touch_handler.openPopupTime = 0.3f;
			
			// When the main screen is not active, ScreenCalled is set so OnDestroy keeps
			// pop_up_Flag true.
			if (!GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf)
			{
				ScreenCalled = "powerScreen";
			}
			
			Camera.main.SendMessage("OpenPopUps", power_Screen);
			
		}
        else
        {
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", transform.root.gameObject);
            s_goal.goal_active = false;
            yield return new WaitForSeconds(0.3f);

            s_touch_handler.openPopupTime = 0.3f;
            // ReloadEnergy stays empty until the reload popup has been shown once; storing "true"
            // makes later zero-energy taps open energy_pop_up instead.
            if (PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty)
            {
                GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
                k_ReloadFreeEnergyScript.lastScreen = "goalScreen";
                Camera.main.SendMessage("OpenPopUps", reload);
                PlayerPrefs.SetString("ReloadEnergy", "true");
            }
            else
            {
                PlayerPrefs.SetString("energyIAPLocation", "goalScreen"); GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
                s_energy_pop_up.lastScreen = "goalScreen";

                Camera.main.SendMessage("OpenPopUps", energy_pop_up);
            }
        }
	}

	/// <summary>
	/// Returns to the main screen from this popup. If the main screen is already active it only
	/// closes the popup and resets flags; otherwise normal mode hides the power and level screens,
	/// and editor mode leaves editor mode first. With the main screen inactive and any other
	/// game_mode, nothing happens.
	/// </summary>
	private void callScroll()
	{
		if (GameObject.Find ("menu").transform.FindChild ("main_screen").gameObject.activeSelf) {
			s_menu.episod_rays = true;
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage ("ClosePopUps", transform.root.gameObject);
			s_goal.goal_active = false;
			s_menu_scroll.do_click = 0;
			s_levelPower.levelPower_Active = false;
			Camera.main.SendMessage ("update_Data");
			GameObject.Find ("part_1_blackStrip").GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 0.35f);
			GameObject.Find ("part_3_blackstrip").GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 0.35f);
			s_menu_scroll.pop_up_Flag = false;
		} else if (scr_MC_Play.game_mode == 0 || scr_MC_Play.game_mode == 1) {
			if (scr_MC_Play.game_mode == 0) {
				s_menu_scroll.do_click = 0;
				GameObject menu = GameObject.Find ("menu");
				menu.transform.FindChild ("power_screen").gameObject.SetActive (false);
				GameObject level_Screen = menu.transform.FindChild ("level_screen").gameObject;
				level_Screen.SetActiveRecursively (false);
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_levelPower.levelPower_Active = false;
				//main screen
				GameObject main_Screen = GameObject.Find ("menu").transform.FindChild ("main_screen").gameObject;
				main_Screen.SetActiveRecursively (true);
				
				main_Screen.GetComponent<s_menu> ().enabled = true;
				main_Screen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true;
				level_Screen.transform.FindChild ("level_select").GetComponent<s_level> ().enabled = false;
				level_Screen.transform.FindChild ("level_select").FindChild ("level_container").GetComponent<s_level_lock> ().enabled = false;
				s_menu_scroll.pop_up_Flag = false;
				
			} else if (scr_MC_Play.game_mode == 1) {//editor-Mode
				s_goal.goal_active = false;
				s_levelPower.levelPower_Active = false;
				s_menu.episod_no = Mathf.CeilToInt (float.Parse (LevelEditor.EditLevel_ID) / 20.0f);
				s_touch_handler.closePopupTime = 0.5f;
				// Unlike the other paths, this passes this object rather than the root to
				// ClosePopUps.
				Camera.main.SendMessage ("ClosePopUps", transform.gameObject);	
				scr_MC_Play.game_mode = 0; //editor-Mode-Off
				GameObject gameplay_top = GameObject.Find ("gameplay_top").gameObject;
				gameplay_top.SetActiveRecursively (false);
				gameplay_top.active = true;
				s_level_lock.level_flag = true;
				
				GameObject menu = GameObject.Find ("menu").gameObject;
				menu.transform.FindChild ("buttons").gameObject.SetActiveRecursively (true);
				menu.transform.FindChild ("btn_energy").gameObject.SetActiveRecursively (true);
				s_menu.episod_rays = true;
				s_menu_scroll.do_click = 0;
				menu.transform.FindChild ("buttons").gameObject.SetActiveRecursively (true);
				menu.transform.FindChild ("btn_energy").gameObject.SetActiveRecursively (true);
				GameObject main_Screen = menu.transform.FindChild ("main_screen").gameObject;
				main_Screen.SetActiveRecursively (true);
				main_Screen.GetComponent<s_menu> ().enabled = true;
				main_Screen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true;
				s_menu_scroll.pop_up_Flag = false;
			}
			// Both non-main paths, like the main path, set the two strip sprites to white at 0.35
			// alpha.
			GameObject.Find ("part_1_blackStrip").GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 0.35f);
			GameObject.Find ("part_3_blackstrip").GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 0.35f);
		}
	}

    /// <summary>
    /// When this object is destroyed, pop_up_Flag stays true only if the static ScreenCalled holds
    /// one of the two screens opened from here; any other value, including the empty one set in
    /// Start, clears it.
    /// </summary>
    void OnDestroy()
	{
        if (ScreenCalled == "FaceBook" || ScreenCalled == "powerScreen")
        {
            s_menu_scroll.pop_up_Flag = true;
        }
        else
        {
            s_menu_scroll.pop_up_Flag = false;
        }
	}
}
