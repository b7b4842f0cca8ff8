/*
 * Shows a help popup listing the power-ups the player has unlocked, and closes it on a
 * close-button tap or the back key. Start turns the unlocked PlayerPrefs flags into a count and
 * shows that many powerInfo_ children. Update raycasts finished touches against GUI_Button
 * objects. Both close routes end in OnClose, which asks the main camera to close this popup and
 * then reopens the parent or the menu's power_screen.
 */
using UnityEngine;
using System.Collections;

public class s_powerBoostHelp : MonoBehaviour
{
	int InfoToShow;
	
	/// <summary>
	/// Cleared by the first close trigger and never set back, so a second tap or back press can't
	/// start another close.
	/// </summary>
	bool allow_click=true;

	void Start()
	{
		// Flags are checked in the order 5, 4, 6, 2, 1, and the first nonzero one wins. For
		// example, if only power_6 and power_1 are set, InfoToShow is 3, so entries 1 to 3 are
		// shown and 4 and 5 are hidden.
		if(PlayerPrefs.GetInt("power_5_unlocked",0)>0)
		InfoToShow = 5;
		else if(PlayerPrefs.GetInt("power_4_unlocked",0)>0)
		InfoToShow = 4;
		else if(PlayerPrefs.GetInt("power_6_unlocked",0)>0)
		InfoToShow = 3;
		else if(PlayerPrefs.GetInt("power_2_unlocked",0)>0)
		InfoToShow = 2;
		else if(PlayerPrefs.GetInt("power_1_unlocked",0)>0)
		InfoToShow = 1;
		else
		InfoToShow = 0;
		
		// Any non-empty specialMode shows all five entries, whatever the flags say.
		if (SocialHandler.specialMode != string.Empty)
		{
			InfoToShow = 5;
		}
		
	// When the count is 0, no child is toggled, so every entry keeps its state from the scene.
	if(InfoToShow != 0)
	{
		
		for(int i = 1; i <= 5; i++)
		{
		
		if(i <= InfoToShow)
		transform.FindChild("powerInfo_"+i).gameObject.SetActive(true);
		else
		transform.FindChild("powerInfo_"+i).gameObject.SetActive(false);
		
		}
		}
		
	}

	void Update()
	{
		if (Input.touchCount > 0)
		{   
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Ray ray = Camera.main.ScreenPointToRay((Vector3)touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					if (hit.transform.tag == "GUI_Button")
					{
						StartCoroutine(touch_handler(hit.transform.gameObject));
					}
				}
			}
		}
		if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			StartCoroutine(OnClose());
		}
	}

	IEnumerator touch_handler(GameObject Btn)
	{
		if (Btn.name == "btn_close" && allow_click)
		{
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
			if (s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			// The punch scale runs for 1s, but the close starts after 0.5s.
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(OnClose());
		}
	}

	IEnumerator OnClose()
	{
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		yield return new WaitForSeconds(0.3f);
		s_touch_handler.openPopupTime = 0.3f;
		// With no parent, the popup opens menu/power_screen found by name and stays active.
		// Otherwise it reopens its parent and deactivates itself.
		if(transform.parent == null)
		{
			GameObject powerScreen  = (GameObject)(GameObject.Find("menu")).transform.FindChild("power_screen").gameObject;
			Camera.main.SendMessage("OpenPopUps",powerScreen);
			powerScreen = null;
		}
		else
		{
			Camera.main.SendMessage("OpenPopUps", transform.parent.gameObject);
			transform.gameObject.SetActive(false);
		}
	}



}
