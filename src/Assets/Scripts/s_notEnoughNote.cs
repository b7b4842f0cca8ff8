/*
 * Shows a modal note whose title, message and buttons are picked from the public unit string, and
 * closes it by sliding it away. Start freezes the scene when location is set and rewrites the
 * texts. It then slides the popup in from x 20 to 0 while fading in the shared FB_Black overlay.
 * Update raycasts finished touches onto objects named btn_yes, btn_no or btn_ok and passes them to
 * touch_handler, and the Escape key goes straight to OnNoClick. YES on a Coins or Gems note routes
 * to a shop screen. NO and OK go through OnNoClick, which also restores the flags of whichever
 * menu lies underneath. allow_click becomes true only at the end of Start and false once a press
 * is accepted, so one popup acts on a single press.
 */
using UnityEngine;
using System.Collections;
using tk2dRuntime.TileMap;

public class s_notEnoughNote : MonoBehaviour
{
	/// <summary>
	/// Selects the variant in Start and the shop branch in touch_handler. "Coins" and "Gems" get
	/// YES and NO buttons, and every other value gets a single OK button.
	/// </summary>
	public string unit = string.Empty;
	/// <summary>
	/// When non-empty, buying and closing go through the inapp screen under otherScreen instead of
	/// power_screen.
	/// </summary>
	public string location = string.Empty;

	private bool allow_click;
	private GameObject btn_no;
	private GameObject btn_yes;
	/// <summary>
	/// The shared dimming overlay under otherScreen, faded in by Start and switched off again after
	/// the popup leaves.
	/// </summary>
	private GameObject FB_Black;

