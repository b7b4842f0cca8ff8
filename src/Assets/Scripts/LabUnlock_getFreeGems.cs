/*
 * Shows a popup offering free gems for the first locked lab and lets the player claim each reward
 * once per lab. Start picks LabNumber and sets the buttons up from PlayerPrefs flags. Update
 * raycasts finished touches to touch_handler, which runs the offer wall, login or post, or the
 * invite flow. fbModule events, subscribed only while enabled, grant the gems, save LabNumber
 * under the matching flag and close the popup. The shared allowClick flag blocks input while an
 * animation or request is pending, and closing always reopens the lab pass popup.
 */
using UnityEngine;
using System.Collections;

public class LabUnlock_getFreeGems : MonoBehaviour
{
	/// <summary>
	/// Chosen in Start and saved into the reward flags, so a flag equal to it means that reward is
	/// spent for this lab. If no lab qualifies it stays 0, and any unset flag also reads 0 and then
	/// matches.
	/// </summary>
	private int LabNumber;
	/// <summary>
	/// Gates both touch handling and the back key. Several paths clear it, and coroutines set it
	/// again after a delay.
	/// </summary>
	private bool allowClick = true;
	private int fb_loginGems = 25;
	private int fb_postGems = 5;
	private string FB_Ragdoll_StoreLink = "https://play.google.com/store/apps/details?id=com.garterias.zombieragdoll"; 
	
