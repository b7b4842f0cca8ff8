/*
 * Runs the popup shown after a purchase completes. Start closes any open in-app panel, fills in
 * the title, message and OK button, and records a lab purchase in PlayerPrefs when needed, then
 * asks the main camera to open this popup. Update turns a touch on btn_ok, or Escape, into one
 * call of touch_handler, using allow_click as a one-shot gate. touch_handler chooses its path from
 * the shared static ShopDetails_Weapon.last_Screen, and otherwise from scr_MC_Play.game_mode. On
 * that path it closes this popup, adjusts gems, energy, coins or spins in s_mainCamera and
 * PlayerPrefs, and reopens or rebuilds the screen the player came from. Each popup open or close
 * goes through the camera's OpenPopUps/ClosePopUps messages, timed by s_touch_handler's static
 * open/close times, which are set just before each call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Data;

public class s_congratulations : MonoBehaviour {

	/// <summary>
	/// Gate against double dismissal: Update clears it before starting touch_handler, so taps or
	/// back presses that arrive during the delays are ignored.
	/// </summary>
	private bool allow_click = true;
	/// <summary>
	/// Amount shown in the non-lab message, formatted with "#,###0", so 12500 displays as "12,500".
	/// </summary>
	public int unit_value ;
	/// <summary>
	/// The value "episod" selects the lab-purchase message; any other value is printed after
	/// unit_value as its label.
	/// </summary>
	public string unit;
	/// <summary>
	/// Lab number found by the scan in Start; it stays 0 when no scanned lab is locked, and the
	/// LabUnlockInapp and EpisodInApp paths read it later.
	/// </summary>
	private int episodNo;
	private IEnumerator Start ()
	{
		// Clears the energy popup's remembered screen before this popup takes over.
		s_energy_pop_up.lastScreen =string.Empty ;
		// If the in-app panel is still showing, its first child is closed with a 0.3 s close time
		// before this popup appears.
		if(GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.activeSelf){
			s_touch_handler.closePopupTime=0.3f ;
			if(GameObject.Find("otherScreen").transform.FindChild("inapp").transform.childCount>0)
			{
			Camera.main.SendMessage("ClosePopUps",GameObject.Find("inapp").transform.GetChild(0).gameObject); 
			}
		}
		// Waits 0.5 s, longer than the 0.3 s close time set above, before building and opening
		// this popup.
		yield return new WaitForSeconds(0.5f) ;
		s_touch_handler.openPopupTime = 0.3f ;
		tk2dTextMesh title_text = this.transform.FindChild("title_text").GetComponent<tk2dTextMesh>() ;
		title_text.text = "Congratulations!" ;
		title_text.Commit() ;
		tk2dTextMesh message_text = this.transform.FindChild("message_text").GetComponent<tk2dTextMesh>() ;
		if(unit=="episod")
		{
			// Scans labs from 2 up to ceil(lastLevel / 20) and picks the first still locked;
			// lastLevel 45 gives 2.25, which rounds up to 3, so labs 2 and 3 are checked. Lab 1 is
			// never scanned.
			for (int i=2;i<=Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString())/20f);i++)
			{
				// GetInt returns 0 for a key never saved, so a lab with no stored status counts as
				// locked and can be chosen.
				if(((PlayerPrefs.GetInt("episod_"+i+"_status")))==0)
				{
				 episodNo=i ;
				 break;
				}
			}
			message_text.text = "You Have successfully Purchased \n Lab "+episodNo+"." ;
			SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_For_Lab_"+episodNo,"Purchased In-App") ;
			message_text.Spacing = 0.03f ;
			message_text.Commit() ;
			// Marks the chosen lab as owned (status 1) and sets the flag recording that a lab
			// in-app purchase finished. When the scan found nothing, the key for lab 0 is written.
			PlayerPrefs.SetInt("episod_"+episodNo+"_status",1) ;
		    PlayerPrefs.SetInt("EpisodInappDone",1);
		}else
		{
		// Generic purchase text, for example unit_value 5000 with unit "Gems" reads "5,000 Gems.".
		message_text.text = "You Have successfully Purchased\n"+unit_value.ToString("#,###0")+" "+unit+"." ;
		message_text.Spacing = 0.03f ;
		message_text.Commit() ;
		}
		tk2dSprite btn_ok = this.transform.FindChild("btn_ok").GetComponent<tk2dSprite>() ;
		// Reuses the buy button sprite for the OK button.
		btn_ok.spriteId = btn_ok.GetSpriteIdByName("buy-btn") ;
		
		tk2dTextMesh btn_text = btn_ok.transform.GetChild(0).GetComponent<tk2dTextMesh>() ;
		btn_text.text = "OK" ;
		btn_text.Commit() ;
		// When the last clicked in-app item equals this fixed id, the lab message and unlock run
		// even if unit is not "episod". The scan is skipped when the episod branch above already
		// found a lab.
		if(PlayerPrefs.GetString("clicked_inappItem",string.Empty)=="com.lannolin.zr.lp1")
		{
			if(episodNo==0)
			{
			for (int i=2;i<=Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString())/20f);i++)
			{
				if(((PlayerPrefs.GetInt("episod_"+i+"_status")))==0)
				{
				 episodNo=i ;
				 break;
				}
			}
			}
			message_text.text = "You Have successfully Purchased \n Lab "+episodNo+"." ;
			message_text.Spacing = 0.03f ;
			message_text.Commit() ;
			PlayerPrefs.SetInt("episod_"+episodNo+"_status",1) ;
		    PlayerPrefs.SetInt("EpisodInappDone",1);
			
		}
		// Re-arms input so the OK button can dismiss the popup.
		allow_click = true ;
		btn_ok=null;
		btn_text=null;
		title_text=null;
		message_text = null ;
		
		
		// Coming from getMoreZombies, the FB_Black overlay is shown at z -8 and this popup is
		// moved to z -8.5, so their draw order is set against each other.
		if(ShopDetails_Weapon.last_Screen =="getMoreZombies")
		{
			GameObject fb_black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject ;
			fb_black.transform.localPosition = new Vector3(0,0,-8) ;
			fb_black.SetActive(true) ;
			this.transform.localPosition = new Vector3(this.transform.localPosition.x,this.transform.localPosition.y,-8.5f) ;
			
		}
		
		// Opens this popup with the 0.3 s open time set after the first wait.
		Camera.main.SendMessage("OpenPopUps",this.transform.gameObject) ;
	}
	private void   Update()
	{
		// Only the first touch is examined, in any phase, so a held finger would hit every frame;
		// allow_click keeps that to a single dismissal.
		if( Input.touchCount > 0)
		{
		Touch touch = Input.GetTouch(0) ;
		Ray ray = Camera.main.ScreenPointToRay(touch.position) ;
		RaycastHit hit = new RaycastHit() ;

		
					if( Physics.Raycast(ray, out hit))
					{
						if(hit.transform.name == "btn_ok"  && allow_click)
						{
							// The click sound plays only when the sound setting equals 1.
							if(s_SettingScreen.sound_status==1)
							this.audio.Play() ;
							allow_click = false ;
							// The 1 s punch animation outlasts the handler's 0.5 s wait, so the
							// popup starts closing mid-animation.
							iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType", "linear","time",1.0f));
							StartCoroutine(touch_handler()) ;
						}

                    
					}
		}
		// The Escape key (the Android back button) dismisses the popup the same way, but only
		// while the global back-press flag allows it.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false ;
			StartCoroutine(touch_handler()) ;
		}
	}
	/// <summary>
	/// The string checks run in order, and the game_mode fallbacks are reached only when
	/// last_Screen matches none of the earlier names. Branches that clear last_Screen stop a later
	/// popup from reusing the old value.
	/// </summary>
	private IEnumerator touch_handler()
	{
		
		// Waits half a second so the click feedback shows before anything closes.
		yield return new WaitForSeconds(0.5f) ;
		if(ShopDetails_Weapon.last_Screen=="power_screen" || ShopDetails_Weapon.last_Screen=="power_screen_Energy")
		{
			// An energy refill costs energyGems (default 9) and sets energy to 10, but only when
			// enough gems are held. update_Data is sent either way.
			if(ShopDetails_Weapon.last_Screen=="power_screen_Energy")
			{
				if(s_mainCamera.Gems>= PlayerPrefs.GetInt("energyGems",9))
				{
				 s_mainCamera.Gems-=PlayerPrefs.GetInt("energyGems",9);
				 s_mainCamera.energy=10 ;
				}
				Camera.main.SendMessage("update_Data") ;
			}
			s_touch_handler.closePopupTime = 0.3f ;
			scr_CannonMove.allowCannonMove = 1 ;
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			// Waits out the 0.3 s close before the power screen opens, so the two popups don't
			// animate at once.
			yield return new WaitForSeconds(0.3f) ;
			GameObject power = GameObject.Find("menu").transform.FindChild("power_screen").gameObject ;
			Camera.main.SendMessage("OpenPopUps",power) ;
			power.SendMessage("showData") ;
			power = null;
			ShopDetails_Weapon.last_Screen = string.Empty ;
		}else if(ShopDetails_Weapon.last_Screen =="goalScreen")
		{
			s_touch_handler.closePopupTime = 0.3f ;
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			yield return new WaitForSeconds(0.3f) ;
			// Here the gem cost (default 20) is taken without a balance check, energy is filled to
			// FullEnergy, and both values are saved. The gem total is stored with SetFloat.
			s_mainCamera.Gems -= PlayerPrefs.GetInt("energyGems",20) ;
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems) ;
			s_mainCamera.energy = s_mainCamera.FullEnergy ;
			PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy) ;
			SocialHandler.FLURRYHALPER("Energy","Energy_Refilled_Using","In App Purchase");
			Camera.main.SendMessage("update_Data") ;
			GameObject goalScreen=(GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/goalScreen"));
			Camera.main.SendMessage("OpenPopUps",goalScreen) ;	
			goalScreen = null ;
			ShopDetails_Weapon.last_Screen = string.Empty ;
		}
		else if(ShopDetails_Weapon.last_Screen =="zombie_Completed")
		{
			s_touch_handler.closePopupTime = 0.3f ;
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			yield return new WaitForSeconds(0.3f) ;
			s_touch_handler.openPopupTime = 0.3f ;
			GameObject levelComplete = GameObject.Find("level_completed") ;
			// The existing level_completed object is placed at x 20, keeping its z, before
			// OpenPopUps is called on it.
			levelComplete.transform.position = new Vector3(20,0,levelComplete.transform.localPosition.z) ;
			Camera.main.SendMessage("OpenPopUps",levelComplete) ;
			levelComplete.SendMessage("reassignData");
			ShopDetails_Weapon.last_Screen = string.Empty ;
			levelComplete=null;
		}else if(ShopDetails_Weapon.last_Screen =="zombie_Failed")
		{
			s_touch_handler.closePopupTime = 0.3f ;
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			yield return new WaitForSeconds(0.3f) ;
			s_touch_handler.openPopupTime = 0.3f ;
			// The failed screen is found by its spawned clone name, so this path needs a
			// level_failed instance in the scene.
			GameObject levelFailed = GameObject.Find("level_failed(Clone)") ;
			levelFailed.SendMessage("setBool") ;
			levelFailed.transform.position = new Vector3(20,0,levelFailed.transform.localPosition.z) ;
			Camera.main.SendMessage("OpenPopUps",levelFailed) ;
			ShopDetails_Weapon.last_Screen = string.Empty ;
			levelFailed=null;
		}
		else if(ShopDetails_Weapon.last_Screen =="dailySpin")
		{
			s_touch_handler.closePopupTime = 0.3f ;
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			yield return new WaitForSeconds(0.3f) ;
			// Buying spins deducts dailySpinGems (default 10) and adds SpinbuySlot to the saved
			// count; a stored 1 plus a slot of 3 gives 4. The reward prefab gets s_spinPurchased
			// attached.
			s_mainCamera.Gems -= PlayerPrefs.GetInt("dailySpinGems",10) ;
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems) ;
			Camera.main.SendMessage("update_Data") ;
			GameObject pooledObject =(GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/dailySpinReward")) ;
            pooledObject.AddComponent<s_spinPurchased>();
            int totalAvailableSpins = PlayerPrefs.GetInt("totalSpin",1);
            totalAvailableSpins += DailySpinHandler.SpinbuySlot;
            PlayerPrefs.SetInt("totalSpin",totalAvailableSpins);
			pooledObject = null ;
			ShopDetails_Weapon.last_Screen = string.Empty ;
			// Hides the shared dark overlay if it is still showing after the spin reward opens.
			GameObject FB_black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject ;
			if(FB_black.activeSelf)
			{
			FB_black.SetActive(false) ;
			}
			FB_black = null ;
		}else if(ShopDetails_Weapon.last_Screen == "getMoreZombies")
		{
			s_touch_handler.closePopupTime = 0.3f ;
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			GameObject blackImage = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject ;
			iTween.FadeTo(blackImage,0.0f,0.3f) ;
			blackImage.SetActive(false) ;
			blackImage = null ;
			// Notifies the failed screen, if one exists, after this popup and the overlay are
			// closed.
			if(GameObject.Find("level_failed(Clone)")!=null)
			{
				GameObject.Find("level_failed(Clone)").SendMessage("setBool") ;
			}
			ShopDetails_Weapon.last_Screen = string.Empty ;
		}
		else if(ShopDetails_Weapon.last_Screen == "LabUnlockInapp")
		{
            // A lab unlock costs a fixed 20 gems. Without enough gems, the popup closes and the
            // menu scroll flags and episode rays are reset so the menu responds again.
            if (s_mainCamera.Gems >= 20)
            {
                s_mainCamera.Gems -= 20;
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
                // Writes status 0 for the lab that Start marked, but only when a lab number was
                // found, before the camera's unlockNewEpisod runs.
                if (episodNo != 0)
                    PlayerPrefs.SetInt("episod_" + episodNo + "_status", 0);
                yield return new WaitForSeconds(0.2f);
                SocialHandler.FLURRYHALPER("Facebook Lab Pass", "Lab_Pass_In-App_Action", "Purchased");
                Camera.main.SendMessage("unlockNewEpisod");
            }
            else
            {
                s_touch_handler.closePopupTime = 0.5f;
                Camera.mainCamera.SendMessage("ClosePopUps", this.transform.gameObject);
                yield return new WaitForSeconds(0.3f);
                s_menu_scroll.do_click = 0;
                s_menu.episod_rays = true;
                s_menu_scroll.pop_up_Flag = false;
                GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
            }

		}else if(ShopDetails_Weapon.last_Screen == "EpisodInApp")
		{
			s_touch_handler.closePopupTime = 0.3f ;
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			// Same unlock as above with no gem check; the status key is written even when episodNo
			// is 0.
			PlayerPrefs.SetInt("episod_"+episodNo+"_status",0) ;
            PlayerPrefs.SetInt("EpisodeInAppDone", 1);
			yield return new WaitForSeconds(0.2f) ;
			SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_In-App_Action","Purchased");
			Camera.main.SendMessage("unlockNewEpisod") ;
		}
		else if(ShopDetails_Weapon.last_Screen == "level-Failed-Zombies"  || ShopDetails_Weapon.last_Screen == "level-Failed-CoinGems")
		{
			// Both level-failed purchase variants slide the failed screen back to x 0 over 0.3 s
			// and call its setBool.
			s_touch_handler.openPopupTime = 0.3f ;
			s_touch_handler.closePopupTime = 0.3f ;
			Camera.main.SendMessage("ClosePopUps",this.gameObject) ;
			if(GameObject.Find("level_failed(Clone)")!=null)
			{
				iTween.MoveTo(GameObject.Find("level_failed(Clone)"),iTween.Hash("x",0,"time",0.3f,"easeType","easeInBack")) ;
				GameObject.Find("level_failed(Clone)").SendMessage("setBool") ;
			}
		}
		else if(ShopDetails_Weapon.last_Screen == "halloweenUnlock" || ShopDetails_Weapon.last_Screen == "halloweenLevelComplete" )
		{
			s_touch_handler.closePopupTime = 0.5f ;
			Camera.main.SendMessage("ClosePopUps",this.gameObject) ;
			// The Halloween price defaults to 0, so with no stored price the coin check always
			// passes and episode 0 is marked unlocked.
			int coinstounlock=PlayerPrefs.GetInt("halloweenprice",0) ;
			if(s_mainCamera.Coins>=coinstounlock)
			{
				s_mainCamera.Coins-=coinstounlock ;
				PlayerPrefs.SetInt("episod_0_status",1);
				Camera.main.SendMessage("unlockHalloween") ;
			}else
			{
				s_menu_scroll.pop_up_Flag = false ;
				s_menu_scroll.do_click = 0 ;
			}
		}
		else if(ShopDetails_Weapon.last_Screen == "active_gameplay")
		{
			s_touch_handler.openPopupTime = 0.3f ;
			Camera.main.SendMessage("ClosePopUps",this.gameObject) ;
			// Loads the saved zombie pack count into ZPUSED and shows it on the now-active pack
			// button.
			scr_CannonMove.ZPUSED = PlayerPrefs.GetInt("ZombiePack");
			GameObject goBtnZP=GameObject.Find("btnzombiePack").gameObject;
			goBtnZP.transform.GetComponent<tk2dSprite>().spriteId=goBtnZP.transform.GetComponent<tk2dSprite>().GetSpriteIdByName("zombie-pack-button-active");
			tk2dTextMesh  txtZP= goBtnZP.transform.FindChild("txtZPZombies").GetComponent<tk2dTextMesh>() ;
			txtZP.text = scr_CannonMove.ZPUSED.ToString();
			txtZP.Commit();
			goBtnZP=null;
			txtZP=null;
			
			// The sign of zombiTarget decides the next step: positive resumes play after 0.4 s,
			// zero opens level complete, negative spawns level_failed.
			if(scr_MC_Play.zombiTarget> 0)
			{
				yield return new WaitForSeconds(0.4f) ;
				scr_CannonMove.allowTouch = 1 ;
				scr_CannonMove.allowCannonMove = 1 ;
				scr_MC_Play.Pause_active = 0 ;
			}else if(scr_MC_Play.zombiTarget == 0)
			{
				yield return new WaitForSeconds(0.5f) ;
				scr_MC_Play.Pause_active = 0 ;
				s_touch_handler.openPopupTime = 0.7f ;
				allow_click = false ;

				GameObject levelComplete =GameObject.Find("menu").transform.FindChild("level_completed").gameObject ;
				// The level_completed object is activated with all its children and its script
				// re-enabled before init_levelComplete is sent.
				levelComplete.SetActiveRecursively(true);
				levelComplete.transform.GetComponent<s_level_completed>().enabled = true ;
				levelComplete.SendMessage("init_levelComplete");
				levelComplete = null ;
			}else if(scr_MC_Play.zombiTarget < 0)
			{
				yield return new WaitForSeconds(0.3f) ;
				scr_MC_Play.Pause_active = 0 ;
				s_touch_handler.openPopupTime = 0.3f ;
				allow_click = false ;
				GameObject LF=((GameObject) UnityEngine.Object.Instantiate( Resources.Load("prefab/level_failed") ));
				LF=null;
			}
		}
		else if(scr_MC_Play.game_mode==1)
		{
			if(ShopDetails_Weapon.last_Screen==string.Empty)		
			{
				// Both platform branches use the same 0.5 s close time.
				if(Application.platform==RuntimePlatform.WindowsEditor || Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.OSXEditor)
				{
					s_touch_handler.closePopupTime = 0.5f ;
				}else
				{
					s_touch_handler.closePopupTime = 0.5f ;
				}
			scr_CannonMove.allowTouch = 1 ;
			scr_CannonMove.allowCannonMove = 1 ;	
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			Camera.main.SendMessage("updateData") ;
			yield return new WaitForSeconds(0.3f) ;	
			// Same zombiTarget rule as active_gameplay: zero means the level is complete, negative
			// means failed, positive resumes physics.
			if(scr_MC_Play.zombiTarget== 0)
			{
				scr_MC_Play.Pause_active = 0 ;
				GameObject levelComplete =GameObject.Find("menu").transform.FindChild("level_completed").gameObject ;
				levelComplete.SetActiveRecursively(true);
				levelComplete.transform.GetComponent<s_level_completed>().enabled = true ;
				levelComplete.SendMessage("init_levelComplete");
				levelComplete = null ;
			}else if(scr_MC_Play.zombiTarget < 0)
			{
				GameObject LF = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/level_failed"));
				//levelFailed in Gameplay
				
				scr_MC_Play.Pause_active = 0 ;
			}else
			{
				scr_MC_Play.Pause_active = 0 ;
				scr_CannonMove.allowTouch = 1 ;
				scr_CannonMove.allowCannonMove = 1 ;
				// Every GameObject with a Rigidbody is woken. A non-kinematic zombie, and each
				// direct child with a Rigidbody, gets that zombie's SleepVelocity, and any
				// exception there is swallowed so the wake-up still runs.
				foreach(GameObject GPO in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[]) 
				{
				 	if(GPO.GetComponent<Rigidbody>() != null)
				 	{
						try
						{
						 if(GPO.gameObject.GetComponent<scr_Zombi>() != null)
						 {
						  	Vector3 SleepVelocity = GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity ;
							if(!GPO.rigidbody.isKinematic)
							{
							GPO.gameObject.rigidbody.velocity=SleepVelocity;
							foreach(Transform t in GPO.transform)
							{
  							 	if(t.GetComponent<Rigidbody>() != null)
								t.rigidbody.velocity=SleepVelocity ;
						    }
							}
						  }
						}catch{}
				 		GPO.rigidbody.WakeUp();
				 	}
				}
				// DontRequireReceiver lets this message go out even when no component handles
				// checkForInappPower.
				Camera.main.SendMessage("checkForInappPower", SendMessageOptions.DontRequireReceiver) ;
			}
			}else if(ShopDetails_Weapon.last_Screen == "level_completed" || ShopDetails_Weapon.last_Screen == "level_failed")
			{
				// At a level end, the purchase spends energyGems (default 20) with no balance
				// check, refills energy, then opens the power screen after the close.
				s_mainCamera.Gems -= PlayerPrefs.GetInt("energyGems",20) ;
				PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems) ;
				s_mainCamera.energy = s_mainCamera.FullEnergy ;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy) ;
				SocialHandler.FLURRYHALPER("Energy","Energy_Refilled_Using","In App Purchase");
				s_touch_handler.closePopupTime = 0.3f ;
				Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
				yield return new WaitForSeconds(0.3f) ;
				Camera.main.SendMessage("updateData") ;
				GameObject power_Screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject ;
				power_Screen.SetActiveRecursively(true);
				power_Screen.SendMessage("checkForPowerUnlock") ;
				s_touch_handler.openPopupTime = 0.3f ;
				Camera.main.SendMessage("OpenPopUps",power_Screen) ;
				power_Screen = null ;
				ShopDetails_Weapon.last_Screen = string.Empty ;
			}else if(ShopDetails_Weapon.last_Screen == "secondChance")
			{
				s_touch_handler.closePopupTime = 0.5f ;
				Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
				yield return new WaitForSeconds(0.3f) ;
				Camera.main.SendMessage("updateData") ;
				// A second chance resets the zombie count to 10, unpauses, re-enables touch and
				// cannon movement, and refreshes the count label.
				scr_CannonMove.TotalZombies = 10;
				scr_MC_Play.Pause_active = 0 ;
				scr_CannonMove.allowTouch = 1 ;
				scr_CannonMove.allowCannonMove = 1 ;
				GameObject.Find("p_HeadAlone").renderer.enabled=true ;
				tk2dTextMesh txtMZombiCount = GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>();
				txtMZombiCount.text = scr_CannonMove.TotalZombies.ToString() ;
				txtMZombiCount.Commit() ;
				txtMZombiCount = null ;
				ShopDetails_Weapon.last_Screen = string.Empty ;
			}
		}
		else if(scr_MC_Play.game_mode==0)
		{
			
			// Menu mode: the gem-for-10-energy refill again depends on the balance, and the menu
			// scroll flags are reset.
			if(ShopDetails_Weapon.last_Screen =="MainScreen")
			{
				if(s_mainCamera.Gems>= PlayerPrefs.GetInt("energyGems",9))
				{

				s_mainCamera.Gems-=PlayerPrefs.GetInt("energyGems",9);
				s_mainCamera.energy=10 ;
				}
			 	Camera.main.SendMessage("update_Data") ;
			 	s_menu_scroll.do_click = 0 ;
				s_menu_scroll.pop_up_Flag = false ;
			s_touch_handler.closePopupTime = 0.5f ;
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			}
			 
			
			// This is a separate if, so after MainScreen the check continues here. last_Screen is
			// still "MainScreen", so neither branch below runs.
			if(ShopDetails_Weapon.last_Screen == "level_screen")
			{
			s_touch_handler.closePopupTime = 0.3f ;
			Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			yield return new WaitForSeconds(0.3f) ;
			GameObject Power_Screen  = GameObject.Find("menu").transform.FindChild("power_screen").gameObject ;
			Power_Screen.SetActiveRecursively(true);
			Power_Screen.SendMessage("checkForPowerUnlock") ;
			s_touch_handler.openPopupTime = 0.3f ;
			Camera.main.SendMessage("OpenPopUps",Power_Screen) ;
			Power_Screen = null ;
			// The gems are deducted only after the power screen has already been opened.
			s_mainCamera.Gems -= PlayerPrefs.GetInt("energyGems",20) ;
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems) ;
			s_mainCamera.energy = s_mainCamera.FullEnergy ;
			PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy) ;
			SocialHandler.FLURRYHALPER("Energy","Energy_Refilled_Using","In App Purchase");
			Camera.main.SendMessage("update_Data") ;
			ShopDetails_Weapon.last_Screen = string.Empty ;
			}else if(ShopDetails_Weapon.last_Screen == null || ShopDetails_Weapon.last_Screen == string.Empty)
			{
				s_menu_scroll.do_click = 0 ;
				s_menu_scroll.pop_up_Flag = false ;
			s_touch_handler.closePopupTime = 0.5f ;
				Camera.main.SendMessage("ClosePopUps",this.transform.gameObject) ;
			}
		}
}
}
