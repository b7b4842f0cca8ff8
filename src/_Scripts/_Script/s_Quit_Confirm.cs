/*
 * Runs a quit-confirmation popup that either leaves the current level or returns to it. A released
 * touch on a "GUI_Button"-tagged collider goes to touch_handler, which plays feedback and then
 * starts onExit for btn_yes or OnNoClick for btn_no. Escape skips the feedback and starts
 * OnNoClick directly. allow_click is cleared before either coroutine starts, and nothing in this
 * class sets it back, so the popup acts on one choice. Both coroutines coordinate with the rest of
 * the game only through static fields on other classes and through SendMessage calls to the main
 * camera and other popups.
 */
using UnityEngine;
using System.Collections;

public class s_Quit_Confirm : MonoBehaviour
{
    /// <summary>
    /// Selects which branch onExit runs: 0 goes to the main screen, 1 to level select, 2 to the
    /// power screen or an energy popup. Any other value runs only the shared backdrop and
    /// instructions cleanup at the end of onExit.
    /// </summary>
    public static int quitCalled = 0;
    /// <summary>
    /// Gates both touch and Escape input, so a second tap or keypress during the delays cannot
    /// start another coroutine.
    /// </summary>
    private bool allow_click = true;
	
	/// <summary>
	/// Pulls the dark backdrop forward when another popup is already open. If both popups exist,
	/// the energy popup's -7.8 wins because its check runs second.
	/// </summary>
	void Start ()
	{
		if(GameObject.Find ("p_GPPowerInst(Clone)") != null)
		{
			GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0,0, -5.5f);
		}
		
