/*
 * This popup reports a failed Facebook login or connection. Start flags it, blocks menu clicks,
 * picks a message based on fbModule.userLoggedIn() and brings up the FB_Black overlay, then
 * enables clicks after 0.2 seconds. Touch release in Update, mouse release in OnGUI and Escape all
 * lead to OnOkClick. allow_click lets only the first of these through. OnOkClick restores menu and
 * back-press state, and it behaves differently depending on whether "FB_LoginPage" exists.
 */
using UnityEngine;
using System.Collections;

public class s_loginFailed : MonoBehaviour
{
	/// <summary>
	/// This stays false until 0.2 seconds after Start. It is cleared by the first accepted press,
	/// so at most one OnOkClick starts per popup.
	/// </summary>
	private bool allow_click;
	private GameObject FB_Black;
    /// <summary>
    /// This is static, so it is shared by every instance. The class itself only ever sets it to 0
    /// or 0.5.
    /// </summary>
    public static float closePopupTime = 0;


	IEnumerator Start ()
	{
        h_FBLoadData.isLoginFailedCalled = true;

		s_menu_scroll.do_click = 1;
		s_menu_scroll.pop_up_Flag = true;

		// While the login page is open, back press is allowed while the popup shows.
		if(GameObject.Find ("FB_LoginPage")!=null)
			s_touch_handler.allow_backPress = true;

		GameObject otherScreen = GameObject.Find ("otherScreen");
		FB_Black = otherScreen.transform.FindChild ("FB_Black").gameObject;

		tk2dTextMesh title_text = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
		title_text.text = "Note!";
		title_text.maxChars = 30;
		title_text.scale = new Vector3(0.6f,0.6f,1f);
		title_text.Commit ();

		tk2dTextMesh message_text = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
		// Being logged in already means the connection failed, so a different message is shown
		// than for a failed login.
		if (fbModule.userLoggedIn ()) {			
			message_text.text = "Unable to Connect,\nplease try again in a few minutes!";
		} else {			
			message_text.text = "Unable to login to Facebook,\nplease try again in a few minutes!";
		}
		message_text.Spacing = 0.03f;
		message_text.LineSpacing = 0.2f;
		message_text.scale = new Vector3(0.55f,0.55f,1f);
		message_text.Commit ();

		tk2dSprite btn_ok = transform.FindChild ("btn_ok").GetComponent<tk2dSprite> ();
		btn_ok.spriteId = btn_ok.GetSpriteIdByName ("buy-btn");

		tk2dTextMesh btn_text = btn_ok.transform.GetChild (0).GetComponent<tk2dTextMesh> ();
		btn_text.text = "OK";
		btn_text.Commit ();

		FB_Black.SetActive (true);
		// The overlay is pulled to z -9.2 while the popup is open. The close path puts it back to
		// -8.8 when the login page is still present.
		FB_Black.transform.position = new Vector3(FB_Black.transform.position.x,FB_Black.transform.position.y,-9.2f);
		FB_Black.renderer.material.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);

		btn_ok = null;
		btn_text = null;
		title_text = null;
		message_text = null;


		yield return new WaitForSeconds (0.2f);

		allow_click = true;
       
	}

	/// <summary>
	/// Only the first touch is checked, and only when it ends or is cancelled. The ray must hit an
	/// object named exactly "btn_ok".
	/// </summary>
	void Update(){
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit)) {
					if (hit.transform.name == "btn_ok" && allow_click) {
						allow_click = false;
						iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1.0f));
						
						if (s_SettingScreen.sound_status == 1) 						
							audio.Play ();
						
						StartCoroutine (OnOkClick ());
					}
				}
				
			}
		}

		// Escape closes the popup like OK, without the punch animation or sound.
		if (Input.GetKeyUp (KeyCode.Escape) && allow_click) {
			allow_click = false;
			StartCoroutine(OnOkClick());			
		}
	}

	/// <summary>
	/// Mouse input is handled here, one raycast per MouseUp event.
	/// </summary>
	void OnGUI () {
		if(Event.current.type == EventType.MouseUp) {
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				if(hit.transform.name == "btn_ok" && allow_click){
					allow_click = false;
					iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1.0f));
					if (s_SettingScreen.sound_status == 1) 
						audio.Play ();
					StartCoroutine (OnOkClick ());
				}
			}
		}		
	}

	/// <summary>
	/// This also runs when the popup is destroyed, so the flag is cleared however the popup closes.
	/// </summary>
	void OnDisable(){
		h_FBLoadData.isLoginFailedCalled = false;
	}

	IEnumerator OnOkClick(){

		yield return new WaitForSeconds (0.5f);

		s_mainCamera.increase_count = 1;
		s_menu_scroll.pop_up_Flag = false;
		// The branch runs for 0 and 0.5, which are the only values this class assigns. With those
		// values, every close slides the popup out and destroys it.
		if (closePopupTime == 0 || closePopupTime == 0.5f) {
			if (scr_MC_Play.game_mode == 0) 
				s_menu_scroll.do_click = 0;
		
			iTween.MoveTo (gameObject, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.7f));
			yield return new WaitForSeconds (0.55f);
			// If the login page is still open, the overlay stays but moves back in depth.
			// Otherwise it fades to transparent over 0.5 seconds and is then deactivated.
			if (GameObject.Find ("FB_LoginPage") != null) {
				FB_Black.transform.position = new Vector3 (FB_Black.transform.position.x, FB_Black.transform.position.y, -8.8f);
			} else {
				FB_Black.SetActive (true);
				FB_Black.renderer.material.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				iTween.FadeTo (FB_Black, iTween.Hash ("a", 0, "time", 0.5f, "ignoretimescale", true, "easeType", "linear"));
				yield return new WaitForSeconds (0.55f);
				FB_Black.SetActive (false);
			}

			// Destroy takes effect at the end of the frame, and nothing below yields, so the
			// remaining lines still run in this frame.
			Destroy (gameObject);
			Resources.UnloadUnusedAssets ();
		} 


		// A pending free-gems or new pass popup is told to resume through setBool. The pop_up_Flag
		// set here is overwritten by the check below.
		if (GameObject.Find ("labPass_pop_up_free_gems(Clone)") != null) {
			GameObject.Find ("labPass_pop_up_free_gems(Clone)").SendMessage ("setBool");
			s_menu_scroll.pop_up_Flag = true;
		} else if (GameObject.Find ("labPass_pop_up_New(Clone)") != null) {
			GameObject.Find ("labPass_pop_up_New(Clone)").SendMessage ("setBool");
			s_menu_scroll.pop_up_Flag = true;
		}
		
		closePopupTime = 0.5f;

		s_menu_scroll.do_click = 0;
		if (GameObject.Find ("labPass_pop_up(Clone)") != null)	
			s_menu_scroll.pop_up_Flag = true;
		else
			s_menu_scroll.pop_up_Flag = false;

		// Back press is handed back to the menu unless the login page is still showing.
		if(GameObject.Find ("FB_LoginPage")!=null)
			s_touch_handler.allow_backPress = false;
		else
			s_touch_handler.allow_backPress = true;

	}

	public void showLog(string message){	
	}

}
