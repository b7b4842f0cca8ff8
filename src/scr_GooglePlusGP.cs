/*
 * Google+ sign-in popup with a login and a close button. Touch release raycasts into the scene,
 * and buttonClick acts on what was hit. Close and Escape both run onNoClick, which swaps this
 * popup for the power screen. allowClick drops to 0 once an action starts, and nothing here sets
 * it back to 1.
 */
using UnityEngine;
using System.Collections;

public class scr_GooglePlusGP : MonoBehaviour 
{
	Ray ray;
	RaycastHit hit;
	int allowClick = 1;
	
	void Start ()
	{
		// When GoogleSignInGP is already 1, the reward child is removed and the G+ icon is moved
		// to the centre.
		if(PlayerPrefs.GetInt("GoogleSignInGP",0)==1)
		{
			DestroyObject(transform.FindChild("reward").gameObject);
			transform.FindChild("g+").transform.localPosition = new Vector3(0,-0.55f,-0.2f);
		}
	}
	
	void Update ()
	{
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			// Taps are handled on release or cancel of the first touch, not on press.
			if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
			{
				ray = Camera.main.ScreenPointToRay(touch.position);
			 
				if(Physics.Raycast(ray,out hit) && allowClick == 1)
				{
					StartCoroutine(buttonClick());
				}
			}
		}
		
		if(Input.GetKeyUp(KeyCode.Escape) && allowClick == 1)
		{
			allowClick = 0;
			StartCoroutine(onNoClick());
		}
		
	}
	
	IEnumerator buttonClick()
	{
		// Hits on anything other than the two buttons do nothing and leave allowClick at 1.
		if(hit.transform.name == "btnLogin")
		{
			if(s_SettingScreen.sound_status == 1)
			{
				audio.volume = 1;
				audio.Play();
			}
		
			allowClick = 0;
			// The 0.6 s wait after this 0.5 s punch lets the animation finish before the screen
			// changes.
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "easeType", "linear","time",0.5f));
			
			yield return new WaitForSeconds(0.6f);
			ShopDetails_Weapon.last_Screen = "GoogleSignInGP";
			s_mainCamera.isGoogleAds = true;
			Prime31.PlayGameServices.authenticate();
		}
		else if(hit.transform.name == "btnClose")
		{
			if(s_SettingScreen.sound_status == 1)
			{
				audio.volume = 1;
				audio.Play();
			}
			
			allowClick = 0;
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "easeType", "linear","time",0.5f));
			
			yield return new WaitForSeconds(0.6f);
			StartCoroutine(onNoClick());
		}
	}
	
	IEnumerator onNoClick()
	{
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps",transform.gameObject);
		// This wait matches the 0.3 s closePopupTime, so the power screen opens after this popup
		// has closed.
		yield return new WaitForSeconds(0.3f);
		GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		power_screen.SetActiveRecursively(true);
		power_screen.SendMessage("checkForPowerUnlock");
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps", power_screen);
		power_screen = null;
	}
}
