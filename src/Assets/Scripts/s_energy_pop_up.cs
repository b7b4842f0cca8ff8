/*
 * Runs the out-of-energy popup. On start it either closes itself at once when energy is full,
 * hands over to a one-time Facebook energy popup, or fills in the refill price and button labels.
 * Update turns a finished touch into a raycast and passes any hit GUI_Button to touch_handler,
 * which branches on the button's name: back, gem refill, ask friends or video. The allow_click
 * flag blocks a second action while one is running. OnClose sends the player back to the screen
 * named in the static lastScreen, which must be set before the popup opens, and restores menu
 * state.
 */
using UnityEngine;
using System.Collections;

public class s_energy_pop_up : MonoBehaviour
{
    /// <summary>
    /// Countdown label that StartTimer fills with "+1 in mm:ss".
    /// </summary>
    tk2dTextMesh time_count;
    public static int loggedin;
    string txtDisplayTime;
    float displaySeconds;
    float displayMinutes;
    /// <summary>
    /// Gem price of a full refill, read from PlayerPrefs "energyGems" with default 9 in Start and
    /// compared with s_mainCamera.Gems in the refill branch.
    /// </summary>
    int required_gems;
    private tk2dTextMesh energy_text;
    /// <summary>
    /// Set to false by the first accepted button or by Escape, so taps during the punch animation
    /// and delays cannot start a second action; only the ask-friends success path and a failed
    /// video response set it back to true.
    /// </summary>
    bool allow_click = true;
    /// <summary>
    /// Screen that opened this popup. OnClose checks it for "goalScreen", "power_screen" or
    /// "power_screen_Energy" and empties it after returning to one of those; it is also passed on
    /// to the Facebook popup and the shop.
    /// </summary>
    public static string lastScreen = null;

