/*
 * Runs a feedback popup built on a UI InputField. OnEnable attaches the input canvas to the main
 * camera and focuses the field. Text changes show or hide btndisable depending on whether the text
 * is blank. btn_Feedback sends the text through SocialHandler and closes the popup. onCloseCalled
 * hides the text area, then in gameplay reopens either the all-levels-complete popup or the power
 * screen. The editing and keyboard flags make the back key dismiss the keyboard before it closes
 * the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using UnityEngine.UI;

public class s_feedbackpopup : MonoBehaviour {
	
	bool allowClick = true;
	public InputField SubmissionText;
	private bool IsEditingTextField = false;
	public GameObject btndisable;


	/// <summary>
	/// Starts true, so the first Escape only clears this flag and does not close the popup.
	/// </summary>
	bool isKeyboardOpen = true;

	 void OnEnable()
	{
		transform.FindChild("img-txtBG").FindChild("Canvas").GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
		transform.FindChild("img-txtBG").FindChild("Canvas").GetComponent<Canvas>().worldCamera = Camera.main;
		transform.FindChild("img-txtBG").FindChild("Canvas").gameObject.SetActive(true);
       SubmissionText.ActivateInputField();
	   SubmissionText.shouldHideMobileInput = false;
	}

	IEnumerator Start () {
		// The message is moved away for one frame and then put back in its original place.
		Vector3 pos = transform.FindChild("message").localPosition;
		transform.FindChild("message").localPosition = new Vector3(50f,50f,50f);
		yield return new WaitForSeconds(0);
		transform.FindChild("message").localPosition = pos;
		yield return new WaitForSeconds(1);
		// After one second in menu mode, sets the pop-up flag so the menu ignores taps.
		if (scr_MC_Play.game_mode == 0) {
			s_menu_scroll.pop_up_Flag = true;
		}
	}
	
	void Update () {
		if (Input.touchCount > 0) {				
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit;
				// Any object within 10 units counts, since there is no tag check; touch_handler
				// then filters by name.
				if (Physics.Raycast(ray,out hit,10f) && allowClick) {
					StartCoroutine(touch_handler(hit.transform.gameObject));
				}
			}
		}

		// Escape closes only when editing has ended and the keyboard flag is clear; otherwise it
		// just clears that flag, so a second press is needed.
		if (Input.GetKeyUp (KeyCode.Escape) && allowClick && s_touch_handler.allow_backPress && !IsEditingTextField && !isKeyboardOpen) {
			allowClick = false;
			StartCoroutine("onCloseCalled");
		} else if (Input.GetKeyUp (KeyCode.Escape) && allowClick && s_touch_handler.allow_backPress) {
			isKeyboardOpen = false;
		}
	}
	
	IEnumerator touch_handler (GameObject Btn) {
 		// This branch leaves allowClick set; OnFeedbackClick clears it only when there is text to
 		// send.
 		if (Btn.name == "btn_Feedback" && allowClick) {
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1.0f));
			yield return new WaitForSeconds (0.2f);
			OnFeedbackClick();
			
		} else if (Btn.name == "btn_feedbackback" && allowClick) {
			allowClick = false;
			yield return new WaitForSeconds (0.5f);
				StartCoroutine("onCloseCalled");
		}
		
	}
	
	/// <summary>
	/// Whitespace-only text keeps btndisable shown: "   " trims to length 0.
	/// </summary>
	public void OnValueChange (string Text) {
		IsEditingTextField = true;
		isKeyboardOpen = true;
		  if (SubmissionText.text.Trim().Length >= 1) {
 			   btndisable.SetActive(false);
		  } else {
			btndisable.SetActive(true);
		}
	}

	public void OnEndEditTextField (string Text) {
			// Restarts the 0.5 s timer, so several end-edit events in a row end in a single
			// disableEditing call.
			CancelInvoke ("disableEditing");
			Invoke ("disableEditing", 0.5f);
	}

	/// <summary>
	/// Sets isKeyboardOpen back to true, so after editing the back key again needs two presses to
	/// close.
	/// </summary>
	void disableEditing () {
		isKeyboardOpen = true;
		IsEditingTextField = false;
	}

	void OnFeedbackClick()
	{
		// Only leading whitespace is removed, so trailing spaces are kept in the text that is
		// sent.
		if (SubmissionText.text.TrimStart().Length >= 1)
		{
			allowClick = false;
			SocialHandler mSocial = GameObject.Find("SocialHandler").GetComponent<SocialHandler>();
			string CommnetText = SubmissionText.text.TrimStart();
			mSocial.CallCommnetFunc(CommnetText , 0);
   			IsEditingTextField = false;
			StartCoroutine("onCloseCalled");
			
		}		
	}
	
	IEnumerator onCloseCalled () {
		transform.FindChild("img-txtBG").gameObject.SetActive(false);
		if (scr_MC_Play.game_mode == 0) {
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",this.gameObject);
			// The flag is set again after closing; OnDestroy clears it when the popup is destroyed
			// in menu mode.
			s_menu_scroll.pop_up_Flag = true;
		} else {
			// The all-levels-complete popup gets setBool, is reopened 0.5 s after this popup
			// starts closing.
			if(GameObject.Find("allLevelComplete(Clone)")!=null) {
				GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				yield return new WaitForSeconds (0.5f);
				Camera.main.SendMessage("OpenPopUps",GameObject.Find("allLevelComplete(Clone)"));
			} else {
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",this.gameObject);
				yield return new WaitForSeconds (0.3f);
				s_touch_handler.openPopupTime = 0.3f;
				GameObject power_screen =((Transform)GameObject.Find("menu").transform.FindChild("power_screen")).gameObject;
				power_screen.SetActiveRecursively(true);
				power_screen.SendMessage("checkForPowerUnlock");
				Camera.main.SendMessage("OpenPopUps",power_screen);
				power_screen = null;
			}
		}	
	}
	
	/// <summary>
	/// Clears the flag in menu mode so the menu accepts taps again.
	/// </summary>
	void OnDestroy () {
		if (scr_MC_Play.game_mode == 0) {
 			s_menu_scroll.pop_up_Flag = false;
		}
	}
}
