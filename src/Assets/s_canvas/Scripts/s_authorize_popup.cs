/*
 * Shows a yes/no popup that asks the player to allow posting on their behalf. Start sets the
 * shared menu-popup flags and fills in the labels. It renames the scene's existing btn_ok sprite
 * to btn_yes and clones it as btn_no. Update starts touch_handler when a button is touched, or
 * starts OnNoClick directly on Escape. Only a Yes touch requests publish permissions through
 * fbModule, and both buttons end in OnNoClick, which closes the popup. allow_click is cleared by
 * the first accepted Yes, No or Escape, so later input is ignored.
 */
using UnityEngine;
using System.Collections;

public class s_authorize_popup : MonoBehaviour {

	private GameObject btn_yes;
	private GameObject btn_no;
	/// <summary>
	/// One-shot input guard: set true at the end of Start and cleared by the first accepted Yes, No
	/// or Escape.
	/// </summary>
	private bool allow_click;
	private GameObject FB_Black;
	
	// Use this for initialization
	void Start () {
		// Marks a popup as open for the menu scripts; OnNoClick clears both of these flags after
		// closing.
		s_menu_scroll.pop_up_Flag = true;
		s_menu_scroll.do_click = 1;
		
		var lbl_title = this.transform.FindChild ("title_text").GetComponent<tk2dTextMesh>();
		var lbl_Message = this.transform.FindChild ("message_text").GetComponent<tk2dTextMesh>();
		lbl_title.text = "Note!";
		lbl_title.Commit();
        lbl_Message.text = "Zombie Ragdoll Would Like To Post On Your\nBehalf On Facebook. Select 'Yes'\nSo Your Friends Can See Your Level Progress.";
		lbl_Message.LineSpacing = 0.1f;
		lbl_Message.Commit();
		
		btn_yes = GameObject.Find ("btn_ok");
		var sprite = btn_yes.GetComponent<tk2dSprite> ();
		// Component.name sets the GameObject's name, so the raycast checks in Update and
		// touch_handler match the renamed object as "btn_yes".
		sprite.name = "btn_yes";		
		sprite.spriteId = sprite.GetSpriteIdByName ("buy-btn");
		var btn_text = sprite.transform.GetChild (0).GetComponent<tk2dTextMesh> ();	
		btn_text.text = "YES";
		btn_text.Commit();
		
		// The clone copies the sprite, which already shows YES, so only its label has to be
		// changed to NO.
		btn_no = Instantiate(btn_yes.gameObject) as GameObject;
		btn_no.name = "btn_no";
		btn_no.transform.parent = this.transform;
		btn_text = btn_no.transform.GetChild (0).GetComponent<tk2dTextMesh> (); 
		btn_text.text = "NO";
		btn_text.Commit();
		
		// Yes goes to the right at x 1.3 and No to the left at x -1.3, on the same row at y -1.89.
		sprite.transform.localPosition = new Vector3(1.3f, -1.89f, sprite.transform.localPosition.z );
		btn_no.transform.localPosition = new Vector3(-1.3f, -1.89f, -1 );

        allow_click = true;
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.touchCount > 0){  
			var touch = Input.GetTouch (0); 
			// Reacts only when a touch is released or cancelled, not while the finger is still
			// down.
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) { 
				var ray = Camera.main.ScreenPointToRay (touch.position); 
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit)) {
					if(hit.transform.name == "btn_yes" || hit.transform.name == "btn_no"){
						if(allow_click){					
							StartCoroutine(touch_handler(hit.transform.gameObject));	
						}
					}					
				}
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape)){
			if (allow_click && s_touch_handler.allow_backPress) {
				allow_click = false;
				StartCoroutine(OnNoClick());
			}
		}
	}
	
	IEnumerator touch_handler(GameObject Btn){
		this.transform.audio.clip = Resources.Load("MainButton") as AudioClip;
		this.audio.clip = Resources.Load("MainButton") as AudioClip;
		// allow_click is checked again because several touches can start this coroutine before the
		// first run clears the flag.
		if(Btn.name  == "btn_yes" && allow_click){
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				this.audio.Play ();
			}		
			// The short wait lets the punch animation and click sound start before the permission
			// request.
			yield return new WaitForSeconds(0.2f);
			fbModule.askPublishPermissions();	
			yield return new WaitForSeconds(0.3f);
			StartCoroutine(OnNoClick());
		}else if(Btn.name  == "btn_no" && allow_click){
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				this.audio.Play ();
			}
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(OnNoClick());
		}
	}
	
	IEnumerator OnNoClick(){
		// When the popup came from the level-complete screen, this branch restores that screen,
		// re-enables its share button's collider and hides the FB_Black overlay.
		if(h_FBLoadData.FB_lastScreen.Equals("levelComplete")){
			((GameObject.Find("menu").transform.FindChild("level_completed")).gameObject).SendMessage("setBool");
			((GameObject.Find("menu").transform.FindChild("level_completed").FindChild("FB_Share_Score")).gameObject).collider.enabled = true;
			h_FBLoadData.FB_lastScreen = string.Empty;
            GameObject FbBlack_ = (GameObject.Find("otherScreen").transform.FindChild("FB_Black")).gameObject;
            FbBlack_.transform.localPosition = new Vector3(0, 0, -8.8f);
			FbBlack_.SetActive(false);
			FbBlack_ = null;
			// A shorter close time is used when returning to level-complete than on the default
			// 0.5 path.
			s_touch_handler.closePopupTime = 0.3f;
		}else{
			s_touch_handler.closePopupTime = 0.5f;
		}
		 
		Camera.main.SendMessage("ClosePopUps", this.transform.gameObject); 
		yield return new WaitForSeconds(0.2f);
		
		// Waits 0.2s after ClosePopUps before telling the menu that no popup is open.
		s_menu_scroll.pop_up_Flag = false;
		s_menu_scroll.do_click = 0;
	}
	
	/// <summary>
	/// The FB_Black overlay is hidden whenever this popup is disabled, whichever path closed it.
	/// </summary>
	void OnDisable () {
        GameObject FbBlack_ = (GameObject.Find("otherScreen").transform.FindChild("FB_Black")).gameObject;
        Debug.Log(FbBlack_.name);
        FbBlack_.SetActive(false);
	}
}
