/*
 * Google sign-in popup driven by raycast taps and the back key. Close and back both return either
 * to the "inapp" screen, when the popup came from power_screen, or simply close and clear the menu
 * flags. G+ authenticates when the internet is available and closes the same way. Without internet
 * it swaps this popup for a connection-error alert. allowClick becomes 0 at the start of any
 * action, so only one action runs per popup.
 */
using UnityEngine;
using System.Collections;

public class scr_GoogleSignIn : MonoBehaviour 
{
	Ray ray;
	RaycastHit hit;
	int allowClick = 1;
	void Start ()
	{
		
	}
	
	void Update ()
	{
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			// Only a release or cancel of the first touch is raycast. The hit is kept in the field
			// hit for buttonTouch to read.
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				ray = Camera.main.ScreenPointToRay(touch.position);
			 
				if(Physics.Raycast(ray,out hit) && allowClick == 1)
				{
					StartCoroutine(buttonTouch());
				}
			}
		}
	
		// Back is honoured only while the shared handler allows back presses, on top of this
		// popup's own click lock.
		if(Input.GetKeyUp(KeyCode.Escape) && allowClick == 1 && s_touch_handler.allow_backPress)
		{
			allowClick = 0;
			// Coming from power_screen, the "inapp" screen is reactivated and given this popup
			// through OnBackPress. Otherwise this popup closes and the menu scroll and goal flags
			// are cleared.
			if(ShopDetails_Weapon.last_Screen == "power_screen")
			{
				GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive(true);
				GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage("OnBackPress",transform.gameObject);
			}
			else
			{
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",gameObject);
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
				s_goal.goal_active = false;
			}
		}
	}
	
	IEnumerator buttonTouch()
	{
		if(hit.transform.name == "Close")
		{
			allowClick = 0;
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "easeType", "linear","time",0.5f));
			
			if(s_SettingScreen.sound_status == 1)
			audio.Play();
			
			// The 0.6 s wait lets the 0.5 s punch finish before the popup changes.
			yield return new WaitForSeconds(0.6f);
			
			if(ShopDetails_Weapon.last_Screen == "power_screen")
			{
				GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive(true);
				GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage("OnBackPress",transform.gameObject);
			}
			else
			{
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",gameObject);
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
				s_goal.goal_active = false;
			}
		}
		else if(hit.transform.name == "G+")
		{
			allowClick = 0;
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "easeType", "linear","time",0.5f));
		
			if(s_SettingScreen.sound_status == 1)
			audio.Play();
			
			yield return new WaitForSeconds(0.6f);
			
			if(s_mainCamera.isInternetAvailable())
			{
				s_mainCamera.isGoogleAds = true;
				// Authentication is started and the popup then closes at once, without waiting for
				// the sign-in result.
				Prime31.PlayGameServices.authenticate();
				if(ShopDetails_Weapon.last_Screen == "power_screen")
				{
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive(true);
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage("OnBackPress",transform.gameObject);
				}
				else
				{
					s_touch_handler.closePopupTime = 0.5f;
					Camera.main.SendMessage("ClosePopUps",gameObject);
				}
			}
			else
			{
				if(ShopDetails_Weapon.last_Screen == string.Empty)
				{
					s_menu_scroll.do_click = 1;
					ShopDetails_Weapon.last_Screen = string.Empty;
				}
			
				// The alert prefab is loaded from Resources and given s_connectionError. It is
				// opened only after this popup's 0.3 s close.
				GameObject connection_error = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));	
				connection_error.AddComponent<s_connectionError>();
			
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",gameObject);
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
			}
			// Each G+ path, online or offline, ends by clearing these menu flags.
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
			s_goal.goal_active = false;	
		}
	}
}
