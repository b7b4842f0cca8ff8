/*
 * Runs the in-game pause popup. Start sets the gore, music and sound toggles from saved or shared
 * state, puts every rigidbody to sleep, and waits 0.7 s before it blocks cannon input and enables
 * clicks. Update raycasts the first touch onto objects tagged GUI_Button and passes them to
 * touch_handler, which acts on the button's name; Escape runs resumeGame. The allow_click field
 * gates all button handling and is cleared before each delayed action, so a second tap cannot
 * start the same action twice. Static fields on other classes (popup timings, Pause_active, cannon
 * flags, quitCalled) carry the outcome to other scripts.
 */
using UnityEngine;
using System.Collections;



public class s_pause : MonoBehaviour {

	/// <summary>
	/// Static, so it is shared by every pause instance. When it is 1, Start pulls the backdrop to z
	/// -7.8, and resumeGame restores audio and the instruction popup instead of cannon input; the
	/// levels and replay paths reset it to 0.
	/// </summary>
	public static int InstructionsOnScreen = 0;
    /// <summary>
    /// Stays false until Start's 0.7 s delay ends. Every button branch and the Escape key check it,
    /// so taps made while the popup is opening are ignored.
    /// </summary>
    private bool allow_click;
    /// <summary>
    /// soundStatus and musicStatus keep the settings as they were when the popup opened, so
    /// setFlurry can report only the toggles changed during this pause.
    /// </summary>
    private int soundStatus;
    private int musicStatus;
    /// <summary>
    /// Cached in Start and reused by the btn_lessGore branch; cleared in OnDestroy.
    /// </summary>
    tk2dSprite lessGore;
    tk2dTextMesh status_text;

	/// <summary>
	/// Written as a coroutine so it can wait before handing input over to this popup.
	/// </summary>
	IEnumerator Start () {

		// Moves the shared backdrop to z -7.8; every path that later clears InstructionsOnScreen
		// moves it back to -4.7.
		if( InstructionsOnScreen == 1 ){
			GameObject.Find ("otherScreen").transform.FindChild ("balck_back").transform.localPosition = new Vector3(0f,0f,-7.8f);
		}
        lessGore = transform.FindChild("btn_lessGore").GetComponent<tk2dSprite>();
        status_text = lessGore.transform.FindChild("status_text").GetComponent<tk2dTextMesh>();
        // BloodStatus defaults to 0 when unset; any stored value other than 0 or 1 leaves the
        // switch sprite and text as authored.
        if (PlayerPrefs.GetInt("BloodStatus", 0) == 1)
        {
            lessGore.spriteId = lessGore.GetSpriteIdByName("on-switch");
            status_text.text = "ON";
            status_text.Commit();
        }
        else if (PlayerPrefs.GetInt("BloodStatus", 0) == 0)
        {
            lessGore.spriteId = lessGore.GetSpriteIdByName("off-switch");
            status_text.text = "OFF";
            status_text.Commit();
        }
		// Freezes the scene. Every GameObject this search returns that has a Rigidbody is put to
		// sleep, and zombies first store their velocity so resumeGame can write it back.
		GameObject[] Rigidbodys = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach( GameObject GPO in Rigidbodys){
			if( GPO.GetComponent<Rigidbody>() != null ){
                if (GPO.gameObject.GetComponent<scr_Zombi>() != null)
                {
                    GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity = GPO.gameObject.rigidbody.velocity;
                }
				GPO.rigidbody.Sleep();
			}
		}

        // The icon follows s_SettingScreen.music_status, and musicStatus records that starting
        // value for setFlurry; any value other than 0 or 1 leaves both unchanged.
        if (s_SettingScreen.music_status == 1)
        {
            tk2dSprite musicButton = GameObject.Find("btn_music_on").GetComponent<tk2dSprite>();
            musicButton.spriteId = musicButton.GetSpriteIdByName("music-btn");
            musicButton = null;
            musicStatus = 1;

        }
        else if (s_SettingScreen.music_status == 0)
        {
                tk2dSprite musicButton = GameObject.Find("btn_music_on").GetComponent<tk2dSprite>();
                musicButton.spriteId = musicButton.GetSpriteIdByName("music-off-btn");
                musicButton = null;
                musicStatus =0;

        }

        if (s_SettingScreen.sound_status == 1)
        {
            tk2dSprite soundButton = GameObject.Find("btn_sound_on").GetComponent<tk2dSprite>();
            soundButton.spriteId = soundButton.GetSpriteIdByName("sound-on-btn");
            soundButton = null;
            soundStatus = 1;
        }
        else if (s_SettingScreen.sound_status == 0)
        {
            tk2dSprite soundButton = GameObject.Find("btn_sound_on").GetComponent<tk2dSprite>();
            soundButton.spriteId = soundButton.GetSpriteIdByName("sound-off-btn");
            soundButton = null;
            soundStatus=0;
        }
		// Only after this delay are the cannon flags cleared and clicks enabled.
		yield return new WaitForSeconds(0.7f);
		scr_CannonMove.allowTouch = 0;
		scr_CannonMove.allowCannonMove = 0;
        allow_click= true;
	}
	
