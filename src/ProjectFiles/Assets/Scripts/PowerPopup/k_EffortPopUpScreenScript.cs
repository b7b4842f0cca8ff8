/*
 * Shows a popup telling the player that energy is being refilled free of charge. Start fills in
 * the sprites and text and pulses the icon. Tapping btn_ok or pressing back runs OnOk, which
 * refills energy, closes this popup and then opens the power screen and asks it to check for
 * unlocks.
 */
using UnityEngine;
using System.Collections;

public class k_EffortPopUpScreenScript : MonoBehaviour {

	bool allow_click = true;
	
	void Start()
	{
		tk2dSprite icon = transform.FindChild("icon").GetComponent<tk2dSprite>();
		icon.spriteId = icon.GetSpriteIdByName("zombie-icon");		
		
		tk2dSprite bg = transform.FindChild("textBg").GetComponent<tk2dSprite>();
		bg.spriteId = bg.GetSpriteIdByName("3-bg");
		
		tk2dTextMesh title  = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title.text = "We Love Your Effort";
		title.Commit();
		
		tk2dTextMesh msg  = bg.transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		msg.text = "We're Refilling The Energy Bar This Time On Us.\nTry To Plan How To Beat The Level Before Playing,\nThis Will Save Energy For Future Levels!";
		msg.Commit();
		
		iTween.ScaleTo(icon.gameObject,iTween.Hash(
                    "x", 1.1f,
                    "y", 1.1f,
                    "loopType", "pingpong",
                    "easeType", "linear",
					"time",0.6f
                    ));
		
		
		icon = null;
		bg = null;
		title = null;
		msg = null;
	}
	
	void Update()
	{
		// Input is handled only on the Android, iPhone, OSX and Windows players, so other runtimes
		// get no touch or back-key response.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			if(Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				
				if(touch.phase == TouchPhase.Began)
				{
					Ray ray = Camera.main.ScreenPointToRay (touch.position);
					RaycastHit hit;
					// The raycast reaches at most 10 units and acts on any object tagged
					// GUI_Button; touch_handler then filters for btn_ok.
					if (Physics.Raycast (ray, out hit,10.0f)) 
					{
						if (hit.transform.tag == "GUI_Button")
						{
							StartCoroutine(touch_handler(hit.transform.gameObject));
						}
					}
				}
			}
			if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress == true)
			{
				allow_click = false;
				StartCoroutine(OnOk());
			}
		}
	}
	
	IEnumerator touch_handler(GameObject Btn)
	{
		// allow_click is cleared before the 1 s punch wait, so repeated taps or a back press
		// during it are ignored.
		if(Btn.name == "btn_ok" && allow_click)
		{
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash( "x", 0.8f, "y", -0.8f,"easeType", "linear", "time", 1f) );
			
			if(s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			yield return new WaitForSeconds(1.0f);
			StartCoroutine(OnOk());
		}
	}
	
	IEnumerator OnOk()
	{
		// Energy is refilled before the popup closes, so the power screen opened below sees the
		// full value.
		s_mainCamera.energy = s_mainCamera.FullEnergy;
		
		scr_MC_Play.zombiTarget = 0; 	   scr_MC_Play.Pause_active = 0;
		
		PlayerPrefs.SetInt ("last_played_level", int.Parse(LevelEditor.EditLevel_ID));
		
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
		// The 0.2 s pause comes after the close request and before power_screen is activated and
		// opened with a 0.3 s open time.
		yield return new WaitForSeconds(0.2f);
		
		GameObject powerScreen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		powerScreen.SetActiveRecursively(true);
		powerScreen.SendMessage("checkForPowerUnlock");
		
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps", powerScreen);
		powerScreen = null;
	}
}
