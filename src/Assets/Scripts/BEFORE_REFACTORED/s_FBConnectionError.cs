/*
 * Shows a connection-error popup: Start fills the title, message and an OK button, then slides the
 * popup to x = 0. Tapping OK or pressing Escape (when s_touch_handler.allow_backPress allows it)
 * clears alllow_click and runs touch_handler. After 0.5 s it returns to the popup named in the
 * static lastPopUp. "FBoutOfEnergy" opens a new energy_pop_up, while "allLevelComplete" reopens
 * the existing clone and sends it setBool. Any other value leaves the popup open.
 */
using UnityEngine;
using System.Collections;

public class s_FBConnectionError : MonoBehaviour 
{

	bool alllow_click=true;
	public static string lastPopUp;
	//Start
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
		iTween.MoveTo(transform.gameObject, iTween.Hash("x", 0, "time", 0.3f, "easeType", "linear"));
	}// Start() ends
	
	
	
	//Update
	void Update()
	{
		//If Click
		if(Input.touchCount>0)
		{
			// Any touch phase counts, so a tap fires as soon as the finger lands.
			Touch touch = Input.GetTouch(0);
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			RaycastHit hit;
			// The ray has no distance limit and the button is matched by name.
			if(Physics.Raycast(ray, out hit) && hit.transform.name =="btn_ok" && alllow_click)
			{
				alllow_click = false;
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
				if( s_SettingScreen.sound_status==1)
					audio.Play();
				StartCoroutine(touch_handler());
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape)&& alllow_click  && s_touch_handler.allow_backPress)
		{
			alllow_click = false;
			StartCoroutine(touch_handler());
		}
	}// Update() ends

	//Touch handler
	IEnumerator touch_handler()
	{
		// The 0.5 s wait lets the punch animation play before the popup changes.
		yield return new WaitForSeconds(0.5f);	
		if(lastPopUp == "FBoutOfEnergy")
		{
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);	
			yield return new WaitForSeconds(0.3f);	
			s_touch_handler.openPopupTime = 0.3f;	
			GameObject energyPopup  = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
			Camera.main.SendMessage("OpenPopUps",energyPopup);	
			energyPopup = null;
		}else if(lastPopUp == "allLevelComplete")
		{
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);	
			yield  return new WaitForSeconds(0.3f);
			// The allLevelComplete clone is found by name twice, so it must still be in the scene.
			Camera.main.SendMessage("OpenPopUps",GameObject.Find("allLevelComplete(Clone)"));
			GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
		}
	}//Touch handler ends
}