	private void Start ()
	{
		// In game mode 1 the cannon is stopped while the popup is up; OnNoClick sets
		// allowCannonMove back to 1 whatever the mode.
		if (scr_MC_Play.game_mode == 1) {
			scr_CannonMove.allowCannonMove = 0;
		}

		FB_Black = GameObject.Find ("otherScreen").transform.FindChild ("FB_Black").gameObject;

		if (location != null) {
			// Every object with a Rigidbody is put to sleep so the scene stays frozen behind the
			// popup, and zombies first copy their current velocity into SleepVelocity. Each popup
			// scans all GameObjects in the scene.
			GameObject[] go = (GameObject[])FindObjectsOfType (typeof(GameObject));

			foreach (GameObject obj in go) {
				if (obj.GetComponent<Rigidbody>() != null) {
					if (obj.gameObject.GetComponent<scr_Zombi> () != null) {
						obj.gameObject.GetComponent<scr_Zombi> ().SleepVelocity = obj.gameObject.rigidbody.velocity;
					}
					obj.rigidbody.Sleep ();
				}
			}

			// Blocks cannon touches and marks the game as paused while the popup is shown.
			scr_CannonMove.allowTouch = 0;
			scr_MC_Play.Pause_active = 1;
		}

		if (unit == "Coins" || unit == "Gems") {
			tk2dTextMesh txtTitle = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
			txtTitle.text = "Note!";
			txtTitle.Commit ();

			tk2dTextMesh txtMsg = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
			txtMsg.text = "You Don't Have Enough " + unit + "!\nDo You Want To Buy More " + unit + "\nFrom Our Shop?";
			txtMsg.LineSpacing = -0.05f;
			txtMsg.Commit ();

			// The YES button is the scene's btn_ok, found by global name. Setting the sprite
			// component's name renames its GameObject, and that name is what the raycast in Update
			// compares against.
			btn_yes = GameObject.Find ("btn_ok");
			tk2dSprite spr = btn_yes.GetComponent<tk2dSprite> ();
			spr.name = "btn_yes";
			spr.spriteId = spr.GetSpriteIdByName ("buy-btn");

			tk2dTextMesh txtStr = spr.transform.GetChild (0).GetComponent<tk2dTextMesh> ();
			txtStr.text = "YES";
			txtStr.Commit ();

			// NO is a clone of the renamed YES button, so it shares its sprite and collider. It is
			// renamed and reparented under this popup before its label is changed.
			btn_no = (GameObject)Instantiate (btn_yes.gameObject);
			btn_no.transform.name = "btn_no";
			btn_no.transform.parent = gameObject.transform;
				
			txtStr = btn_no.transform.GetChild (0).GetComponent<tk2dTextMesh> ();
			txtStr.text = "NO";
			txtStr.Commit ();

			// YES sits at local x 1.78 and NO at x -1.97 on the same y, with NO set to z -1.
			spr.transform.localPosition = new Vector3 (1.78f, spr.transform.localPosition.y, spr.transform.localPosition.z);
			btn_no.transform.localPosition = new Vector3 (-1.97f, spr.transform.localPosition.y, -1f);

		} else {

			string str = string.Empty;

			// When online with a reported sign-in error but Play Games says the player is signed
			// in, str redirects to the success text. The GPGSSignIn test comes before
			// GPGSSignInError, so unit "GPGSSignInError" plus a signed-in player shows "Login
			// Successfully".
			if (s_mainCamera.isInternetAvailable () && unit == "GPGSSignInError") {

				if (Prime31.PlayGameServices.isSignedIn ()) {
					str = "GPGSSignIn";
				} 

			}

			if (unit == "lockedPower") {
				tk2dTextMesh txtTitle = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
				txtTitle.text = "Oops!";
				txtTitle.Commit ();

				tk2dTextMesh txtMsg = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
				txtMsg.text = "Please Beat Additional Levels\nTo Unlock Boosts.";
				txtMsg.Spacing = 0.03f;
				txtMsg.Commit ();

			} else if (unit == "zombiePack") {
				tk2dTextMesh txtTitle = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
				txtTitle.text = "Oops!";
				txtTitle.Commit ();

				tk2dTextMesh txtMsg = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
				txtMsg.text = "Please Beat Additional Levels\nTo Unlock Zombie Pack.";
				txtMsg.Spacing = 0.03f;
				txtMsg.Commit ();

			} else if (unit == "TTRAlert") {
				tk2dTextMesh txtTitle = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
				txtTitle.text = "Alert!";
				txtTitle.Commit ();

				tk2dTextMesh txtMsg = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
				txtMsg.text = " You've Already Killed One Zombie\nInto This Weapon. So You Can't Use\n'Tap To Remove' Power For It.";
				txtMsg.Spacing = 0.03f;
				txtMsg.Commit ();

			} else if (unit == "GPGSError") {
				// Each Google Play variant resets google_btn_pressed to 0 as the popup appears.
				s_mainCamera.google_btn_pressed = 0;
				tk2dTextMesh txtTitle = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
				txtTitle.text = "Note!";
				txtTitle.Commit ();

				tk2dTextMesh txtMsg = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
				txtMsg.text = "If you can't connect after a few minutes.\nPlease check if Google Play Service is installed\nin your device by clicking on 'Settings' & 'App'!";
				txtMsg.scale = new Vector3 (0.45f, 0.45f, 1);
				txtMsg.Spacing = 0.03f;
				txtMsg.Commit ();

			} else if (unit == "GPGSSignIn" || str == "GPGSSignIn") {
				s_mainCamera.google_btn_pressed = 0;
				tk2dTextMesh txtTitle = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
				txtTitle.text = "Login Successfully";
				txtTitle.Commit ();

				tk2dTextMesh txtMsg = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
				txtMsg.text = "You've Successfully Logged Into Google+.";
				txtMsg.Spacing = 0.03f;
				txtMsg.Commit ();

			} else if (unit == "GPGSSignInError") {
				s_mainCamera.google_btn_pressed = 0;
				tk2dTextMesh txtTitle = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
				txtTitle.text = "Note!";
				txtTitle.Commit ();

				tk2dTextMesh txtMsg = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
				txtMsg.text = "Unable to login to Google play game\n service, please try again in a \n few minutes!";
				txtMsg.scale = new Vector3 (0.45f, 0.45f, 1);
				txtMsg.Spacing = 0.03f;
				txtMsg.Commit ();

			} else if (unit == "GPGSSignOut") {
				s_mainCamera.google_btn_pressed = 0;
				tk2dTextMesh txtTitle = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
				txtTitle.text = "Logged Out";
				txtTitle.Commit ();

				tk2dTextMesh txtMsg = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
				txtMsg.text = "Log Back Into Google+\nAt Any Time.";
				txtMsg.Spacing = 0.03f;
				txtMsg.Commit ();

			} else if (unit == "Help") {
				tk2dTextMesh txtTitle = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
				txtTitle.text = "Oops!";
				txtTitle.Commit ();

				tk2dTextMesh txtMsg = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
				txtMsg.text = "Once Boost Powers Unlocked, Come Back\nFor Additional Helpful Information.";
				txtMsg.Spacing = 0.03f;
				txtMsg.Commit ();
			}

			// Every non-shop variant reuses the btn_ok under this popup with the buy-btn sprite
			// and the label OK. A unit that matches no branch keeps the prefab's own title and
			// message.
			tk2dSprite spr = transform.FindChild ("btn_ok").GetComponent<tk2dSprite> ();
			spr.spriteId = spr.GetSpriteIdByName ("buy-btn");
			tk2dTextMesh txtStr = spr.transform.GetChild (0).GetComponent<tk2dTextMesh> ();
			txtStr.text = "OK";
			txtStr.Commit ();

		}

		// For Google Play variants, a pending FB_Loading clone is removed. If the overlay was
		// active it is also reset to z -8.8 and hidden, before Start shows it again below.
		if (unit.Contains ("GPGS")) {

			if (GameObject.Find ("FB_Loading(Clone)") != null) {

				Destroy (GameObject.Find ("FB_Loading(Clone)"));

				if (GameObject.Find ("otherScreen").transform.FindChild ("FB_Black").gameObject.activeSelf) {
					GameObject.Find ("otherScreen").transform.FindChild ("FB_Black").localPosition = new Vector3 (0, 0, -8.8f);
					GameObject.Find ("otherScreen").transform.FindChild ("FB_Black").gameObject.SetActive (false);
				}

			}

		}

		// Starts off-screen at x 20 and slides to x 0 in 0.25 s. ignoretimescale lets the tween
		// run regardless of Time.timeScale.
		transform.position = new Vector3 (20, 0.15f, -7);

		iTween.MoveTo (transform.gameObject, iTween.Hash ("x", 0, "easeType", "linear", "ignoretimescale", true, "time", 0.25f));

		// The popup sound plays only when the sound setting is 1.
		this.audio.clip = (AudioClip)Resources.Load ("PopupScreen");
		if (s_SettingScreen.sound_status == 1) {
			this.audio.Play ();
		}

		// The overlay starts at alpha 0 and fades to 1 in 0.3 s. Its z of -8.75 and the popup's z
		// of -9 keep the two in a fixed depth order.
		FB_Black.SetActive (true);
		FB_Black.renderer.material.color = new Color (1, 1, 1, 0);
		FB_Black.transform.localPosition = new Vector3 (FB_Black.transform.localPosition.x, FB_Black.transform.localPosition.y, -8.75f);
		transform.position = new Vector3 (transform.position.x, transform.position.y, -9);
		iTween.FadeTo (FB_Black, iTween.Hash ("a", 1, "time", 0.3f, "ignoretimescale", true, "easeType", "linear"));
			 
		// Button presses and Escape are accepted only from here on.
		allow_click = true;
	}

