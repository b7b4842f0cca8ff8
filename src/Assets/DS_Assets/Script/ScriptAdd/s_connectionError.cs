/*
 * Shows a popup that reports either a failed purchase or a lost connection, chosen by
 * ShopDetails_Weapon.purchaseFailed, and then routes the player back to the right screen once they
 * dismiss it. Start first moves any open in-app panel out of the way, waits for that to finish,
 * fills in the texts and slides this popup in. Update turns an OK tap or the Escape key into one
 * run of touch_handler. That coroutine picks where to go from ShopDetails_Weapon.last_Screen and
 * purchaseFailed, and the popup timings it needs are passed through the static fields on
 * s_touch_handler.
 */
using UnityEngine;
using System.Collections;

public class s_connectionError : MonoBehaviour {
	
	/// <summary>
	/// Set to false by the first OK tap or Escape press and never set back here, so each popup
	/// instance handles one dismissal only.
	/// </summary>
	private bool alllow_click = true;
	
	IEnumerator Start()

	{

		// Stops any tween still running on this object so the slide-in below starts from a clean
		// state.
		iTween.Stop(gameObject);

		// With the in-app screen showing, a failed purchase nudges its panel to x = -20, while a
		// connection error closes that panel as a popup using the 0.3 s close time set just above.
		if(GameObject.Find ("otherScreen").transform.FindChild ("inapp").gameObject.activeSelf)
		{
			GameObject.Find("inapp").SendMessage("setBoolFalse");
			s_touch_handler.closePopupTime=0.3f;
			if(GameObject.Find("inapp").transform.childCount > 0)
			{
				if(ShopDetails_Weapon.purchaseFailed)
				{
				// Ignores time scale so the nudge still plays if the game is paused.
				iTween.MoveTo(GameObject.Find("inapp").transform.GetChild(0).gameObject,iTween.Hash("x",-20,"easeType","linear","ignoretimescale",true,"time",0.25f));
				
				}
				else
				   Camera.main.SendMessage("ClosePopUps",GameObject.Find("inapp").transform.GetChild(0).gameObject);
			}


		}
		// Matches the 0.3 s close time so this popup appears only after the in-app panel has
		// moved.
		yield return new WaitForSeconds(0.3f);

		tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>(); 
		tk2dTextMesh message_text;
		if(ShopDetails_Weapon.purchaseFailed)
		{
			title_text.text = "Purchase Failed!";
			title_text.Commit();
			message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
			message_text.text = "Please Try Again Later.";
			message_text.Spacing=0.03f;
			message_text.Commit();
		}
		else
		{
			 title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>(); 
			title_text.text = "Connection Error!";
			title_text.Commit();
			 message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
			message_text.text = "There Is A Problem Connecting\n To The Internet.";
			message_text.Spacing=0.03f;
			message_text.Commit();
		}

		tk2dSprite btn_ok = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		btn_ok.spriteId  = btn_ok.GetSpriteIdByName("buy-btn");
		tk2dTextMesh btn_text = btn_ok.transform.GetChild(0).GetComponent<tk2dTextMesh>() as tk2dTextMesh;
		btn_text.text = "OK";
		btn_text.Commit();
		btn_ok=null;
		btn_text=null;
		title_text=null;
		message_text=null;
		// Slides the popup to x = 0 over 0.3 s, and pop_up_Flag is set only after that same 0.3 s.
		iTween.MoveTo(gameObject,iTween.Hash("x",0,"time",0.3f,"easeType","linear"));
	

		yield return new WaitForSeconds(0.3f);

		s_menu_scroll.pop_up_Flag = true;
	}
	
	void Update()