    /// <summary>
    /// When true, OnClose leaves the menu scroll and level-lock flags as they are.
    /// </summary>
    bool goForLogin;
    /// <summary>
    /// Lets only the first of video_timer and videoResponce act on a video result.
    /// </summary>
    bool energy_given;
    IEnumerator Start()
    {
        // With full energy the popup is moved aside to x = -20 and closed through OnClose, so the
        // caller still goes through the normal return path.
        if (s_mainCamera.energy == s_mainCamera.FullEnergy)
        {
            this.transform.localPosition = new Vector3(-20, 0, 0);
            yield return StartCoroutine(OnClose());
            yield break;
        }
        // All three Facebook prompt keys must be zero and the user logged out; fb_once_showed_Done
        // is set before anything else, so later openings skip this branch unless that key is
        // cleared.
        if (PlayerPrefs.GetInt("FbLoggedIn", 0) == 0 && PlayerPrefs.GetInt("fb_once_showed", 0) == 0 
 		    && PlayerPrefs.GetInt("fb_once_showed_Done",0) == 0 && !fbModule.userLoggedIn())
        {
		PlayerPrefs.SetInt("fb_once_showed_Done",1);
            // Hands the parent screen to the Facebook popup so it can return to the same place.
            s_fb_energy_popup.lastScreen = lastScreen;
            GameObject fb_popup = (GameObject)Instantiate(Resources.Load("prefab/fb_energy_popup"));
            Camera.main.SendMessage("OpenPopUps", fb_popup, SendMessageOptions.RequireReceiver);
            fb_popup = null;
            // This popup is replaced rather than closed, so it is destroyed without a ClosePopUps
            // message.
            Destroy(this.gameObject);
            yield break;
        }
        else
        {	
			tk2dTextMesh refillGems = this.transform.FindChild("btn_refill").FindChild("refill_qty").GetComponent<tk2dTextMesh>();
			tk2dTextMesh refillText = this.transform.FindChild("btn_refill").FindChild("refill_text").GetComponent<tk2dTextMesh>();
			// Same key and default as required_gems below, so the shown price always matches the
			// price charged.
			refillGems.text = PlayerPrefs.GetInt("energyGems", 9).ToString();
			refillGems.Commit();
			refillGems = null;
			refillText.text = "Reload For ";
			refillText.Commit();
			refillText = null;

			tk2dTextMesh FbText = this.transform.FindChild("FBbtn_askFriends").FindChild("refill_text").GetComponent<tk2dTextMesh>();
			if(fbModule.userLoggedIn())
			{
				FbText.text = "Ask Friends";
				FbText.Commit();
				FbText = null;
				
			}
			else
			{
				// Before the first successful Facebook login, the body text invites the player to
				// connect for a free refill.
				if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 0)
				{
					tk2dTextMesh FbText1 = this.transform.FindChild("message").GetComponent<tk2dTextMesh>();
					FbText1.text = "Connect To Facebook And\nRefill Your Energy For Free.\n";
	
					FbText1.Commit();
					FbText1 = null;
				}
				FbText.text = "Connect";
				FbText.Commit();
				FbText = null;
			}
			
            required_gems = PlayerPrefs.GetInt("energyGems", 9);
            // A non-empty ReloadEnergy key adds a second analytics event before the general
            // Out_Of_Energy one.
            if (PlayerPrefs.GetString("ReloadEnergy") != null && PlayerPrefs.GetString("ReloadEnergy") != string.Empty)
            {
                SocialHandler.FLURRYHALPER("Energy", "Out Of Energy_After_Free_Refill_ First_Time", "Level-"+PlayerPrefs.GetInt("last_played_level", 1));
            }
            SocialHandler.FLURRYHALPER("Energy", "Out_Of_Energy", "Level-"+PlayerPrefs.GetInt("last_played_level", 1));

        }
    }

    /// <summary>
    /// Refreshes the energy count and then, once a second, the countdown. Example: StartTime 125.7
    /// is cast to 125, giving 2 minutes and 5 seconds, shown as "+1 in 02:05".
    /// </summary>
    IEnumerator StartTimer()
    {
        while (true)
        {
            energy_text.text = s_mainCamera.energy.ToString();
            energy_text.Commit();
            yield return new WaitForSeconds(1);
            displaySeconds = (int)s_mainCamera.StartTime % 60;
            displayMinutes = (int)s_mainCamera.StartTime / 60;
            txtDisplayTime = string.Format("{0:00}:{1:00}", displayMinutes, displaySeconds);
            time_count.text = "+1 in " + txtDisplayTime;
            time_count.Commit();
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            // Only a lifted or cancelled touch goes on, so a held finger does not fire a button on
            // every frame.
            if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) return;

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

        // Escape needs both this popup's allow_click and the global
        // s_touch_handler.allow_backPress.
        if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
        {
            allow_click = false;
            StartCoroutine(OnClose());
        }
    }

    /// <summary>
    /// Logs the cancel events, then takes one of three return paths chosen by lastScreen.
    /// </summary>
    IEnumerator OnClose()
    {

        SocialHandler.FLURRYHALPER("Energy", "Out_Of_Energy_Action", "Closed");
        SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_Screen_Action", "Energy Refill Cancelled & Come Back Later");
        SocialHandler.FLURRYHALPER("Facebook Out Of Energy", "Action", "Cancel");
        if (lastScreen == "goalScreen")
        {
            // The 0.3 s wait matches closePopupTime, so the close animation ends before the goal
            // screen opens.
            s_touch_handler.closePopupTime = .3f;
            Camera.main.SendMessage("ClosePopUps", this.gameObject, SendMessageOptions.RequireReceiver);
            GameObject goal = (GameObject)Instantiate(Resources.Load("prefab/goalScreen"));
            yield return new WaitForSeconds(0.3f);
            s_touch_handler.openPopupTime = .3f;
            Camera.main.SendMessage("OpenPopUps", goal, SendMessageOptions.RequireReceiver);
            goal = null;
            lastScreen = string.Empty;
        }
        else if (lastScreen == "power_screen" || lastScreen == "power_screen_Energy")
        {
            s_touch_handler.openPopupTime = .3f;
            // The power screen is an existing child of "menu" and is reopened, not instantiated;
            // this popup gets no ClosePopUps here.
            GameObject power = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
            Camera.main.SendMessage("OpenPopUps", power, SendMessageOptions.RequireReceiver);
            power = null;
            lastScreen = string.Empty;
        }
        else
        {
            s_touch_handler.closePopupTime = .5f;
            Camera.main.SendMessage("ClosePopUps", this.gameObject, SendMessageOptions.RequireReceiver);
            // Waits out the 0.5 s close before restoring state; game_mode 0 means the menu is
            // already up and only flags are reset.
            yield return new WaitForSeconds(0.5f);
            if (scr_MC_Play.game_mode == 0)
            {
                if (!goForLogin)
                {
                    s_menu_scroll.do_click = 0;
                    s_menu_scroll.pop_up_Flag = false;
                }
                ShopDetails_Weapon.last_Screen = string.Empty;
                h_FBLoadData.FB_lastScreen = string.Empty;
            }
            else
            {
                GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
                // Deactivates all of gameplay_top's children but keeps the root object active.
                gameplay_top.SetActiveRecursively(false);
                gameplay_top.active = true;

                // Leaving gameplay sets game_mode to 0, then the menu buttons, energy button, main
                // screen and its scripts are turned back on.
                scr_MC_Play.game_mode = 0;
                if (!goForLogin)
                {
                    s_level_lock.level_flag = true;
                    s_menu_scroll.menu_flag = true;
                    s_menu_scroll.do_click = 0;
                    s_menu_scroll.pop_up_Flag = false;
                }
                GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
                GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
                GameObject.Find("menu").transform.FindChild("main_screen").gameObject.SetActiveRecursively(true);
                GameObject.Find("main_screen").GetComponent<s_menu>().enabled = true;
                GameObject.Find("main_screen").transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
                ShopDetails_Weapon.last_Screen = string.Empty;
                h_FBLoadData.FB_lastScreen = string.Empty;
            }
        }
    }

    /// <summary>
    /// Each branch needs allow_click, clears it, plays the click sound when sound_status is 1,
    /// punches the button's scale and waits 0.5 s before acting.
    /// </summary>
    IEnumerator touch_handler(GameObject Btn)
    {
        if (Btn.name == "btn_back" && allow_click)
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            iTween.PunchScale(Btn, iTween.Hash("x", .8f, "y", -.8f, "easeType", "linear", "time", 1f));
            yield return new WaitForSeconds(.5f);
            StartCoroutine(OnClose());
        }
        else if (Btn.name == "btn_refill" && allow_click)
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            iTween.PunchScale(Btn, iTween.Hash("x", .8f, "y", -.8f, "easeType", "linear", "time", 1f));
            yield return new WaitForSeconds(.5f);
            // Example: with 12 gems and a price of 9, Gems becomes 3 and energy is set to
            // FullEnergy; with 8 gems the out-of-gems branch runs instead.
            if (s_mainCamera.Gems >= required_gems)
            {
                s_mainCamera.Gems -= required_gems;
                s_mainCamera.energy = s_mainCamera.FullEnergy;
                PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
                // Gems are saved as a float under TotalGems and energy as an int under
                // TotalEnergy.
                PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);

                SocialHandler.FLURRYHALPER("Energy", "Out_Of_Energy_Action", "Refill");
                SocialHandler.FLURRYHALPER("Energy", "Energy_Refilled_Using", "Gems Balance");

                SocialHandler.FLURRYHALPER("Facebook Out Of Energy", "Action", "Reload From Gems");

                // A stored energyIAPLocation is logged as the refill source and then emptied, so
                // it is counted only once.
                if (PlayerPrefs.GetString("energyIAPLocation", string.Empty) != null && PlayerPrefs.GetString("energyIAPLocation", string.Empty) != string.Empty)
                {
                    SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_From", PlayerPrefs.GetString("energyIAPLocation", string.Empty));
                    PlayerPrefs.SetString("energyIAPLocation", string.Empty);
                }
                else
                {
                    SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_From", "Out Of Energy");
                }

                s_touch_handler.closePopupTime = .3f;
                Camera.main.SendMessage("ClosePopUps", this.gameObject, SendMessageOptions.RequireReceiver);

                yield return new WaitForSeconds(0.3f);

                // The menu and gameplay cameras are told to refresh through different message
                // names.
                if (scr_MC_Play.game_mode == 0)
                    Camera.main.SendMessage("update_Data");
                else
                    Camera.main.SendMessage("updateData");

                GameObject energy_refilled = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
                // Reuses the ReloadFreeEnergy prefab but swaps its script for k_ExcellentScript.
                Destroy(energy_refilled.GetComponent<k_ReloadFreeEnergyScript>());
                energy_refilled.AddComponent<k_ExcellentScript>();

                s_touch_handler.openPopupTime = .3f;
                Camera.main.SendMessage("OpenPopUps", energy_refilled, SendMessageOptions.RequireReceiver);
                energy_refilled = null;

                Camera.main.SendMessage("checkEnergyGoal");
            }
            else
            {
                // Not enough gems: closes the popup, records the return screen and visit type for
                // the shop, sends the optional OutOfGems message and marks energyInappClicked.
                s_touch_handler.closePopupTime = .3f;
                Camera.main.SendMessage("ClosePopUps", this.gameObject, SendMessageOptions.RequireReceiver);

                yield return new WaitForSeconds(0.3f);
                s_touch_handler.openPopupTime = .3f;

                ShopDetails_Weapon.last_Screen = lastScreen;
                PlayerPrefs.SetString("shopVisit_Type", "defined");

                Camera.main.SendMessage("OutOfGems", SendMessageOptions.DontRequireReceiver);
                PlayerPrefs.SetInt("energyInappClicked", 1);
            }
        }
        else if (Btn.name == "FBbtn_askFriends" && allow_click)
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            iTween.PunchScale(Btn, iTween.Hash("x", .8f, "y", -.8f, "easeType", "linear", "time", 1f));
            yield return new WaitForSeconds(.5f);

            if (s_mainCamera.isInternetAvailable())
            {
                // The parent screen is stored only before the first successful login; afterwards
                // the key is cleared.
                if (PlayerPrefs.GetInt("FBLoginSucFirst", 0) == 0)
                {
                    PlayerPrefs.SetString("NoEnergyLastScreen", lastScreen);//stores ParentScreen Here:main_screen or game_over
                }
                else
                {
                    PlayerPrefs.SetString("NoEnergyLastScreen", string.Empty);
                }

                SocialHandler.FLURRYHALPER("Facebook Out Of Energy", "Action", "Ask Friends");
                s_touch_handler.closePopupTime = .5f;
                Camera.main.SendMessage("ClosePopUps", this.gameObject, SendMessageOptions.RequireReceiver);

                // Marks the Facebook flow as coming from this popup before the menu sends the
                // energy request.
                h_FBLoadData.FB_lastScreen = "NoLeftEnergy";
                GameObject.Find("menu").SendMessage("FB_Ask_For_Energy", SendMessageOptions.RequireReceiver);
                // Unlike the other branches, this one turns taps back on once the request is
                // handed over.
                allow_click = true;
            }
            else
            {
                // Without internet an alertPopup with s_FBConnectionError opens, and lastPopUp
                // tells it which popup it came from.
                s_FBConnectionError.lastPopUp = "FBoutOfEnergy";
                s_touch_handler.closePopupTime = .3f;
                Camera.main.SendMessage("ClosePopUps", this.gameObject, SendMessageOptions.RequireReceiver);
                GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                connectionError.AddComponent<s_FBConnectionError>();
                s_touch_handler.openPopupTime = .3f;
                Camera.main.SendMessage("OpenPopUps", connectionError, SendMessageOptions.RequireReceiver);
            }
        }
        else if (Btn.name == "vedioBtn" && allow_click)
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            iTween.PunchScale(Btn, iTween.Hash("x", .8f, "y", -.8f, "easeType", "linear", "time", 1f));
            yield return new WaitForSeconds(.5f);
            bool shown = false;
            SocialHandler.FLURRYHALPER("Interstitial_Video_ads", "6_Energy_Reward_Using_Video_Ads", "Click_Video_For_Rescue");
            if (!shown)
            {
                // Opens the video error alert with the same lastPopUp marker as the Facebook
                // error.
                s_VideoError.lastPopUp = "FBoutOfEnergy";
                s_touch_handler.closePopupTime = .3f;
                Camera.main.SendMessage("ClosePopUps", this.gameObject, SendMessageOptions.RequireReceiver);
                GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                connectionError.AddComponent<s_VideoError>();
                s_touch_handler.openPopupTime = .3f;
                Camera.main.SendMessage("OpenPopUps", connectionError, SendMessageOptions.RequireReceiver);
            }
            else
            {
                StartCoroutine("video_timer");
            }

        }
    }
    /// <summary>
    /// After 3 s, unless videoResponce stopped it first, marks the result as handled and swaps this
    /// popup for the video error alert.
    /// </summary>
    IEnumerator video_timer()
    {
        yield return new WaitForSeconds(3);
        energy_given = true;
        s_VideoError.lastPopUp = "FBoutOfEnergy";
        s_touch_handler.closePopupTime = .3f;
        Camera.main.SendMessage("ClosePopUps", this.gameObject, SendMessageOptions.RequireReceiver);

        GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
        connectionError.AddComponent<s_VideoError>();
        s_touch_handler.openPopupTime = .3f;
        Camera.main.SendMessage("OpenPopUps", connectionError, SendMessageOptions.RequireReceiver);
    }
    /// <summary>
    /// Public entry for the video result; acts only if video_timer has not already run. Success
    /// waits 0.5 s, starts OnClose and adds one energy; failure turns taps back on so the player
    /// can choose again.
    /// </summary>
    public IEnumerator videoResponce(bool res)
    {
        if (!energy_given)
        {
            // Stopping by name works here because video_timer is started with the string form of
            // StartCoroutine.
            StopCoroutine("video_timer");
            energy_given = true;
            if (res)
            {
                yield return new WaitForSeconds(.5f);
                StartCoroutine(OnClose());
                s_mainCamera.energy++;
            }
            else
            {
                allow_click = true;
            }
        }
    }


    /// <summary>
    /// Sets the ask-friends label and body text the same way Start does, from the current login
    /// state.
    /// </summary>
    void DisplayAskFriend()
    {
        tk2dTextMesh FbText = this.transform.FindChild("FBbtn_askFriends").FindChild("refill_text").GetComponent<tk2dTextMesh>();
        if(fbModule.userLoggedIn())
        {
            FbText.text = "Ask Friends";
			FbText.Commit();
			FbText = null;
            
        }
        else
        {
			if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 0)
			{
				tk2dTextMesh FbText1 = this.transform.FindChild("message").GetComponent<tk2dTextMesh>();
				FbText1.text = "Connect To Facebook And\nRefill Your Energy For Free.\n";
				FbText1.Commit();
				FbText1 = null;
			}
            FbText.text = "Connect";
			FbText.Commit();
			FbText = null;
        }
    }
	/// <summary>
	/// Drops the cached text and label references when the popup is destroyed.
	/// </summary>
	private void OnDestroy() {
        txtDisplayTime = null;
        time_count = null;
        energy_text = null;
    }
}