		if(GameObject.Find ("0_energy_popup(Clone)0") != null)
		{
			GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0, 0, -7.8f);
		}
	}
				
	void Update()
	{
		if(Input.touchCount>0)
        {
            Touch t1 = Input.GetTouch(0);
            // Only the first touch is read, and only on release or cancel, so a drag onto a button
            // still counts.
            if (t1.phase == TouchPhase.Ended || t1.phase == TouchPhase.Canceled)
            {
                Ray ray = Camera.main.ScreenPointToRay(t1.position);
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ray, out hit))
                {
                    // Physics.Raycast returns the nearest collider. If that collider is not tagged
                    // as a button, the touch is ignored.
                    if(hit.transform.tag == "GUI_Button")
                    {
                        if(allow_click)
                        {
                            // Any tagged button starts the coroutine, but only btn_yes and btn_no
                            // do anything there or clear allow_click.
                            StartCoroutine(touch_handler(hit.transform.gameObject));
                        }
                    }
                }
            }
		}
		
		// Escape also requires s_touch_handler.allow_backPress. It acts as "no" with no sound or
		// punch animation.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
        {
			allow_click = false;
			StartCoroutine(OnNoClick());
		}		
	}
	
	/// <summary>
	/// Destroys the GameObject of every GamePlayObject in the scene, then forces a generation-0
	/// collection and unloads unused assets.
	/// </summary>
	void GC_Collect()
    {
		GamePlayObject[] GamePlayObjects = FindObjectsOfType(typeof(GamePlayObject)) as GamePlayObject[];		
		foreach (GamePlayObject GamePlayObject in GamePlayObjects)
        {
			Destroy(GamePlayObject.gameObject);
		}
		
		System.GC.Collect(0,System.GCCollectionMode.Forced);
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// The punch animation lasts 1 s, but the follow-up starts after 0.6 s for yes and 0.3 s for
	/// no, so the scene changes while the button is still animating.
	/// </summary>
	IEnumerator touch_handler(GameObject btn)
    {
		if(btn.name == "btn_yes")
        {
			allow_click = false;
			if(s_SettingScreen.sound_status == 1)
            {
				audio.Play();
			}
			iTween.PunchScale(btn ,iTween.Hash("x", 0.8f,"y",-0.8f,"easeType", "linear","time",1f));
			
			yield return new WaitForSeconds(0.6f);  
			StartCoroutine(onExit());
		} else if(btn.name == "btn_no")
        {
			allow_click = false;
			iTween.PunchScale(btn ,iTween.Hash("x", 0.8f,"y",-0.8f,"easeType", "linear","time",1f));
			if(s_SettingScreen.sound_status == 1)
            {
				audio.Play();
			}
			yield return new WaitForSeconds(0.3f);
			StartCoroutine(OnNoClick());
		}
	}
		
	/// <summary>
	/// Branches on scr_MC_Play.zombiTarget: below zero shows level_failed, zero shows
	/// level_completed, and above zero resumes play.
	/// </summary>
	IEnumerator OnNoClick()
    {
		if(scr_MC_Play.zombiTarget < 0)
        {
			s_touch_handler.closePopupTime = 0.3f;
			// ClosePopUps receives this popup. The preceding closePopupTime value is the one set
			// for this close.
			Camera.main.SendMessage("ClosePopUps" , transform.gameObject);

			yield return new WaitForSeconds(0.3f);
            Instantiate(Resources.Load("prefab/level_failed"));
			scr_MC_Play.Pause_active = 0;
        }
		else if(scr_MC_Play.zombiTarget == 0)
        {
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps" , transform.gameObject);

			yield return new WaitForSeconds(0.5f);
			scr_MC_Play.Pause_active = 0;
			s_touch_handler.openPopupTime =	0.3f;
			// level_completed is found under "menu" and activated there, with its
			// s_level_completed component re-enabled before init_levelComplete is sent.
			GameObject levelComplete = GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
            levelComplete.SetActiveRecursively(true);
            levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
            levelComplete.SendMessage("init_levelComplete");
            levelComplete = null;
		}
		else
        {
            // With the energy popup still open, the close uses 0.3 s instead of 0.5 s. The
            // following wait is 0.3 s in both cases.
            if(GameObject.Find ("0_energy_popup(Clone)0") != null)
            {
                s_touch_handler.closePopupTime = 0.3f;
            }
            else
            {
                s_touch_handler.closePopupTime = 0.5f;
            }
            
			Camera.main.SendMessage("ClosePopUps" , transform.gameObject);

			yield return new WaitForSeconds(0.3f);
			
			// Restores physics after the pause. Every GameObject with a Rigidbody is woken, and
			// any non-kinematic one carrying scr_Zombi gets its stored SleepVelocity back.
			GameObject[] GPOsAll = FindObjectsOfType(typeof(GameObject)) as GameObject[];		
            foreach (GameObject GPO in GPOsAll) 
			{
				if(GPO.GetComponent<Rigidbody>() != null)
				{
					// Any exception here is swallowed, so WakeUp still runs for that object and
					// the loop continues with the rest.
					try
                    {
						if(GPO.gameObject.GetComponent<scr_Zombi>() != null)
						{
							Vector3 SleepVelocity = GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity;
							if(!GPO.rigidbody.isKinematic)
							{
			                    GPO.gameObject.rigidbody.velocity = SleepVelocity;
								// Iterating a Transform visits direct children only, so deeper
								// rigidbodies keep their current velocity.
								foreach (Transform t in GPO.transform)
								{
									if (t.GetComponent<Rigidbody>() != null)
									{
										t.rigidbody.velocity = SleepVelocity;
									}
								}
							}
						}

					}
                    catch{}
                    GPO.rigidbody.WakeUp();					
				}				
			}

			// If the energy popup or p_GPPowerInst is still open, control passes to it via setBool
			// and the coroutine ends without clearing Pause_active. The energy popup is checked
			// first.
			if(GameObject.Find ("0_energy_popup(Clone)0") != null)
			{
				GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0,0, -4.7f);
				GameObject.Find("otherScreen").transform.FindChild("balck_back").renderer.material.color = new Color(1,1,1,0.7f);
				GameObject.Find ("0_energy_popup(Clone)0").SendMessage("setBool");
				yield break;
			}

			if(GameObject.Find ("p_GPPowerInst(Clone)") != null)
			{
				GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0,0, -4.7f);
				GameObject.Find ("p_GPPowerInst(Clone)").SendMessage("setBool");
				yield break;
			}
			
			// Cannon input is re-enabled only when no instructions are flagged on screen.
			// Otherwise only the flag is cleared.
			scr_MC_Play.Pause_active = 0;
			if(s_pause.InstructionsOnScreen != 1)
			{
					scr_CannonMove.allowTouch = 1;
					scr_CannonMove.allowCannonMove = 1;
			}else{
				s_pause.InstructionsOnScreen = 0;
			}
			GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0,0, -4.7f);
		}
	}
	
	IEnumerator onExit()
    {
		// The energy popup is removed before any branch runs, whatever quitCalled holds.
		if(GameObject.Find ("0_energy_popup(Clone)0") != null)
		{
			Destroy(GameObject.Find ("0_energy_popup(Clone)0"));
		}
		
  		if(quitCalled == 0)
        {
  			scr_MC_Play.zombiTarget = 0;
			scr_MC_Play.Pause_active = 0;
			scr_MC_Play.newScore = 0;
			
			PlayerPrefs.SetInt("NumberOfRetry",0);
			
			// Rewards apply only when TotalZombies equals ALLOWED_ZOMBIE. Energy goes up by one
			// only below FullEnergy and on level ID 9 or higher.
			if(scr_CannonMove.TotalZombies == scr_MC_Play.ALLOWED_ZOMBIE)
            {
				if((s_mainCamera.energy < s_mainCamera.FullEnergy)
					&& ( System.Int32.Parse(LevelEditor.EditLevel_ID) >= 9))
                {
					s_mainCamera.energy +=1;
					PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
				}
				s_mainCamera.Coins	+= s_levelPower.totalCoins;
				s_mainCamera.Gems 	+= s_levelPower.totalGems;
				
				int gemsCount = PlayerPrefs.GetInt("gemsSpend",0);
				int coinsCount = PlayerPrefs.GetInt("coinsSpend",0);
				
				// The spend counters are reduced by the level's earnings. For example, gemsSpend
				// 10 with totalGems 3 becomes 7.
				PlayerPrefs.SetInt("gemsSpend",gemsCount-int.Parse(s_levelPower.totalGems.ToString()));
				PlayerPrefs.SetInt("coinsSpend",coinsCount-int.Parse(s_levelPower.totalCoins.ToString()));	
				
				PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
				PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
			}
			
			if(PlayerPrefs.GetInt("gotFreePower") == 1)
			{
				PlayerPrefs.SetInt("gotFreePower",0);
				// Stores the current local time as the text of the DateTime.ToBinary long, which
				// DateTime.FromBinary can turn back into a DateTime after parsing.
				PlayerPrefs.SetString("FreeRetryTime", System.DateTime.Now.ToBinary()+"");
			}
			
			s_levelPower.levelPower_Active = false;
			GC_Collect();
			
			// Twenty levels per episode, rounded up. Level 20 gives 20/20 = 1, and level 21 gives
			// 1.05, which rounds up to 2.
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20f);
			s_menu_scroll.do_click = 0;
			s_menu_scroll.menu_flag = true; 
			yield return new WaitForSeconds(0.5f);
			

			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0,0, -4.7f);
			
			scr_MC_Play.game_mode = 0;
			
			GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
			// Disables gameplay_top and all its children, then re-enables only the root, so its
			// children stay hidden.
			gameplay_top.SetActiveRecursively(false);
			gameplay_top.active = true;
			
			s_menu.episod_rays = true;
			GameObject menu = GameObject.Find ("menu").gameObject;
			menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
			menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
			
			GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
			main_Screen.SetActiveRecursively(true);			
			main_Screen.GetComponent<s_menu>().enabled = true;
			
			main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
			s_menu_scroll.pop_up_Flag = false;
		}
		else if(quitCalled == 1)
        {
			scr_MC_Play.zombiTarget = 0;
			scr_MC_Play.Pause_active = 0;
			scr_MC_Play.newScore = 0;
			
			PlayerPrefs.SetInt("NumberOfRetry",0);
			
			if(PlayerPrefs.GetInt("gotFreePower") == 1)
			{
				PlayerPrefs.SetInt("gotFreePower",0);
				PlayerPrefs.SetString("FreeRetryTime", System.DateTime.Now.ToBinary() + "");
			}
			if(scr_CannonMove.powerCut == 0)
            {
				if(scr_CannonMove.TotalZombies == scr_MC_Play.ALLOWED_ZOMBIE)
                {
					PlayerPrefs.SetInt("NumberOfRetry",0);
					s_mainCamera.Coins += s_levelPower.totalCoins;
					s_mainCamera.Gems	+= s_levelPower.totalGems;
					PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
					PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
					
					if(s_mainCamera.energy < 10 && System.Int32.Parse(LevelEditor.EditLevel_ID) >= 9){
						s_mainCamera.energy +=1;
						PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
					}
				}
			}
			s_levelPower.levelPower_Active = false;
			GC_Collect();
			
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20f);
			s_menu_scroll.do_click = 0;
			
			yield return new WaitForSeconds(0.5f);
			scr_MC_Play.Pause_active = 0;
			// No closePopupTime is set in this branch, so the close uses whatever value was set
			// last.
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			
			scr_MC_Play.game_mode = 0;
			GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
			gameplay_top.SetActiveRecursively(false);
			gameplay_top.active = true;
			
			// level_flag and the re-enabled s_level_lock component prepare the level-select screen
			// that is activated below.
			s_level_lock.level_flag = true;
			GameObject menu = GameObject.Find ("menu").gameObject;
			menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
			menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
			
			GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
			level_Screen.SetActiveRecursively(true);
			
			level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
			level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
			s_menu_scroll.pop_up_Flag = false;
		}
		else if(quitCalled == 2)
        {
			scr_MC_Play.zombiTarget = 0;
			scr_MC_Play.newScore = 0;
			scr_MC_Play.maxScore = 0;
			
			PlayerPrefs.SetInt("NumberOfRetry",0);
			
			if(PlayerPrefs.GetInt("gotFreePower") == 1)
			{
				PlayerPrefs.SetInt("gotFreePower",0);
				PlayerPrefs.SetString("FreeRetryTime", System.DateTime.Now.ToBinary() + "");
			}
			GC_Collect();
		
			yield return new WaitForSeconds(0.5f);
			
			PlayerPrefs.SetInt("last_played_level",System.Int32.Parse(LevelEditor.EditLevel_ID));		
		
			s_touch_handler.closePopupTime = (float) 0.3;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			yield return new WaitForSeconds( (float) 0.3);
			
			// Energy above zero opens the power screen. Otherwise the free-reload popup is shown
			// the first time, and the paid energy popup on every later visit.
			if(s_mainCamera.energy > 0)
            {
				GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				power_screen.SetActiveRecursively(true);
				power_screen.SendMessage("checkForPowerUnlock");
				s_touch_handler.openPopupTime =  (float) 0.3;
				Camera.main.SendMessage("OpenPopUps",power_screen);
			} else if(PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty)
            {
				GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
				s_touch_handler.openPopupTime = (float) 0.3;
				Camera.main.SendMessage("OpenPopUps", reload);
				PlayerPrefs.SetString("ReloadEnergy", "true");
			}else{
				GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
				s_touch_handler.openPopupTime = (float) 0.3;
				PlayerPrefs.SetString("energyIAPLocation","Power Screen");		
				s_energy_pop_up.lastScreen = "level_completed";
				Camera.main.SendMessage("OpenPopUps" , energy_pop_up);
			}
		}
		// Runs after every branch, including a quitCalled value outside 0–2.
		GameObject.Find("otherScreen").transform.FindChild("balck_back").transform.localPosition = new Vector3(0,0, -4.7f);
		if(s_pause.InstructionsOnScreen == 1)
        {
			s_pause.InstructionsOnScreen = 0;
		}
	}	
}
