/*
 * Drives the energy-refill popup. While energy is below 10, a coroutine updates the energy count
 * and an mm:ss countdown once a second. When energy reaches 10, it dims the refill button, asks
 * the main camera to refresh its data, and stops. A released touch on a GUI_Button collider runs
 * touch_handler, which either spends gems to fill energy or closes this popup and opens the
 * out-of-gems flow. Escape runs OnClose directly, which picks the screen to return to from
 * s_energy_pop_up.lastScreen. allow_click guards both paths and is never set back to true, so each
 * instance handles one action.
 */
using UnityEngine;
using System.Collections;

public class k_WantMoreEnergyScript : MonoBehaviour {

	tk2dTextMesh TM_EnergyCount;
	tk2dTextMesh TM_EnergyTime;
	string txtDisplayTime;
	tk2dTextMesh energy_gems;
	/// <summary>
	/// Cleared by the first accepted refill or close press and not reset anywhere here, so later
	/// taps and Escape are ignored.
	/// </summary>
	bool allow_click=true;

	
	// OnEnable called when screen is On :)
	void OnEnable()
	{
		// OnEnable runs before Start on the first activation, so start_timer looks up its own text
		// meshes. Each re-enable starts a new countdown loop.
		StartCoroutine(start_timer());
	}

	//Start this Script
	void Start () 
	{
		energy_gems = transform.FindChild("txtEnergyCost").GetComponent<tk2dTextMesh>();
		// The price comes from the energyGems pref with a default of 9. touch_handler reads the
		// same key when it checks and deducts the cost, so the shown price matches what is
		// charged.
		energy_gems.text = "Refill For            " + PlayerPrefs.GetInt("energyGems",9);
		energy_gems.anchor = TextAnchor.LowerCenter;
		energy_gems.Commit ();	
	}

	//Start Remaining Time Energy
	IEnumerator start_timer()
	{
		TM_EnergyCount = transform.gameObject.transform.FindChild("txtEnergyCount").GetComponent<tk2dTextMesh>();
		TM_EnergyTime = transform.gameObject.transform.FindChild("txtEnergyRefilltime").GetComponent<tk2dTextMesh>();
		while(true)
		{
			// 10 is the cap tested here, while a refill sets energy to s_mainCamera.FullEnergy.
			if(s_mainCamera.energy <10)
			{
				TM_EnergyCount.text = s_mainCamera.energy.ToString();
				TM_EnergyCount.Commit ();
				// The count is written before the one-second wait and the time after it, so the
				// two texts update half a cycle apart.
				yield return new WaitForSeconds(1);
				// Example: a StartTime of 125.7 truncates to 125, giving 125/60 = 2 and 125%60 =
				// 5, so the text shows "02:05".
				txtDisplayTime = string.Format("{0:00}:{1:00}",(int)((int)s_mainCamera.StartTime/60), (int)((int)s_mainCamera.StartTime%60));
				TM_EnergyTime.anchor = TextAnchor.LowerCenter;
				TM_EnergyTime.text = "+1 in " + txtDisplayTime.ToString();
				TM_EnergyTime.Commit ();
				
			}else
			{
				TM_EnergyCount.text = s_mainCamera.energy.ToString();
				TM_EnergyCount.Commit ();
				TM_EnergyTime.text = " ";
				TM_EnergyTime.Commit ();
				// Half alpha only dims the button. The refill itself is refused in touch_handler
				// whenever energy is 10 or more.
				transform.FindChild("btnReffil").GetComponent<tk2dSlicedSprite>().color = new Color(1,1,1,0.5f);
				// game_mode 0 sends update_Data and any other mode sends updateData, so the
				// message name depends on which screen owns the camera.
				if(scr_MC_Play.game_mode==0)
				{
					Camera.main.SendMessage("update_Data");
				}else
				{
					Camera.main.SendMessage("updateData");
				}
				// Leaves the loop for good; the timer only runs again on the next OnEnable.
				break;
			}
		}
		
	}// start_timer() ends