	{
		// Any touch phase counts, so holding a finger on OK would fire again on each frame if
		// alllow_click did not block it.
		if(Input.touchCount > 0)

		{
			Touch touch = Input.GetTouch(0);
			

			
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			RaycastHit rayHit;
			if(Physics.Raycast(ray, out rayHit))

			{       
				
				if(rayHit.transform.name == "btn_ok" && alllow_click)

				{
					alllow_click = false;
					iTween.PunchScale(rayHit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
					if(s_SettingScreen.sound_status == 1)
						audio.Play();
						
					

					StartCoroutine(touch_handler());
					
					
					
				}
				
			}
			
			
		}
		
		
		// Escape is ignored while s_touch_handler.allow_backPress is false.
		if(Input.GetKeyUp(KeyCode.Escape) && alllow_click && s_touch_handler.allow_backPress)
			
		{
			alllow_click = false;
			StartCoroutine(touch_handler());
		}
		
	}

	IEnumerator touch_handler()

	{

		// Leaves half a second for the punch animation and the click sound before the popup
		// closes.
		yield return new WaitForSeconds(0.5f);


		s_touch_handler.closePopupTime = 0.5f;

		// The daily spin path only closes this popup, while every other path also restores the
		// shop or lab pass screen.
		if(ShopDetails_Weapon.last_Screen != "dailySpinConnection")
		{

		if(ShopDetails_Weapon.purchaseFailed)
		{
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",gameObject);

			yield return new WaitForSeconds(0.3f);
			// If the in-app screen is active but has no children and last_Screen is not a lab
			// screen, nothing is reopened.
			if(GameObject.Find ("otherScreen").transform.FindChild ("inapp").gameObject.activeSelf)
			{
				s_touch_handler.closePopupTime = 0.3f;
				if(GameObject.Find("inapp").transform.childCount > 0)
				{
					// The reopen delay is 0.3 s when the black backdrop is already active and 0.7
					// s when it is not.
					if(GameObject.Find ("otherScreen").transform.FindChild ("balck_back").gameObject.activeSelf)
					{
						s_touch_handler.openPopupTime=0.3f;
					}
					else
						s_touch_handler.openPopupTime=0.7f;

					if(ShopDetails_Weapon.last_Screen == "EpisodInApp" || ShopDetails_Weapon.last_Screen == "LabUnlockInapp")
					{
						s_menu_scroll.pop_up_Flag = true;
						GameObject labPass=null;
						// Unity adds "(Clone)" to the names of instantiated objects, so an
						// existing lab pass popup is reused before a new one is loaded.
						if(GameObject.Find("labPass_pop_up_New(Clone)") != null)
						{
							labPass = GameObject.Find("labPass_pop_up_New(Clone)");
							
						}
						else
						{
							
							labPass = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up_New"));
							
						}
						s_touch_handler.openPopupTime=0.3f;
						// Opens the popup only when it is not already at x = 0, which keeps an
						// open popup from being animated twice.
						if(labPass.transform.localPosition.x != 0)
							Camera.main.SendMessage("OpenPopUps",labPass);
						labPass=null;
					}
					else{
					
					if(ShopDetails_Weapon.last_Screen == "MainScreen"){
						ShopDetails_Weapon.last_Screen = string.Empty;
					}


					if(GameObject.Find("inapp").transform.GetChild(0).localPosition.x != 0)
						Camera.main.SendMessage("OpenPopUps",GameObject.Find("inapp").transform.GetChild(0).gameObject);



					GameObject.Find("inapp").SendMessage("setBool");

					yield return new WaitForSeconds(0.7f);


					s_menu_scroll.pop_up_Flag = true;
					}
				}
				else if(ShopDetails_Weapon.last_Screen == "EpisodInApp" || ShopDetails_Weapon.last_Screen == "LabUnlockInapp")
				{
					s_menu_scroll.pop_up_Flag = true;
					s_touch_handler.openPopupTime=0.3f;
					ShopDetails_Weapon.last_Screen = string.Empty;
					GameObject labPass=null;
					if(GameObject.Find("labPass_pop_up_New(Clone)") != null)
					{
						labPass = GameObject.Find("labPass_pop_up_New(Clone)");
						
					}
					else
					{
						
						labPass = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up_New"));
						
					}
					
					
					if(labPass.transform.localPosition.x != 0)
						Camera.main.SendMessage("OpenPopUps",labPass);
					labPass=null;
				}
			}
			else{
				s_menu_scroll.pop_up_Flag = true;
				GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.active = true;
			GameObject.Find("otherScreen").transform.FindChild("inapp").SendMessage("OnBackPress",gameObject);
			}


		}
		else{
			s_menu_scroll.pop_up_Flag = true;


			GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.active = true;

		s_touch_handler.closePopupTime = 0.5f;
		GameObject.Find("otherScreen").transform.FindChild("inapp").SendMessage("OnBackPress",gameObject);

		}
		// Reset only on this path, so the daily spin path leaves purchaseFailed as it was.
		ShopDetails_Weapon.purchaseFailed = false;

		}
		else
		{


			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",gameObject);
			yield return new WaitForSeconds(0.5f);
			
			s_menu_scroll.do_click = 0;
			ShopDetails_Weapon.last_Screen = string.Empty;
		}
	}
	
}
