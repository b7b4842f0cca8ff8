using UnityEngine;
using System.Collections;

// the settings screen (prefab/SettingScreen), opened from the main menu (s_touch_handler) and from the pause (s_pause)
public class s_SettingScreen : MonoBehaviour {

	// 1 = on, 0 = off; loaded from and saved to PlayerPrefs "setSoundStatus" / "setMusicStatus" by s_touch_handler, s_mainCamera and s_pause
	public static int sound_status = 1;
	public static int music_status = 1;
	private bool allow_click;

	void Start () {
		tk2dSprite soundButton = transform.FindChild("btn_sound_on").GetComponent<tk2dSprite>();
		soundButton.spriteId = soundButton.GetSpriteIdByName(sound_status == 1 ? "sound-on-btn" : "sound-off-btn");
		tk2dSprite musicButton = transform.FindChild("btn_music_on").GetComponent<tk2dSprite>();
		musicButton.spriteId = musicButton.GetSpriteIdByName(music_status == 1 ? "music-btn" : "music-off-btn");
		if (PlayerPrefs.GetInt("GoogleSignIn", 0) == 1) {
			tk2dTextMesh googleText = transform.FindChild("btn_google").FindChild("google_text").GetComponent<tk2dTextMesh>();
			googleText.text = "Log Out";
			googleText.Commit();
		}
		if (fbModule.userLoggedIn()) {
			Successfully_FBLogin();
		}
		allow_click = true;
	}

	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				if (touch.phase == TouchPhase.Began && hit.transform.tag == "GUI_Button") {
					StartCoroutine(touch_handler(hit.transform.gameObject));
				}
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine(OnBack());
		}
	}

	IEnumerator touch_handler (GameObject Btn) {
		if (Btn.name == "btn_sound_on" && allow_click) {
			tk2dSprite soundButton = Btn.GetComponent<tk2dSprite>();
			if (sound_status == 1) {
				audio.Play();
				sound_status = 0;
				Camera.main.audio.volume = 0.0f;
				Camera.main.audio.enabled = false;
				soundButton.spriteId = soundButton.GetSpriteIdByName("sound-off-btn");
			} else {
				sound_status = 1;
				Camera.main.audio.volume = 1.0f;
				Camera.main.audio.enabled = true;
				soundButton.spriteId = soundButton.GetSpriteIdByName("sound-on-btn");
			}
			PlayerPrefs.SetInt("setSoundStatus", sound_status);
		} else if (Btn.name == "btn_music_on" && allow_click) {
			if (sound_status == 1) {
				audio.Play();
			}
			tk2dSprite musicButton = Btn.GetComponent<tk2dSprite>();
			if (music_status == 1) {
				music_status = 0;
				GameObject.Find("menu").audio.enabled = false;
				musicButton.spriteId = musicButton.GetSpriteIdByName("music-off-btn");
			} else {
				music_status = 1;
				AudioSource menuAudio = GameObject.Find("menu").audio;
				menuAudio.enabled = true;
				if (!menuAudio.isPlaying) {
					menuAudio.Play();
				}
				musicButton.spriteId = musicButton.GetSpriteIdByName("music-btn");
			}
			PlayerPrefs.SetInt("setMusicStatus", music_status);
		} else if ((Btn.name == "btn_reset" || Btn.name == "btn_restore" || Btn.name == "btn_google" || Btn.name == "btn_fb" || Btn.name == "btn_back") && allow_click) {
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (sound_status == 1) {
				audio.Play();
			}
			yield return new WaitForSeconds(0.5f);
			if (Btn.name == "btn_reset") {
				GameObject resetGame = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				resetGame.AddComponent<s_resetGame>().reset = true;
				resetGame = null;
			} else if (Btn.name == "btn_restore") {
				// the answer: s_touch_handler's onRestore (InAppShopController.OnRestored) or its RestoreTimeOut, then setBool
				PlayerPrefs.SetString("GotInappResponce", "Clicked");
				Camera.main.SendMessage("RestoreTimeOut");
				InAppShopController.Instance.Restore();
			} else if (Btn.name == "btn_google") {
				// the answer: s_touch_handler's GoogleServicesStuff writes "Log Out" here, s_notEnoughNote's note sends setBool
				if (PlayerPrefs.GetInt("GoogleSignIn", 0) == 0) {
					s_mainCamera.increase_count = 0;
					s_mainCamera.google_btn_pressed = 1;
					Camera.main.SendMessage("GPGS_thresholdTime");
					GameServices.instance.RequestManager("abc");
				} else {
					allow_click = true;
				}
			} else if (Btn.name == "btn_fb") {
				GameObject.Find("menu").SendMessage("FacebookLogin");
				allow_click = true;
			} else {
				StartCoroutine(OnBack());
			}
		}
	}

	// back to where the screen was opened: the pause during a level, else the main menu
	IEnumerator OnBack () {
		if (scr_MC_Play.game_mode == 1) {
			s_touch_handler.closePopupTime = 0.3f;
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps", this.gameObject);
			yield return new WaitForSeconds(0.3f);
			GameObject pause = (GameObject)Instantiate(Resources.Load("prefab/pause"));
			Camera.main.SendMessage("OpenPopUps", pause);
			pause = null;
		} else {
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps", this.gameObject);
			s_menu_scroll.do_click = 0;
		}
	}

	void Successfully_FBLogin () {
		transform.FindChild("btn_fb").gameObject.SetActive(false);
		allow_click = true;
	}

	void setBool () {
		allow_click = true;
	}
}
