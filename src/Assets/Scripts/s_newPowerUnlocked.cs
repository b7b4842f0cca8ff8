/*
 * Popup that, after a short delay, checks the current level id against a fixed table and a
 * per-power PlayerPrefs flag, picks one power number and plays its unlock animation. In that
 * animation two inactive icon halves slide together, the active icon and rays fade in, and the
 * power number is sent to the main camera. Then the continue button becomes clickable. Update
 * routes a touch release on that button, or a back press, to onContinue, which closes this popup
 * and opens the power screen. The shared allow_click flag blocks input until the animation ends
 * and makes the popup close only once.
 */
using UnityEngine;
using System.Collections;

public class s_newPowerUnlocked : MonoBehaviour
{
	/// <summary>
	/// Both holders are looked up and hidden in Start, and startAnimation reads them, so Start must
	/// run before the animation.
	/// </summary>
	GameObject activePower;
	GameObject inActivePower;
	/// <summary>
	/// Stays false until startAnimation finishes, and is cleared as soon as a continue input is
	/// accepted.
	/// </summary>
	bool allow_click = false;
	public AudioClip powerUnlocked;
	/// <summary>
	/// 0 means no power was picked; it is assigned before startAnimation starts and checked before
	/// AddPowerValues is sent.
	/// </summary>
	int powerToUnlock = 0;
	// Use this for initialization
	IEnumerator Start ()
	{
		// The continue button is dimmed to half alpha while locked, and is restored to full alpha
		// at the end of startAnimation.
		transform.FindChild("btn_continue").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
		activePower = transform.FindChild("activePower").gameObject;
		activePower.SetActive(false);
		inActivePower = transform.FindChild("inactivePower").gameObject;
		inActivePower.SetActive(false);
		
		tk2dTextMesh message = transform.FindChild("msg_text").GetComponent<tk2dTextMesh>();
		
		yield return new WaitForSeconds(0.3f);
		// Only the first matching branch runs, and each branch needs both its level and an unset
		// flag, so a power is shown once. For example, level 14 with power_2_unlocked at 0 picks
		// power 2. The flag is written right away, so later visits to that level match nothing.
		if(int.Parse(LevelEditor.EditLevel_ID) == 8 && PlayerPrefs.GetInt("power_1_unlocked", 0) == 0)
		{
			powerToUnlock = 1;
			// The message text is committed after the coroutine starts; it still appears first,
			// because the animation's first yield waits 0.5 seconds.
			StartCoroutine(startAnimation(1));
			message.text = "Trajectory Power Helps\nTo Aim By Displaying Angle & Force.";
			message.Commit();
			PlayerPrefs.SetInt("power_1_unlocked", 1);
		} else if(int.Parse(LevelEditor.EditLevel_ID) == 14 && PlayerPrefs.GetInt("power_2_unlocked", 0) == 0)
		{
			powerToUnlock = 2;
			StartCoroutine(startAnimation(2));
			message.text = "Magnet Attracts Zombie Towards Weapon.";
			message.Commit();
			PlayerPrefs.SetInt("power_2_unlocked", 1);
		} else if(int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("power_6_unlocked", 0) == 0)
		{
			powerToUnlock = 6;
			StartCoroutine(startAnimation(6));
			message.text = "Skip Power Helps To Beat The Level Easily.";
			message.Commit();
			PlayerPrefs.SetInt("power_6_unlocked", 1);
		} else if(int.Parse(LevelEditor.EditLevel_ID) == 32 && PlayerPrefs.GetInt("power_4_unlocked", 0) == 0)
		{
			powerToUnlock = 4;
			StartCoroutine(startAnimation(4));
			message.text = "Ghost Zombie Passes Through All Obstacles,\nAim At Weapon.";
			message.Commit();
			PlayerPrefs.SetInt("power_4_unlocked", 1);
		} else if(int.Parse(LevelEditor.EditLevel_ID) == 40 && PlayerPrefs.GetInt("power_5_unlocked", 0) == 0)
		{
			powerToUnlock = 5;
			StartCoroutine(startAnimation(5));
			message.text = "Tap On Any Hard To Shoot Weapon\nTo Remove It.";
			message.Commit();
			PlayerPrefs.SetInt("power_5_unlocked", 1);
		}
	}
	