	private void Update ()
	{
		// Only the first touch is checked, and only when it ends or is cancelled, so a press means
		// releasing over a button collider.
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit;

				if (Physics.Raycast (ray, out hit)) {
					if (hit.transform.name == "btn_yes" || hit.transform.name == "btn_no" || hit.transform.name == "btn_ok") {
						if (allow_click) {
							StartCoroutine (touch_handler (hit.transform.gameObject));
						}
					}
				}
			}
		}
		
		// Escape closes the popup the same way as NO, provided the shared allow_backPress flag is
		// also set.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (allow_click && s_touch_handler.allow_backPress) {
				allow_click = false;
				StartCoroutine (OnNoClick ());
			}
		}
	}

	///<summary>
	/// Store click action.
	/// </summary>
	private IEnumerator touch_handler (GameObject Btn)
	{
		// The click sound is loaded here so that both button paths below play MainButton instead
		// of the popup sound.
		this.transform.audio.clip = (AudioClip)Resources.Load ("MainButton");
		this.audio.clip = (AudioClip)Resources.Load ("MainButton");

		// allow_click is cleared before the 1 s punch and the 0.5 s wait, so taps during the
		// animation are ignored.
		if (Btn.name == "btn_yes") {
			allow_click = false;
			iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				this.audio.Play ();
			}
			yield return new WaitForSeconds (0.5f);

			// After the press animation the popup slides out to x -20.
			iTween.MoveTo (transform.gameObject, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.25f));
			FB_Black.SetActive (true);
			FB_Black.renderer.material.color = new Color (1, 1, 1, 0);
			iTween.FadeTo (FB_Black, iTween.Hash ("a", 0, "time", 0.3f, "ignoretimescale", true, "easeType", "linear"));
				 
			// A shop visit from this note is recorded in PlayerPrefs and as one more
			// very_interested count on the first user category.
			if (unit == "Coins") {
				PlayerPrefs.SetString ("shopVisit_Type", "defined");
				s_userCategory.mlist_userCategory [0].very_interested += 1;

				// With a location set, the inapp screen is opened and sent LoadCoinData with 1;
				// the Gems branch sends 2. The overlay and this popup are removed after 0.5 + 0.7
				// = 1.2 s.
				if (location != string.Empty) {
					int in_appValue = 1;
					GameObject inapp = GameObject.Find ("otherScreen").transform.FindChild ("inapp").gameObject;
					inapp.SetActive (true);
					PlayerPrefs.SetString ("coinIAPLocation", "GamePlay Powers");
					ShopDetails_Weapon.last_Screen = string.Empty;
					s_touch_handler.openPopupTime = 0.7f;

					inapp.SendMessage ("LoadCoinData", in_appValue, SendMessageOptions.RequireReceiver);
					yield return new WaitForSeconds (0.5f);

				} else {
					// Without a location, the power screen slides out and the main camera is sent
					// OutOfCoins. The popup is gone after 0.3 + 0.7 = 1.0 s.
					PlayerPrefs.SetString ("coinIAPLocation", "Power Screen");
					ShopDetails_Weapon.last_Screen = "power_screen";
					iTween.MoveTo (GameObject.Find ("power_screen"), iTween.Hash ("name", "power_itween", "x", -20, "easeType", "linear", "time", 0.3f));

					s_touch_handler.openPopupTime = 0.3f;
					Camera.main.SendMessage ("OutOfCoins", SendMessageOptions.RequireReceiver);
					yield return new WaitForSeconds (0.3f);
				}
				yield return new WaitForSeconds (0.7f);
				FB_Black.SetActive (false);
				Destroy (transform.gameObject);
				
			} else if (unit == "Gems") {
				PlayerPrefs.SetString ("shopVisit_Type", "defined");
				s_userCategory.mlist_userCategory [0].very_interested += 1;

				// Same routing as Coins, with in_appValue 2, the gemsIAPLocation key and the
				// OutOfGems camera message.
				if (location != string.Empty) {
					int in_appValue = 2;
					GameObject inapp = GameObject.Find ("otherScreen").transform.FindChild ("inapp").gameObject;
					inapp.SetActive (true);
					PlayerPrefs.SetString ("gemsIAPLocation", "GamePlay Powers");
					ShopDetails_Weapon.last_Screen = string.Empty;
					s_touch_handler.openPopupTime = 0.7f;

					inapp.SendMessage ("LoadCoinData", in_appValue, SendMessageOptions.RequireReceiver);
					yield return new WaitForSeconds (0.5f);
				} else {
					ShopDetails_Weapon.last_Screen = "power_screen";
					PlayerPrefs.SetString ("gemsIAPLocation", "Power Screen");
					iTween.MoveTo (transform.gameObject, iTween.Hash ("x", -20, "easeType", "linear", "time", 0.3f));
					iTween.MoveTo (GameObject.Find ("power_screen"), iTween.Hash ("name", "power_itween", "x", -20, "easeType", "linear", "time", 0.3f));

					s_touch_handler.openPopupTime = 0.3f;
					Camera.main.SendMessage ("OutOfGems", SendMessageOptions.RequireReceiver);
					yield return new WaitForSeconds (0.3f);
				}
			
				yield return new WaitForSeconds (0.7f);
				FB_Black.SetActive (false);
				Destroy (transform.gameObject);
			}

		} else if (Btn.name == "btn_no" || Btn.name == "btn_ok") {
			// NO and OK share one path: the same press feedback, then OnNoClick after 0.5 s.
			allow_click = false;
			iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1) {
				this.audio.Play ();
			}
			yield return new WaitForSeconds (0.5f);
			StartCoroutine (OnNoClick ());
		}

	}

	private IEnumerator OnNoClick ()
	{
		// Slides out and hands control back. The inapp screen gets OnBackPress with this popup
		// when location is set; otherwise power_screen, if present, is told to showData.
		iTween.MoveTo (transform.gameObject, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.25f));
		FB_Black.SetActive (true);
		FB_Black.renderer.material.color = new Color (1, 1, 1, 0);
		iTween.FadeTo (FB_Black, iTween.Hash ("a", 0, "time", 0.3f, "ignoretimescale", true, "easeType", "linear"));
		if (location != string.Empty) {
			GameObject inapp = GameObject.Find ("otherScreen").transform.FindChild ("inapp").gameObject;
			inapp.SetActive (true);
			inapp.SendMessage ("OnBackPress", transform.gameObject);
		} else if (GameObject.Find ("power_screen") != null) {
			GameObject.Find ("power_screen").gameObject.SendMessage ("showData");
		}
		// The overlay is hidden after 0.3 s. Destroy is delayed by 0.7 s, so the flag resets below
		// still run in this frame.
		yield return new WaitForSeconds (0.3f);
		FB_Black.SetActive (false);

		scr_CannonMove.allowCannonMove = 1;

		Destroy (transform.gameObject, 0.7f);

		// Restores input flags for one underlying screen, checked in order. An open SettingScreen
		// clone gets setBool; otherwise an active main_screen gets its scroll and ray flags back;
		// otherwise level_screen does, but only when power_screen isn't also active.
		GameObject goSetting = GameObject.Find ("SettingScreen(Clone)");

		if (goSetting != null) {
			goSetting.SendMessage ("setBool");
			goSetting = null;
		} else if (GameObject.Find ("menu").transform.FindChild ("main_screen").gameObject.activeSelf) {
			s_menu_scroll.menu_flag = true;
			s_menu.episod_rays = true;
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
		} else if (GameObject.Find ("menu").transform.FindChild ("level_screen").gameObject.activeSelf && !GameObject.Find ("menu").transform.FindChild ("power_screen").gameObject.activeSelf) {
			s_level_lock.level_flag = true;
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;

		}
	}

	/// <summary>
	/// Drops the cached references when the popup is destroyed.
	/// </summary>
	private void OnDestroy ()
	{
		btn_no = null;
		btn_yes = null;
		FB_Black = null;
	}
}
