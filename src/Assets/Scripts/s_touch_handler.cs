/*
 * Runs the main menu of a Unity scene. On start it restores audio and menu state. It turns taps on
 * named menu and level buttons into screen changes and popups, and it answers store, sign-in,
 * restore and goal messages by name. Popups share one animation scheme in OpenPopUps and
 * ClosePopUps: each popup slides between x = 20 and x = -20, and the static openPopupTime and
 * closePopupTime set both the slide length and whether the dimming backdrop is used. Much shared
 * state lives in static flags on other classes, chiefly s_menu_scroll.pop_up_Flag and do_click,
 * and in PlayerPrefs keys. Completed goals are queued, animated in turn and then replaced from the
 * goalInfo table, and unlocked powers fill the levelPowers table once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class s_touch_handler : MonoBehaviour {
	private AudioClip episod_select;
	private AudioClip level_select;
	private AudioClip pop_up_in;
	private AudioClip tap_sound;
	/// <summary>
	/// Dimming overlay under "otherScreen". Popups fade it in when they open and out when they
	/// close, but only while the timing values hold their defaults.
	/// </summary>
	private GameObject black_back;
	/// <summary>
	/// Separate overlay used by OpenFbPopUp, CloseFbPopUp and the loading indicator. Each caller
	/// moves its z position so it sits behind the right popup.
	/// </summary>
	private GameObject FB_Black;
	/// <summary>
	/// Store panel under "otherScreen". It is activated before LoadCoinData or OnPurchaseCompleted
	/// is sent, because Unity does not send messages to inactive objects.
	/// </summary>
	private GameObject go_inApp;
	/// <summary>
	/// Root "menu" object. Its AudioSource carries the background music that every popup method
	/// switches.
	/// </summary>
	private GameObject menu;
	/// <summary>
	/// Slide-in length for the next popup. Only 0 or 0.7 also fades in the backdrop and pauses menu
	/// music. OpenPopUps and OpenFbPopUp set it back to 0.7 after each use, so a caller that wants
	/// a plain slide must set another value just before opening.
	/// </summary>
	public static float openPopupTime = 0.70f;
	/// <summary>
	/// Same role for closing: only 0 or 0.5 fades the backdrop out and restores music. It starts at
	/// 0.7, which skips the backdrop, and every close resets it to 0.5. InappPurchaseCompleted sets
	/// 0.3 for a quick close.
	/// </summary>
	public static float closePopupTime = 0.70f;
	/// <summary>
	/// Cleared while a social popup is open and set again when CloseFbPopUp runs.
	/// </summary>
	public static bool allow_backPress = true;
	public static List<fbModule.Life> appRequestsDataOff = new List<fbModule.Life>();
	/// <summary>
	/// Queue of goal slot indexes waiting for the completion animation. The head is shown first,
	/// and fillNewData clears the list once every entry has been shown.
	/// </summary>
	private List<int> goalToComplete = new List<int>();
	/// <summary>
	/// Position in goalToComplete of the goal currently animating.
	/// </summary>
	private int currentGoal;

	/// <summary>
	/// Runs once as a coroutine. It caches scene objects, finds the first locked episode and
	/// restores music. After a one-second pause it enables the menu scripts and shows any pending
	/// unlock, authorize or sign-in flow.
	/// </summary>
	private IEnumerator Start() {
		PlayerPrefs.SetInt("EpisodeInAppDone", 1);
		GameObject otherScreen = GameObject.Find("otherScreen");
		black_back = otherScreen.transform.FindChild("balck_back").gameObject;
		Camera.main.gameObject.AddComponent<fbModule>();
		fbModule.currentUserInfo = true;
		// The episode count is lastLevel / 20 rounded up, so 100 gives 5 and 101 gives 6. The
		// first episode whose status key is 0 becomes currentLockedLab; if none is 0, the value is
		// left unchanged.
		for (int i = 1; i <= Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString()) / 20f); i++) {
			if (PlayerPrefs.GetInt("episod_" + i + "_status", 0) == 0) {
				fbModule.currentLockedLab = i;
				break;
			}
		}
		if (s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()) {
			SendMessage("initializeFacebook");
		}
		// Raises the launch counter to at least 2, so the block that follows runs on every Start.
		if (PlayerPrefs.GetInt("gameLoadCount", 0) <= 1) {
			PlayerPrefs.SetInt("gameLoadCount", 2);
		}
		if (PlayerPrefs.GetInt("gameLoadCount", 0) > 1) {
			menu = GameObject.Find("menu");
			menu.name = "menu";
			GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
			s_SettingScreen.sound_status = PlayerPrefs.GetInt("setSoundStatus", 1);
			s_SettingScreen.music_status = PlayerPrefs.GetInt("setMusicStatus", 1);
			// Music setting 1 plays the main-screen track. Setting 0 still loads the clip but
			// disables the AudioSource, so code that enables the source later finds a clip in
			// place.
			if (s_SettingScreen.music_status == 1) {
				menu.audio.enabled = true;
				menu.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
				menu.audio.Play();
			} else if (s_SettingScreen.music_status == 0) {
				menu.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
				menu.GetComponent<AudioSource>().enabled = false;
			}
			menu.audio.volume = PlayerPrefs.GetFloat("setVolume", 1f);
			otherScreen = GameObject.Find("otherScreen");
			black_back = otherScreen.transform.FindChild("balck_back").gameObject;
			FB_Black = otherScreen.transform.FindChild("FB_Black").gameObject;
			go_inApp = otherScreen.transform.FindChild("inapp").gameObject;
			// The menu scripts are enabled only after this one-second pause. Any unlock popup
			// opened below disables them again while it is shown.
			yield return new WaitForSeconds(1f);
			main_Screen.GetComponent<s_menu>().enabled = true;
			main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
			int ticketAceepted = 0;
			// Accepted tickets are used up here: the count is reset as soon as the check passes,
			// so one batch of tickets leads to at most one unlock attempt.
			if (fbModule.checkTicketsAcceptedCount(1)) {
				fbModule.resetTicketCount();
				ticketAceepted = 1;
			}
			if (PlayerPrefs.GetInt("episodToUnlock", 0) != 0 || ticketAceepted == 1) {
				int episod_to_unlock = 0;
				if (ticketAceepted == 1) {
					// The search starts at episode 3. For example, if episodes 3 and 4 are locked,
					// episode 3 is chosen, and the popup opens only if last_played_level equals (3
					// - 1) * 20 = 40.
					for (int i = 3; i <= Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString()) / 20f); i++) {
						if (PlayerPrefs.GetInt("episod_" + i + "_status", 0) == 0) {
							episod_to_unlock = i;
							break;
						}
					}
					if (episod_to_unlock != 0 && PlayerPrefs.GetInt("last_played_level", 1) == (episod_to_unlock - 1) * 20) {
						main_Screen.GetComponent<s_menu>().enabled = false;
						main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = false;
						GameObject episodUnlock = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
						openPopupTime = 0.7f;
						StartCoroutine(OpenPopUps(episodUnlock));
						episodUnlock = null;
					}
				} else if (PlayerPrefs.GetInt("episodToUnlock", 0) == 2 || PlayerPrefs.GetInt("EpisodeInAppDone", 0) == 1) {
					main_Screen.GetComponent<s_menu>().enabled = false;
					main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = false;
					GameObject episodUnlock = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
					openPopupTime = 0.7f;
					StartCoroutine(OpenPopUps(episodUnlock));
					episodUnlock = null;
				}
			}
			main_Screen = null;
			// Loads the sound clips that Btn_Clicked and the popup methods pass to PlayOneShot.
			episod_select = (AudioClip)Resources.Load("EpisodeSelection");
			level_select = (AudioClip)Resources.Load("LevelSelectionButton");
			pop_up_in = (AudioClip)Resources.Load("PopupScreen");
			tap_sound = (AudioClip)Resources.Load("MainButton");
		}
		// Setup that opens gameplay straight away. It resets the episode and level selectors to
		// the first level, creates the "main" object and picks gameplay music by special mode or
		// country code. It then asks the main camera to build the level.
		if (PlayerPrefs.GetInt("gameLoadCount", 0) == 1) {
			menu = GameObject.Find("menu");
			GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
			s_menu.episod_no = 1;
			LevelEditor.EditLevel_ID = "1";
			ReadFullLevel.episod_id = 0;
			otherScreen = GameObject.Find("otherScreen");
			black_back = otherScreen.transform.FindChild("balck_back").gameObject;
			FB_Black = otherScreen.transform.FindChild("FB_Black").gameObject;
			go_inApp = otherScreen.transform.FindChild("inapp").gameObject;
			s_SettingScreen.sound_status = PlayerPrefs.GetInt("setSoundStatus", 1);
			s_SettingScreen.music_status = PlayerPrefs.GetInt("setMusicStatus", 1);
			GameObject main = (GameObject)Instantiate(Resources.Load("main"));
			main.name = "main";
			episod_select = (AudioClip)Resources.Load("EpisodeSelection");
			level_select = (AudioClip)Resources.Load("LevelSelectionButton");
			pop_up_in = (AudioClip)Resources.Load("PopupScreen");
			tap_sound = (AudioClip)Resources.Load("MainButton");
			s_menu_scroll.do_click = 2;
			// Calling SetActiveRecursively(false) and then SetActive(true) leaves the menu root
			// active with all its children hidden, so the root's AudioSource can still play.
			menu.SetActiveRecursively(false);
			menu.SetActive(true);
			menu.audio.enabled = true;
			menu.audio.volume = PlayerPrefs.GetFloat("setVolume", 1f);
			// Special mode takes priority over country code: any non-empty specialMode selects the
			// halloweenBG clip.
			if (SocialHandler.specialMode != string.Empty) {
				menu.audio.clip = (AudioClip)Resources.Load("halloweenBG");
			} else if (SocialHandler.CountryCode == "in") {
				menu.audio.clip = (AudioClip)Resources.Load("IndianBG1");
			} else {
				menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
			}
			menu.audio.Play();
			GameObject.Find("gameplay_top").SetActiveRecursively(true);
			Camera.main.SendMessage("SetupLevel");
			Camera.main.SendMessage("init_gameplay");
			Camera.main.SendMessage("setBackGrounds");
			Camera.main.SendMessage("scoreTimer", SendMessageOptions.RequireReceiver);
			// Resets the power counters for the new game: sticky_power starts at 10 and the others
			// at -1.
			scr_CannonMove.magnet_power = -1;
			scr_CannonMove.sticky_power = 10;
			scr_CannonMove.trj_power = -1;
			scr_CannonMove.ghost_power = -1;
			scr_CannonMove.skip_power = -1;
			scr_CannonMove.ttr_power = -1;
		}
		// The authorize popup appears only when online and logged in, with authorize_session 3 and
		// HavePermission 1. pop_up_Flag and do_click are set before the popup is created.
		if (s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn() && PlayerPrefs.GetInt("authorize_session") == 3 && PlayerPrefs.GetInt("HavePermission", 0) == 1) {
			yield return new WaitForSeconds(0.3f);
			s_menu_scroll.pop_up_Flag = true;
			s_menu_scroll.do_click = 1;
			GameObject authorizePopUp = (GameObject)Instantiate(Resources.Load("prefab/authorizePopUp"));
			authorizePopUp.AddComponent<s_authorize_popup>();
			openPopupTime = 0.7f;
			Camera.mainCamera.SendMessage("OpenPopUps", authorizePopUp);
			authorizePopUp = null;
		}
		// Automatic sign-in attempt. It runs while gamelunchCountgooglelogin is at most 1, the
		// device is online and GoogleSignIn is 0, and it then stores 2 so the attempt is not
		// repeated. When offline the counter is untouched, so the attempt is left for a later
		// Start.
		if (PlayerPrefs.GetInt("gamelunchCountgooglelogin", 0) <= 1 && s_mainCamera.isInternetAvailable() && PlayerPrefs.GetInt("GoogleSignIn", 0) == 0) {
			s_mainCamera.increase_count = 0;
			s_mainCamera.google_btn_pressed = 1;
			StartCoroutine(Camera.main.GetComponent<s_mainCamera>().GPGS_thresholdTime());
			s_mainCamera.isGoogleAds = true;
			GameServices.instance.RequestManager("abc");
			PlayerPrefs.SetInt("gamelunchCountgooglelogin", 2);
		}
	}

	/// <summary>
	/// Opens the store panel and, half a second later, sends LoadCoinData with this coroutine's
	/// code. RequireReceiver makes Unity log an error if nothing on the panel handles the message.
	/// </summary>
	private IEnumerator BuyPower() {
		go_inApp.SetActive(true);
		s_menu_scroll.pop_up_Flag = true;
		int inAppValue = 2;
		yield return new WaitForSeconds(0.5f);
		go_inApp.SendMessage("LoadCoinData", inAppValue, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// Same as BuyPower but with code 3. The panel is activated again after the wait, so it is
	/// active when the message is sent even if it was hidden during the pause.
	/// </summary>
	private IEnumerator OutOfCoins() {
		go_inApp.SetActive(true);
		s_menu_scroll.pop_up_Flag = true;
		int inAppValue = 3;
		yield return new WaitForSeconds(0.5f);
		go_inApp.SetActive(true);
		go_inApp.SendMessage("LoadCoinData", inAppValue, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// Variant of OutOfCoins that passes code 4.
	/// </summary>
	private IEnumerator OutOfGems() {
		go_inApp.SetActive(true);
		s_menu_scroll.pop_up_Flag = true;
		int inAppValue = 4;
		yield return new WaitForSeconds(0.5f);
		go_inApp.SetActive(true);
		go_inApp.SendMessage("LoadCoinData", inAppValue, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// Started by name, so StopCoroutine("callunlockHalloween") can cancel it during the
	/// half-second delay.
	/// </summary>
	public void Unlock_halloweenFrom_gamecomplete() {
		StartCoroutine("callunlockHalloween");
	}

	private IEnumerator callunlockHalloween() {
		yield return new WaitForSeconds(0.5f);
		unlockHalloween();
	}

	/// <summary>
	/// Marks episode 0 as unlocked, turns special mode on and switches from the main screen to the
	/// level screen for episode 0. It follows the same steps as the episode-button path in
	/// Btn_Clicked.
	/// </summary>
	private void unlockHalloween() {
		PlayerPrefs.SetInt("episod_0_status", 1);
		SocialHandler.specialMode = "halloween";
		GameObject menuObject = GameObject.Find("menu");
		GameObject mainScreen = menuObject.transform.FindChild("main_screen").gameObject;
		mainScreen.SetActiveRecursively(false);
		mainScreen.GetComponent<s_menu>().enabled = false;
		mainScreen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = false;
		s_levelPower.levelPower_Active = false;
		s_menu_scroll.pop_up_Flag = false;
		GameObject levelScreen = menuObject.transform.FindChild("level_screen").gameObject;
		levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
		levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
		levelScreen.SetActiveRecursively(true);
		s_level_lock.level_flag = true;
		PlayerPrefs.SetInt("active_episod", 0);
		s_menu.newGoal = 0;
		mainScreen = null;
		levelScreen = null;
	}

	/// <summary>
	/// Slides the popup off to x = -20 over closePopupTime - 0.1 seconds: 0.4 s with the default
	/// 0.5, or 0.2 s with the 0.3 used after a purchase. With 0 or 0.5 it also fades the backdrop
	/// from opaque to clear over 0.5 s, waits 0.55 s and restores music. Any other value just waits
	/// 0.5 s.
	/// </summary>
	private IEnumerator ClosePopUps(GameObject t) {
		iTween.MoveTo(t, iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", true, "time", closePopupTime - 0.1f));
		// pop_up_Flag is released only in menu mode (game_mode 0); during gameplay it is left
		// unchanged.
		if (scr_MC_Play.game_mode == 0) {
			s_menu_scroll.pop_up_Flag = false;
		}
		if (closePopupTime == 0f || closePopupTime == 0.5f) {
			black_back.SetActive(true);
			// The backdrop starts fully opaque and is moved forward to z -4.7 before fading to
			// alpha 0.
			black_back.renderer.material.color = new Color(1f, 1f, 1f, 1f);
			black_back.transform.localPosition = new Vector3(0f, 0f, -4.7f);
			iTween.FadeTo(black_back, iTween.Hash("a", 0, "time", 0.5f, "ignoretimescale", true, "easeType", "linear"));
			yield return new WaitForSeconds(0.55f);
			if (s_SettingScreen.music_status == 1) {
				menu.audio.enabled = true;
				// Matches the music to the mode. In gameplay (1) it switches to the regional
				// gameplay track unless one is already loaded, then to halloweenBG if a special
				// mode is set. In the menu (0) it switches to MainScreenBG. The final Play covers
				// a correct clip that was loaded but stopped.
				if (scr_MC_Play.game_mode == 1 && !menu.audio.clip.name.Contains("GameplayBG-ZR") && !menu.audio.clip.name.Contains("IndianBG1")) {
					if (SocialHandler.CountryCode == "in") {
						menu.audio.clip = (AudioClip)Resources.Load("IndianBG1");
					} else {
						menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
					}
					menu.audio.Play();
				}
				if (scr_MC_Play.game_mode == 1 && !menu.audio.clip.name.Contains("halloweenBG") && SocialHandler.specialMode != string.Empty) {
					menu.audio.clip = (AudioClip)Resources.Load("halloweenBG");
					menu.audio.Play();
				}
				if (scr_MC_Play.game_mode == 0 && !menu.audio.clip.name.Contains("MainScreenBG")) {
					menu.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
					menu.audio.Play();
				}
				if (!menu.audio.isPlaying) {
					menu.audio.Play();
				}
			}
			black_back.SetActive(false);
			// Assets are unloaded only when a popup other than power_screen closes.
			if (t.name != "power_screen") {
				Resources.UnloadUnusedAssets();
			}
		} else {
			yield return new WaitForSeconds(0.5f);
		}
		// Popups carrying s_doNotDestroy are parked back at x = 20 and deactivated: power_screen
		// at y 0.15 and z -5, others at z -7. All other popups are destroyed.
		if (t != null && t.GetComponent<s_doNotDestroy>() != null) {
			if (t.name == "power_screen") {
				t.transform.position = new Vector3(20f, 0.15f, -5f);
			} else {
				t.transform.position = new Vector3(20f, 0f, -7f);
			}
			iTween.Stop(t);
			t.SetActiveRecursively(false);
		} else if (t != null) {
			// A popup that is a child of the "inapp" panel hides that panel too; it stays inactive
			// until the next store call activates it.
			if (t.transform.parent != null && t.transform.parent.name == "inapp") {
				t.transform.parent.gameObject.SetActive(false);
			}
			try {
				iTween.Stop(t);
			} catch (UnityException ue) {
				Debug.LogError("Error : " + ue.StackTrace);
			}
			Destroy(t.gameObject);
		}
		// The sound sources OpenPopUps muted during gameplay get full volume back only on a
		// default-timed close with sound on.
		if (scr_MC_Play.game_mode == 1 && closePopupTime == 0.5f && s_SettingScreen.sound_status == 1) {
			foreach (AudioSource aGo in FindObjectsOfType(typeof(AudioSource)) as AudioSource[]) {
				if (aGo.name != "menu") {
					aGo.volume = 1f;
				}
			}
		}
		// Resets the close timing so the next close uses the default 0.5 s behaviour.
		closePopupTime = 0.5f;
	}

	/// <summary>
	/// Places the popup at x = 20 and slides it to x = 0 over openPopupTime - 0.25 seconds, which
	/// is 0.45 s by default. With sound on it plays the popup sound and waits 0.2 s before the
	/// backdrop step. It then waits another 0.2 s before muting gameplay sources.
	/// </summary>
	private IEnumerator OpenPopUps(GameObject t) {
		if (scr_MC_Play.game_mode == 0) {
			s_menu_scroll.pop_up_Flag = true;
		}
		t.transform.position = new Vector3(20f, 0f, t.transform.position.z);
		iTween.MoveTo(t, iTween.Hash("x", 0, "easeType", "linear", "ignoretimescale", true, "time", openPopupTime - 0.25f));
		if (t.name == "power_screen") {
			s_levelPower.level_power_flag = true;
		}
		if (s_SettingScreen.sound_status == 1) {
			audio.PlayOneShot(pop_up_in);
			Camera.main.audio.volume = 1f;
			yield return new WaitForSeconds(0.2f);
		}
		// The backdrop and the music pause happen only for 0 or 0.7. balck_back is looked up again
		// if the cached reference is null.
		if (openPopupTime == 0f || openPopupTime == 0.7f) {
			if (black_back == null) {
				black_back = GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject;
			}
			black_back.SetActive(true);
			black_back.renderer.material.color = new Color(1f, 1f, 1f, 0f);
			iTween.FadeTo(black_back, iTween.Hash("a", 1, "time", 0.7f, "ignoretimescale", true, "easeType", "linear"));
			// The clip is switched to the track for the current mode before the source is
			// disabled, so when the source is enabled later the right clip is already in place.
			if (s_SettingScreen.music_status == 1) {
				if (menu.audio.enabled) {
					if (scr_MC_Play.game_mode == 1 && !menu.audio.clip.name.Contains("GameplayBG-ZR") && !menu.audio.clip.name.Contains("IndianBG1")) {
						if (SocialHandler.CountryCode == "in") {
							menu.audio.clip = (AudioClip)Resources.Load("IndianBG1");
						} else {
							menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
						}
					}
					if (SocialHandler.specialMode != string.Empty && scr_MC_Play.game_mode == 1 && !menu.audio.clip.name.Contains("halloweenBG")) {
						menu.audio.clip = (AudioClip)Resources.Load("halloweenBG");
					}
					if (scr_MC_Play.game_mode == 0 && !menu.audio.clip.name.Contains("MainScreenBG")) {
						menu.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
					}
				}
				menu.audio.enabled = false;
			}
		}
		yield return new WaitForSeconds(0.2f);
		// During gameplay with sound on, every other AudioSource is set to volume 0, except the
		// menu source and those tagged popup or MainCamera.
		if (scr_MC_Play.game_mode == 1 && s_SettingScreen.sound_status == 1) {
			foreach (AudioSource aGo in FindObjectsOfType(typeof(AudioSource)) as AudioSource[]) {
				if (aGo.name != "menu" && aGo.tag != "popup" && aGo.tag != "MainCamera") {
					aGo.volume = 0f;
				}
			}
		}
		openPopupTime = 0.7f;
	}

	/// <summary>
	/// Runs straight through rather than as a coroutine. The popup slides in from x = 20 at y 0.15,
	/// back press is disabled, and FB_Black is placed at z -6.7, or at -8.8 for FB_LoginPage. The
	/// popup's own FB_Black_bg child is made transparent at once and faded back to opaque over 0.3
	/// s.
	/// </summary>
	private void OpenFbPopUp(GameObject t) {
		if (t.transform.FindChild("FB_Black_bg") != null) {
			iTween.FadeTo(t.transform.FindChild("FB_Black_bg").gameObject, 0f, 0f);
		}
		t.transform.position = new Vector3(20f, 0.15f, t.transform.position.z);
		iTween.MoveTo(t, iTween.Hash("x", 0, "easeType", "linear", "ignoretimescale", true, "time", openPopupTime - 0.25f));
		allow_backPress = false;
		s_mainCamera.increase_count = 0;
		FB_Black.transform.localPosition = new Vector3(0f, 0f, -6.7f);
		if (t.name == "FB_LoginPage") {
			FB_Black.transform.localPosition = new Vector3(0f, 0f, -8.8f);
		}
		if (s_SettingScreen.sound_status == 1) {
			audio.PlayOneShot(pop_up_in);
			Camera.main.audio.volume = 1f;
		}
		s_menu_scroll.pop_up_Flag = true;
		// With default timing the shared overlay fades in over 0.7 s, and in menu mode do_click is
		// set to 1.
		if (openPopupTime == 0f || openPopupTime == 0.7f) {
			if (scr_MC_Play.game_mode == 0) {
				s_menu_scroll.do_click = 1;
			}
			FB_Black.SetActive(true);
			FB_Black.renderer.material.color = new Color(1f, 1f, 1f, 0f);
			iTween.FadeTo(FB_Black, iTween.Hash("a", 1, "time", 0.7f, "ignoretimescale", true, "easeType", "linear"));
		}
		// Menu music is paused only in menu mode; gameplay sound is left alone here.
		if (s_SettingScreen.music_status == 1 && scr_MC_Play.game_mode == 0 && menu.audio.enabled) {
			menu.audio.enabled = false;
		}
		openPopupTime = 0.7f;
		if (t.transform.FindChild("FB_Black_bg") != null) {
			iTween.FadeTo(t.transform.FindChild("FB_Black_bg").gameObject, 1f, 0.3f);
		}
	}

	/// <summary>
	/// Undoes OpenFbPopUp. It fades FB_Black_bg out, slides the popup to x = -20 and clears
	/// pop_up_Flag. For closePopupTime 0 or 0.5 it fades FB_Black out over 0.5 s and then hides it.
	/// The popup object itself is not destroyed here.
	/// </summary>
	private IEnumerator CloseFbPopUp(GameObject t) {
		if (t.transform.FindChild("FB_Black_bg") != null) {
			iTween.FadeTo(t.transform.FindChild("FB_Black_bg").gameObject, 0f, 0.3f);
		}
		iTween.MoveTo(t, iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", true, "time", closePopupTime - 0.1f));
		s_mainCamera.increase_count = 1;
		s_menu_scroll.pop_up_Flag = false;
		if (closePopupTime == 0f || closePopupTime == 0.5f) {
			if (scr_MC_Play.game_mode == 0) {
				s_menu_scroll.do_click = 0;
			}
			FB_Black.SetActive(true);
			FB_Black.renderer.material.color = new Color(1f, 1f, 1f, 1f);
			iTween.FadeTo(FB_Black, iTween.Hash("a", 0, "time", 0.5f, "ignoretimescale", true, "easeType", "linear"));
			yield return new WaitForSeconds(0.55f);
			FB_Black.SetActive(false);
			Resources.UnloadUnusedAssets();
		}
		// Menu music comes back only in menu mode with music on. allow_backPress and
		// closePopupTime are restored last, after any fade wait.
		if (s_SettingScreen.music_status == 1 && scr_MC_Play.game_mode == 0 && !menu.audio.enabled) {
			menu.audio.enabled = true;
		}
		allow_backPress = true;
		closePopupTime = 0.5f;
	}

	/// <summary>
	/// Caps energy at FullEnergy, refreshes the coin, gem and energy labels, recolours the energy
	/// button and writes all three totals to PlayerPrefs. The "#,###0" format groups thousands and
	/// always shows at least one digit: 1234567 gives "1,234,567" and 0 gives "0".
	/// </summary>
	private void update_Data() {
		if (s_mainCamera.energy > s_mainCamera.FullEnergy) {
			s_mainCamera.energy = s_mainCamera.FullEnergy;
		}
		GameObject buttons = GameObject.Find("menu").transform.FindChild("buttons").gameObject;
		GameObject energyButton = GameObject.Find("menu").transform.FindChild("btn_energy").gameObject;
		// The buttons and every child of the energy button are reactivated only in menu mode; in
		// gameplay the labels are still updated.
		if (scr_MC_Play.game_mode == 0) {
			buttons.SetActiveRecursively(true);
			energyButton.SetActive(true);
			for (int index = 0; index <= energyButton.transform.GetChildCount() - 1; index++) {
				energyButton.transform.GetChild(index).gameObject.SetActive(true);
			}
		}
		tk2dTextMesh coinsText = buttons.transform.FindChild("btn_coins").FindChild("text_coins").GetComponent<tk2dTextMesh>();
		tk2dTextMesh gemsText = buttons.transform.FindChild("btn_gems").FindChild("text_gems").GetComponent<tk2dTextMesh>();
		tk2dTextMesh energyText = energyButton.transform.FindChild("text_energy").GetComponent<tk2dTextMesh>();
		coinsText.text = s_mainCamera.Coins.ToString("#,###0");
		coinsText.Commit();
		coinsText = null;
		gemsText.text = s_mainCamera.Gems.ToString("#,###0");
		gemsText.Commit();
		gemsText = null;
		energyText.text = s_mainCamera.energy.ToString("#,###0");
		energyText.Commit();
		energyText = null;
		tk2dSprite energySprite = energyButton.transform.GetComponent<tk2dSprite>();
		tk2dSprite plusEnergy = energyButton.transform.FindChild("plus_energy").GetComponent<tk2dSprite>();
		tk2dTextMesh energyTimeText = energyButton.transform.FindChild("text_energy_time").GetComponent<tk2dTextMesh>();
		// Energy of 2 or less tints the button red, shows the add-btn-1 sprite and asks the main
		// screen, if active, to run SetTimer. Full energy shows add-btn and clears the timer
		// label, and anything in between keeps add-btn-1 with a white tint. With FullEnergy 5: 2
		// is red, 4 shows add-btn-1 and 5 shows add-btn.
		if (s_mainCamera.energy <= 2) {
			energySprite.color = new Color(1f, 0.4f, 0.4f, 1f);
			plusEnergy.spriteId = plusEnergy.GetSpriteIdByName("add-btn-1");
			if (menu.transform.FindChild("main_screen").gameObject.active) {
				menu.transform.FindChild("main_screen").SendMessage("SetTimer");
			}
		} else {
			if (s_mainCamera.energy <= s_mainCamera.FullEnergy - 1) {
				plusEnergy.spriteId = plusEnergy.GetSpriteIdByName("add-btn-1");
			}
			if (s_mainCamera.energy == s_mainCamera.FullEnergy) {
				plusEnergy.spriteId = plusEnergy.GetSpriteIdByName("add-btn");
				energyTimeText.text = string.Empty;
				energyTimeText.Commit();
			}
			energySprite.color = new Color(1f, 1f, 1f, 1f);
		}
		PlayerPrefs.SetFloat("totalGems", s_mainCamera.Gems);
		PlayerPrefs.SetFloat("totalCoins", s_mainCamera.Coins);
		PlayerPrefs.SetInt("UserEnergy", s_mainCamera.energy);
		energySprite = null;
		plusEnergy = null;
		energyTimeText = null;
		buttons = null;
	}

	/// <summary>
	/// Dispatches one tapped button by its name. Most branches punch-scale the button, play a sound
	/// when sound is on and wait about half a second before acting. Unknown names only reset
	/// do_click. Every path ends by hiding BannerRoot when DoneInapp is 1.
	/// </summary>
	private IEnumerator Btn_Clicked(GameObject Btn) {
		// The coin and gem buttons open the store panel with codes 1 and 2 after a 0.6 s press
		// delay and a 0.5 s wait after activation. "Main Menu" is recorded as the purchase
		// location after LoadCoinData is sent.
		if (Btn.name == "btn_coins") {
			PlayerPrefs.SetString("shopVisit_Type", "natural");
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.6f);
			s_menu_scroll.pop_up_Flag = true;
			go_inApp.SetActive(true);
			int inAppValue = 1;
			yield return new WaitForSeconds(0.5f);
			ShopDetails_Weapon.last_Screen = string.Empty;
			openPopupTime = 0.7f;
			go_inApp.SendMessage("LoadCoinData", inAppValue, SendMessageOptions.RequireReceiver);
			PlayerPrefs.SetString("coinIAPLocation", "Main Menu");
		} else if (Btn.name == "btn_gems") {
			PlayerPrefs.SetString("shopVisit_Type", "natural");
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.6f);
			s_menu_scroll.pop_up_Flag = true;
			go_inApp.SetActive(true);
			int inAppValue = 2;
			yield return new WaitForSeconds(0.5f);
			ShopDetails_Weapon.last_Screen = string.Empty;
			openPopupTime = 0.7f;
			go_inApp.SendMessage("LoadCoinData", inAppValue, SendMessageOptions.RequireReceiver);
			PlayerPrefs.SetString("gemsIAPLocation", "Main Menu");
		} else if (Btn.name == "btn_energy") {
			// The energy button acts only below full energy; at full energy it resets do_click and
			// shows nothing.
			if (s_mainCamera.energy <= s_mainCamera.FullEnergy - 1) {
				s_menu_scroll.pop_up_Flag = true;
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
				if (s_SettingScreen.sound_status == 1) {
					audio.PlayOneShot(tap_sound);
				}
				// At zero energy, the first tap ever shows ReloadFreeEnergy and stores
				// ReloadEnergy = "true"; later taps show energy_pop_up. Above zero, WantMoreEnergy
				// opens after a further 0.5 s.
				if (s_mainCamera.energy == 0) {
					if (PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty) {
						k_ReloadFreeEnergyScript.lastScreen = "mainScreen";
						GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
						Camera.main.SendMessage("OpenPopUps", reload);
						PlayerPrefs.SetString("ReloadEnergy", "true");
						reload = null;
					} else {
						GameObject energyPopUp = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
						s_energy_pop_up.lastScreen = "MainScreen";
						openPopupTime = 0.7f;
						PlayerPrefs.SetString("energyIAPLocation", "Main Menu");
						StartCoroutine(OpenPopUps(energyPopUp));
						energyPopUp = null;
					}
				} else {
					GameObject want_energy = (GameObject)Instantiate(Resources.Load("prefab/WantMoreEnergy"));
					s_energy_pop_up.lastScreen = "MainScreen";
					openPopupTime = 0.7f;
					PlayerPrefs.SetString("energyIAPLocation", "Main Menu");
					yield return new WaitForSeconds(0.5f);
					StartCoroutine(OpenPopUps(want_energy));
					want_energy = null;
				}
			} else {
				s_menu_scroll.do_click = 0;
			}
		} else if (Btn.name.Contains("episod")) {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(episod_select);
			}
			// The episode number is the digits in the button name, so "episod3" gives "3". Episode
			// 1 is always open. Episode 0 opens once last_unlocked_level is at least 160, and that
			// unlock is stored.
			string number = Regex.Replace(Btn.name, "[^0-9]", string.Empty);
			int temp = PlayerPrefs.GetInt("episod_" + int.Parse(number) + "_status");
			if (int.Parse(number) == 1) {
				temp = 1;
			}
			s_menu_scroll.pop_up_Flag = true;
			if (int.Parse(number) == 0 && PlayerPrefs.GetInt("last_unlocked_level", 1) >= 160 && PlayerPrefs.GetInt("episod_0_status", 0) == 0) {
				temp = 1;
				PlayerPrefs.SetInt("episod_0_status", 1);
			}
			// An open episode hides the main screen, disables its scripts and shows the level
			// screen for that episode; episode 0 also turns special mode on.
			if (temp == 1) {
				if (int.Parse(number) == 0) {
					SocialHandler.specialMode = "halloween";
				}
				yield return new WaitForSeconds(0.6f);
				GameObject mainScreen = menu.transform.FindChild("main_screen").gameObject;
				mainScreen.SetActiveRecursively(false);
				mainScreen.GetComponent<s_menu>().enabled = false;
				mainScreen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = false;
				s_levelPower.levelPower_Active = false;
				s_menu_scroll.pop_up_Flag = false;
				s_menu.episod_no = int.Parse(number);
				GameObject levelScreen = menu.transform.FindChild("level_screen").gameObject;
				levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
				levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
				levelScreen.SetActiveRecursively(true);
				s_level_lock.level_flag = true;
				PlayerPrefs.SetInt("active_episod", int.Parse(number));
				s_menu.newGoal = 0;
				mainScreen = null;
				levelScreen = null;
			} else if (temp == 0) {
				yield return new WaitForSeconds(0.6f);
				int lastUnlockedLevel = PlayerPrefs.GetInt("last_level_reached", 1);
				// lastUnlockedLevel / 20 is integer division done before CeilToInt, so 45 gives 2
				// and ClickedEpisodNo is 3. The lab-pass offer then appears for episode 3, because
				// 45 >= 3 * 20 - 20 = 40. Episodes 1 and 2 never get the offer.
				int ClickedEpisodNo = Mathf.CeilToInt(lastUnlockedLevel / 20) + 1;
				if (int.Parse(number) == ClickedEpisodNo && lastUnlockedLevel >= ClickedEpisodNo * 20 - 20 && ClickedEpisodNo != 2 && ClickedEpisodNo != 1) {
					openPopupTime = 0.7f;
					GameObject labPassPopUp = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up_New"));
					Camera.main.SendMessage("OpenPopUps", labPassPopUp);
					labPassPopUp = null;
				} else {
					s_menu_scroll.pop_up_Flag = true;
					openPopupTime = 0.7f;
					// Other locked episodes show a locked alert. Episode 0 instead uses the
					// authorizePopUp prefab with a LabUnlock component whose halloweenPopUp is
					// "clicked".
					if (int.Parse(number) == 0) {
						GameObject episod_locked = (GameObject)Instantiate(Resources.Load("prefab/authorizePopUp"));
						episod_locked.AddComponent<LabUnlock>();
						episod_locked.GetComponent<LabUnlock>().halloweenPopUp = "clicked";
						StartCoroutine(OpenPopUps(episod_locked));
						episod_locked = null;
					} else {
						GameObject episod_locked = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
						episod_locked.AddComponent<s_episod_locked>();
						StartCoroutine(OpenPopUps(episod_locked));
						episod_locked = null;
					}
				}
			}
		} else if (Btn.name == "btn_shop_main") {
			// The shop opens only when ZPReload is above 0. Otherwise an alert with
			// s_closeZombieShop is shown, with no tap sound or delay.
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (PlayerPrefs.GetInt("ZPReload", 0) > 0) {
				if (s_SettingScreen.sound_status == 1) {
					audio.PlayOneShot(tap_sound);
				}
				yield return new WaitForSeconds(0.3f);
				GameObject zombieShop = (GameObject)Instantiate(Resources.Load("prefab/zombie_shop"));
				zombieShop.SendMessage("offerCheck");
				openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps", zombieShop);
				ShopDetails_Weapon.last_Screen = string.Empty;
				zombieShop = null;
			} else {
				GameObject alert = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				alert.AddComponent<s_closeZombieShop>();
				openPopupTime = 0.7f;
				ShopDetails_Weapon.last_Screen = string.Empty;
				Camera.main.SendMessage("OpenPopUps", alert);
			}
		} else if (Btn.name == "btn_settings") {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			GameObject settingScreen = (GameObject)Instantiate(Resources.Load("prefab/SettingScreen"));
			settingScreen.SetActiveRecursively(true);
			s_menu_scroll.pop_up_Flag = true;
			openPopupTime = 0.7f;
			StartCoroutine(OpenPopUps(settingScreen));
			settingScreen = null;
		} else if (Btn.name == "btn_tw") {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			// When offline, the buttons that need a connection show the same alertPopup with
			// s_connectionError and set do_click to 1.
			if (s_mainCamera.isInternetAvailable()) {
				GameObject.Find("SocialHandler").SendMessage("PostMessageOnTwitter");
				s_mainCamera.increase_count = 0;
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError>();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_rateMain") {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			if (s_mainCamera.isInternetAvailable()) {
				SocialHandler.FLURRYHALPER("Rate Us", "03_Rate_Us_Location", "Main Menu");
				s_mainCamera.increase_count = 0;
				// After the rate page opens, DoneReview is stored and do_click is released one
				// second later.
				Application.OpenURL(SocialHandler.RateUrl);
				PlayerPrefs.SetInt("DoneReview", 1);
				yield return new WaitForSeconds(1f);
				s_menu_scroll.do_click = 0;
			} else if (s_mainCamera.isInternetAvailable() && PlayerPrefs.GetInt("DoneReview", 0) == 1) {
				s_menu_scroll.do_click = 0;
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError>();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_more") {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			if (s_mainCamera.isInternetAvailable()) {
				Debug.Log(SocialHandler.MoreAppsUrl);
				Application.OpenURL(SocialHandler.MoreAppsUrl);
				s_mainCamera.increase_count = 0;
				yield return new WaitForSeconds(1f);
				s_menu_scroll.do_click = 0;
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError>();
				// This connection error sets last_Screen to "dailySpinConnection"; the other
				// connection errors clear it.
				ShopDetails_Weapon.last_Screen = "dailySpinConnection";
				openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_fbmail") {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			if (s_mainCamera.isInternetAvailable()) {
				menu.SendMessage("MainPage_Email");
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError>();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "banner1") {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			Application.OpenURL(s_mainCamera.Banner_URL);
			s_menu_scroll.do_click = 0;
		} else if (Btn.name == "btn_back_level" && !s_levelPower.levelPower_Active) {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.6f);
			if (s_menu.episod_unlocked) {
				GameObject levelScreen = menu.transform.FindChild("level_screen").gameObject;
				levelScreen.SetActiveRecursively(false);
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_levelPower.levelPower_Active = false;
				GameObject mainScreen = menu.transform.FindChild("main_screen").gameObject;
				mainScreen.SetActiveRecursively(true);
				s_menu_scroll.pop_up_Flag = false;
				mainScreen.GetComponent<s_menu>().enabled = false;
				mainScreen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = false;
				levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = false;
				levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = false;
				levelScreen = null;
				mainScreen = null;
				GameObject episodUnlock = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
				openPopupTime = 0.7f;
				StartCoroutine(OpenPopUps(episodUnlock));
				episodUnlock = null;
			} else {
				GameObject levelScreen = menu.transform.FindChild("level_screen").gameObject;
				levelScreen.SetActiveRecursively(false);
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_levelPower.levelPower_Active = false;
				GameObject mainScreen = menu.transform.FindChild("main_screen").gameObject;
				mainScreen.SetActiveRecursively(true);
				s_menu_scroll.pop_up_Flag = false;
				mainScreen.GetComponent<s_menu>().enabled = true;
				mainScreen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = false;
				levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = false;
				s_menu_scroll.do_click = 0;
				levelScreen = null;
				mainScreen = null;
			}
		} else if (Btn.name.Contains("level_")) {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(level_select);
			}
			yield return new WaitForSeconds(0.5f);
			string number = Regex.Replace(Btn.name, "[^0-9]", string.Empty);
			// A level counts as locked when its second child shows the "lock-level" sprite, so the
			// child order matters here.
			tk2dSprite level_locked = Btn.transform.GetChild(1).GetComponent<tk2dSprite>();
			if (level_locked.spriteId == level_locked.GetSpriteIdByName("lock-level")) {
				s_menu_scroll.pop_up_Flag = true;
				GameObject episod_locked = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				episod_locked.AddComponent<s_episod_locked>();
				StartCoroutine(OpenPopUps(episod_locked));
				episod_locked = null;
			} else if (s_mainCamera.energy > 0) {
				s_menu_scroll.do_click = 1;
				// The level id is level_end - 20 + the number in the button name, so level_end 40
				// and "level_5" give "25".
				LevelEditor.EditLevel_ID = (s_level_lock.level_end - 20 + int.Parse(number)).ToString();
				s_levelPower.mlist_power = null;
				scr_MC_Play.game_mode = 0;
				GameObject levelScreen = menu.transform.FindChild("level_screen").gameObject;
				levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = false;
				levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = false;
				levelScreen = null;
				GameObject powerScreen;
				// power_screen is created under menu once, with its PoolObject removed, and later
				// taps find it again. Either way it is opened through OpenPopUps.
				if (GameObject.Find("menu").transform.FindChild("power_screen") == null) {
					powerScreen = (GameObject)Instantiate(Resources.Load("power_screen"));
					powerScreen.transform.parent = GameObject.Find("menu").transform;
					powerScreen.name = "power_screen";
					Destroy(powerScreen.GetComponent<PoolObject>());
				} else {
					powerScreen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				}
				powerScreen.SetActiveRecursively(true);
				s_levelPower.levelPower_Active = true;
				powerScreen.SendMessage("checkForPowerUnlock");
				openPopupTime = 0.7f;
				StartCoroutine(OpenPopUps(powerScreen));
				powerScreen = null;
			} else {
				// With no energy, the chosen level id is still stored before the reload or energy
				// popup opens.
				LevelEditor.EditLevel_ID = (s_level_lock.level_end - 20 + int.Parse(number)).ToString();
				if (PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty) {
					GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
					openPopupTime = 0.7f;
					StartCoroutine(OpenPopUps(reload));
					reload = null;
					PlayerPrefs.SetString("ReloadEnergy", "true");
				} else {
					GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
					s_energy_pop_up.lastScreen = "level_screen";
					openPopupTime = 0.7f;
					PlayerPrefs.SetString("energyIAPLocation", "Level Selection");
					StartCoroutine(OpenPopUps(energy_pop_up));
					energy_pop_up = null;
				}
			}
		} else if (Btn.name == "btn_G+") {
			// Online and not yet signed in, this starts a sign-in request, but only for the two
			// AppStore values checked. Offline, it shows a connection error. In every case
			// resetClickVar clears goal_active three seconds later.
			if (s_mainCamera.isInternetAvailable() && PlayerPrefs.GetInt("GoogleSignIn", 0) == 0) {
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
				if (s_SettingScreen.sound_status == 1) {
					audio.PlayOneShot(tap_sound);
				}
				yield return new WaitForSeconds(0.5f);
				s_mainCamera.increase_count = 0;
				if (SocialHandler.AppStore == "google" || SocialHandler.AppStore == "samsung") {
					s_mainCamera.google_btn_pressed = 1;
					StartCoroutine(Camera.main.GetComponent<s_mainCamera>().GPGS_thresholdTime());
					GameServices.instance.RequestManager("abc");
				}
			} else if (!s_mainCamera.isInternetAvailable()) {
				iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
				if (s_SettingScreen.sound_status == 1) {
					audio.PlayOneShot(tap_sound);
				}
				yield return new WaitForSeconds(0.5f);
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError>();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps", connection_error);
			}
			StartCoroutine(resetClickVar());
		} else if (Btn.name == "btn_leaderboad") {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			if (s_mainCamera.isInternetAvailable()) {
				s_mainCamera.increase_count = 0;
				// Signed-in users go straight to the leaderboard. Others get the sign-in flow and
				// a 3 s wait before do_click and pop_up_Flag are released.
				bool googleStore = SocialHandler.AppStore == "google" || SocialHandler.AppStore == "samsung";
				if (googleStore && PlayerPrefs.GetInt("GoogleSignIn", 0) == 1) {
					GameServices.instance.OnLeaderBoardClick();
				} else if (googleStore && PlayerPrefs.GetInt("GoogleSignIn", 0) == 0) {
					GameServices.instance.OnGoogleSignInClick();
					yield return new WaitForSeconds(3f);
				}
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
				s_goal.goal_active = false;
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError>();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_goal") {
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.6f);
			if (s_mainCamera.isInternetAvailable()) {
				s_mainCamera.increase_count = 0;
				bool googleStore = SocialHandler.AppStore == "google" || SocialHandler.AppStore == "samsung";
				if (googleStore && PlayerPrefs.GetInt("GoogleSignIn", 0) == 1) {
					GameServices.instance.OnAchievementClick();
				} else if (googleStore && PlayerPrefs.GetInt("GoogleSignIn", 0) == 0) {
					GameServices.instance.OnGoogleSignInClick();
					yield return new WaitForSeconds(3f);
				}
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
				s_goal.goal_active = false;
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError>();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps", connection_error);
			}
		} else {
			s_menu_scroll.do_click = 0;
		}
		if (PlayerPrefs.GetInt("DoneInapp", 0) == 1 && GameObject.Find("BannerRoot") != null) {
			GameObject.Find("BannerRoot").SetActive(false);
		}
	}

	/// <summary>
	/// Clears goal_active after three seconds.
	/// </summary>
	private IEnumerator resetClickVar() {
		yield return new WaitForSeconds(3f);
		s_goal.goal_active = false;
	}

	/// <summary>
	/// Stores the sign-in result in GoogleSignIn. With check 1 it hides btn_G+ and relabels the
	/// settings button "Log Out". It then grants the one-time reward when sign-in came from the
	/// GoogleSignInGP screen, or otherwise shows a loading overlay while ActualGPGSSignIn is 1.
	/// </summary>
	private void GoogleServicesStuff(int check) {
		s_goal.goal_active = false;
		PlayerPrefs.SetInt("GoogleSignIn", check);
		if (check == 1) {
			GameObject googleButton = GameObject.Find("btn_G+");
			if (googleButton != null) {
				googleButton.SetActive(false);
			}
			try {
				GameObject settingScreen = GameObject.Find("SettingScreen(Clone)");
				if (settingScreen != null) {
					tk2dTextMesh googleText = GameObject.Find("btn_google").transform.FindChild("google_text").GetComponent<tk2dTextMesh>();
					googleText.text = "Log Out";
					googleText.Commit();
					googleText = null;
					s_menu_scroll.pop_up_Flag = true;
				}
				settingScreen = null;
			} catch (UnityException ue) {
				Debug.LogError("Error : " + ue.StackTrace);
			}
			Debug.LogError("GPGS ::: ShopDetails_Weapon.last_Screen  " + ShopDetails_Weapon.last_Screen + " : " + PlayerPrefs.GetInt("GoogleSignInGP", 0));
			// The 30 coins and 2 gems are granted once: GoogleSignInGP is set to 1 afterwards, so
			// later sign-ins from that screen only close the SocialConnect popup.
			if (ShopDetails_Weapon.last_Screen == "GoogleSignInGP") {
				ShopDetails_Weapon.last_Screen = string.Empty;
				if (PlayerPrefs.GetInt("GoogleSignInGP", 0) == 0) {
					s_mainCamera.Coins += 30f;
					s_mainCamera.Gems += 2f;
					PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
					PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
				}
				PlayerPrefs.SetInt("GoogleSignInGP", 1);
				GameObject socialConnect = GameObject.Find("SocialConnect(Clone)");
				if (socialConnect != null) {
					socialConnect.SendMessage("onNoClick");
				}
				socialConnect = null;
			} else if (PlayerPrefs.GetInt("ActualGPGSSignIn", 1) == 1) {
				// The loading overlay puts FB_Black at z -9, hides FB_Load1 and shows
				// "Loading...". onindicatorClose or callGPGSPopUp removes it later.
				GameObject loading = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Loading"));
				GameObject fbBlack = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
				fbBlack.transform.localPosition = new Vector3(0f, 0f, -9f);
				loading.transform.FindChild("FB_Load1").gameObject.SetActive(false);
				tk2dTextMesh loadingText = loading.transform.FindChild("txt_Loading").GetComponent<tk2dTextMesh>();
				loadingText.text = "Loading...";
				loadingText.Commit();
				fbBlack.SetActive(true);
				iTween.FadeTo(fbBlack, 1f, 0.2f);
				loading = null;
				fbBlack = null;
				loadingText = null;
			}
			// A pending "energy_refill" status fills energy to FullEnergy; either way the status
			// becomes "logged_in".
			if (PlayerPrefs.GetString("GPGS_status", string.Empty) == "energy_refill") {
				s_mainCamera.energy = s_mainCamera.FullEnergy;
				PlayerPrefs.SetString("GPGS_status", "logged_in");
			} else {
				PlayerPrefs.SetString("GPGS_status", "logged_in");
			}
		} else {
			// For any other check, the main-screen G+ button is shown again, a waiting
			// SocialConnect popup is closed and a pending "energy_refill" status is cleared
			// without refilling.
			try {
				GameObject.Find("menu").transform.FindChild("main_screen").transform.FindChild("btn_G+").gameObject.SetActive(true);
			} catch (UnityException ue) {
				Debug.LogError("Error : " + ue.StackTrace);
			}
			GameObject settingScreen = GameObject.Find("SettingScreen(Clone)");
			if (settingScreen != null) {
				s_menu_scroll.pop_up_Flag = true;
			}
			settingScreen = null;
			if (ShopDetails_Weapon.last_Screen == "GoogleSignInGP") {
				ShopDetails_Weapon.last_Screen = string.Empty;
				GameObject socialConnect = GameObject.Find("SocialConnect(Clone)");
				if (socialConnect != null) {
					socialConnect.SendMessage("onNoClick");
				}
				socialConnect = null;
			}
			if (PlayerPrefs.GetString("GPGS_status", string.Empty) == "energy_refill") {
				PlayerPrefs.SetString("GPGS_status", string.Empty);
			}
		}
	}

	/// <summary>
	/// Runs only while ActualGPGSSignIn is 1 and sets it to 0, so the alert is built at most once
	/// until that key changes. It removes any loading overlay, creates an alertPopup with
	/// s_notEnoughNote unit "GPGSSignIn" and sets do_click and pop_up_Flag.
	/// </summary>
	private IEnumerator callGPGSPopUp() {
		Debug.LogError("inside callGPGSPopUp " + PlayerPrefs.GetInt("ActualGPGSSignIn", 1));
		if (PlayerPrefs.GetInt("ActualGPGSSignIn", 1) == 1) {
			if (scr_MC_Play.game_mode == 0 && GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf) {
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
			}
			yield return new WaitForSeconds(0.5f);
			s_menu_scroll.pop_up_Flag = true;
			if (GameObject.Find("FB_Loading(Clone)") != null) {
				Destroy(GameObject.Find("FB_Loading(Clone)"));
				if (GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.activeSelf) {
					GameObject.Find("otherScreen").transform.FindChild("FB_Black").localPosition = new Vector3(0f, 0f, -8.8f);
					GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.SetActive(false);
				}
			}
			PlayerPrefs.SetInt("ActualGPGSSignIn", 0);
			GameObject goAlert = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
			goAlert.AddComponent<s_notEnoughNote>().unit = "GPGSSignIn";
			goAlert.GetComponent<s_notEnoughNote>().location = string.Empty;
			openPopupTime = 0.7f;
			goAlert = null;
			s_menu_scroll.do_click = 1;
			s_menu_scroll.pop_up_Flag = true;
		}
	}

	/// <summary>
	/// Passes the failure to GPGS_TimeoutCalled on the main camera's s_mainCamera.
	/// </summary>
	private IEnumerator callGPGSPopUpFailed() {
		StartCoroutine(Camera.main.GetComponent<s_mainCamera>().GPGS_TimeoutCalled());
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Re-enables the main-screen scripts only if they are disabled. It then restores the episode
	/// from active_episod (default 1) and releases do_click and pop_up_Flag.
	/// </summary>
	private void continueGameplay() {
		GameObject mainScreen = GameObject.Find("menu").transform.FindChild("main_screen").gameObject;
		if (!mainScreen.GetComponent<s_menu>().enabled) {
			mainScreen.GetComponent<s_menu>().enabled = true;
			mainScreen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
			s_menu.episod_no = PlayerPrefs.GetInt("active_episod", 1);
			s_menu_scroll.menu_flag = true;
			s_menu.episod_rays = true;
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
		}
		mainScreen = null;
	}

	/// <summary>
	/// Finds the first locked episode from 3 up to lastLevel / 20 rounded up. The unlock popup
	/// appears only when last_level_reached equals the last level of the episode before it, so
	/// episode 4 needs 60. Otherwise, or when no episode is locked, the menu is re-enabled and the
	/// backdrop hidden.
	/// </summary>
	private void unlockNewEpisod() {
		int episodToUnlock = 0;
		for (int episod = 3; episod <= Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString()) / 20f); episod++) {
			if (PlayerPrefs.GetInt("episod_" + episod + "_status", 0) == 0) {
				episodToUnlock = episod;
				break;
			}
		}
		if (episodToUnlock != 0) {
			if (PlayerPrefs.GetInt("last_level_reached", 1) == (episodToUnlock - 1) * 20) {
				GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = false;
				GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = false;
				fbModule.currentLockedLab = episodToUnlock;
				GameObject episodUnlock = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
				openPopupTime = 0.7f;
				StartCoroutine(OpenPopUps(episodUnlock));
			} else {
				GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
				GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				if (GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.activeSelf) {
					GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
				}
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
			}
		} else {
			GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
			GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
			if (GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.activeSelf) {
				GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
			}
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
		}
	}

	/// <summary>
	/// Shows the goal banner for the current queue entry, then chains to the next one. The first
	/// goal activates the banner and waits 1.5 s; later goals reuse the active banner and wait 1 s.
	/// Each then waits a further 2.8 s, so the first goal stays about 4.3 s and each later one
	/// about 3.8 s, plus a 0.2 s gap.
	/// </summary>
	private IEnumerator goalAnimation() {
		GameObject goal_achieved = null;
		if (!GameObject.Find("otherScreen").transform.FindChild("goal_achieved").gameObject.activeSelf) {
			goal_achieved = GameObject.Find("otherScreen").transform.FindChild("goal_achieved").gameObject;
			// A new s_goal_prefab is added for each goal and removed afterwards, so updateData
			// reads the goal_completed value just set.
			goal_achieved.AddComponent<s_goal_prefab>();
			goal_achieved.SetActive(true);
			goal_achieved.SendMessage("updateData");
			currentGoal = 0;
			yield return new WaitForSeconds(1.5f);
		} else {
			goal_achieved = GameObject.Find("otherScreen").transform.FindChild("goal_achieved").gameObject;
			goal_achieved.AddComponent<s_goal_prefab>();
			goal_achieved.SendMessage("updateData");
			yield return new WaitForSeconds(1f);
		}
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(1.8f);
		// Each next goal runs in a new coroutine rather than a loop. After the last goal,
		// fillNewData replaces the completed slots and the banner is hidden. update_Data runs at
		// the end of every step.
		if (goalToComplete.Count > currentGoal + 1) {
			s_goal_prefab.goal_completed = goalToComplete[currentGoal + 1];
			Destroy(goal_achieved.GetComponent<s_goal_prefab>());
			goal_achieved = null;
			currentGoal++;
			yield return new WaitForSeconds(0.2f);
			StartCoroutine(goalAnimation());
		} else {
			fillNewData();
			Destroy(goal_achieved.GetComponent<s_goal_prefab>());
			goal_achieved.SetActive(false);
			goal_achieved = null;
		}
		update_Data();
	}

	/// <summary>
	/// Queues a completed goal slot. Only the first entry starts the animation; later entries are
	/// picked up by the running goalAnimation chain. A duplicate index is queued twice.
	/// </summary>
	private void goal_Complete(int index) {
		if (goalToComplete.Count > 0) {
			goalToComplete.Add(index);
		} else {
			goalToComplete.Add(index);
			s_goal_prefab.goal_completed = index;
			StartCoroutine(goalAnimation());
		}
	}

	/// <summary>
	/// Replaces each completed goal slot with the next unseen goal from goalInfo and stores
	/// progress in goalPrefs_1 onward. The prefs are first zeroed for the old list size, so entries
	/// past a shrunken list end at 0.
	/// </summary>
	private void fillNewData() {
		IDbCommand command;
		for (int index = 0; index <= s_mainCamera.mlist_notCompletedGoals.Count - 1; index++) {
			PlayerPrefs.SetInt("goalPrefs_" + (index + 1), 0);
		}
		// Reads at most four status-0 goals in priority order; rows whose id is already in the
		// list are skipped.
		string query = "SELECT * FROM goalInfo where status = 0 ORDER BY priority ASC LIMIT 4";
		command = s_mainCamera.dbcon.CreateCommand();
		command.CommandText = query;
		IDataReader reader = command.ExecuteReader();
		int inserted = 0;
		while (reader.Read()) {
			if (!s_mainCamera.mlist_notCompletedGoals.Any(p => p.id == reader.GetInt32(0))) {
				// Each new goal takes the exact list position of a completed one, in queue order.
				if (s_mainCamera.mlist_notCompletedGoals[goalToComplete[inserted]] != null) {
					s_mainCamera.mlist_notCompletedGoals.RemoveAt(goalToComplete[inserted]);
				}
				s_mainCamera.mlist_notCompletedGoals.Insert(goalToComplete[inserted], new goals(reader.GetInt32(0), reader.GetString(1), reader.GetString(2), reader.GetInt32(3), reader.GetInt32(4), reader.GetInt32(5), reader.GetString(6), reader.GetInt32(7), reader.GetInt32(8), 0, reader.GetString(9), reader.GetString(10)));
				inserted++;
			}
		}
		reader.Close();
		reader = null;
		command.Dispose();
		command = null;
		// Completed slots with no replacement are removed from the highest index down, so earlier
		// removals do not shift later ones. With leftover slots 0 and 2, index 2 is removed first,
		// then 0.
		if (inserted < goalToComplete.Count) {
			foreach (int index in goalToComplete.Skip(inserted).OrderByDescending(i => i)) {
				s_mainCamera.mlist_notCompletedGoals.RemoveAt(index);
			}
		}
		// After sorting by priority, goalPrefs_N holds the currentValue of the N-th goal.
		s_mainCamera.mlist_notCompletedGoals.Sort((G1, G2) => G1.priority.CompareTo(G2.priority));
		for (int index = 0; index <= s_mainCamera.mlist_notCompletedGoals.Count - 1; index++) {
			PlayerPrefs.SetInt("goalPrefs_" + (index + 1), s_mainCamera.mlist_notCompletedGoals[index].currentValue);
		}
		goalToComplete.Clear();
	}

	/// <summary>
	/// Clears the references to menu and the store panel.
	/// </summary>
	private void OnDestroy() {
		menu = null;
		go_inApp = null;
	}

	/// <summary>
	/// Ten seconds after a purchase tap, if GotInappResponce is still "Clicked", the indicator is
	/// closed and the shop on screen gets setBool. That is the inapp panel when it is active with
	/// children, otherwise the zombie shop clone. For the episode in-app flow the main menu is
	/// restored instead. The key then becomes "inappTimeOut".
	/// </summary>
	private IEnumerator INappTimeOut() {
		yield return new WaitForSeconds(10f);
		if (PlayerPrefs.GetString("GotInappResponce", string.Empty) == "Clicked") {
			GameObject inapp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
			if (inapp.activeSelf && inapp.transform.childCount > 0) {
				onindicatorClose();
				inapp.SendMessage("setBool");
				PlayerPrefs.SetString("GotInappResponce", "inappTimeOut");
			} else if (GameObject.Find("zombie_shop(Clone)") != null) {
				onindicatorClose();
				GameObject.Find("zombie_shop(Clone)").SendMessage("setBool");
				PlayerPrefs.SetString("GotInappResponce", "inappTimeOut");
			} else if (ShopDetails_Weapon.last_Screen == "EpisodInapp") {
				if (inapp.transform.parent.FindChild("balck_back").gameObject.activeSelf) {
					inapp.transform.parent.FindChild("balck_back").gameObject.SetActive(false);
				}
				GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
				GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_menu_scroll.pop_up_Flag = false;
				s_menu_scroll.do_click = 0;
				PlayerPrefs.SetString("GotInappResponce", "inappTimeOut");
			}
		}
	}

	/// <summary>
	/// Fills levelPowers for each power from 1 to 6 whose unlocked key is above 0; only powers that
	/// AddPowerValues has a branch for get rows.
	/// </summary>
	private void checkPowerValues() {
		for (int power = 1; power <= 6; power++) {
			if (PlayerPrefs.GetInt("power_" + power + "_unlocked", 0) > 0) {
				AddPowerValues(power);
			}
		}
	}

	/// <summary>
	/// Adds a named parameter to the command, so values reach the SQL through the parameter
	/// collection rather than string building.
	/// </summary>
	private static void AddParameter(IDbCommand command, string name, object value) {
		IDbDataParameter parameter = command.CreateParameter();
		parameter.ParameterName = name;
		parameter.Value = value;
		command.Parameters.Add(parameter);
	}

	/// <summary>
	/// Inserts one levelPowers row per level for the given power, each with quantity 1, but only
	/// when checkForEntries finds no level-1 row yet. Branches cover powers 1, 2, 4, 5 and 6; any
	/// other value inserts nothing.
	/// </summary>
	private void AddPowerValues(int unlockedPower) {
		IDbCommand command;
		// Power 1 covers levels 1 to 7 at fixed prices.
		if (unlockedPower == 1) {
			command = s_mainCamera.dbcon.CreateCommand();
			string query = string.Empty;
			if (checkForEntries(1)) {
				for (int level = 1; level < 8; level++) {
					query = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(@level,@power,1,250,1,3,2);";
					command.CommandText = query;
					command.Parameters.Clear();
					AddParameter(command, "@level", level);
					AddParameter(command, "@power", unlockedPower);
					command.ExecuteNonQuery();
				}
			}
			command.Dispose();
			command = null;
			query = null;
		} else if (unlockedPower == 2) {
			command = s_mainCamera.dbcon.CreateCommand();
			string query = string.Empty;
			if (checkForEntries(2)) {
				for (int level = 1; level < 14; level++) {
					query = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(@level,@power,1,5,2,7,2);";
					command.CommandText = query;
					command.Parameters.Clear();
					AddParameter(command, "@level", level);
					AddParameter(command, "@power", unlockedPower);
					command.ExecuteNonQuery();
				}
			}
			command.Dispose();
			command = null;
			query = null;
		} else if (unlockedPower == 6) {
			command = s_mainCamera.dbcon.CreateCommand();
			string query = string.Empty;
			if (checkForEntries(7)) {
				for (int level = 1; level < 20; level++) {
					query = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(@level,7,1,8,2,10,2);";
					command.CommandText = query;
					command.Parameters.Clear();
					AddParameter(command, "@level", level);
					command.ExecuteNonQuery();
				}
			}
			command.Dispose();
			command = null;
			query = null;
		} else if (unlockedPower == 4) {
			command = s_mainCamera.dbcon.CreateCommand();
			string query = string.Empty;
			int price = 300;
			int gamePrice = 3;
			int latePrice = 320;
			int lateGamePrice = 4;
			if (checkForEntries(4)) {
				// Power 4 covers levels 1 to 31. Levels up to 25 use price and gamePrice, and
				// levels 26 to 31 use the late values, so level 26 gets 320 and 4.
				for (int level = 1; level < 32; level++) {
					query = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(@level,@power,1,@price,1,@gamePrice,2);";
					command.CommandText = query;
					command.Parameters.Clear();
					AddParameter(command, "@level", level);
					AddParameter(command, "@power", unlockedPower);
					if (level <= 25) {
						AddParameter(command, "@price", price);
						AddParameter(command, "@gamePrice", gamePrice);
					} else {
						AddParameter(command, "@price", latePrice);
						AddParameter(command, "@gamePrice", lateGamePrice);
					}
					command.ExecuteNonQuery();
				}
			}
			command.Dispose();
			command = null;
			query = null;
		} else if (unlockedPower == 5) {
			command = s_mainCamera.dbcon.CreateCommand();
			string query = string.Empty;
			int price = 350;
			int gamePrice = 4;
			int latePrice = 370;
			int lateGamePrice = 5;
			if (checkForEntries(5)) {
				// Power 5 covers levels 1 to 39 with the same split after level 25, so level 30
				// gets 370 and 5.
				for (int level = 1; level < 40; level++) {
					query = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(@level,@power,1,@price,1,@gamePrice,2);";
					command.CommandText = query;
					command.Parameters.Clear();
					AddParameter(command, "@level", level);
					AddParameter(command, "@power", unlockedPower);
					if (level <= 25) {
						AddParameter(command, "@price", price);
						AddParameter(command, "@gamePrice", gamePrice);
					} else {
						AddParameter(command, "@price", latePrice);
						AddParameter(command, "@gamePrice", lateGamePrice);
					}
					command.ExecuteNonQuery();
				}
			}
			command.Dispose();
			command = null;
			query = null;
		}
	}

	/// <summary>
	/// Returns true when levelPowers has no row for level 1 and the given power, or that row's id
	/// is null, meaning the power still needs its rows. Only level 1 is checked, so a table holding
	/// other levels but not level 1 gets rows inserted again.
	/// </summary>
	private bool checkForEntries(int powerToCheck) {
		IDbCommand command;
		IDataReader reader;
		int found = 1;
		command = s_mainCamera.dbcon.CreateCommand();
		string query = "select id from levelPowers where leveId = 1 AND powerId = @powerId";
		command.CommandText = query;
		AddParameter(command, "@powerId", powerToCheck);
		reader = command.ExecuteReader();
		if (!reader.Read()) {
			found = 0;
		} else {
			if (reader.IsDBNull(0)) {
				found = 0;
			} else {
				found = 1;
			}
		}
		reader.Close();
		command.Dispose();
		command = null;
		reader = null;
		query = null;
		if (found == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// First closes an open lab-pass popup with closePopupTime 0.3, a 0.2 s slide with no backdrop
	/// fade. It then passes the id to the zombie shop if one exists, otherwise to the inapp panel,
	/// which is activated first so it receives the message.
	/// </summary>
	private void InappPurchaseCompleted(string InappID) {
		if (GameObject.Find("labPass_pop_up_New(Clone)") != null) {
			closePopupTime = 0.3f;
			StartCoroutine(ClosePopUps(GameObject.Find("labPass_pop_up_New(Clone)")));
		}
		if (GameObject.Find("zombie_shop(Clone)") != null) {
			GameObject.Find("zombie_shop(Clone)").SendMessage("OnPurchaseCompleted", InappID);
		} else {
			if (!GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.activeSelf) {
				GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive(true);
			}
			GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage("OnPurchaseCompleted", InappID);
		}
		onindicatorClose();
	}

	/// <summary>
	/// A reason containing "User canceled" is stored as "Cancelled" and anything else as "Failed";
	/// the raw reason is kept in purchaseFailed_Reason.
	/// </summary>
	private void InappPurchaseFailed(string reason) {
		PlayerPrefs.SetString("purchaseFailed_Reason", reason);
		if (reason.Contains("User canceled")) {
			PlayerPrefs.SetString("purchase_Result", "Cancelled");
		} else {
			PlayerPrefs.SetString("purchase_Result", "Failed");
		}
		if (GameObject.Find("zombie_shop(Clone)") != null) {
			GameObject.Find("zombie_shop(Clone)").SendMessage("OnPurchaseFailed");
		} else {
			if (!GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.activeSelf) {
				GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive(true);
			}
			GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage("OnPurchaseFailed");
		}
		onindicatorClose();
	}

	/// <summary>
	/// Checks the pending state once, at the start, and returns at once if nothing is pending.
	/// Otherwise, after 10 s, if the response is still pending and the settings screen is open, it
	/// closes the indicator and sends setBool.
	/// </summary>
	private IEnumerator RestoreTimeOut() {
		if (PlayerPrefs.GetString("GotInappResponce", string.Empty) == "Clicked") {
			yield return new WaitForSeconds(10f);
			if (PlayerPrefs.GetString("GotInappResponce", string.Empty) == "Clicked" && GameObject.Find("SettingScreen(Clone)") != null) {
				onindicatorClose();
				PlayerPrefs.SetString("GotInappResponce", "inappTimeOut");
				GameObject.Find("SettingScreen(Clone)").SendMessage("setBool");
			}
		}
	}

	/// <summary>
	/// Closes the indicator at once. Half a second later it shows the restore result alert, but
	/// only if the request is still pending and settings are open, and it marks the response as
	/// handled.
	/// </summary>
	private IEnumerator onRestore(int status) {
		onindicatorClose();
		yield return new WaitForSeconds(0.5f);
		if (PlayerPrefs.GetString("GotInappResponce", string.Empty) == "Clicked" && GameObject.Find("SettingScreen(Clone)") != null) {
			PlayerPrefs.SetString("GotInappResponce", "inappTimeOut");
			GameObject alertPopUp = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
			alertPopUp.AddComponent<s_restorePopUp>();
			alertPopUp.GetComponent<s_restorePopUp>().status = status;
		}
	}

	/// <summary>
	/// Returns FB_Black to its default z of -8.8, hides it and destroys any loading clone. Both
	/// purchase handlers and the timeouts call it.
	/// </summary>
	private void onindicatorClose() {
		GameObject fbBlack = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
		fbBlack.transform.localPosition = new Vector3(0f, 0f, -8.8f);
		fbBlack.SetActive(false);
		if (GameObject.Find("FB_Loading(Clone)") != null) {
			Destroy(GameObject.Find("FB_Loading(Clone)"));
		}
	}

	/// <summary>
	/// Hides everything under gameplay_top but keeps its root active. It then shows the menu
	/// buttons, the energy button and the main screen with its scripts enabled, and resets
	/// closePopupTime to 0.5.
	/// </summary>
	private void onlevelComplete() {
		GameObject gameplayTop = GameObject.Find("gameplay_top").gameObject;
		gameplayTop.SetActiveRecursively(false);
		gameplayTop.active = true;
		s_menu.episod_rays = true;
		GameObject menuObject = GameObject.Find("menu").gameObject;
		menuObject.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
		menuObject.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
		GameObject mainScreen = menuObject.transform.FindChild("main_screen").gameObject;
		mainScreen.SetActiveRecursively(true);
		closePopupTime = 0.5f;
		mainScreen.GetComponent<s_menu>().enabled = true;
		mainScreen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
		s_menu_scroll.menu_flag = true;
	}

	/// <summary>
	/// Clears s_mainCamera.isGoogleAds.
	/// </summary>
	private void StartSessionInGame() {
		s_mainCamera.isGoogleAds = false;
	}
}
