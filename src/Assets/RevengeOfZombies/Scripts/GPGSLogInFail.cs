/*
 * Shows a one-button notice popup and removes it once it is dismissed. Start fills in the title,
 * the message and the OK button's sprite and label. Update and OnGUI then watch for a touch
 * release, a mouse press or the Escape key. A press on OK gives the button a scale punch and plays
 * the attached sound if sound is on. Each path then starts OnOkClick, which clears shared menu and
 * goal flags before destroying the popup.
 */
using UnityEngine;
using System.Collections;

public class scr_GPGSLogInFail : MonoBehaviour 
{
	/// <summary>
	/// Cleared by the first accepted OK press or Escape, so the touch, mouse and Escape paths
	/// between them start OnOkClick only once.
	/// </summary>
	bool allow_click = true;
	// Use this for initialization
	void Start () 
	{
		tk2dSprite btnOk;
		// The children "title_text", "message_text" and "btn_ok" must exist under this object, or
		// the GetComponent calls that follow will fail.
		tk2dTextMesh titleText = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		titleText.text = "Note";
		titleText.maxChars = 30;
		titleText.scale = new Vector3(0.6f,0.6f,1);
		// Commit makes the tk2dTextMesh rebuild its mesh with the new text and scale.
		titleText.Commit();
		
		tk2dTextMesh messageText = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		messageText.text = "Facebook Login Has been Canceled";
		messageText.Spacing = 0.03f;
		messageText.LineSpacing = 0.2f;
		messageText.scale = new Vector3(0.55f,0.55f,1);
		messageText.Commit();
		
		btnOk = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		btnOk.spriteId  = btnOk.GetSpriteIdByName("buy-btn");
		
		// The button's label is taken to be its first child.
		tk2dTextMesh btnTxtOk = btnOk.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		btnTxtOk.text = "OK";
		btnTxtOk.Commit();
		
		btnOk = null;
		btnTxtOk = null;
		titleText = null;
		messageText = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the first touch is checked, and only as it ends or is cancelled, so a press
		// registers on release.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray,out hit))
				{
					if(hit.transform.name == "btn_ok" && allow_click)
					{
						allow_click = false;
						iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f,"y", 0.5f, "easeType", "linear", "time", 0.5f));
						if(s_SettingScreen.sound_status == 1)
						{
							audio.Play();
						}
						StartCoroutine(OnOkClick());
					}
				}
			}
		}
		// Escape closes the popup without the punch animation or sound.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click)
		{
			allow_click = false;
			StartCoroutine(OnOkClick());
		}
	}
	
	void OnGUI ()
	{
		// Unlike the touch path, this fires on mouse button down rather than on release.
		if(Event.current.type == EventType.MouseDown)
        {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray,out hit))
			{
				if(hit.transform.name == "btn_ok" && allow_click)
				{
					allow_click = false;
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f,"y", 0.5f, "easeType", "linear", "time", 0.5f));
					if(s_SettingScreen.sound_status == 1)
					{
						audio.Play();
					}
					StartCoroutine(OnOkClick());
				}
			}
		}
	}
	
	IEnumerator OnOkClick()
	{
		s_menu_scroll.do_click = 0;
		s_menu_scroll.pop_up_Flag = false;
		s_goal.goal_active = false;
		// Waiting zero seconds still defers the Destroy to a later frame.
		yield return new WaitForSeconds(0);
		Destroy (transform.gameObject);
	}
}
