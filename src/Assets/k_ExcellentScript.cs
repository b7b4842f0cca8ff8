/*
 * Shows the popup that confirms an energy refill, rewrites its texts, and on OK, close or Escape
 * decides which popup opens next. Start fills in the heading, message, upper line and button
 * label, hides the separate reloadEnergyText object, and sets s_menu_scroll.pop_up_Flag after half
 * a second. Update raycasts the first touch against GUI_Button objects and passes hits to
 * touch_handler, while Escape goes straight to OnClose. Both paths share allow_click and branch on
 * s_energy_pop_up.lastScreen to pick the next popup, clearing lastScreen once that popup is
 * opened.
 */
using UnityEngine;
using System.Collections;

public class k_ExcellentScript : MonoBehaviour
{
    /// <summary>
    /// Shared by the touch and Escape paths, and cleared by the first accepted press. Nothing in
    /// this class sets it back to true, so the popup acts on one press only.
    /// </summary>
    private bool allow_click = true;
	// Use this for initialization

	private IEnumerator Start()
	{

		// FindChild returns null for a missing child, and GetComponent on that null throws, so
		// these child names must exist under the popup.
		var textBack = transform.FindChild("imgTextBackground").GetComponent<tk2dSlicedSprite>();
		textBack.scale = new Vector3(10.0f, 2.0f, 1.0f);
		textBack.transform.localPosition = new Vector3(0.0f, -0.18f, -0.5f);

		var messageText = textBack.gameObject.transform.FindChild("messageText").GetComponent<tk2dTextMesh>();
		// The \n splits the message into two lines inside the stretched background.
		messageText.text = "Plan Before Starting To Play Level,\nSave Your Energy For Future Levels.";
		messageText.scale = new Vector3(0.55f, 0.55f, 1.0f);
		// A tk2dTextMesh only rebuilds its mesh on Commit, so text and scale changes made above
		// would not show without it.
		messageText.Commit();

		var upperText_line = transform.FindChild("txtLine1").GetComponent<tk2dTextMesh>();
		upperText_line.text = "Excellent, Let's Go Play!";
		upperText_line.scale = new Vector3(0.62f, 0.62f, 1.0f);
		upperText_line.Commit();
		upperText_line.transform.localPosition = new Vector3(0.0f, 1.62f, -0.5f);

		// GameObject.Find only sees active objects and returns null otherwise, so SetActive throws
		// if reloadEnergyText is already hidden or absent.
		GameObject.Find ("reloadEnergyText").SetActive(false);

		var title_text = transform.FindChild("txtHeading").GetComponent<tk2dTextMesh>();
		title_text.text = "Energy Refilled";
		title_text.Commit();

		var btn_ok = transform.FindChild("btn_ok").GetComponent<tk2dSlicedSprite>();
		var btn_text = btn_ok.transform.FindChild("txtReloadEnergy").GetComponent<tk2dTextMesh>();
		btn_text.text = "OK";
		btn_text.scale = new Vector3(0.7f, 0.7f, 1.0f);
		btn_text.Commit();

		// Setting these locals to null only drops the coroutine's references before the wait; the
		// components stay in place.
		textBack = null;
		btn_ok = null;
		textBack = null;
		messageText = null;
		title_text = null;
		btn_text = null;
		// pop_up_Flag is raised only after this 0.5 s wait, and the fallback branches of
		// touch_handler and OnClose lower it again.
		yield return new WaitForSeconds(0.5f);
		s_menu_scroll.pop_up_Flag = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Touch is read only on iOS, Android and macOS players; on other platforms only the Escape
		// check below applies.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform ==RuntimePlatform.OSXPlayer)
		{
			if(Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
			
				if ( touch.phase == TouchPhase.Began)
				{
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					RaycastHit hit;

					// The ray reaches at most 10 units, so buttons farther from the camera are
					// never hit.
					if(Physics.Raycast(ray, out hit, 10.0f))
					{
						// Every object tagged GUI_Button is passed on, and touch_handler then
						// filters by name.
						if(hit.transform.tag == "GUI_Button")
						{
							StartCoroutine(touch_handler(hit.transform.gameObject));
						}
					}
				}
			}
		}

		// Escape needs both the local allow_click and the global s_touch_handler.allow_backPress,
		// and it skips the button animation and sound.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			StartCoroutine("OnClose");
		}

	}

	/// <summary>
	/// Acts only on btn_ok or btnClose while allow_click is set, and ignores any other name. Each
	/// button punch-scales, plays the sound when sound_status is 1, and waits 0.5 s so the feedback
	/// shows before the popup closes.
	/// </summary>
	private IEnumerator touch_handler(GameObject Btn)
	{
		if(Btn.name == "btn_ok" && allow_click)
		{
			allow_click = false;
			
			iTween.PunchScale(Btn, iTween.Hash("x",0.8f,"y",-0.8f,"easeType", "linear", "time",1.0f));
			if(s_SettingScreen.sound_status == 1)
			audio.Play ();
			
			yield return new WaitForSeconds(0.5f);
			
			// Uses the same routing as OnClose. For example, with lastScreen "goalScreen" it
			// closes this popup, waits 0.3 s, instantiates and opens a new goalScreen, and then
			// clears lastScreen.
			if(s_energy_pop_up.lastScreen == "level_completed" || s_energy_pop_up.lastScreen == "level_failed")
			{
				// closePopupTime is set before ClosePopUps is sent, and the following 0.3 s wait
				// equals it, so the next popup opens only once the close has run its time.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				yield return new WaitForSeconds(0.3f);
				
				// FindChild also finds inactive children, so power_screen can be switched back on
				// here. The parent "menu" must itself be active for GameObject.Find to find it.
				GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				power_screen.SetActiveRecursively(true);
				power_screen.SendMessage("checkForPowerUnlock");
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",power_screen);
				
				power_screen = null;
				s_energy_pop_up.lastScreen = string.Empty;
			}
			else if(s_energy_pop_up.lastScreen == "goalScreen")
			{
				s_touch_handler.closePopupTime = 0.3f;
				
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				yield return new WaitForSeconds(0.3f);
				GameObject goal = (GameObject) Instantiate(Resources.Load("prefab/goalScreen"));
				goal.SetActiveRecursively(true);
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",goal);
				
				goal = null;
				s_energy_pop_up.lastScreen = string.Empty;
			}
			else if(s_energy_pop_up.lastScreen == "level_screen")
			{
				s_touch_handler.closePopupTime = 0.3f;
				
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				yield return new WaitForSeconds(0.3f);
				GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				power_screen.SetActiveRecursively(true);
				power_screen.SendMessage("checkForPowerUnlock");
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",power_screen);
				
				power_screen = null;
				s_energy_pop_up.lastScreen = string.Empty;
			}
			else if(s_energy_pop_up.lastScreen == "power_screen" || s_energy_pop_up.lastScreen == "power_screen_Energy")
			{
				s_touch_handler.closePopupTime = 0.3f;
				
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				yield return new WaitForSeconds(0.3f);
				
				GameObject power = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",power);
				
				power = null;
				s_energy_pop_up.lastScreen = string.Empty;
				// game_mode 0 maps do_click to 0 and mode 1 maps it to 2. Any other mode leaves
				// do_click unchanged.
				if(scr_MC_Play.game_mode == 0)
					s_menu_scroll.do_click = 0;
				else if(scr_MC_Play.game_mode == 1)
					s_menu_scroll.do_click = 2;
				
			}
			else
			{
				// Runs for an empty or unmatched lastScreen. It sets openPopupTime rather than
				// closePopupTime, closes with no wait, opens nothing, lowers pop_up_Flag and
				// resets do_click to 0.
				s_touch_handler.openPopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				s_menu_scroll.pop_up_Flag = false;
				s_menu_scroll.do_click = 0;
			}
		}
		else if(Btn.name == "btnClose" && allow_click)
		{
			allow_click = false;
			
			iTween.PunchScale(Btn, iTween.Hash("x",0.8f,"y",-0.8f,"easeType", "linear", "time",1.0f));
			if(s_SettingScreen.sound_status == 1)
			audio.Play ();
			
			yield return new WaitForSeconds(0.5f);
			
			// OnClose does its own routing, so the close button ends up in the same place as
			// Escape.
			StartCoroutine("OnClose");
		}
	}
	
	/// <summary>
	/// OnClose does not check allow_click itself, so both of its callers clear the flag before
	/// starting it.
	/// </summary>
	private IEnumerator OnClose()
	{
		if(s_energy_pop_up.lastScreen == "level_completed" || s_energy_pop_up.lastScreen == "level_failed")
		{
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			
			GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
			power_screen.SetActiveRecursively(true);
			power_screen.SendMessage("checkForPowerUnlock");
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",power_screen);
			
			power_screen = null;
			s_energy_pop_up.lastScreen = string.Empty;
		}
		else if(s_energy_pop_up.lastScreen == "goalScreen")
		{
			s_touch_handler.closePopupTime = 0.3f;
			
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			
			GameObject goal = (GameObject) Instantiate(Resources.Load("prefab/goalScreen"));
			goal.SetActiveRecursively(true);
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",goal);
			
			goal = null;
			s_energy_pop_up.lastScreen = string.Empty;
		}
		else if(s_energy_pop_up.lastScreen == "level_screen")
		{
			s_touch_handler.closePopupTime = 0.3f;
			
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			
			GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
			power_screen.SetActiveRecursively(true);
			power_screen.SendMessage("checkForPowerUnlock");
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",power_screen);
			
			power_screen = null;
			s_energy_pop_up.lastScreen = string.Empty;
		}
		else if(s_energy_pop_up.lastScreen == "power_screen" || s_energy_pop_up.lastScreen == "power_screen_Energy")
		{
			s_touch_handler.closePopupTime = 0.3f;
			
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			
			GameObject power = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",power);
			
			power = null;
			s_energy_pop_up.lastScreen = string.Empty;
			if(scr_MC_Play.game_mode == 0)
				s_menu_scroll.do_click = 0;
			else if(scr_MC_Play.game_mode == 1)
				s_menu_scroll.do_click = 2;
			
		}
		else
		{
			s_touch_handler.openPopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
		}
	}
}
