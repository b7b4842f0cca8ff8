/*
 * Grants a free energy refill and then swaps itself for a confirmation popup. Start sends a
 * SocialHandler.FLURRYHALPER event with the last played level and fills energy to FullEnergy. On
 * OK or Escape, touch_handler waits 0.5 s, saves full energy and a "reloaded" flag to PlayerPrefs,
 * asks the camera to refresh, closes this popup and opens a new copy of the same prefab running
 * s_excellentAfterfirstreload instead.
 */
using UnityEngine;
using System.Collections;


public class k_ReloadFreeEnergyScript : MonoBehaviour 
{
	public static string lastScreen;
	
	private bool allow_click = true;
	
	// Use this for initialization
	void Start () 
	{
		if(s_mainCamera.isInternetAvailable() && PlayerPrefs.GetInt("DoneInapp",0) == 0 && PlayerPrefs.GetInt("last_unlocked_level",1) >= 15)
		{
		}
		// Levels below 10 are zero-padded: level 7 gives "Level 07" and level 12 gives "Level 12".
		// A missing key counts as level 1.
		if(PlayerPrefs.GetInt("last_played_level",1) < 10)
			SocialHandler.FLURRYHALPER("Energy", "Free_Energy_Refill_First_Time", "Level 0" + PlayerPrefs.GetInt("last_played_level",1));
		else
			SocialHandler.FLURRYHALPER("Energy", "Free_Energy_Refill_First_Time", "Level " + PlayerPrefs.GetInt("last_played_level",1));
		
		// This sets energy only in memory; touch_handler is what writes it to PlayerPrefs.
		s_mainCamera.energy = s_mainCamera.FullEnergy;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform ==RuntimePlatform.OSXPlayer)
		{
			if(Input.touchCount > 0)
			{
			Touch touch = Input.GetTouch(0);
		
			if ( touch.phase == TouchPhase.Began)
			{
				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit;

				if(Physics.Raycast(ray, out hit, 10.0f))
				{
					if(hit.transform.name == "btn_ok" && allow_click)
					{
						allow_click = false;
						// do_click is reset to 0 before the coroutine starts, on both the touch
						// path and the Escape path.
						s_menu_scroll.do_click = 0;
						if(s_SettingScreen.sound_status == 1)
						audio.Play ();
				
						iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType", "linear", "time",1.0f));
						showAD();
						StartCoroutine("touch_handler");
					}
				}
			}
			}

		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			s_menu_scroll.do_click = 0;
			StartCoroutine("touch_handler");
		}

		}

	}
	
	private void showAD()
	{
		if(s_mainCamera.isInternetAvailable() && PlayerPrefs.GetInt("DoneInapp",0) == 0 && PlayerPrefs.GetInt("last_unlocked_level",1) >= 15)
		{
		}
	}
	
	private IEnumerator touch_handler()
	{
		yield return new WaitForSeconds(0.5f);
		
		s_mainCamera.energy = s_mainCamera.FullEnergy;
		PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.FullEnergy);
		PlayerPrefs.SetString("ReloadEnergy","reloaded");
		
		Camera.main.SendMessage("updateData");
		
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps",transform.gameObject);
		yield return new WaitForSeconds(0.3f);
		
		
		s_touch_handler.openPopupTime = 0.3f;
		
		GameObject excellent = (GameObject) Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
		excellent.name = "excellentpopup";
		// Removing the copy's k_ReloadFreeEnergyScript and adding s_excellentAfterfirstreload lets
		// the same prefab serve as the confirmation popup without running this refill again.
		Destroy(excellent.GetComponent<k_ReloadFreeEnergyScript>());
		excellent.AddComponent<s_excellentAfterfirstreload>();
		
		
		Camera.main.SendMessage("OpenPopUps",excellent);
		excellent = null;
		
		// Mode 0 sends update_Data, and any other mode sends updateData, which was already sent
		// once above.
		if(scr_MC_Play.game_mode == 0)
			Camera.main.SendMessage("update_Data");
		else
			Camera.main.SendMessage("updateData");
	}
}
