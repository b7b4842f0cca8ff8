/*
 * Shows a bonus power popup before a level. Start picks one free power from the level number, sets
 * the matching static flag on scr_CannonMove, writes the message, and logs two analytics events.
 * startAnimation then slides two disabled halves together and cross-fades them into the active
 * icon, and only after that is the continue button enabled. OnContinue starts gameplay and closes
 * the popup.
 */
using UnityEngine;
using System.Collections;

public class k_BonusPopupScreenScript : MonoBehaviour {

	bool allow_click = false;
	int bonus_power = 0;
	GameObject activePower, inActivePower;
	AudioClip powerUnlocked;
	AudioClip tapSound;
	
	void Start()
	{
		// The unlock clip is assigned first, and touch_handler later swaps it for the tap clip.
		powerUnlocked = (AudioClip)Resources.Load("PowerUnlockScreen");
		tapSound = (AudioClip)Resources.Load("MainButton");
		transform.audio.clip = powerUnlocked;
		
		// The button stays half transparent until startAnimation finishes and sets allow_click.
		transform.FindChild("btn_continue").GetComponent<tk2dSprite>().color = new Color(1.0f,1.0f,1.0f,0.5f);
		
		activePower = transform.FindChild("activePower").gameObject;
		activePower.SetActive(false);
		
		inActivePower = transform.FindChild("inactivePower").gameObject;
		inActivePower.SetActive(false);
		
		tk2dSprite bg = transform.FindChild("BG").GetComponent<tk2dSprite>();
		bg.spriteId = bg.GetSpriteIdByName("main-bg");
		
		tk2dTextMesh title  = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title.text = "Bonus Power";
		title.Commit();
		title.transform.localPosition = new Vector3(0,3.65f,-0.5f);
		
		title = transform.FindChild("btn_continue").FindChild("btn_text").GetComponent<tk2dTextMesh>(); 
		title.text = "OK,GREAT";
		title.Commit();
		
		transform.FindChild("btn_continue").localPosition = new Vector3(0,-3.2f,-0.3f);
		
		tk2dTextMesh msg  = transform.FindChild("msg_text").GetComponent<tk2dTextMesh>();
		msg.transform.localPosition = new Vector3(0,-1.8f,-0.5f);
		
		string ff;
		
		// int.Parse throws if EditLevel_ID is not numeric, which stops Start before any power is
		// chosen.
		int levelID = int.Parse(LevelEditor.EditLevel_ID);
		
		// Random.Range with ints excludes the maximum. Levels below 14 always get power 1, and
		// each later band adds one more choice, up to 1–5 from level 40 on. Values 2 and 3 both
		// give Magnet.
		if(levelID < 14)
		{
			bonus_power = 1;
		}
		else if(levelID < 24)
		{
			bonus_power = Random.Range(1,3);
		}
		else if(levelID < 32)
		{
			bonus_power = Random.Range(1,4);
		}
		else if(levelID < 40)
		{
			bonus_power = Random.Range(1,5);
		}
		else
		{
			bonus_power = Random.Range(1,6);
		}
		
		
		if(bonus_power == 1)
		{
			StartCoroutine(startAnimation(1));
			msg.text = "To Help You Beat The Level We Have Added\nTrajectory Power For Free To Use On This Level.";
			msg.Commit();
			ff = "Trejectory";
			scr_CannonMove.trj_power = -3;
		}
		else if(bonus_power == 2)
		{
			StartCoroutine(startAnimation(2));
			msg.text = "To Help You Beat The Level We Have Added\nMagnet Power For Free To Use On This Level.";
			msg.Commit();
			ff = "Magnet";
			scr_CannonMove.magnet_power = -3;
		}
		else if(bonus_power == 3)
		{
			StartCoroutine(startAnimation(2));
			msg.text = "To Help You Beat The Level We Have Added\nMagnet Power For Free To Use On This Level.";
			msg.Commit();
			ff = "Magnet";
			scr_CannonMove.magnet_power = -3;
		}
		else if(bonus_power == 4)
		{
			StartCoroutine(startAnimation(4));
			msg.text = "To Help You Beat The Level We Have Added\nGhost Power For Free To Use On This Level.";
			msg.Commit();
			ff = "Ghost";
			// Ghost and Tap To Remove set two flags each, while Trajectory and Magnet set one.
			scr_CannonMove.ghost_power = 1;
			scr_CannonMove.flurry_Ghost = -3;
		}
		else if(bonus_power == 5)
		{
			StartCoroutine(startAnimation(5));
			msg.text = "To Help You Beat The Level We Have Added\n'Tap To Remove' Power For Free To Use On This Level.";
			msg.Commit();
			ff = "Tap To Remove";
			scr_CannonMove.ttr_power = 1;
			scr_CannonMove.flurry_TTR = -3;
		}
		else
		{
			StartCoroutine(startAnimation(2));
			msg.text = "To Help You Beat The Level We Have Added\nMagnet Power For Free To Use On This Level.";
			msg.Commit();
			ff = "Magnet";
			scr_CannonMove.magnet_power = -3;
		}
		
		string levelName=string.Empty;
		
		// Levels 1 to 99 are logged as "Level N", and larger ids are logged as the bare number.
		if(int.Parse(LevelEditor.EditLevel_ID) < 10)
		{
			levelName = "Level "+int.Parse(LevelEditor.EditLevel_ID);
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) > 9 && int.Parse(LevelEditor.EditLevel_ID) < 100)
		{
			levelName = "Level "+int.Parse(LevelEditor.EditLevel_ID);
		}
		else
		{
			levelName = int.Parse(LevelEditor.EditLevel_ID)+string.Empty;
		}
		
		
		SocialHandler.FLURRYHALPER ("Extra Power","01_Extra_Power",ff);
		SocialHandler.FLURRYHALPER ("Extra Power","02_Extra_Power_On_Level",levelName);
		
	}
	
	/// <summary>
	/// The sprite names are built from the power number, for example "power-4-disable-left" and
	/// "power-4-active".
	/// </summary>
	IEnumerator startAnimation(int power_no)
	{
		GameObject rays = activePower.transform.FindChild("rays").gameObject;
		tk2dSprite inactive_left = inActivePower.transform.FindChild("power-left").GetComponent<tk2dSprite>();
		tk2dSprite inactive_right = inActivePower.transform.FindChild("power-right").GetComponent<tk2dSprite>();
		
		tk2dSprite active_sprite = activePower.GetComponent<tk2dSprite>();
		
		inactive_left.spriteId = inactive_left.GetSpriteIdByName("power-"+power_no+"-disable-left");
		inactive_right.spriteId = inactive_right.GetSpriteIdByName("power-"+power_no+"-disable-right");
		
		active_sprite.spriteId = active_sprite.GetSpriteIdByName("power-"+power_no+"-active");
		
		yield return new WaitForSeconds(0.3f);
		
		inActivePower.SetActive(true);
		
		// Volume is raised only when sound is enabled; otherwise the existing volume is left as
		// is.
		if(s_SettingScreen.sound_status == 1)
		{
			transform.audio.volume = 1;
		}

		inactive_left.gameObject.SetActive(true);
		inactive_right.gameObject.SetActive(true);
		
		iTween.MoveTo(inactive_left.gameObject,iTween.Hash(
														"x",0,
														"time",0.7f,
		                                               "easeType","easeInQuint"
		                                               ));
		
		iTween.MoveTo(inactive_right.gameObject,iTween.Hash(
														"x",0,
														"time",0.7f,
														"easeType","easeInQuint"
														));
		// This waits out the 0.7 s slide so the unlock sound and fade start when the halves meet.
		yield return new WaitForSeconds(0.7f);
		
		if(s_SettingScreen.sound_status == 1)
		{
			audio.Play();
		}
		
		transform.FindChild("unlocked_power").gameObject.SetActive(true);
		active_sprite.gameObject.SetActive(true);
		active_sprite.color = new Color(1.0f,1.0f,1.0f,0.0f);
		
		foreach(Transform  r in rays.transform)
		{
			r.GetComponent<tk2dSprite>().color = new Color(1.0f,1.0f,1.0f,0.0f);
		}
		
		// Alpha rises by 0.055 every 0.05 s while f is at most 1: 19 steps of about 0.95 s, ending
		// near 0.99 rather than exactly 1.
		float f = 0.0f;
		
		while(f <= 1.0f)
		{
			inactive_left.color = new Color(1.0f,1.0f,1.0f,1.0f - f);
			inactive_right.color = new Color(1.0f,1.0f,1.0f,1.0f - f);
			
			active_sprite.color = new Color(1.0f,1.0f,1.0f,0+f);
			
			foreach(Transform  r in rays.transform)
			{
				r.GetComponent<tk2dSprite>().color = new Color(1.0f,1.0f,1.0f,f);
			}
			
			yield return new WaitForSeconds(0.05f);
			f = f + 0.055f;
		}
		
		iTween.RotateBy(activePower.transform.GetChild(0).gameObject,iTween.Hash(
			"x",0,
			"y",0,
			"z",-1,
			"time",3.0f,
			"loopType", "loop",
			"easeType","linear"
			));
		
		// Clicks are accepted only from here on, so the Update paths and the Escape path cannot
		// fire during the animation.
		allow_click = true;
		
		transform.FindChild("btn_continue").GetComponent<tk2dSprite>().color = new Color(1.0f,1.0f,1.0f,1.0f);
	}
	
	void Update()
	{
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			
			// Taps register on release, and allow_click is cleared so that a second release cannot
			// start touch_handler again.
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit;
				
				if (Physics.Raycast (ray, out hit)) 
				{
					if (hit.transform.name == "btn_continue" && allow_click == true)
					{
						StartCoroutine(touch_handler(hit.transform.gameObject));
						allow_click=false;
					}
				}
			}
		}
		
		// The back key also needs s_touch_handler.allow_backPress and the same allow_click flag,
		// so it and the button run OnContinue at most once between them.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress == true)
		{
			allow_click = false;
			OnContinue();
		}
	}
	
	IEnumerator touch_handler(GameObject Btn)
	{
		if(s_SettingScreen.sound_status == 1)
		{
			audio.clip = tapSound;
			audio.Play();
		}
		
		iTween.PunchScale(Btn, iTween.Hash( "x", 0.8f, "y", -0.8f,"easeType", "linear", "time", 1f) );
		// The 0.5 s wait lets part of the 1 s punch play before the popup closes.
		yield return new WaitForSeconds(0.5f);
		OnContinue();
	}
	
	void OnContinue()
	{
		scr_MC_Play.zombiTarget = 0; 	   scr_MC_Play.Pause_active = 0;
		PlayerPrefs.SetInt ("last_played_level", int.Parse(LevelEditor.EditLevel_ID));
		// init_gameplay is sent before SetupLevel, and both go to the main camera by message name.
		Camera.main.SendMessage("init_gameplay");
		Camera.main.SendMessage("SetupLevel");
		
		// closePopupTime is set before ClosePopUps is sent so the close uses 0.5 s.
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps", this.transform.gameObject);
		
	}
}
