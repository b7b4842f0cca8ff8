/*
 * Shows an out-of-energy popup that offers a gem refill and, depending on saved login state, a
 * Facebook or Google Play Games login button, then returns the player to an earlier screen. Start
 * reads the gem price, closes at once if energy is already full, and rewrites the login button's
 * sprite, name and message. Update turns taps on tagged buttons into touch_handler calls and turns
 * the back key into OnClose. touch_handler picks its branch by the tapped object's name, so the
 * renaming done in Start decides which branch the login button reaches. OnClose logs cancel
 * events, then reopens the screen named in lastScreen or restores the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class s_fb_energy_popup : MonoBehaviour {
	
	/// <summary>
	/// Input guard: false until Start finishes, cleared when any action begins, and set back to
	/// true only in the online Facebook branch.
	/// </summary>
	bool allow_click;
	/// <summary>
	/// Set once a Google login starts, so that OnClose leaves the menu's pop-up flags alone while
	/// authentication runs.
	/// </summary>
	bool onloginClick;
	/// <summary>
	/// Gem cost of a full refill, read from PlayerPrefs with a default of 9.
	/// </summary>
	int required_gems;
	/// <summary>
	/// Set to 1 when the Facebook variant is shown, so the back button can record that it was seen.
	/// </summary>
	int showedContent;
 	/// <summary>
 	/// Copied from s_energy_pop_up in Start; OnClose uses it to choose which screen to return to
 	/// and then clears it.
 	/// </summary>
 	public static string lastScreen;

	IEnumerator Start () {
		required_gems = PlayerPrefs.GetInt("energyGems",9);
		// With energy already full there is nothing to refill, so the popup is moved aside and the
		// close path runs before setup continues.
		if (s_mainCamera.energy == s_mainCamera.FullEnergy) {
			transform.localPosition = new Vector3 (-20f,0,0);;
			yield return StartCoroutine(OnClose());
		}
		lastScreen = s_energy_pop_up.lastScreen;
		// The Facebook variant appears only before any first Facebook login and while
		// fb_once_showed is 0; storing gameLoadCount marks it as shown, but a load count of 0
		// leaves the mark at 0.
		if (PlayerPrefs.GetInt("FBLoginSucFirst",0) == 0 && PlayerPrefs.GetInt("fb_once_showed",0) == 0) {
			showedContent = 1;
			transform.FindChild("title_aniamtion_gpgs").gameObject.SetActive(false);
			int gameload = PlayerPrefs.GetInt("gameLoadCount",0);
			PlayerPrefs.SetInt("fb_once_showed",gameload);
			tk2dSprite btn_image = transform.FindChild("btn_login").GetComponent<tk2dSprite>();
			btn_image.spriteId = btn_image.GetSpriteIdByName("facebook-connect"); 
			// The new name routes taps on this button to the btn_fb branch of touch_handler.
			btn_image.transform.name = "btn_fb";
			tk2dTextMesh message = transform.FindChild("messge_text").GetComponent<tk2dTextMesh>();
			message.text = "Refill Your Energy Now, Instead of Waiting!\nLogin To Facebook.";
			message.Commit();
			message = null;
		} else if (PlayerPrefs.GetString("GPGS_status",string.Empty) == string.Empty) {
			transform.FindChild("title_aniamtion_fb").gameObject.SetActive(false);
			PlayerPrefs.SetString("GPGS_status","logged_in");
			tk2dSprite btn_image = transform.FindChild("btn_login").GetComponent<tk2dSprite>();
			btn_image.spriteId = btn_image.GetSpriteIdByName("gpgs-connect"); 
			btn_image.transform.name = "btn_google";
			tk2dTextMesh btn_text = btn_image.transform.GetChild(0).GetComponent<tk2dTextMesh>();
			btn_text.text = "Login";
			btn_text.Commit();
			tk2dTextMesh message = transform.FindChild("messge_text").GetComponent<tk2dTextMesh>();
			message.text = "Refill Your Energy Now, Instead of Waiting!\nLogin To Google Game Play Services.";
			message.Commit();
			message = null;
		}
		// Taps and the back key are ignored until the button and text setup above is done.
		allow_click = true;
	}
	
	void Update () {
		// Only the first touch is read, and only when it is released or cancelled; the ray must
		// hit an object tagged GUI_Button.
		if (Input.touchCount > 0) {				
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended) {
				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray,out hit) && hit.transform.tag == "GUI_Button") {
					StartCoroutine(touch_handler(hit.transform.gameObject));
				}
			}
		}
 		// Back press runs the same close path as cancelling, but only while no other action is
 		// running and the shared back-press switch allows it.
 		if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress){
			allow_click = false;
			StartCoroutine(OnClose());
		}
	}

	/// <summary>
	/// Each branch clears allow_click, plays the click sound if sound is on, punches the button's
	/// scale and waits 0.5 s before acting.
	/// </summary>
	IEnumerator touch_handler (GameObject Btn) {
		if (Btn.name == "btn_back" && allow_click) {
			allow_click = false;
			if (s_SettingScreen.sound_status == 1) {
				audio.Play ();
			}
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1.0f));
			yield return new WaitForSeconds (0.5f);
			// Closing the Facebook variant stamps the current load count again, so it counts as
			// seen.
			if (showedContent == 1) {
				int gameload = PlayerPrefs.GetInt("gameLoadCount",0);
				PlayerPrefs.SetInt("fb_once_showed",gameload);
			} else if (showedContent == 2) {
				PlayerPrefs.SetString("GPGS_status","logged_in");
			}
			StartCoroutine(OnClose());
		} else if (Btn.name == "btn_purchase" && allow_click) {
			allow_click = false;
			if (s_SettingScreen.sound_status == 1) {
				audio.Play ();
			}
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1.0f));
			yield return new WaitForSeconds (0.5f);
			// Example: with 12 gems and a price of 9, gems drop to 3, energy is set to FullEnergy,
			// and both values are saved.
			if (s_mainCamera.Gems >= required_gems) { 
				s_mainCamera.Gems -= required_gems;
				s_mainCamera.energy = s_mainCamera.FullEnergy;
				PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
				PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
				SocialHandler.FLURRYHALPER("Energy","Out_Of_Energy_Action","Refill");
				SocialHandler.FLURRYHALPER("Energy","Energy_Refilled_Using","Gems Balance");
				SocialHandler.FLURRYHALPER("Facebook Out Of Energy","Action","Reload From Gems");
				// A stored purchase location is reported as the refill source and then cleared, so
				// a later refill without one is reported as Out Of Energy.
				if (PlayerPrefs.GetString("energyIAPLocation",string.Empty) != null && PlayerPrefs.GetString("energyIAPLocation",string.Empty) != string.Empty) {
					SocialHandler.FLURRYHALPER("Energy","Energy_Refill_From",PlayerPrefs.GetString("energyIAPLocation",string.Empty));
					PlayerPrefs.SetString("energyIAPLocation",string.Empty);
				} else {
					SocialHandler.FLURRYHALPER("Energy","Energy_Refill_From","Out Of Energy");
				}
				// Closes this popup over 0.3 s and waits the same time before refreshing the data
				// and opening the confirmation.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				yield return new WaitForSeconds(0.3f);
				// Menu mode and gameplay mode use differently named refresh messages on the main
				// camera.
				if(scr_MC_Play.game_mode == 0) {
					Camera.main.SendMessage ("update_Data");
				} else {
					Camera.main.SendMessage("updateData");
				}
				// Reuses the free-energy prefab but replaces its script with k_ExcellentScript to
				// show a confirmation.
				GameObject energy_refilled =  (GameObject) Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
				Destroy(energy_refilled.GetComponent<k_ReloadFreeEnergyScript>());
				energy_refilled.AddComponent<k_ExcellentScript>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",energy_refilled);
				energy_refilled = null;
				Camera.main.SendMessage("checkEnergyGoal");
 			} else {
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime = 0.3f;
				ShopDetails_Weapon.last_Screen = lastScreen;
				Camera.main.SendMessage("OutOfGems",SendMessageOptions.DontRequireReceiver);
				PlayerPrefs.SetInt("energyInappClicked",1);
			}
		} else if (Btn.name == "btn_google" && allow_click) {
			allow_click = false;
			if (s_SettingScreen.sound_status == 1) {
				audio.Play ();
			}
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1.0f));
			yield return new WaitForSeconds (0.5f);
			// Online, the login is started with GPGS_status set to energy_refill and the popup
			// closes; offline, an error popup opens and is told to come back to FBoutOfEnergy.
			if (s_mainCamera.isInternetAvailable()) {
				PlayerPrefs.SetString("GPGS_status","energy_refill");
				s_mainCamera.isGoogleAds = true;
				PlayGameServices.authenticate();
				onloginClick = true;
				StartCoroutine(OnClose());
			} else {
				s_FBConnectionError.lastPopUp = "FBoutOfEnergy";
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				GameObject connectionError = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				connectionError.AddComponent<s_FBConnectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connectionError); 
			}
		} else if (Btn.name == "btn_fb" && allow_click) {
			allow_click = false;
			if (s_SettingScreen.sound_status == 1) {
				audio.Play ();
			}
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1.0f));
			yield return new WaitForSeconds (0.5f);
			
			if (s_mainCamera.isInternetAvailable()) {
				// Stores where the player came from, then asks the menu object to run the Facebook
				// energy request after this popup starts closing.
				PlayerPrefs.SetString("NoEnergyLastScreen",lastScreen);
				SocialHandler.FLURRYHALPER("Facebook Out Of Energy","Action","Ask Friends");
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				h_FBLoadData.FB_lastScreen = "NoLeftEnergy";
				GameObject.Find("menu").SendMessage("FB_Ask_For_Energy");
				// This is the only branch that turns clicks back on after acting.
				allow_click = true;
			} else {
				s_FBConnectionError.lastPopUp = "FBoutOfEnergy";
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				GameObject connectionError = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				connectionError.AddComponent<s_FBConnectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connectionError); 
			}
		} 	
	}
		
	/// <summary>
	/// Every path that closes the popup, including the full-energy auto-close and the Google login,
	/// logs these three cancel events.
	/// </summary>
	IEnumerator OnClose () {
		SocialHandler.FLURRYHALPER("Energy","Out_Of_Energy_Action","Closed");
		SocialHandler.FLURRYHALPER("Energy","Energy_Refill_Screen_Action","Energy Refill Cancelled & Come Back Later");
		SocialHandler.FLURRYHALPER("Facebook Out Of Energy","Action","Cancel");
		// Goal screen: closes this popup, waits 0.3 s, then opens a new goal screen.
		if (lastScreen == "goalScreen") {
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",this.gameObject);
			GameObject goal = (GameObject) Instantiate(Resources.Load("prefab/goalScreen"));
			yield return new WaitForSeconds(0.3f);
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",goal);
			goal = null;
			lastScreen = string.Empty;
		} else if (lastScreen == "power_screen" || lastScreen == "power_screen_Energy") {
			s_touch_handler.openPopupTime = 0.3f;
			GameObject power =((Transform)GameObject.Find("menu").transform.FindChild("power_screen")).gameObject;
			Camera.main.SendMessage("OpenPopUps",power);
			power = null;
			lastScreen = string.Empty;
		} else {
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",this.gameObject);
			yield return new WaitForSeconds(0.5f);
			if( scr_MC_Play.game_mode == 0 ) { 
				ShopDetails_Weapon.last_Screen = string.Empty;
				h_FBLoadData.FB_lastScreen = string.Empty;
				// During a Google login the pop-up flag stays set, so the menu ignores taps until
				// the login finishes.
				if (!onloginClick) {
					s_menu_scroll.do_click = 0;
					s_menu_scroll.pop_up_Flag = false;
				}
			} else {
				// Hides everything under gameplay_top but keeps its root active.
				GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
				gameplay_top.SetActiveRecursively(false);
				gameplay_top.active = true;
				// Switches to menu mode and re-enables the level and menu flags before the menu
				// objects are turned back on.
				scr_MC_Play.game_mode = 0;
				s_level_lock.level_flag = true;
				s_menu_scroll.menu_flag = true;
				if (!onloginClick) {
					s_menu_scroll.do_click = 0;
					s_menu_scroll.pop_up_Flag = false;
				}
 				((Transform)GameObject.Find("menu").transform.FindChild("buttons")).gameObject.SetActiveRecursively(true);
 				((Transform)GameObject.Find("menu").transform.FindChild("btn_energy")).gameObject.SetActiveRecursively(true);
				((Transform)GameObject.Find("menu").transform.FindChild("main_screen")).gameObject.SetActiveRecursively(true);
				((s_menu)GameObject.Find("main_screen").GetComponent<s_menu>()).enabled = true;
				((s_menu_scroll)((Transform)GameObject.Find("main_screen").transform.FindChild("main_design")).GetComponent<s_menu_scroll>()).enabled = true;
				ShopDetails_Weapon.last_Screen = string.Empty;
				h_FBLoadData.FB_lastScreen = string.Empty;
			}
		}	
	}
}
