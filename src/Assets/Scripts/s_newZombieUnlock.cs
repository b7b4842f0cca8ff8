/*
 * Popup that reveals a newly unlocked zombie. Start caches the child sprites, sets
 * scr_CannonMove.allowTouch to 0 and starts startAnim. startAnim picks a sprite and stores a
 * PlayerPrefs count from the current level id, slides the zombie in, fades in the circle and rays,
 * then allows input. After that, any touch release or a back press runs touch_handler, which
 * closes this popup and opens the power screen.
 */
using UnityEngine;
using System.Collections;

public class s_newZombieUnlock : MonoBehaviour
{
	tk2dSprite zombie;
	tk2dSprite zombie_text;
	tk2dSprite tap_to_continue;
	GameObject rays;
	GameObject circle;
	/// <summary>
	/// False until startAnim finishes; cleared on the first accepted input so touch_handler starts
	/// only once.
	/// </summary>
	bool allow_click = false;
	public AudioClip zombieUnlocked;
	// Use this for initialization
	void Start ()
	{
		circle = transform.FindChild("circle").gameObject;
		rays = transform.FindChild("rays").gameObject;
		zombie = transform.FindChild("zombie").GetComponent<tk2dSprite>();
		zombie_text = transform.FindChild("zombie_text").GetComponent<tk2dSprite>();
		tap_to_continue = transform.FindChild("tapToContinue").GetComponent<tk2dSprite>();
		scr_CannonMove.allowTouch = 0;
		// The first circle child's renderer stays off during the fade and is turned back on once
		// the fade loop ends.
		circle.transform.GetChild(0).renderer.enabled = false;
		StartCoroutine(startAnim());
		checkGoal();
	}
	
	void checkGoal()
	{
		
	}
	
	IEnumerator startAnim()
	{
		int level_no = int.Parse(LevelEditor.EditLevel_ID);
		
		// Levels not listed here leave the sprite unchanged and write no PlayerPrefs value. For
		// example, level 22 stores 2 and shows zombie-3 followed by the country code.
		if(level_no == 10)
		{
			PlayerPrefs.SetInt("zombie_unlocked", 1);
			zombie.spriteId = zombie.GetSpriteIdByName("zombie-2"+SocialHandler.CountryCode);
		} else if(level_no == 22)
		{
			PlayerPrefs.SetInt("zombie_unlocked", 2);
			zombie.spriteId = zombie.GetSpriteIdByName("zombie-3"+SocialHandler.CountryCode);
		} else if(level_no == 36)
		{
			PlayerPrefs.SetInt("zombie_unlocked", 3);
			zombie.spriteId = zombie.GetSpriteIdByName("zombie-4"+SocialHandler.CountryCode);
		} else if(level_no == 49)
		{
			PlayerPrefs.SetInt("zombie_unlocked", 4);
			zombie.spriteId = zombie.GetSpriteIdByName("zombie-5"+SocialHandler.CountryCode);
		} else if(level_no == 62)
		{
			PlayerPrefs.SetInt("zombie_unlocked", 5);
			zombie.spriteId = zombie.GetSpriteIdByName("zombie-6"+SocialHandler.CountryCode);
		} else if(level_no == 75)
		{
			PlayerPrefs.SetInt("zombie_unlocked", 6);
			zombie.spriteId = zombie.GetSpriteIdByName("zombie-7"+SocialHandler.CountryCode);
		}
		
		yield return new WaitForSeconds(0.3f);
		if(s_SettingScreen.sound_status == 1)
		{
			audio.PlayOneShot(zombieUnlocked);
		}
		zombie.gameObject.SetActive(true);
		zombie_text.gameObject.SetActive(true);
		// The zombie and its text are tweened to x 0.22 over 0.7 seconds, and this tween overlaps
		// the circle fade below.
		iTween.MoveTo(zombie.gameObject, iTween.Hash("x", 0.22f, "time", 0.7f));
		iTween.MoveTo(zombie_text.gameObject, iTween.Hash("x", 0.22, "time", 0.7f));
		
		circle.gameObject.SetActive(true);
		rays.gameObject.SetActive(true);
		
		circle.transform.GetChild(0).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
		circle.transform.GetChild(1).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
		
		foreach(Transform r in rays.transform)
		{
			r.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
		}
		
		yield return new WaitForSeconds(0.2f);
		
		// i grows by 0.065 every 0.07 seconds, over 16 steps from 0 to 0.975, about 1.1 seconds.
		// RGB is scaled along with alpha, so the sprites brighten from black as they appear.
		for(float i = 0; i <= 1.0f; )
		{
			circle.transform.GetChild(0).GetComponent<tk2dSprite>().color = new Color(i, i, i, i);
			circle.transform.GetChild(1).GetComponent<tk2dSprite>().color = new Color(i, i, i, i);
			
			foreach(Transform r in rays.transform)
			{
				r.GetComponent<tk2dSprite>().color = new Color(i, i, i, i);
			}
			
			yield return new WaitForSeconds(0.07f);
			i += 0.065f;
		}
		
		circle.transform.GetChild(0).renderer.enabled = true;
		iTween.RotateBy(rays.gameObject, iTween.Hash("x", 0, "y", 0, "z", -1, "time", 6f, "loopType", "loop", "easeType", "linear"));
		
		allow_click = true;
		tap_to_continue.gameObject.SetActive(true);
        // The cached references are dropped here because neither Update nor touch_handler uses
        // them.
        circle = null;
        rays = null;
        zombie = null;
        zombie_text = null;
        tap_to_continue = null;
	}
	
	void Update () 
	{
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				// No raycast is made, so a release anywhere on the screen continues, unlike the
				// button check in s_newPowerUnlocked.
				if(allow_click)
				{
					allow_click = false;
					StartCoroutine(touch_handler());
					
					// The click sound plays for a touch only; the back key path below is silent.
					if(s_SettingScreen.sound_status == 1)
					{
						audio.Play();
					}
				}
			}
		}
		
		//for back button press
		if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			StartCoroutine(touch_handler());
		}
	}
	
	/// <summary>
	/// The wait, close and open sequence runs as 0.5 seconds, then the close, then 0.3 seconds; the
	/// power screen is opened before checkForPowerUnlock is sent to it.
	/// </summary>
	IEnumerator touch_handler()
	{
		yield return new WaitForSeconds(0.5f);
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		
		yield return new WaitForSeconds(0.3f);
		GameObject powerScreen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		powerScreen.SetActiveRecursively(true);
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps", powerScreen);
		powerScreen.SendMessage("checkForPowerUnlock");
		
		powerScreen = null;
	}
}
