/*
 * Completion pop-up for the bonus Halloween levels. Start waits briefly, fills the title and
 * message, turns the existing OK button into a Rate Us button, clones it as Continue Playing, then
 * slides the panel in. Update turns a finished touch on either button, or the Escape key, into a
 * coroutine, and the allow_click flag lets only the first such input act. Rate Us opens the store
 * page when online; otherwise it swaps this pop-up for a connection error prefab. Continue and a
 * successful rate both close the pop-up through onNoClick, which resets menu flags and reopens
 * level navigation.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// s_halloween completed.
/// </summary>
public class s_halloweenCompleted : MonoBehaviour 
{
	/// <summary>
	/// Cleared by the first accepted button press or back press, so later touches and Escape are
	/// ignored while the pop-up closes.
	/// </summary>
	private bool allow_click = true;

	// Use this for initialization
	IEnumerator Start () 
	{
		yield return new WaitForSeconds(0.2f);
		
		//title of pop up
		tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
			
		//message
		tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		title_text.text = "Bonus Halloween Levels Completed!";
		title_text.scale = new Vector3(0.44f, 0.6f, 1.0f);
		title_text.maxChars = 40;
		title_text.Commit();
		
		message_text.text = "Be Sure To Review The Game &  Let If You\nLiked The Bonus Levels.";
		message_text.LineSpacing = -0.05f;
		message_text.Commit();
		
		//c_sprite original from level won screen
		tk2dSprite btn_ok = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		// Renamed so the raycast name check in Update treats it as the rate button; the clone
		// below inherits this look and label child.
		btn_ok.name = "btn_rate";
		btn_ok.spriteId = btn_ok.GetSpriteIdByName("blue-btn");
		tk2dTextMesh btn_text = btn_ok.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		btn_text.text = "Rate Us";
		btn_text.Commit();
			
		//c_sprite duplicated to make second button
		tk2dSprite btn_no = (tk2dSprite)Instantiate(btn_ok);
		btn_no.name = "btn_continue";
		btn_no.transform.parent = transform;
		
		btn_text = btn_no.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		btn_text.text = "Continue Playing";
		btn_text.scale = new Vector3(0.5f, 0.6f, 1);
		btn_text.Commit();
			
		//set c_sprite positions
		btn_ok.transform.localPosition = new Vector3(2.18f, btn_ok.transform.localPosition.y, btn_ok.transform.localPosition.z);
		// Placed to the left of the rate button at the same height, and at z -1 instead of the
		// original depth.
		btn_no.transform.localPosition = new Vector3(-2.06f, btn_ok.transform.localPosition.y, -1);
			
		//move background
		iTween.MoveTo(transform.gameObject, iTween.Hash("x", 0, "easeType", "linear", "ignoretimescale", true, "time", .3f));
	}
	
	void Update()
	{
		if(Input.touchCount>0)
		{
			Touch touch = Input.GetTouch(0);
			// Only the release or cancel of the first touch counts, so holding a finger on a
			// button does nothing until it lifts.
			if(touch.phase == TouchPhase.Ended||touch.phase == TouchPhase.Canceled)
			{
	 			Ray ray = Camera.main.ScreenPointToRay(touch.position);
		 		RaycastHit hit;
				
				if(Physics.Raycast(ray, out hit))
				{
		 			if(hit.transform.name == "btn_rate" || hit.transform.name == "btn_continue")
		 			{
						if(allow_click)
						{
		 					StartCoroutine(touch_handler(hit.transform.gameObject));	
						}
					}
				}
			}
		}
		
		// The back key closes the pop-up like Continue, but only when the shared back-press flag
		// allows it.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			StartCoroutine(onNoClick());
		}
	}
	
	/// <summary>
	/// send customer to page for app if they click rate us
	/// </summary>
	IEnumerator touch_handler(GameObject Btn)
	{
		if(Btn.name == "btn_rate" && allow_click)
		{
			allow_click = false;
			//if music audio is on, play sound
			if(s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			
			Hashtable ht = new Hashtable();
			ht.Add("x", .8f);
			ht.Add("y", -.8f);
			ht.Add("easeType", "linear");
			ht.Add("time", 1f);
			
			iTween.PunchScale(Btn, ht);	
			
			yield return new WaitForSeconds(0.5f);
			
			if(s_mainCamera.isInternetAvailable()) 
			{
				s_mainCamera.increase_count = 0;
				SocialHandler.FLURRYHALPER( "Rate Us", "03_Rate_Us_Location", "Halloween Mode") ;
				
				s_mainCamera.increase_count = 0;
				Application.OpenURL(SocialHandler.RateUrl);
				PlayerPrefs.SetInt("DoneReview",1);
				StartCoroutine(onNoClick());
			}
			
			else
			{				
				//close pop up with 0.3f time
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", transform.gameObject);
				
				//call connection error
				GameObject callConnectionError = (GameObject)Instantiate(Resources.Load("prefab/halloweenConnectionError"));
				
				yield return new WaitForSeconds(0.2f); 
			 	
				Camera.main.SendMessage("OpenPopUps", callConnectionError);
			}
		}
		
		else if(Btn.name == "btn_continue" && allow_click)
		{
			allow_click = false;
			//if music audio is on, play sound
			if(s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			
			Hashtable ht = new Hashtable();
			ht.Add("x", .8f);
			ht.Add("y", -.8f);
			ht.Add("easeType", "linear");
			ht.Add("time", 1f);
			
			iTween.PunchScale(Btn, ht);	
			
			yield return new WaitForSeconds(0.5f);
			
			StartCoroutine(onNoClick());
		}
	}
	
	IEnumerator onNoClick()
	{
		yield return new WaitForSeconds(0.5f);
		// Menu pop-up flag and click state are reset before the close message is sent.
		s_menu_scroll.pop_up_Flag = false;
		s_touch_handler.closePopupTime = 0.5f;
		
		
		s_menu_scroll.do_click = 0;
		
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		
		// Waits out the 0.5 second close time set above before reopening navigation.
		yield return new WaitForSeconds(0.5f);
		
		//Open Navigation again...
		Camera.main.SendMessage("onlevelComplete");
	}
}
