/*
 * Shows a video loading error popup, then sends the player back to the popup named by the static
 * lastPopUp. Start fills in the title, message and OK button text, then slides the popup in.
 * Update waits for a touch on btn_ok or for Escape, and the alllow_click flag lets only the first
 * of these through. touch_handler then closes this popup through the main camera and either opens
 * the energy popup, reopens allLevelComplete, or spawns level_failed.
 */
using UnityEngine;
using System.Collections;

public class s_VideoError : MonoBehaviour 
{
	/// <summary>
	/// touch_handler checks this against three exact names; any other value, null included, does
	/// nothing after the delay.
	/// </summary>
	public static string lastPopUp;
	void Start () 
	{
		//Title
		tk2dSprite spr;
		tk2dTextMesh title_text=transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title_text.text="Error!";
		title_text.Commit();
		
		//Message
		tk2dTextMesh message_text=transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text="There Is A Problem Loading\n The Video.";
		message_text.Spacing=0.03f;
		message_text.Commit();
		
		//Button
		spr=transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		spr.spriteId=spr.GetSpriteIdByName("buy-btn");
		
		tk2dTextMesh btn_text=spr.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		btn_text.text="OK";
		btn_text.Commit();
		
		spr=null;
		btn_text=null;
		title_text=null;
		message_text=null;
		
		
		
		
		
		
		
		
		// Moves the popup to x = 0 over 0.3 seconds.
		iTween.MoveTo(gameObject,iTween.Hash("x",0,"time",0.3f,"easeType","linear"));
	}
	/// <summary>
	/// Cleared by the first OK tap or Escape and never set back here, so touch_handler runs at most
	/// once per popup.
	/// </summary>
	bool alllow_click=true;
	void Update () 
	{
		if(Input.touchCount>0)
		{
			// Only the first touch is tested, and the raycast reports only the nearest collider it
			// hits.
			Touch touch=Input.GetTouch(0);
			Ray ray=Camera.main.ScreenPointToRay(touch.position);
			RaycastHit hit=new RaycastHit();
			if(Physics.Raycast(ray,out hit))
			{
				if(hit.transform.name=="btn_ok" && alllow_click)
				{
					alllow_click=false;
					iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear",
																		   "time",1f));
					if(s_SettingScreen.sound_status==1)audio.Play();
					StartCoroutine(touch_handler());
				}
			}
			
		}
		// Escape also needs the shared allow_backPress flag, and it skips the punch effect and the
		// sound.
		if(Input.GetKeyUp(KeyCode.Escape)&&alllow_click&&s_touch_handler.allow_backPress)
		{
			alllow_click=false;
			StartCoroutine(touch_handler());
		}
	}
	
	IEnumerator touch_handler()
	{
		yield return new WaitForSeconds(0.5f);//for allowing key effect to abit to full adjust before next scence
		if(lastPopUp=="FBoutOfEnergy")
		{
			// The wait after ClosePopUps matches this 0.3 second value before the next popup
			// opens.
			s_touch_handler.closePopupTime=0.3f;
			Camera.main.SendMessage("ClosePopUps",gameObject);
			yield return new WaitForSeconds(0.3f);
			s_touch_handler.openPopupTime=0.3f;
			GameObject energyPopup=(GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
			Camera.main.SendMessage("OpenPopUps",energyPopup);
			energyPopup=null;
		}
		else if(lastPopUp=="allLevelComplete")
		{
			s_touch_handler.closePopupTime=0.3f;
			Camera.main.SendMessage("ClosePopUps",gameObject);
			yield return new WaitForSeconds(0.3f);
			// Reuses the existing allLevelComplete instance, found by its clone name, instead of
			// creating a new one.
			Camera.main.SendMessage("OpenPopUps",GameObject.Find("allLevelComplete(Clone)"));
			GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
		}
		else if(lastPopUp=="SecondChance")
		{
			s_touch_handler.closePopupTime=0.3f;
			Camera.main.SendMessage("ClosePopUps",gameObject);
			// Pause_active is cleared before level_failed is created.
			scr_MC_Play.Pause_active=0;
			yield return new WaitForSeconds(0.3f);
			GameObject levelFailed=(GameObject)Instantiate(Resources.Load("prefab/level_failed"));
			s_touch_handler.openPopupTime=0.3f;
		}	
	}
}