	void Start ()
	{
		// Clicks are ignored for the first 0.3 s; setallowClick restores them.
		allowClick = false;
		
		StartCoroutine(setallowClick());
		
		Transform btn_fbgems = transform.FindChild("btn_fbgems");
		Transform btn_FreeGems = transform.FindChild("btn_FreeGems");
		Transform btn_fbinvite = transform.FindChild("btn_fbinvite");
		Transform message_text = transform.FindChild("message_text");
		Transform message_text_2 = transform.FindChild("message_text_2");
		
		tk2dTextMesh btn_txt = btn_fbgems.FindChild ("LoginOnFB").GetComponent<tk2dTextMesh> ();
		tk2dTextMesh gems_txt = btn_fbgems.FindChild ("refill_text").GetComponent<tk2dTextMesh> ();
		
		
		// Checks labs from 3 up to ceil(lastLevel / 20) and takes the first whose status is 0. For
		// example, lastLevel 45 gives ceil(2.25) = 3, so only lab 3 is tested.
		for (int i = 3; i <= Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString()) / 20f); i++) 
		{
			if (PlayerPrefs.GetInt ("episod_" + i + "_status") == 0) 
			{ 
				
				LabNumber = i;
				
				break;
			}
		}
		
		// No login has been recorded and the module reports no session, so the button becomes a
		// connect button showing the login reward. The invite button and both messages are hidden.
		if ((PlayerPrefs.GetInt ("FBLoginSucFirst") == 0) && !fbModule.userLoggedIn()) 
		{
			btn_fbgems.localPosition = new Vector3 (btn_fbgems.localPosition.x, 0.528F, btn_fbgems.localPosition.z);
			btn_FreeGems.localPosition = new Vector3 (btn_FreeGems.localPosition.x, -1.361F, btn_FreeGems.localPosition.z);
			
			btn_fbinvite.gameObject.SetActive (false);
			message_text.gameObject.SetActive (false);
			message_text_2.gameObject.SetActive (false);
			
			btn_txt.text = "Connect";
			
			gems_txt.text = fb_loginGems.ToString ();
			gems_txt.Commit ();
			
		} else if (PlayerPrefs.GetInt ("FBLoginSucFirst") != LabNumber) 
		{
			// A login is on record but its stored value differs from LabNumber, so the button
			// offers the smaller share reward instead.
			btn_txt.text = "Share";
			gems_txt.text = fb_postGems.ToString ();
			gems_txt.Commit ();
			
		}
		
		// A single commit covers whichever branch set the label. If neither ran, the label keeps
		// its prefab text.
		btn_txt.Commit ();
		
		// The login reward was already used on this lab. The layout is the same as before login,
		// but the button is disabled and dimmed to half alpha.
		if (PlayerPrefs.GetInt ("labUnlockwithLogin") == LabNumber) 
		{
			btn_fbgems.localPosition = new Vector3 (btn_fbgems.localPosition.x, 0.528F, btn_fbgems.localPosition.z);
			btn_FreeGems.localPosition = new Vector3 (btn_FreeGems.localPosition.x, -1.361F, btn_FreeGems.localPosition.z);
			
			btn_fbinvite.gameObject.SetActive (false);
			message_text.gameObject.SetActive (false);
			message_text_2.gameObject.SetActive (false);
			
			btn_fbgems.collider.enabled = false;
			btn_txt.text = "Login";
			btn_txt.Commit ();
			
			gems_txt.text = fb_loginGems.ToString ();
			gems_txt.Commit ();
			
			tk2dSlicedSprite sprite = btn_fbgems.GetComponent<tk2dSlicedSprite> ();
			sprite.color = new Color (1f, 1f, 1f, 0.5f);
			sprite = null;
		} 
		
		// The post reward was already granted for this lab, so the button is dimmed and disabled
		// and keeps the post amount.
		if (PlayerPrefs.GetInt ("fbPostSuccessfully") == LabNumber) 
		{
			btn_fbgems.collider.enabled = false;
			
			tk2dSlicedSprite sprite = btn_fbgems.GetComponent<tk2dSlicedSprite> ();
			sprite.color = new Color (1f, 1f, 1f, 0.5f);
			sprite = null;
			
			gems_txt.text = fb_postGems.ToString ();
			gems_txt.Commit ();
		} 
		
		// Invites were already rewarded for this lab, so only the invite button is dimmed and
		// disabled.
		if (PlayerPrefs.GetInt ("inviteFriends") == LabNumber && btn_fbinvite != null) 
		{
			btn_fbinvite.collider.enabled = false;
			
			tk2dSlicedSprite sprite = btn_fbinvite.GetComponent<tk2dSlicedSprite> ();
			sprite.color = new Color (1f, 1f, 1f, 0.5f);
			sprite = null;
		}
		
		
		
		// The invite button is still visible only in the logged-in case. Its gem label is hidden
		// and the two message texts are shown again.
		if (btn_fbinvite.gameObject.activeSelf) 
		{
			btn_fbinvite.FindChild ("refill_text").gameObject.SetActive (false);
			
			
			if (message_text != null) 
			{
				message_text.gameObject.SetActive (true);
				message_text_2.gameObject.SetActive (true);
			}
		}
		
		
		btn_fbgems = null;
		btn_FreeGems = null;
		btn_fbinvite = null;
		message_text = null;
		message_text_2 = null;
	}
	
	IEnumerator setallowClick()
	{
		yield return new WaitForSeconds(0.3f);
		allowClick = true;
	}
	
	
	
	
	
	/// <summary>
	/// Handlers attach only while enabled and detach in OnDisable, so events never reach a disabled
	/// or destroyed popup.
	/// </summary>
	void OnEnable ()
	{
		fbModule.graphRequestEvent += graphRequestEvent;
		fbModule.sentRequestCountEvent += sentRequestCountEvent;
	}
	
	void OnDisable ()
	{
		fbModule.graphRequestEvent -= graphRequestEvent;
		fbModule.sentRequestCountEvent -= sentRequestCountEvent;
	}
	
	/// <summary>
	/// Always closes the loading indicator, re-enables clicks after 1 s through setvar, and turns
	/// h_FBLoadData back on. Only a successful "highScore" post adds 5 gems, records LabNumber and
	/// closes the popup.
	/// </summary>
	void graphRequestEvent (bool isStatus, string msg)
	{
		Camera.main.SendMessage("onindicatorClose");
		if ( isStatus && msg == "highScore") 
		{  
			s_mainCamera.Gems += 5;
			PlayerPrefs.SetInt("fbPostSuccessfully",LabNumber);
			StartCoroutine(CloseThisPopup());
		}
		
		
		StartCoroutine (setvar());
		GameObject.Find("menu").GetComponent<h_FBLoadData>().enabled = true;
		
	}
	
	void sentRequestCountEvent (int sentRequestCount)
	{
		
		// A zero count, or invites already rewarded for this lab, changes nothing except
		// re-enabling h_FBLoadData.
		if (sentRequestCount != 0  && PlayerPrefs.GetInt("inviteFriends") != LabNumber)
		{
			
			// Integer division gives one gem per three invites. Seven invites give 2 gems, while
			// two give 0 but still save the flag and close the popup.
			int getgems = int.Parse((sentRequestCount / 3).ToString ());
			
			if (getgems != 0) 
			{
				s_mainCamera.Gems += getgems;
			}
			
			PlayerPrefs.SetInt("inviteFriends",LabNumber);
			
			StartCoroutine(CloseThisPopup());
		}
		
		GameObject.Find("menu").GetComponent<h_FBLoadData>().enabled = true;
	}
	
	
	
	IEnumerator setvar()
	{
		yield return new WaitForSeconds(1f);
		allowClick = true;
	}
	
	void setBool()
	{
		allowClick = true;
	}
	
	
	/// <summary>
	/// Marks the last screen as a connection error, closes this popup and opens an alert popup
	/// driven by s_connectionError. Both transitions take 0.3 s.
	/// </summary>
	void CallconnectionError()
	{
		ShopDetails_Weapon.last_Screen = "labPassConnectionError";
		
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps",gameObject.transform.gameObject);
		
		GameObject connectionError =(GameObject)Instantiate (Resources.Load("prefab/alertPopup"));
		connectionError.AddComponent<s_connectionError>();
		
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps",connectionError);
		
	}
	
	void showIndicator()
	{
		// Places the loading indicator at z -8.5 and the black backdrop at z -8.2, hides the
		// FB_Load1 child and sets the text to "Loading".
		GameObject fb_Indicator = (GameObject)Instantiate (Resources.Load ("FB_Prefeb/FB_Loading"));
		
		if (fb_Indicator != null) 
		{
			Vector3 oldpos = fb_Indicator.transform.localPosition;
			fb_Indicator.transform.localPosition = new Vector3 (oldpos.x, oldpos.y, -8.5f);
			fb_Indicator.SetActive (true);
			
			fb_Indicator.transform.FindChild ("FB_Load1").gameObject.SetActive (false);
			
			tk2dTextMesh text = fb_Indicator.transform.FindChild ("txt_Loading").GetComponent<tk2dTextMesh> ();
			text.text = "Loading";
			text.Commit ();
			
			GameObject fb_Black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
			fb_Black.renderer.material.color = new Color(1,1,1,1);
			fb_Black.transform.localPosition = new Vector3 (0, 0, -8.2f);
			fb_Black.SetActive(true);
		}
	}
	
	void Update () 
	{
		// Reads only the first touch and acts when it ends or is cancelled. The hit object must be
		// tagged GUI_Button while allowClick is set.
		if (Input.touchCount > 0) 
		{
			Touch touch = Input.GetTouch (0);
			
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) 
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				
				if (Physics.Raycast (ray,out hit)) 
				{
					if (hit.transform.tag == "GUI_Button"  && allowClick) 
					{
						StartCoroutine(touch_handler(hit.transform.gameObject));
					}
				}
			}
			
		}
		
		
		// allowClick is cleared before closing, so a second back press during the close does
		// nothing. The global allow_backPress must also be set.
		if (Input.GetKeyUp (KeyCode.Escape) && allowClick && s_touch_handler.allow_backPress) 
		{
			allowClick = false;
			StartCoroutine(CloseThisPopup());
		}
	}
	
	void OnGUI()
	{ 
		if (Application.platform != RuntimePlatform.WP8Player) 
		{ 
			if (Application.platform != RuntimePlatform.BB10Player) 
			{ 
				if (Application.platform == RuntimePlatform.Android) 
				{ 
				} 
			} 
		}
	}
	
	/// <summary>
	/// Dispatches on the button name. Each branch blocks clicks, plays the sound if sound is on,
	/// runs the punch animation and waits 0.5 s before acting.
	/// </summary>
	IEnumerator touch_handler (GameObject Btn)
	{
		s_touch_handler.closePopupTime = s_touch_handler.openPopupTime = 0.3f;
		
		if (Btn.name == "btn_FreeGems") 
		{
			allowClick = false;
			if (s_SettingScreen.sound_status == 1) 
			{
				audio.Play ();
			}
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f,"y",-0.8f, "easeType", "linear", "time", 1f));
			
			yield return new WaitForSeconds (0.5f);
			
			if (s_mainCamera.isInternetAvailable ()) 
			{	
				Camera.main.SendMessage("Launch_SponsorPay_OfferWall");
				allowClick = true;
			} 
			else 
			{ 
				// With no connection allowClick stays false, since this popup is replaced by the
				// error alert.
				CallconnectionError(); 
			}
		} 
		else if (Btn.name == "btn_fbgems") 
		{
			allowClick = false;
			
			if (s_SettingScreen.sound_status == 1) 
			{
				audio.Play ();
			}
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f,"y",-0.8f, "easeType", "linear", "time", 1f));
			
			yield return new WaitForSeconds (0.5f);
			
			// Clicks come back before the connection check. The posting path clears them again,
			// and graphRequestEvent's setvar restores them later.
			allowClick = true;
			
			if (s_mainCamera.isInternetAvailable()) 
			{
				// Same not-logged-in test as in Start. Login is handed to the menu object with the
				// return screen set, and otherwise a post is sent.
				if ((PlayerPrefs.GetInt ("FBLoginSucFirst") == 0) && !fbModule.userLoggedIn()) 
				{
					h_FBLoadData.FB_lastScreen = "EpisodUnlock";
					SocialHandler.FLURRYHALPER("Facebook Lab Pass", "Lab_Pass_For_Lab_"+LabNumber, "Connected To Facebook");
					
					GameObject.Find("menu").SendMessage("labPassLogin");
					
				} else 
				{
					allowClick = false;
					
					string MessagetoDisplay = "Just played the most addictive zombie game! I had a blast playing Zombie Ragdoll! Simply tap and shoot zombies into deadly weapons to complete levels.";
					string MessageTitle = "Zombie Ragdoll"; 
					
					fbModule.postHighScore(MessagetoDisplay,FB_Ragdoll_StoreLink,"Zombie Ragdoll","http://www.gamestudio.example/zr/zr-zombie-ragdoll-icon-90.jpg",MessageTitle);
				}
			} 
			else 
			{
				CallconnectionError();
			}
			
		} 
		else if (Btn.name == "btn_fbinvite") 
		{
			allowClick = false;
			if (s_SettingScreen.sound_status == 1) 
			{
				audio.Play ();
			}
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f,"y",-0.8f, "easeType", "linear", "time", 1f));
			yield return new WaitForSeconds (0.5f);
			
			if (s_mainCamera.isInternetAvailable()) 
			{
				// h_FBLoadData stays disabled while the invite dialog is open, and
				// sentRequestCountEvent turns it back on.
				GameObject.Find("menu").GetComponent<h_FBLoadData>().enabled = false;
				
				System.Collections.Generic.List<string> friends_id = new System.Collections.Generic.List<string>();
				friends_id.Clear();
				
				string message = string.Empty;
				// A name of "0" counts as unknown, so the text falls back to "I Have".
				if(fbModule.meName == "0")
				{
					message = "I Have"; 					
				}
				else
				{
					message =fbModule.meName+" Has"; 
				}
				
				fbModule.inviteFriendsTitle = message+" Invited You To Play ZR!";  
				fbModule.inviteFriendsMessage = message+" Invited You To Play Zombie Ragdoll - An Exciting Zombie Killing Game.";   
				
				System.Collections.Generic.List<string> list_InviteLoading = new System.Collections.Generic.List<string> ();
				// LabNumber is passed as a string along with the "invite" request type and the
				// empty id list.
				fbModule.appRequests(friends_id,"invite",LabNumber.ToString(),list_InviteLoading);
				list_InviteLoading.Clear();
				list_InviteLoading = null;
				message = null;
				friends_id = null;
				
				allowClick = true;
				
			} 
			else 
			{ 
				CallconnectionError(); 
			}
		} 
		else if (Btn.name == "btn_close") 
		{
			allowClick = false;
			if (s_SettingScreen.sound_status == 1) 
			{
				audio.Play ();
			}
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f,"y",-0.8f, "easeType", "linear", "time", 1f));
			
			yield return new WaitForSeconds (0.5f);
			
			StartCoroutine(CloseThisPopup());
		}
	}
	
	/// <summary>
	/// Closes this popup, waits 0.3 s to match closePopupTime, then opens a new lab pass popup with
	/// a 0.5 s open time and hides the "inapp" screen.
	/// </summary>
	IEnumerator CloseThisPopup ()
	{
		s_touch_handler.closePopupTime = 0.3f;
		s_touch_handler.openPopupTime = 0.5f;
		
		ShopDetails_Weapon.last_Screen = string.Empty;
		Camera.main.SendMessage("ClosePopUps",gameObject.transform.gameObject);
		
		yield return new WaitForSeconds (0.3f);
		GameObject LabPassScreen = (GameObject)Instantiate (Resources.Load ("prefab/labPass_pop_up_New"));
		Camera.main.SendMessage("OpenPopUps",LabPassScreen);
		
		GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive (false);  
	}
	
}
