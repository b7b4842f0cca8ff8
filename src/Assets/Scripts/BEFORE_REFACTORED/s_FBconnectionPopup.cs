/*
 * Shows the same connection-error text and OK button but does not slide in. On OK or Escape it
 * slides out to x = -25, sends OnConnectionError to the "menu" object and destroys itself.
 * alllow_click is set true only at the end of Start and cleared by the first accepted press.
 */
using UnityEngine;
using System.Collections;

public class s_FBconnectionPopup : MonoBehaviour {

	bool alllow_click;
	public string FB_Name = string.Empty;

	void Start () {
	
		tk2dTextMesh title  = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title.text = "Connection Error!";
		title.Commit();
		
		tk2dTextMesh message  = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message.text = "There Is A Problem Connectiong\n To The Internet.";
		message.Spacing = 0.03f;
		message.Commit();

		//Close button Setup
		tk2dSprite _btnClose = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		_btnClose.spriteId = _btnClose.GetSpriteIdByName("buy-btn");
		tk2dTextMesh  close_btn_text= _btnClose.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		close_btn_text.text = "OK";
		close_btn_text.Commit();

		_btnClose = null;
		close_btn_text = null;
		title = null;
		message = null;
        alllow_click = true;
	}
	
	void Update () {
	if(Input.touchCount>0)
		{
			Touch touch = Input.GetTouch(0);
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit) && hit.transform.name =="btn_ok" && alllow_click)
			{
				alllow_click = false;
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
				if( s_SettingScreen.sound_status==1)
					audio.Play();
				StartCoroutine(touch_handler());
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape) && alllow_click && s_touch_handler.allow_backPress)
		{
			alllow_click = false;
			StartCoroutine(touch_handler());
		}
	
	}
	
	IEnumerator touch_handler()
	{
		yield return new WaitForSeconds(0.5f);
		// ignoretimescale lets the slide-out run even while Time.timeScale is 0.
		iTween.MoveTo(transform.gameObject, iTween.Hash("x", -25, "easeType", "linear", "ignoretimescale", true, "time", 0.25f));
		GameObject.Find("menu").SendMessage("OnConnectionError");
		// The 0.5 s destroy delay is longer than the 0.25 s slide, so the animation finishes
		// before the object is removed.
		Destroy(transform.gameObject, 0.5f);

	} // coroutine touch handler ends
	
}
