/*
 * Shows an "Extra Chance" popup with a magnet icon, and on OK or Escape closes it and resumes
 * play. Start sets the sprites and texts, starts a ping-pong scale on imgIcon, and only then
 * enables allow_click. Update raycasts the first touch for btn_ok. After a 0.5 s delay, onOkClik
 * closes the popup, re-enables cannon touch, sets TotalZombies to 10, clears Pause_active and
 * writes the new count into the zombieCount label.
 */
using UnityEngine;
using System.Collections;

public class k_ExtraChancePopUpScreenScript : MonoBehaviour 
{
	/// <summary>
	/// Starts false and turns true only at the end of Start, so presses made before setup finishes
	/// are ignored.
	/// </summary>
	private bool allow_click = false;
	
	// Use this for initialization
	void Start () 
	{
		var iconSprite = transform.FindChild("icon").GetComponent<tk2dSprite>();
		iconSprite.spriteId = iconSprite.GetSpriteIdByName("magnet");
		var textBgSprite = transform.FindChild("textBg").GetComponent<tk2dSprite>();
		textBgSprite.spriteId = textBgSprite.GetSpriteIdByName("2-bg");

		var title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title_text.text = "Extra Chance";
		title_text.Commit();

		var message_text = textBgSprite.transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text = "Here Is An Extra Ragdoll\nTo Help You Beat The Level!";
		message_text.Commit();
		// The pingpong loop keeps scaling imgIcon to 1.2 and back every 0.3 s. GameObject.Find
		// searches the whole scene, not just this popup.
		iTween.ScaleTo(GameObject.Find("imgIcon"), iTween.Hash("x",1.2f,"y",1.2f,"loopType","pingpong", "easeType", "linear", "time",0.3f));
		allow_click = true;
		iconSprite = null;
		textBgSprite = null;
		title_text = null;
		message_text = null;
	}
	
	private IEnumerator onOkClik()
	{
		yield return new WaitForSeconds(0.5f);
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps",transform.gameObject);
		scr_CannonMove.allowTouch = 1;
		// The count is set to a fixed 10, not added to the current value.
		scr_CannonMove.TotalZombies = 10;
		scr_MC_Play.Pause_active = 0;
		tk2dTextMesh txtMZombiCount = GameObject.Find ("zombieCount").GetComponent<tk2dTextMesh>();
		// The label is rewritten here, and Commit rebuilds its mesh.
		txtMZombiCount.text = scr_CannonMove.TotalZombies.ToString ();
		txtMZombiCount.Commit();
		txtMZombiCount = null;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Both the touch check and the Escape check sit inside this platform test, so on other
		// platforms neither is handled.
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
						if(hit.transform.gameObject.name == "btn_ok" && allow_click)
						{
							allow_click = false;
							if(s_SettingScreen.sound_status == 1)
							audio.Play ();
					
							iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType", "linear", "time",1.0f));
					
							StartCoroutine("onOkClik");
						}
					}
				}
			}

		// Escape goes straight to onOkClik, with no sound and no punch animation.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			StartCoroutine("onOkClik");
		}

		}
	}
}
