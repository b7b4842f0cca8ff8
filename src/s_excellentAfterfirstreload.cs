using UnityEngine;
using System.Collections;

// shown after the first free energy refill (k_ReloadFreeEnergyScript), then back to where the player was going
public class s_excellentAfterfirstreload : MonoBehaviour {

	private bool allow_click = true;

	IEnumerator Start () {
		tk2dSlicedSprite textBack = transform.FindChild("imgTextBackground").GetComponent<tk2dSlicedSprite>();
		textBack.scale = new Vector3(10.0f, 2.0f, 1.0f);
		textBack.transform.localPosition = new Vector3(0.0f, -0.18f, -0.5f);

		tk2dTextMesh messageText = textBack.transform.FindChild("messageText").GetComponent<tk2dTextMesh>();
		messageText.text = "Your Energy Has Been Refilled For Free,\nSave Your Energy For Future Levels.";
		messageText.scale = new Vector3(0.55f, 0.55f, 1.0f);
		messageText.Commit();

		tk2dTextMesh upperText_line = transform.FindChild("txtLine1").GetComponent<tk2dTextMesh>();
		upperText_line.text = "Excellent, Let's Go Play!";
		upperText_line.scale = new Vector3(0.62f, 0.62f, 1.0f);
		upperText_line.Commit();
		upperText_line.transform.localPosition = new Vector3(0.0f, 1.62f, -0.5f);

		GameObject.Find("reloadEnergyText").SetActive(false);

		tk2dTextMesh title_text = transform.FindChild("txtHeading").GetComponent<tk2dTextMesh>();
		title_text.text = "Energy Refilled";
		title_text.Commit();

		tk2dTextMesh btn_text = transform.FindChild("btn_ok").FindChild("txtReloadEnergy").GetComponent<tk2dTextMesh>();
		btn_text.text = "OK";
		btn_text.scale = new Vector3(0.7f, 0.7f, 1.0f);
		btn_text.Commit();

		textBack = null;
		messageText = null;
		upperText_line = null;
		title_text = null;
		btn_text = null;
		yield return new WaitForSeconds(0.5f);
		s_menu_scroll.pop_up_Flag = true;
	}

	void Update () {
		if(Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began) {
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, 10.0f) && hit.transform.name == "btn_ok" && allow_click) {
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
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1.0f));
			if(s_SettingScreen.sound_status == 1) {
				audio.Play();
			}
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(onClose());
		}
	}

	IEnumerator onClose () {
		string lastScreen = k_ReloadFreeEnergyScript.lastScreen;
		k_ReloadFreeEnergyScript.lastScreen = string.Empty;
		if(lastScreen == "mainScreen") {
			// the refill was asked for from the lab map: nothing more to open
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps", gameObject);
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
		}
		else if(lastScreen == "goalScreen") {
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps", gameObject);
			yield return new WaitForSeconds(0.3f);
			GameObject goal = (GameObject)Instantiate(Resources.Load("prefab/goalScreen"));
			goal.SetActiveRecursively(true);
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps", goal);
			goal = null;
		}
		else {
			// a level was chosen (level screen, level completed/failed, pause): on to its boost screen
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps", gameObject);
			yield return new WaitForSeconds(0.3f);
			GameObject power_screen;
			if(GameObject.Find("menu").transform.FindChild("power_screen") == null) {
				power_screen = (GameObject)Instantiate(Resources.Load("power_screen"));
				power_screen.transform.parent = GameObject.Find("menu").transform;
				power_screen.name = "power_screen";
				Destroy(power_screen.GetComponent<PoolObject>());
			} else {
				power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
			}
			power_screen.SetActiveRecursively(true);
			power_screen.SendMessage("checkForPowerUnlock");
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps", power_screen);
			power_screen = null;
		}
	}
}
