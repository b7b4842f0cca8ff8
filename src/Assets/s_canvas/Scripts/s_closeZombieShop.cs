/*
 * Shows a one-button notice popup over shop, level and gameplay screens, then returns to the
 * screen recorded in ShopDetails_Weapon.last_Screen. Start puts every rigidbody to sleep, saving
 * each zombie's velocity in scr_Zombi.SleepVelocity. It closes an open in-app popup and picks a
 * message from purchaseFailed, last_Screen and the ZPReload pref before sliding in. An OK touch or
 * Escape runs touch_handler. In game mode 1 that method reopens the matching level screen, or
 * resumes play by restoring the saved velocities, and then clears last_Screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class s_closeZombieShop : MonoBehaviour {
	
	/// <summary>
	/// One-shot guard for OK and Escape; nothing in this class sets it back to true.
	/// </summary>
	private bool alllow_click = true;
	
	// Use this for initialization
	IEnumerator Start () {
		iTween.Stop(gameObject);
		
		// Velocity is saved before Sleep so the active_gameplay resume path in touch_handler can
		// put zombies back in motion.
		foreach (GameObject GPO in GameObject.FindObjectsOfType(typeof(GameObject))) {
		    if (GPO.GetComponent<Rigidbody>() != null) { 
				if(GPO.gameObject.GetComponent<scr_Zombi> () != null)   
				{  
					GPO.gameObject.GetComponent<scr_Zombi> ().SleepVelocity = GPO.gameObject.rigidbody.velocity; 
				}
				
		        GPO.rigidbody.Sleep();
		    }
		} 
		
		// If the in-app screen is showing, its first child is closed with the shorter 0.3s timing
		// before this notice appears.
		if((GameObject.Find ("otherScreen").transform.FindChild ("inapp")).gameObject.activeSelf)
		{
			s_touch_handler.closePopupTime = 0.3f; 
			if(GameObject.Find ("inapp").transform.childCount > 0)
			{
				Camera.main.SendMessage("ClosePopUps", GameObject.Find ("inapp").transform.GetChild (0).gameObject); 
			}			
		}	
		
		// Waits as long as that in-app close (0.3s) before filling in and showing this popup.
		yield return new WaitForSeconds(0.3f); 
		
		var title_text = this.transform.FindChild ("title_text").GetComponent<tk2dTextMesh>(); 
		tk2dTextMesh message_text;
		// Checks run in order, so purchaseFailed wins. For example, purchaseFailed true with
		// last_Screen "allLevelCompleted" shows "Purchase Failed!".
		if(ShopDetails_Weapon.purchaseFailed){
			title_text.text = "Purchase Failed!"; 
			title_text.Commit();
			message_text = this.transform.FindChild ("message_text").GetComponent<tk2dTextMesh>();
			message_text.text = "Please Try Again Later."; 	
			message_text.Spacing = 0.03f;		
			message_text.Commit();
		}else if(ShopDetails_Weapon.last_Screen == "allLevelCompleted"){
			title_text.text = "Connection Error!"; 
			title_text.Commit();
			message_text = this.transform.FindChild ("message_text").GetComponent<tk2dTextMesh>();
			message_text.text = "There Is A Problem Connecting\n To The Internet."; 	
			message_text.Spacing = 0.03f;		
			message_text.Commit();
		}else if(PlayerPrefs.GetInt("ZPReload",0) > 0 || ShopDetails_Weapon.last_Screen == "FB_zombie_Completed" || ShopDetails_Weapon.last_Screen == "FB_zombie_Failed"){
			title_text.text = "Connection Error!"; 
			title_text.Commit();
			message_text = this.transform.FindChild ("message_text").GetComponent<tk2dTextMesh>();
			message_text.text = "There Is A Problem Connecting\n To The Internet."; 	
			message_text.Spacing = 0.03f;		
			message_text.Commit();
		}else{
			title_text.text = "Oops!"; 
			title_text.Commit();
			message_text = this.transform.FindChild ("message_text").GetComponent<tk2dTextMesh>();
			message_text.text = "Please Beat Additional Levels\nTo Unlock Zombie Pack."; 	
			message_text.Spacing = 0.03f;		
			message_text.Commit();
		}
		
		// Cleared here so the next time this popup opens it does not show the purchase failure
		// again.
		ShopDetails_Weapon.purchaseFailed = false;
		
		var btn_ok = this.transform.FindChild ("btn_ok").GetComponent<tk2dSprite> ();
		btn_ok.spriteId = btn_ok.GetSpriteIdByName ("buy-btn");
		var btn_text = btn_ok.transform.GetChild (0).GetComponent<tk2dTextMesh> ();	
		
		btn_text.text = "OK";
		btn_text.Commit();
		
		btn_ok = null;
		btn_text = null;
		title_text = null;
		message_text = null;
		
		// Slides the popup to x 0 over 0.3s.
		iTween.MoveTo(gameObject, iTween.Hash("x" , 0, "time" , 0.3f, "easeType" , "linear")); 
	}
	
	// Update is called once per frame
	void Update () {		
		// Unlike a phase check, any phase of the first touch counts, so contact alone triggers OK.
		if(Input.touchCount > 0){  
			var touch = Input.GetTouch (0); 
			var ray = Camera.main.ScreenPointToRay (touch.position); 
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit)) {
				if(hit.transform.name == "btn_ok" && alllow_click){	
					alllow_click = false;
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
					if (s_SettingScreen.sound_status == 1) {
						this.audio.Play ();
					}
					StartCoroutine (touch_handler ());
				}
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape)){
			// Escape also needs s_touch_handler.allow_backPress, which lets other code block the
			// back key.
			if (alllow_click && s_touch_handler.allow_backPress) {
				alllow_click = false;
				StartCoroutine (touch_handler ());
			}
		}
	}
	
	IEnumerator touch_handler(){
		// Waits 0.3s so the punch animation and sound play before the popup closes.
		yield return new WaitForSeconds(0.3f); 
		
		// Mode 0 only closes the popup and clears the menu flags; mode 1 routes on last_Screen;
		// other modes do nothing.
		if(scr_MC_Play.game_mode == 0){   
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
		
		}else if(scr_MC_Play.game_mode == 1){ 
			if(ShopDetails_Weapon.last_Screen == "zombie_Completed" || ShopDetails_Weapon.last_Screen == "FB_zombie_Completed"){
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
				yield return new WaitForSeconds(0.3f);  
				s_touch_handler.openPopupTime = 0.3f; 
				 
				GameObject levelComplete = null;  
				
				// On the last level, the allLevelComplete clone is reopened only if it is not
				// already at x 0. Otherwise level_completed is placed at x 20, opened, and sent
				// reassignData.
				if(int.Parse (LevelEditor.EditLevel_ID) == s_mainCamera.lastLevel){
					levelComplete = GameObject.Find ("allLevelComplete(Clone)"); 
					levelComplete.SendMessage("setBool"); 
					if(levelComplete.transform.position.x != 0){    
						Camera.main.SendMessage("OpenPopUps",levelComplete);
					}
				}else{ 
					levelComplete = GameObject.Find ("level_completed");
					levelComplete.transform.position = new Vector3(20, 0, levelComplete.transform.position.z); 
					Camera.main.SendMessage("OpenPopUps",levelComplete); 
					levelComplete.SendMessage("reassignData"); 
				} 
				
				ShopDetails_Weapon.last_Screen = string.Empty; 
				levelComplete = null;
			}else if(ShopDetails_Weapon.last_Screen == "level-Failed-Zombies" || ShopDetails_Weapon.last_Screen == "level-Failed-CoinGems"){
				s_touch_handler.openPopupTime = 0.3f; 
				Camera.main.SendMessage("ClosePopUps", this.gameObject);
				if(GameObject.Find ("level_failed(Clone)") != null){
					iTween.MoveTo(GameObject.Find ("level_failed(Clone)"), iTween.Hash("x" , 0, "time" , 0.3f, "easeType" , "easeInBack")); 
					GameObject.Find ("level_failed(Clone)").SendMessage("setBool");
				}				
				ShopDetails_Weapon.last_Screen = string.Empty;
			}else if(ShopDetails_Weapon.last_Screen == "zombie_Failed" || ShopDetails_Weapon.last_Screen == "FB_zombie_Failed"){
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
				yield return new WaitForSeconds(0.3f);  
				s_touch_handler.openPopupTime = 0.3f;     
				
				// The level_failed clone is expected to exist here; it is placed at x 20 before
				// OpenPopUps.
				GameObject levelFailed = GameObject.Find("level_failed(Clone)");
				levelFailed.SendMessage("setBool");
				levelFailed.transform.position = new Vector3(20, 0, levelFailed.transform.position.z);
				Camera.main.SendMessage("OpenPopUps",levelFailed);
				 
				ShopDetails_Weapon.last_Screen = string.Empty;  
				levelFailed = null;
			}else if(ShopDetails_Weapon.last_Screen == "getMoreZombies"){   
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);      
				// Fades the FB_Black overlay and deactivates it straight away, then re-arms
				// level_failed if present.
				GameObject blackImage = (GameObject.Find ("otherScreen").transform.FindChild ("FB_Black")).gameObject;
				iTween.FadeTo(blackImage, 0, 0.3f); 
				blackImage.SetActive(false);
				blackImage = null;
				if(GameObject.Find ("level_failed(Clone)") != null){
					GameObject.Find ("level_failed(Clone)").SendMessage("setBool");
				}
				ShopDetails_Weapon.last_Screen = string.Empty;	
			}else if(ShopDetails_Weapon.last_Screen == "allLevelCompleted"){
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
				yield return new WaitForSeconds(0.3f);  
				s_touch_handler.openPopupTime = 0.3f;    
				
				GameObject levelComplete = GameObject.Find ("allLevelComplete(Clone)");
				levelComplete.transform.position = new Vector3(20, 0, levelComplete.transform.position.z); 
				Camera.main.SendMessage("OpenPopUps",levelComplete);
				levelComplete.SendMessage("setBool");
				levelComplete.audio.enabled = true; 
				levelComplete.audio.volume = 1.0f;
				ShopDetails_Weapon.last_Screen = string.Empty;
				levelComplete = null;
			}else if(ShopDetails_Weapon.last_Screen == "active_gameplay"){
				// Resumes or ends the round. With target 3: TotalZombies 0 opens level_failed, and
				// TotalZombies 2 resumes play. A target of 0 shows level complete, and a negative
				// target shows level failed. A negative TotalZombies with a positive target
				// matches no branch.
				if(scr_CannonMove.TotalZombies >= 0 && scr_MC_Play.zombiTarget > 0) {
					if(scr_CannonMove.TotalZombies == 0) {
						s_touch_handler.closePopupTime = 0.3f;
						Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
						yield return new WaitForSeconds(0.3f);  
						s_touch_handler.openPopupTime = 0.3f;
						alllow_click = false;
						// Builds a new level_failed from its prefab rather than reusing a clone.
						Instantiate (Resources.Load("prefab/level_failed")); 
						ShopDetails_Weapon.last_Screen = string.Empty;
						scr_MC_Play.Pause_active = 0;
					}else{
						s_touch_handler.closePopupTime = 0.5f; 
						Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
						// Physics stays asleep until the 0.5s close finishes, then cannon input is
						// turned back on.
						yield return new WaitForSeconds(0.5f);
						scr_MC_Play.Pause_active = 0;
						scr_CannonMove.allowTouch = 1; 
						scr_CannonMove.allowCannonMove = 1;
						
						// Only non-kinematic zombies get their saved velocity, copied onto child
						// rigidbodies too. Every rigidbody is woken, even if a UnityException was
						// caught and logged.
						foreach (GameObject GPO in GameObject.FindObjectsOfType(typeof(GameObject))) { 
						    if (GPO.GetComponent<Rigidbody>() != null){
								try{  
									if(GPO.gameObject.GetComponent<scr_Zombi> () != null) 
									{
										Vector3 SleepVelocity = GPO.gameObject.GetComponent<scr_Zombi> ().SleepVelocity; 
								        if(!GPO.rigidbody.isKinematic) {  
											GPO.gameObject.rigidbody.velocity = SleepVelocity;
											foreach(Transform child in GPO.transform) {
												if(child.GetComponent<Rigidbody> () != null){
													child.rigidbody.velocity = SleepVelocity;
												}
											}
								        }
								    }
								} catch(UnityException ue){
									Debug.LogError("Error : "+ue.StackTrace);
								} 
								GPO.rigidbody.WakeUp();
							}
						}
						
						ShopDetails_Weapon.last_Screen = string.Empty;
					
					} 
					
				}else if(scr_MC_Play.zombiTarget < 0) {
					s_touch_handler.closePopupTime = 0.3f;
					Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
					yield return new WaitForSeconds(0.3f);  
					s_touch_handler.openPopupTime = 0.3f;
					alllow_click = false;
					Instantiate (Resources.Load("prefab/level_failed")); 
					ShopDetails_Weapon.last_Screen = string.Empty;
					scr_MC_Play.Pause_active = 0;
				} else if(scr_MC_Play.zombiTarget == 0){
					s_touch_handler.closePopupTime = 0.5f;
					Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
					yield return new WaitForSeconds(0.5f); 
					scr_MC_Play.Pause_active = 0;
					s_touch_handler.openPopupTime = 0.7f;   
					alllow_click = false;
					// The level_completed hierarchy is reactivated and its s_level_completed
					// component enabled before init_levelComplete is sent, with a longer 0.7s open
					// time.
					GameObject levelComplete = GameObject.Find ("menu").transform.FindChild ("level_completed").gameObject; 
					levelComplete.SetActiveRecursively (true);  
					levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
					levelComplete.SendMessage("init_levelComplete"); 
					levelComplete = null;
					ShopDetails_Weapon.last_Screen = string.Empty;
				}
			}
		}	
	}
}