	IEnumerator startAnimation(int power_no)
	{
		GameObject rays = activePower.transform.FindChild("rays").gameObject;
		tk2dSprite inactive_left = inActivePower.transform.FindChild("power-left").GetComponent<tk2dSprite>();
		tk2dSprite inactive_right = inActivePower.transform.FindChild("power-right").GetComponent<tk2dSprite>();
		tk2dSprite active_sprite = activePower.GetComponent<tk2dSprite>();
		
		// Sprite names are built from the power number, so power 6 uses power-6-disable-left,
		// power-6-disable-right and power-6-active.
		inactive_left.spriteId = inactive_left.GetSpriteIdByName("power-" + power_no + "-disable-left");
		inactive_right.spriteId = inactive_right.GetSpriteIdByName("power-" + power_no + "-disable-right");
		active_sprite.spriteId = active_sprite.GetSpriteIdByName("power-" + power_no + "-active");
		
		yield return new WaitForSeconds(0.5f);
		// The halves start at x -15 and 15 and are then tweened to x 0 over 0.7 seconds.
		inactive_left.transform.localPosition = new Vector3(-15 , inactive_left.transform.localPosition.y, inactive_left.transform.localPosition.z);
		inactive_right.transform.localPosition = new Vector3(15, inactive_right.transform.localPosition.y, inactive_right.transform.localPosition.z);
		inActivePower.SetActive(true);
		
		if(s_SettingScreen.sound_status == 1)
		{
			transform.audio.volume = 1f;
		}
		
		inactive_left.gameObject.SetActive(true);
		inactive_right.gameObject.SetActive(true);
		iTween.MoveTo(inactive_left.gameObject, iTween.Hash("x", 0, "time", 0.7f, "easeType", "easeInQuint"));
		iTween.MoveTo(inactive_right.gameObject, iTween.Hash("x", 0, "time", 0.7f, "easeType", "easeInQuint"));
		
		// This wait equals the 0.7 second tween time, so the sound and the active icon appear once
		// the halves meet.
		yield return new WaitForSeconds(0.7f);
		if(s_SettingScreen.sound_status == 1)
		{
			audio.PlayOneShot(powerUnlocked);
		}
		transform.FindChild("unlocked_power").gameObject.SetActive(true);
		active_sprite.gameObject.SetActive(true);
		
		// The active icon and every ray start fully transparent so they do not flash before the
		// fade.
		active_sprite.color = new Color(1f, 1f, 1f, 0f);
		
		foreach(Transform r in rays.transform)
		{
			r.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
		}
		
		// Crossfade: i grows by 0.055 every 0.05 seconds, taking the values 0, 0.055, up to 0.99,
		// which is 19 steps, about 0.95 seconds. The inactive halves therefore end near alpha
		// 0.01, not exactly 0.
		for(float i = 0; i <= 1.0f; )
		{
			inactive_left.color = new Color(1f, 1f, 1f, 1f - i);
			inactive_right.color = new Color(1f, 1f, 1f, 1f - i);
			active_sprite.color = new Color(1f, 1f, 1f, i);
			
			foreach(Transform r in rays.transform)
			{
				r.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, i);
			}
			
			yield return new WaitForSeconds(0.05f);
			i += 0.055f;
		}
		
		if(powerToUnlock != 0)
		{
			// The camera is told which power was unlocked only after the fade has completed.
			Camera.main.SendMessage("AddPowerValues", powerToUnlock);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// In iTween, RotateBy counts in full turns, so z -1 over 3 seconds with a loop spins the
		// first child once every 3 seconds, indefinitely.
		iTween.RotateBy(activePower.transform.GetChild(0).gameObject, iTween.Hash("x", 0, "y", 0, "z", -1, "time", 3f, "loopType", "loop", "easeType", "linear"));
		
		allow_click = true;
		transform.FindChild("btn_continue").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
	}
	
	void Update () 
	{
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			// Only the first touch is read, and only on release; the raycast needs a collider
			// named btn_continue, and allow_click is cleared in the same frame so repeated
			// releases are ignored.
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit))
				{
					if(hit.transform.name == "btn_continue" && allow_click == true)
					{
						StartCoroutine(touch_handler(hit.transform.gameObject));
						allow_click = false;
					}
				}
			}
		}
		
		//for back button press
		if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			StartCoroutine(onContinue());
		}
	}
	
	IEnumerator touch_handler(GameObject Btn)
	{
		if(Btn.name == "btn_continue")
		{
			if(s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			// The button punches for 1 second, but onContinue starts after 0.5 seconds, while the
			// punch is still running.
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(onContinue());
		}
	}
	
	IEnumerator onContinue()
	{
		// Each static timing value is set right before its matching camera message. The 0.3 second
		// wait below matches the close time.
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		
		yield return new WaitForSeconds(0.3f);
		GameObject powerScreen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		powerScreen.SetActiveRecursively(true);
		// Here checkForPowerUnlock is sent before OpenPopUps, the reverse of the order in
		// s_newZombieUnlock.
		powerScreen.SendMessage("checkForPowerUnlock");
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps", powerScreen);
		
		powerScreen = null;
	}
}