	void Update()
	{
		// The touch path runs only on these platforms, but the Escape check below runs on every
		// platform.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer )
		{
			if(Input.touchCount>0)
			{
				Touch touch = Input.GetTouch(0);
				// Reacts when the first touch is released or cancelled, not when it begins.
				// Raycast hits count only within 10 units.
				if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					Ray ray = Camera.main.ScreenPointToRay(touch.position);
					RaycastHit hit;
					if(Physics.Raycast(ray, out hit, 10))
					{
						if(hit.transform.tag == "GUI_Button")
						{
							StartCoroutine(touch_handler(hit.transform.gameObject));
						}
					}
				}
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape)&& allow_click && s_touch_handler.allow_backPress)
		{
			StartCoroutine(OnClose());
		}
	}
	
	//Handle Touch on Browse Goal Buttons
	IEnumerator touch_handler(GameObject Btn)
	{
		// A refill needs energy below 10 and an unused click.
		if(Btn.name =="btnReffil" && allow_click && s_mainCamera.energy<10)
		{
			allow_click = false;
			if(s_SettingScreen.sound_status==1)
				audio.Play();
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			// The 0.6 s wait lets the punch animation play before the popup closes.
			yield return new WaitForSeconds(0.6f);
			// Spendable gems are Gems minus s_levelPower.totalGems. Example: Gems 20, totalGems 5
			// and cost 9 give 15 >= 9, so the refill goes ahead and Gems becomes 11.
			if(s_mainCamera.Gems - s_levelPower.totalGems >=  PlayerPrefs.GetInt("energyGems",9))
			{
				s_mainCamera.Gems = s_mainCamera.Gems - (PlayerPrefs.GetInt("energyGems",9));
				PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
				s_mainCamera.energy = s_mainCamera.FullEnergy;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
				s_menu_scroll.do_click = 0;
				s_menu.episod_rays = true;
				s_touch_handler.closePopupTime = 0.3f;

				// Each close or open sets the static popup duration first and then sends
				// ClosePopUps or OpenPopUps, which is the pattern used throughout.
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				
				if(scr_MC_Play.game_mode==0)
				{
					// RequireReceiver makes Unity log an error if nothing on the main camera
					// handles update_Data.
					Camera.main.SendMessage("update_Data",SendMessageOptions.RequireReceiver);
				}else
				{
					Camera.main.SendMessage("updateData");
				}
				
				int gemsSpend = PlayerPrefs.GetInt("energyGems",9);
				Camera.main.SendMessage("spendGems",gemsSpend);
				// The 0.3 s wait matches closePopupTime, so the confirmation opens after this
				// popup has closed.
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime = 0.3f;
				GameObject energy_refilled  = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
				// The ReloadFreeEnergy prefab is reused: its own script is removed and
				// k_ExcellentScript is added to drive it.
				Destroy(energy_refilled.GetComponent<k_ReloadFreeEnergyScript>());
				energy_refilled.AddComponent<k_ExcellentScript>();
				Camera.main.SendMessage("OpenPopUps",energy_refilled);
				energy_refilled = null;
                SocialHandler.FLURRYHALPER("Energy", "Energy_Refilled_Using", "Gems Balance");
                // A location stored by the out-of-gems branch is logged once and then cleared.
                // Otherwise the source is logged as "Want More Energy".
                if (PlayerPrefs.GetString("energyIAPLocation", string.Empty) != null && PlayerPrefs.GetString("energyIAPLocation", string.Empty) != string.Empty)
                {
                    SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_From", PlayerPrefs.GetString("energyIAPLocation", string.Empty));
                    PlayerPrefs.SetString("energyIAPLocation", string.Empty);
                }
                else
                {
                    SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_From", "Want More Energy");
                }
                Camera.main.SendMessage("checkEnergyGoal");
			}else
			{
				// The shortfall is cost minus Gems. Example: cost 9 and Gems 4 give 5.
				ShopDetails_Weapon.RemainingGems = PlayerPrefs.GetInt("energyGems",9) - (s_mainCamera.Gems);
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				yield return new WaitForSeconds(0.3f);
				// Hands the shop the screen to return to and tags the later refill source.
				ShopDetails_Weapon.last_Screen = s_energy_pop_up.lastScreen;
                PlayerPrefs.SetString("energyIAPLocation", "Want More Energy");
				Camera.main.SendMessage("OutOfGems",SendMessageOptions.RequireReceiver);
                PlayerPrefs.SetString("shopVisit_Type", "natural");
			}
		}
		if(Btn.name =="btnClose" && allow_click)
		{
            // Clearing the stored location stops a later refill from being credited to an earlier
            // shop visit.
            PlayerPrefs.SetString("energyIAPLocation", string.Empty);
			if(s_SettingScreen.sound_status==1)
				audio.Play();
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			allow_click = false;
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(OnClose());
		}
	}
	
	//Will Do When Close
	IEnumerator OnClose()
	{
		// The goalScreen and power-screen branches clear lastScreen after reopening their screen.
		// The MainScreen and fallback branches leave it unchanged.
		if(s_energy_pop_up.lastScreen  == "goalScreen")
		{
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			GameObject goal = (GameObject)Instantiate(Resources.Load("prefab/goalScreen"));
			yield return new WaitForSeconds(0.3f);
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",goal);
			goal = null;
			s_energy_pop_up.lastScreen = string.Empty;
		}else if(s_energy_pop_up.lastScreen  == "power_screen" || s_energy_pop_up.lastScreen  == "power_screen_Energy")
		{
			s_touch_handler.closePopupTime = 0.3f;

            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			s_touch_handler.openPopupTime = 0.3f;
            // The power screen is an existing child of "menu" that is reopened, not a new
            // instance.
            GameObject power = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
			Camera.main.SendMessage("OpenPopUps", power);
			power  = null;
			s_energy_pop_up.lastScreen = string.Empty;
		}else if(s_energy_pop_up.lastScreen == "MainScreen")
		{
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
		}
		else
		{
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			if(scr_MC_Play.game_mode==0)
			{
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
			}else
			{
				// From gameplay, every child of gameplay_top is deactivated while the object
				// itself is kept active. game_mode is then set to 0 and the menu objects and
				// scripts are turned back on.
				GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
				gameplay_top.SetActiveRecursively(false);
				gameplay_top.active = true;
				scr_MC_Play.game_mode = 0;
				s_level_lock.level_flag = true;
				s_menu_scroll.menu_flag = true;
				s_menu_scroll.do_click = 0;
				GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
				GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
				GameObject.Find("menu").transform.FindChild("main_screen").gameObject.SetActiveRecursively(true);
				(GameObject.Find("main_screen").GetComponent("s_menu") as s_menu).enabled = true;
				(GameObject.Find("main_screen").transform.FindChild("main_design").GetComponent("s_menu_scroll") as s_menu_scroll).enabled = true;
			}
		}
	}

	void OnDestroy()
	{
		TM_EnergyTime = null;
		txtDisplayTime = null;
		TM_EnergyCount = null;
	}

}
