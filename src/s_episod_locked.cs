using UnityEngine;
using System.Collections;

// alert shown when a locked lab or level is tapped
public class s_episod_locked : MonoBehaviour {

	private bool allow_click = true;

	void Start () {
		bool levelScreen = GameObject.Find("level_screen") != null;

		tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title_text.text = levelScreen ? "Level Locked!" : "Lab Locked!";
		title_text.Commit();

		tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text = levelScreen ? "Complete The Previous Levels\nTo Unlock This Level." : "Complete The Previous Lab\nTo Unlock This Lab.";
		message_text.Commit();

		tk2dSprite btn_ok = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		btn_ok.spriteId = btn_ok.GetSpriteIdByName("buy-btn");
		tk2dTextMesh btn_text = btn_ok.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		btn_text.text = "OK";
		btn_text.Commit();

		title_text = null;
		message_text = null;
		btn_ok = null;
		btn_text = null;
	}

	void Update () {
		if(Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit) && hit.transform.name == "btn_ok" && allow_click) {
					StartCoroutine(touch_handler(hit.transform.gameObject));
				}
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine(onClose());
		}
	}

	IEnumerator touch_handler (GameObject Btn) {
		if(Btn.name == "btn_ok" && allow_click) {
			allow_click = false;
			if(s_SettingScreen.sound_status == 1) {
				audio.Play();
			}
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(onClose());
		}
	}

	IEnumerator onClose () {
		bool levelScreen = GameObject.Find("level_screen") != null;
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		yield return new WaitForSeconds(0.5f);
		s_menu_scroll.pop_up_Flag = false;
		s_menu_scroll.do_click = 0;
		if(levelScreen) {
			s_level_lock.level_flag = true;
		}
	}
}
