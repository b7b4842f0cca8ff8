/*
 * Runs a one-off in-game tutorial popup for levels 8, 14, 20, 32 and 40, plus a one-time energy
 * notice on level 9. Start pauses play and fades in a dark overlay. It then reads the level's
 * power flag and picks the message, the arrow pose and the popup position. Flag value 2 points at
 * a HUD power button, pulls it forward in z and sets the flag back to 1. Value 1 instead shows a
 * "free power" note and blocks clicks. Update gates cannon touches while the popup is up and calls
 * destroyObject on release. The back key opens the pause menu instead.
 */
using UnityEngine;
using System.Collections;

public class s_powerInstructions : MonoBehaviour
{
	int level_no;

	/// <summary>
	/// Update checks this screen's activeSelf, and releases are ignored while it is shown.
	/// </summary>
	GameObject power_Screen;
	GameObject goBlack;
	
	Ray ray;
	RaycastHit hit;
	
	/// <summary>
	/// Once Start clears it, only setBool within this class sets it back to true. Until then Update
	/// ignores both touches and the back key.
	/// </summary>
	bool allowClick = true;

	IEnumerator Start()
	{
		scr_MC_Play.Pause_active = 1;
		// The child name is used exactly as it appears in the scene. The overlay starts at alpha 0
		// and fades to 0.7 over 0.1s; ignoretimescale lets the fade run even if the time scale is
		// zero.
		goBlack = (GameObject)(GameObject.Find("otherScreen")).transform.FindChild("balck_back").gameObject;
		goBlack.SetActive(true);
		goBlack.renderer.material.color = new Color(1, 1, 1, 0);
		iTween.FadeTo(goBlack, iTween.Hash("a", 0.7f, "time", 0.1f, "ignoretimescale", true, "easeType", "linear"));
		
		power_Screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;

		var message_text = (tk2dTextMesh)((transform.GetChild(0)).FindChild("message_text")).GetComponent(typeof(tk2dTextMesh));
		var redArrow = (transform.GetChild(0)).FindChild("redArrow").gameObject;
		// int.Parse throws on an ID that isn't numeric, which stops Start before any hint is set
		// up.
		level_no = int.Parse(LevelEditor.EditLevel_ID);
		
		// Runs only while reduce_energy is 0 and sets it to 1 at once, so the energy notice
		// appears on the first visit to level 9 only.
		if(level_no == 9 && PlayerPrefs.GetInt("reduce_energy",0) == 0)
		{
			PlayerPrefs.SetInt("reduce_energy",1);
			message_text.text = "1 Energy Required To Play, Earn\nEnergy Back By Completing Level.";
			message_text.Commit();
			redArrow.transform.rotation = new Quaternion(0, 0, 0, 0);
			redArrow.transform.localPosition = new Vector3(4,2, -0.5f);	
			// The x offset grows with PixelMultiplier. For example, a multiplier of 1 gives x =
			// -1.3, and 1.5 gives -1.3 + 0.5 × 6.1 = 1.75.
			transform.localPosition = new Vector3(-1.3f + ((PixelManager.PixelMultiplier - 1) * 6.1f), 0.15f, -4.6f);
			allowClick = false;
		}
		else
		if(level_no == 8)
		{
			// A flag of 1 shows the short "free power" note and hides the tap-to-continue label. A
			// flag of 2 shows the activation hint and then drops the flag to 1, so the next visit
			// to level 8 gets the short note.
			if(PlayerPrefs.GetInt("power_1_unlocked",0) == 1)
			{
				message_text.text = "Free power to help beat level.";
				message_text.scale = new Vector3(0.5f, 0.5f, 1.0f);
				message_text.Commit();
				redArrow.transform.localPosition = new Vector3(-3.84f, -2.3f, 0);	
				
				GameObject taptoCoti = transform.FindChild("taptoconti").transform.gameObject;
					taptoCoti.gameObject.SetActive(false); 
				
				allowClick = false;
			}
			else if(PlayerPrefs.GetInt("power_1_unlocked",0) == 2)
			{
				// Cannon touch and movement are zeroed so the player can't aim or fire while the
				// hint points at the button.
				scr_CannonMove.allowTouch = 0;
				scr_CannonMove.allowCannonMove = 0;
				message_text.text = "Trajectory Power Activated";
				message_text.Commit();
				transform.localPosition = new Vector3(-5.06f + ((PixelManager.PixelMultiplier - 1) * 2), 0.15f, -4.3f);
				PlayerPrefs.SetInt("power_1_unlocked",1);
				
				redArrow.transform.rotation = new Quaternion(0, 0, 0, 0);
				redArrow.transform.localPosition = new Vector3(3.6f,2, 0);	
				
				GameObject goPower = GameObject.Find("btnPowTRJ").gameObject;
				// Keeps the button's x and y and sets local z to -3. On release, Update pushes it
				// back by +2 in world z for levels 8 and 14.
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x,goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		else
		if(level_no == 14)
		{
			if(PlayerPrefs.GetInt("power_2_unlocked",0) == 1)
			{
				message_text.text = "Free power to help beat level.";
				message_text.scale = new Vector3(0.5f, 0.5f, 1.0f);
				message_text.LineSpacing = -0.25f;
				message_text.Commit();
				redArrow.transform.localPosition = new Vector3(-1.5f, -2.3f, 0);
				
				
				GameObject taptoCoti = transform.FindChild("taptoconti").transform.gameObject;
					taptoCoti.gameObject.SetActive(false); 
				
				allowClick = false;
				
				
			}
			else if(PlayerPrefs.GetInt("power_2_unlocked",0) == 2)
			{
				scr_CannonMove.allowTouch = 0;
				scr_CannonMove.allowCannonMove = 0;
				message_text.text = "Magnet Power Activated";
				message_text.Commit();
				transform.localPosition = new Vector3(-3.63f + ((PixelManager.PixelMultiplier - 1) * 3.2f), 0.15f, -4.2f);
				PlayerPrefs.SetInt("power_2_unlocked",1);
				
				
				redArrow.transform.localPosition = new Vector3(3.47f,2,0);
				redArrow.transform.rotation = new Quaternion(0, 0, 0, 0);
				
				GameObject goPower = GameObject.Find("btnPowMgt").gameObject;
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x,goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		else
		if(level_no == 20)
		{
			if(PlayerPrefs.GetInt("power_6_unlocked",0) == 1)
			{
				message_text.text = "Tap On Skip Power To Activate & Skip Level";
				message_text.Commit();
				transform.localPosition = new Vector3(-2.38f + ((PixelManager.PixelMultiplier - 1) * 4.7f), 0.15f, -4.2f);
			
				// Setting the flag to 3 means the branch, which needs exactly 1, runs only once.
				PlayerPrefs.SetInt("power_6_unlocked",3);
				redArrow.transform.localPosition = new Vector3(3.5f,2,0);
				redArrow.transform.rotation = new Quaternion(0, 0, 0, 0);
				
				scr_CannonMove.allowTouch = 0;
				scr_CannonMove.allowCannonMove = 0;
				GameObject goPower = GameObject.Find("btnPowSKIP").gameObject;
				// The skip button moves forward only after a 0.3s wait. Update is already running
				// during that wait.
				yield return new WaitForSeconds(0.3f);
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x,goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		else
		if(level_no == 32)
		{
			if(PlayerPrefs.GetInt("power_4_unlocked",0) == 1)
			{
				message_text.text = "Free power to help beat level.";
				message_text.scale = new Vector3(0.5f, 0.5f, 1.0f);
				message_text.Commit();
				redArrow.transform.localPosition = new Vector3(0.82f, -2.3f, 0);
				
				GameObject taptoCoti = transform.FindChild("taptoconti").transform.gameObject;
					taptoCoti.gameObject.SetActive(false); 
				
				allowClick = false;
				
			}
			else if(PlayerPrefs.GetInt("power_4_unlocked",0) == 2)
			{
				scr_CannonMove.allowTouch = 0;
				scr_CannonMove.allowCannonMove = 0;
				
				message_text.text = "Tap To Activate FREE Ghost Power On Top";
				message_text.Commit();
				transform.localPosition = new Vector3(-1.08f + ((PixelManager.PixelMultiplier - 1) * 6.1f), 0.15f, -4.2f);
				
				PlayerPrefs.SetInt("power_4_unlocked",1);
				redArrow.transform.localPosition = new Vector3(3.5f,2,0);
				redArrow.transform.rotation = new Quaternion(0, 0, 0, 0);
				

				// For levels 20, 32 and 40, the button that gets tapped is pushed to z -1 by
				// Update.
				GameObject goPower = GameObject.Find("btnPowGZ").gameObject;
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x,goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		else
		if(level_no == 40)
		{
			if(PlayerPrefs.GetInt("power_5_unlocked",0) == 1)
			{
				message_text.text = "Free power to help beat level.";
				message_text.scale = new Vector3(0.5f, 0.5f, 1.0f);
				message_text.Commit();
				
				redArrow.transform.localPosition = new Vector3(3.16f, -2.3f, 0);
				
				PlayerPrefs.GetInt("power_5_unlocked", 2);
				
				GameObject taptoCoti = transform.FindChild("taptoconti").transform.gameObject;
					taptoCoti.gameObject.SetActive(false); 
				
				allowClick = false;
				
			}
			else if(PlayerPrefs.GetInt("power_5_unlocked",0) == 2)
			{
				scr_CannonMove.allowTouch = 0;
				scr_CannonMove.allowCannonMove = 0;
				
				message_text.text = "Tap To Activate FREE 'Tap To Remove' Power On Top.";
				message_text.Commit();
				transform.localPosition = new Vector3(-0.22f + ((PixelManager.PixelMultiplier - 1) * 7.5f), 0.15f, -4.2f);
				
				
				PlayerPrefs.SetInt("power_5_unlocked",1);
				redArrow.transform.localPosition = new Vector3(4,2,0);
				redArrow.transform.rotation = new Quaternion(0, 0, 0, 0);
				
				GameObject goPower = GameObject.Find("btnPowTTR").gameObject;
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x,goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		
		// Runs for every level, including unmatched ones. The arrow keeps its prefab pose and bobs
		// 0.4 down and back every 0.8s.
		yield return new WaitForSeconds(0.3f);
		iTween.MoveBy(redArrow, iTween.Hash("y", -0.4f, "time", 0.8f, "looptype", "pingpong", "easeType", "linear"));
	}

	
	/// <summary>
	/// Does nothing unless game_mode is 1, so in other modes the popup and overlay stay.
	/// </summary>
	IEnumerator destroyObject()
	{
		if(scr_MC_Play.game_mode == 1)
		{
			scr_CannonMove.allowTouch = 0;
			goBlack.SetActive(false);
			goBlack.renderer.material.color = new Color(1, 1, 1, 0);
			// Waits at least one frame before destroying the popup. The lines after Destroy still
			// run, because Unity removes the object at the end of the frame.
			yield return new WaitForSeconds(0.0f);
			Destroy(transform.gameObject);
			// For every level except 20, a follow-up prefab is loaded from Resources.
			if(level_no != 20)
			Instantiate(Resources.Load("LC_Objects/Others/p_GPPowerInst"));
			goBlack.tag = "Untagged";
			
		}
		
	}

	void Update()
	{
		if (Input.touchCount > 0 && allowClick)
		{
			
			Touch touch = Input.GetTouch(0);
			
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			// A touch that begins in game_mode 1 blocks cannon input. Input comes back only if the
			// ray hits a GUI_Button while zombiTarget is above 0.
			if (touch.phase == TouchPhase.Began && scr_MC_Play.game_mode == 1)
			{
				scr_CannonMove.allowTouch = 0;
				if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button")
				{	
					if(scr_MC_Play.zombiTarget > 0)
					{
						scr_CannonMove.allowTouch = 1;
					}
				}
			}
			else
			if(touch.phase == TouchPhase.Moved)
			{
				// While the finger moves, cannon input tracks whether the ray is over a
				// GUI_Button.
				if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button")
				{
					scr_CannonMove.allowTouch = 1;
				}
				else
				scr_CannonMove.allowTouch = 0;
			}
			else
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
					// At levels 8 and 14, any release closes the tutorial and pushes the power
					// button back. Other levels need the release over a GUI_Button.
					if(power_Screen.activeSelf == false)
					{
						if(level_no == 8 || level_no == 14)
						{
							StartCoroutine(destroyObject());
							if(level_no == 8)
							{
								GameObject.Find("btnPowTRJ").transform.position += new Vector3(0, 0, 2);
							} else if(level_no == 14)
							{
								GameObject.Find("btnPowMgt").transform.position += new Vector3(0, 0, 2);
							}
						}
						else
						{
							if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button")
							{	StartCoroutine(destroyObject());
								hit.transform.localPosition = new Vector3(hit.transform.localPosition.x, hit.transform.localPosition.y, -1);
							}
						}
					}
			}
		}
		// The back key hides the overlay, keeps the game paused, marks instructions as on screen
		// and opens the pause prefab with a 0.7s open time. It also saves the current kill total.
		// allowClick is cleared first, so this runs once.
		if (Input.GetKeyUp (KeyCode.Escape) && allowClick)
		{
			allowClick = false;
			goBlack.SetActive(false);
			scr_MC_Play.Pause_active = 1;
			scr_CannonMove.allowTouch = 0;
			s_pause.InstructionsOnScreen = 1;
			GameObject go =  (GameObject)Instantiate(Resources.Load ("prefab/pause"));
			if (s_SettingScreen.sound_status == 1)
			{
				go.audio.Play();
			}
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage("OpenPopUps",go);
			PlayerPrefs.SetInt("TotalKilledZombie", scr_CannonMove.TOTALKILLEDZOMBIE);
			go = null;
		}
	}

	void setBool()
	{
		allowClick = true;
	}
	
	void setBoolFalse()
	{
		allowClick = false;
	}

	void OnGUI()
	{
	}
	
	/// <summary>
	/// Drops the scene references when the popup is destroyed.
	/// </summary>
	void OnDestroy()
	{
	power_Screen= null;
	goBlack = null;
	}
}