	void Update () {
		// Only the first touch counts, and only in its Began phase, so a held finger does not fire
		// the same button every frame.
		if( Input.touchCount > 0 ){
			Touch touch = Input.GetTouch(0);
			Ray ray = Camera.main.ScreenPointToRay( touch.position );
			RaycastHit hit;
			if( Physics.Raycast(ray,out hit) ){
				if( touch.phase == TouchPhase.Began && hit.transform.tag == "GUI_Button" ){
					StartCoroutine( touch_handler( hit.transform.gameObject ) );
				}
			}
		}
        // Needs both this popup's allow_click and the shared allow_backPress; allow_click is
        // cleared at once so a repeated key press cannot start a second resume.
        if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
        {
            allow_click = false;
            StartCoroutine(resumeGame());
        }
	}

    /// <summary>
    /// Destroys every GamePlayObject, then forces a generation-0 collection and unloads unused
    /// assets. The levels and replay paths call it before leaving the level.
    /// </summary>
    private void GC_Collect()
    {
        GamePlayObject[] objects = FindObjectsOfType(typeof(GamePlayObject)) as GamePlayObject[];

        foreach (GamePlayObject a in objects)
        {
            Destroy(a.gameObject);
        }
        System.GC.Collect(0, System.GCCollectionMode.Forced);
        Resources.UnloadUnusedAssets();
    
    }
    /// <summary>
    /// Branches on scr_MC_Play.zombiTarget: a negative value opens the level-failed popup, zero
    /// opens level complete, and a positive value actually resumes play.
    /// </summary>
    private IEnumerator resumeGame()
    {
        if( scr_MC_Play.zombiTarget < 0 ){
            s_touch_handler.closePopupTime = 0.3f;
            GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0f, 0f, -4.7f);
            Camera.main.SendMessage("ClosePopUps", this.gameObject);
            // The wait matches closePopupTime, so the pause popup finishes closing before
            // level_failed is created.
            yield return new WaitForSeconds(0.3f);

            s_touch_handler.openPopupTime = 0.3f;
            allow_click = false;
            Object.Instantiate(Resources.Load("prefab/level_failed"));
            
        }else if( scr_MC_Play.zombiTarget == 0 ){
		
			
			s_touch_handler.closePopupTime = 0.5f;
            Camera.main.SendMessage("ClosePopUps",this.gameObject);
			yield return new WaitForSeconds(0.5f);

			scr_MC_Play.Pause_active = 0;
			
			s_touch_handler.openPopupTime = 0.3f;
			allow_click= false;
			
			// Reached through the menu transform rather than GameObject.Find, because Find returns
			// only active objects and this child is switched on only here.
			GameObject levelComplete = GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
			levelComplete.SetActiveRecursively( true );
			levelComplete.GetComponent<s_level_completed>().enabled = true;
			levelComplete.SendMessage("init_levelComplete");
            levelComplete = null;
        }else{
			// Play continues. closePopupTime depends on InstructionsOnScreen (0.3 s if it is 1,
			// else 0.5 s), but the wait is always 0.5 s.
			allow_click= false;
            // if we have speech bubble on screen -- pop up should close in 0.3f
			if( InstructionsOnScreen != 1 ){
				s_touch_handler.closePopupTime = 0.5f;
			}else{
				s_touch_handler.closePopupTime = 0.3f;
			}
			Camera.main.SendMessage("ClosePopUps",this.gameObject);
			yield return new WaitForSeconds(0.5f);
			// Undoes Start's freeze. Each non-kinematic zombie gets its stored velocity, as do its
			// direct children that have rigidbodies. The empty catch keeps one failing object from
			// stopping the loop, and WakeUp runs for every rigidbody either way.
			GameObject[] Rigidbodys = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			foreach( GameObject GPO in Rigidbodys){
				if( GPO.GetComponent<Rigidbody>() != null ){
					try{
						if( GPO.gameObject.GetComponent<scr_Zombi>() != null ){
							Vector3 SleepVelocity = GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity;
							if( !GPO.rigidbody.isKinematic ){
								GPO.gameObject.rigidbody.velocity = SleepVelocity;
								foreach( Transform t in GPO.transform ){
									if( t.GetComponent<Rigidbody>() != null ){
										t.rigidbody.velocity = SleepVelocity;
									}
								}
							}
						}
					}catch{}
					GPO.rigidbody.WakeUp();
				}
			}
			// When the level ID is "35" and the energy popup exists, the wheel is put straight
			// back to sleep. If the wheel is not found, the resulting exception is swallowed.
			if(LevelEditor.EditLevel_ID == "35"){
				try{
					if(GameObject.Find("0_energy_popup(Clone)0") != null){
						GameObject.Find("p_Rotating_Wheel(Clone)").rigidbody.Sleep();
					}
				}catch{}
			}
			// A Pause_active of 2 becomes -1 and the energy popup gets setBool. Any other value
			// becomes 0 and goes on below. Cannon input is re-enabled only in that second branch,
			// and only when no instructions are showing.
			if( scr_MC_Play.Pause_active == 2 ){
				scr_MC_Play.Pause_active = -1;	// Old Case
				if( GameObject.Find("0_energy_popup(Clone)0") != null ){
					GameObject.Find("0_energy_popup(Clone)0").SendMessage( "setBool" );
				}
				
			}else{
				scr_MC_Play.Pause_active = 0;
				if( InstructionsOnScreen != 1 ){
				scr_CannonMove.allowTouch = 1;
				scr_CannonMove.allowCannonMove = 1;
				}else{
					GameObject menu = GameObject.Find("menu");
					if( s_SettingScreen.music_status == 1 ){
						menu.audio.enabled = true;
						// In game_mode 1, if the current clip is neither gameplay track, one is
						// loaded by CountryCode ("in" gets IndianBG1). The halloween clip then
						// replaces it whenever specialMode is non-empty, and Play runs again in
						// every case.
						if(scr_MC_Play.game_mode == 1 && !(menu.audio.clip.name).Contains("GameplayBG-ZR") && !(menu.audio.clip.name).Contains("IndianBG1")){
							if(SocialHandler.CountryCode == "in"){
								menu.audio.clip = (AudioClip)Resources.Load("IndianBG1");
							}else{
								menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
							}
							
							menu.audio.Play();	
						}
						if (scr_MC_Play.game_mode == 1 && !(menu.audio.clip.name).Contains("halloweenBG") && SocialHandler.specialMode != string.Empty)
						{
							menu.audio.clip = (AudioClip) Resources.Load("halloweenBG");
						}
						menu.audio.Play();	
					}
					if( s_SettingScreen.sound_status == 1 ){
						// Sound on: every AudioSource except the one named "menu" is set back to
						// full volume.
						AudioSource[] aObjects = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
						foreach( AudioSource GPO in aObjects){
							if( GPO.name != "menu" ){
								GPO.volume = 1.0f;
							}
						}
					}

					// Only one instruction popup is revived: the energy popup takes priority over
					// the power instruction. Both move the backdrop to -4.7, but the first tints
					// it to 0.7 alpha and the second hides it.
					if( GameObject.Find("0_energy_popup(Clone)0") != null ){
						GameObject.Find("0_energy_popup(Clone)0").SendMessage( "setBool" );
                        GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0f, 0f, -4.7f);
						GameObject.Find("otherScreen").transform.FindChild("balck_back").renderer.material.color = new Color(1.0f,1.0f,1.0f,0.7f);
					}else if( GameObject.Find("p_GPPowerInst(Clone)") != null ){
						GameObject.Find("p_GPPowerInst(Clone)").SendMessage( "setBool" );
                        GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0f, 0f, -4.7f);
						GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
					}
				}
				// Cleared only on this branch; the Pause_active == 2 branch leaves the flag as it
				// was.
				InstructionsOnScreen = 0;
			}
		}
	}
	
	/// <summary>
	/// Acts on the tapped button's name. Every branch requires allow_click, so nothing runs during
	/// Start's delay or while another action is pending.
	/// </summary>
	IEnumerator touch_handler(GameObject Btn ){
		if( Btn.name == "btn_levels" && allow_click){
            // The punch animation lasts 1 s; the 0.5 s wait below lets part of it play before the
            // popups change.
            iTween.PunchScale( Btn , iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
            if (s_SettingScreen.sound_status == 1)        // play  sound
            {
                this.audio.Play();
            }
            allow_click = false;
            yield return new WaitForSeconds(0.5f);
            setFlurry();
		// Leaving is allowed only when powerCut is 0 and TotalZombies equals ALLOWED_ZOMBIE.
		// Otherwise the else branch asks for confirmation with quitCalled set to 1.
		if( scr_CannonMove.powerCut == 0 && scr_CannonMove.TotalZombies == scr_MC_Play.ALLOWED_ZOMBIE){
				
				PlayerPrefs.SetInt("NumberOfRetry",0);
				// A pending free power is consumed and FreeRetryTime is stamped with the current
				// time as the string of its binary form.
				if(PlayerPrefs.GetInt("gotFreePower") == 1)
				{
					PlayerPrefs.SetInt("gotFreePower",0);
					PlayerPrefs.SetString("FreeRetryTime", System.DateTime.Now.ToBinary().ToString());	
				}
				
				s_levelPower.levelPower_Active = false;
				GC_Collect();
            	// Episode is level divided by 20, rounded up: "35" gives 1.75, which becomes 2;
            	// "20" gives 1; "21" gives 2. A non-numeric ID makes float.Parse throw.
            	s_menu.episod_no = Mathf.CeilToInt( float.Parse(LevelEditor.EditLevel_ID) / 20f );
			
				s_menu_scroll.do_click = 0;
				yield return new WaitForSeconds(0.5f);

				scr_MC_Play.Pause_active = 0;
				
				
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);

				scr_MC_Play.game_mode = 0;
				scr_MC_Play.newScore = 0;
				s_menu_scroll.pop_up_Flag=false;
				
				// load menu
				GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
				// Deactivates the whole gameplay_top tree, then reactivates only the root, so its
				// children stay off.
				gameplay_top.SetActiveRecursively( false );
				gameplay_top.active = true;
                
                // Level earnings are added to the totals and saved. In the spend counters below,
                // totalGems and totalCoins go through their string form, so that text must parse
                // as an int.
                s_mainCamera.Coins +=s_levelPower.totalCoins;
                s_mainCamera.Gems +=s_levelPower.totalGems;
				PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
                PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
			    
				int gemsCount=PlayerPrefs.GetInt("gemsSpend", 0);
				int coinsCount=PlayerPrefs.GetInt("coinsSpend", 0);
				PlayerPrefs.SetInt("gemsSpend", gemsCount- int.Parse(s_levelPower.totalGems.ToString()));
				PlayerPrefs.SetInt("coinsSpend", coinsCount- int.Parse(s_levelPower.totalCoins.ToString()));	
                
            // Gives one energy back on levels 9 and up while below FullEnergy: energy 4 of 5 on
            // level 12 becomes 5; on level 8 it stays 4.
            if( s_mainCamera.energy < s_mainCamera.FullEnergy && int.Parse(LevelEditor.EditLevel_ID) >= 9 ){
					s_mainCamera.energy++;
					PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
				}
				scr_MC_Play.zombiTarget = -1;
				s_level_lock.level_flag = true;
			
				// Restores the main menu: its buttons, the energy button and the level screen,
				// with its s_level and s_level_lock scripts enabled.
				GameObject menu = GameObject.Find("menu").gameObject;
				menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
				menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
				GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
				level_Screen.SetActiveRecursively(true);
				level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
				level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
			}else{
				s_touch_handler.closePopupTime = 0.3f;
				// quitCalled tells the confirm popup which action to carry out: 1 here for levels,
				// 2 in the replay branch.
				s_Quit_Confirm.quitCalled = 1;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime = 0.3f;
                GameObject quitConfirm = (GameObject)Object.Instantiate(Resources.Load("prefab/p_quit_confirm"));
                // For levels below 9, the confirm popup's message is replaced with this text.
                if(int.Parse(LevelEditor.EditLevel_ID) < 9 ){
                    tk2dTextMesh message_text = quitConfirm.transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
                    message_text.text = "Are You Sure You\nWant To Quit?";
                    message_text.Commit();
                }
				Camera.main.SendMessage("OpenPopUps",quitConfirm);
                quitConfirm = null;
			}
			// Runs after either branch, so the instructions flag and the backdrop are reset
			// whether the player left or was asked to confirm.
			if( InstructionsOnScreen == 1 ){
				InstructionsOnScreen = 0;
				GameObject.Find ("otherScreen").transform.FindChild ("balck_back").transform.localPosition = new Vector3(0f,0f,-4.7f);
			}
        }
        else if (Btn.name == "btn_music_on" && allow_click)
        {
            // Turning music off saves the current setVolume (default 1) and setSliderPosition
            // (default 9.47) into the OnPause keys, then writes volume 0 and slider 5.94. This
            // branch never clears allow_click, so each tap toggles at once.
            if (s_SettingScreen.music_status == 1)        // ON
            {
                if (s_SettingScreen.sound_status == 1)        // play  sound
                {
                    this.audio.Play();
                }
                PlayerPrefs.SetFloat("volumeOnPause", PlayerPrefs.GetFloat("setVolume", 1.0f));
                PlayerPrefs.SetFloat("PositionOnPause", PlayerPrefs.GetFloat("setSliderPosition", 9.47f));
                PlayerPrefs.SetFloat("setVolume", 0.0f);
                PlayerPrefs.SetFloat("setSliderPosition", 5.94f);
                s_SettingScreen.music_status = 0;
                tk2dSprite musicButton = GameObject.Find("btn_music_on").GetComponent<tk2dSprite>();
                musicButton.spriteId = musicButton.GetSpriteIdByName("music-off-btn");
                musicButton = null;

            }
            else if (s_SettingScreen.music_status == 0)   // OFF
            {
                if (s_SettingScreen.sound_status == 1)        // play  sound
                {
                    this.audio.Play();
                }
                s_SettingScreen.music_status = 1;
                // Turning music back on restores the saved values only if a nonzero slider
                // position was stored, and applies the saved volume straight to the menu
                // AudioSource.
                if (PlayerPrefs.GetFloat("PositionOnPause", 0.0f) != 0.0f)
                {
                    GameObject.Find("menu").audio.volume = PlayerPrefs.GetFloat("volumeOnPause", 0.0f);
                    PlayerPrefs.SetFloat("setSliderPosition", PlayerPrefs.GetFloat("PositionOnPause", 0.0f));
                    PlayerPrefs.SetFloat("setVolume", PlayerPrefs.GetFloat("volumeOnPause", 0.0f));
                }
                tk2dSprite musicButton = GameObject.Find("btn_music_on").GetComponent<tk2dSprite>();
                musicButton.spriteId = musicButton.GetSpriteIdByName("music-btn");
                musicButton = null;

            }
        }else if( Btn.name == "btn_resume" && allow_click){
			// Cleared before the delay so the button cannot queue a second resumeGame.
			allow_click = false;
            iTween.PunchScale( Btn , iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
        if (s_SettingScreen.sound_status == 1)        // play  sound
            {
                this.audio.Play();
            }
			setFlurry();
			yield return new WaitForSeconds(0.5f);
            StartCoroutine(resumeGame()); 
				
		}
		else if( Btn.name == "btn_replay" && allow_click )
		{
			iTween.PunchScale( Btn , iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
            if (s_SettingScreen.sound_status == 1)        // play  sound
            {
                this.audio.Play();
            }
			allow_click= false;
			setFlurry();
			yield return new WaitForSeconds(0.5f);
			if( scr_CannonMove.powerCut == 0 && scr_CannonMove.TotalZombies == scr_MC_Play.ALLOWED_ZOMBIE){
				GC_Collect();
				// NumberOfRetry always ends at 0. Only when it had reached exactly 4 is
				// FreeRetryTime also stamped.
				if(PlayerPrefs.GetInt("NumberOfRetry",0) == 4)
				{
					PlayerPrefs.SetInt("NumberOfRetry",0);
					PlayerPrefs.SetString("FreeRetryTime", System.DateTime.Now.ToBinary().ToString());	
				}
				else
				{
					PlayerPrefs.SetInt("NumberOfRetry",0);
				}
				 yield return new WaitForSeconds(0.5f);
	            scr_MC_Play.zombiTarget = -1;
				scr_MC_Play.Pause_active = 0;
				scr_MC_Play.newScore = 0;
			
				// Same energy refund as the levels branch: +1 on levels 9 and up while below
				// FullEnergy, saved to TotalEnergy.
				if( s_mainCamera.energy < s_mainCamera.FullEnergy && int.Parse(LevelEditor.EditLevel_ID) >= 9 ){
					s_mainCamera.energy++;
					PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
				}
				s_mainCamera.Coins +=s_levelPower.totalCoins;
                s_mainCamera.Gems +=s_levelPower.totalGems;
				// The spend counters drop by this level's earnings, with the same int-parse
				// precondition as the levels branch.
				int gemsCount=PlayerPrefs.GetInt("gemsSpend", 0);
				int coinsCount=PlayerPrefs.GetInt("coinsSpend", 0);
				PlayerPrefs.SetInt("gemsSpend", gemsCount- int.Parse(s_levelPower.totalGems.ToString()));
				PlayerPrefs.SetInt("coinsSpend", coinsCount- int.Parse(s_levelPower.totalCoins.ToString()));	
                
				s_touch_handler.closePopupTime = 0.3f;
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				yield return new WaitForSeconds(0.3f);
				// After the popup closes: with energy left, the power screen opens; with none, the
				// first time shows the free-reload popup and sets ReloadEnergy to "true", so later
				// times show energy_pop_up instead.
				if( s_mainCamera.energy > 0 ){
					GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
					power_screen.SetActiveRecursively(true);
					power_screen.SendMessage("checkForPowerUnlock");
					Camera.main.SendMessage("OpenPopUps",power_screen);
                    power_screen = null;
				}else if(( PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == ""))
				{
					GameObject Reload =(GameObject)Object.Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
					Camera.main.SendMessage("OpenPopUps", Reload);
                    Reload = null;
					PlayerPrefs.SetString("ReloadEnergy","true");
					
				}
				else
				{
					GameObject energy_pop_up =(GameObject)Object.Instantiate(Resources.Load("prefab/energy_pop_up"));	
					Camera.main.SendMessage("OpenPopUps",energy_pop_up);
                    energy_pop_up = null;
				}
			}else{
				s_touch_handler.closePopupTime = 0.3f;
				s_touch_handler.openPopupTime = 0.3f;
				s_Quit_Confirm.quitCalled = 2;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				yield return new WaitForSeconds(0.3f);
				GameObject quitConfirm = (GameObject)Object.Instantiate(Resources.Load("prefab/p_quit_confirm"));
				if(int.Parse(LevelEditor.EditLevel_ID) < 9 ){
                    tk2dTextMesh message_text = quitConfirm.transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
                    message_text.text = "Are You Sure You\nWant To Quit?";
                    message_text.Commit();
                }
				Camera.main.SendMessage("OpenPopUps",quitConfirm);
                quitConfirm = null;
			}
			// Same reset as the levels branch, so the replay and quit-confirm outcomes both clear
			// it.
			if( InstructionsOnScreen == 1 ){
				InstructionsOnScreen = 0;
				GameObject.Find ("otherScreen").transform.FindChild ("balck_back").transform.localPosition = new Vector3(0f,0f,-4.7f);
			}
		}else if(  Btn.name == "btn_settings" && allow_click ){
            // Closes the pause popup, then creates SettingScreen moved 3 units toward the camera
            // in z so it draws in front.
            iTween.PunchScale( Btn , iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
            if (s_SettingScreen.sound_status == 1)        // play  sound
            {
                this.audio.Play();
            }
			allow_click= false;
            yield return new WaitForSeconds(0.5f);
			s_touch_handler.closePopupTime = 0.3f;
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",this.gameObject);
			yield return new WaitForSeconds(0.3f);
			GameObject setting_screen = (GameObject)Object.Instantiate(Resources.Load("prefab/SettingScreen"));
			setting_screen.transform.localPosition += new Vector3( 0f, 0f, -3f );
			Camera.main.SendMessage("OpenPopUps",setting_screen);
        }
        else if (Btn.name == "btn_sound_on" && allow_click)
        {
            // The click is played only when switching off, while sound is still on. Both branches
            // set the camera's AudioSource and save setSoundStatus.
            if (s_SettingScreen.sound_status == 1)         // ON
            {
                this.audio.Play();
				s_SettingScreen.sound_status = 0;
                Camera.main.audio.volume = 0.0f;
				Camera.main.audio.enabled = false;
                tk2dSprite soundButton = GameObject.Find("btn_sound_on").GetComponent<tk2dSprite>();
                soundButton.spriteId = soundButton.GetSpriteIdByName("sound-off-btn");
                soundButton = null;
				PlayerPrefs.SetInt("setSoundStatus", s_SettingScreen.sound_status);
            }
            else    // OFF
            {
                s_SettingScreen.sound_status = 1;
                Camera.main.audio.volume = 1.0f;
				Camera.main.audio.enabled = true;
                tk2dSprite soundButton = GameObject.Find("btn_sound_on").GetComponent<tk2dSprite>();
                soundButton.spriteId = soundButton.GetSpriteIdByName("sound-on-btn");
                soundButton = null;
                PlayerPrefs.SetInt("setSoundStatus", s_SettingScreen.sound_status);
            }
        }
        else if (Btn.name == "btn_lessGore" && allow_click)
        {
            // Blocks other buttons while the gore toggle runs. There is no yield, so it is
            // released again in the same frame.
            allow_click = false;
            int status;
            // The new value is the opposite of the saved BloodStatus and is sent to the camera
            // through setBloodOpecity; the switch sprite and text follow it.
            if (PlayerPrefs.GetInt("BloodStatus", 0) == 0)
            {
                if (s_SettingScreen.sound_status == 1)        // play  sound
                {
                    this.audio.Play();
                }
                status = 1;
                Camera.main.SendMessage("setBloodOpecity", status); //1 = true
                lessGore.spriteId = lessGore.GetSpriteIdByName("on-switch");
                status_text.text = "ON";
                status_text.Commit();
            }
            else
            {
                if (s_SettingScreen.sound_status == 1)        // play  sound
                {
                    this.audio.Play();
                }
                status = 0;
                Camera.main.SendMessage("setBloodOpecity", status); //0 = false
                lessGore.spriteId = lessGore.GetSpriteIdByName("off-switch");
                status_text.text = "OFF";
                status_text.Commit();
            }

            // check for gory stuff
            if (scr_MC_Play.game_mode == 1)
            {
                scr_Saw[] scrsaw = FindObjectsOfType(typeof(scr_Saw)) as scr_Saw[];
                if (scrsaw.Length > 0)
                {
                    foreach (scr_Saw saw in scrsaw)
                    {
                        saw.SendMessage("setBloodOpecity");
                    }
                }
                scrsaw = null;
                scr_Stick[] scrstick = FindObjectsOfType(typeof(scr_Stick)) as scr_Stick[];
                if (scrstick.Length > 0)
                {
                    foreach (scr_Stick stick in scrstick)
                    {
                        stick.SendMessage("setBloodOpecity");
                    }
                }
                scrstick = null;
                scr_trigger_collider[] scrtrigger = FindObjectsOfType(typeof(scr_trigger_collider)) as scr_trigger_collider[];
                if (scrtrigger.Length > 0)
                {
                    foreach (scr_trigger_collider stick in scrtrigger)
                    {
                        stick.SendMessage("setBloodOpecity");
                    }
                }
                scrtrigger = null;
                scr_GearCollider[] scrgear = FindObjectsOfType(typeof(scr_GearCollider)) as scr_GearCollider[];
                if (scrgear.Length > 0)
                {
                    foreach (scr_GearCollider gear in scrgear)
                    {
                        gear.SendMessage("setBloodOpecity");
                    }
                }
                scrgear = null;
            }
            allow_click = true;
            
      
        }

        
    }

    /// <summary>
    /// Compares the values saved in Start with the current settings and reports only real changes:
    /// musicStatus 1 with music_status now 0 sends "OFF", and an unchanged setting sends nothing.
    /// </summary>
    void setFlurry()
    {
        if (musicStatus == 1 && s_SettingScreen.music_status == 0)
        {
            SocialHandler.FLURRYHALPER("Settings Screen", "02_Music", "OFF");
        }
        else if (musicStatus == 0 && s_SettingScreen.music_status == 1)
        {

            SocialHandler.FLURRYHALPER("Settings Screen", "02_Music", "ON");

        }
        if (soundStatus == 1 && s_SettingScreen.sound_status == 0)
        {
            SocialHandler.FLURRYHALPER("Settings Screen", "01_Sound", "OFF");

        }
        else if (soundStatus == 0 && s_SettingScreen.sound_status == 1)
        {
            SocialHandler.FLURRYHALPER("Settings Screen", "01_Sound", "ON");

        }
    }

    /// <summary>
    /// Drops the cached gore sprite and text references when the popup is destroyed.
    /// </summary>
    void OnDestroy(){
        lessGore = null;
        status_text = null;
    }
}
