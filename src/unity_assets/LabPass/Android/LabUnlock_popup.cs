/*
 * Shows the popup that unlocks the player's next lab and handles its buttons. Start works out
 * which lab is locked, greys out the social-post button if that lab's post reward was already
 * claimed, and then opens touch input after a short delay. Update turns touches and the back key
 * into calls to the touch_handler coroutine. The allowClick flag blocks input while a button's
 * animation or an outside request is running. Social callbacks, store purchase callbacks and app
 * resume put input and the menu's h_FBLoadData component back into use. Payload builds a purchase
 * payload from scrambled timestamp digits and the device id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LabUnlock_popup : MonoBehaviour
{

		void Awake ()
		{
		}

		/// <summary>
		/// Gem price shown on the gems button by Start.
		/// </summary>
		private int gemsToUnlock = 20;
		/// <summary>
		/// Gems added for a successful social post; also shown on the greyed-out post button.
		/// </summary>
		private int fb_postGems = 5;
		private bool facebookLoginDone;
		/// <summary>
		/// Gates every button and the back key; each handler clears it while it runs and something
		/// sets it again when the action or its callback ends.
		/// </summary>
		private bool allowClick = true;
		private bool ShareObFB;
		/// <summary>
		/// Set when friend requests are sent, so the next app resume turns h_FBLoadData back on
		/// exactly once.
		/// </summary>
		private bool isFBLoadData;
		private string FB_Ragdoll_StoreLink = "https://play.google.com/store/apps/details?id=com.lannolin.zombieragdoll";
		/// <summary>
		/// Episode number of the lab being unlocked, found in Start; stays 0 if no locked episode
		/// is found.
		/// </summary>
		private int LabNumber;

		/// <summary>
		/// The subscriptions are paired with OnDisable so callbacks stop reaching this popup once
		/// it is disabled or destroyed.
		/// </summary>
		private void OnEnable ()
		{
				fbModule.graphRequestEvent += graphRequestEvent;
				fbModule.sentRequestCountEvent += sentRequestCountEvent;
		}

		private void OnDisable ()
		{
				fbModule.graphRequestEvent -= graphRequestEvent;
				fbModule.sentRequestCountEvent -= sentRequestCountEvent;
		}

		/// <summary>
		/// Runs for every graph request result. Input and h_FBLoadData are always restored, but the
		/// reward is given only on a successful "highScore" post.
		/// </summary>
		private void graphRequestEvent (bool isStatus, string msg)
		{
				Camera.main.SendMessage ("onindicatorClose");

				if (isStatus && msg == "highScore") {
						PlayerPrefs.SetInt ("fb_once_showed_Done", 1);
						PlayerPrefs.SetInt ("FbLoggedIn", 1);

						s_mainCamera.Gems += fb_postGems;
						// Records the lab whose post was rewarded; Start compares it with
						// LabNumber so the reward can't be claimed again for the same lab.
						PlayerPrefs.SetInt ("fbPostSuccessfully", LabNumber);

						Transform btn_fbGems = transform.FindChild ("btn_fbgems");
						btn_fbGems.gameObject.collider.enabled = false;
						tk2dSlicedSprite fb_gems = btn_fbGems.GetComponent<tk2dSlicedSprite> ();
						fb_gems.color = new Color (1.0f, 1.0f, 1.0f, 0.5f);
						fb_gems = null;

						tk2dTextMesh refill_gemsText = btn_fbGems.FindChild ("refill_text").GetComponent<tk2dTextMesh> ();
						refill_gemsText.text = fb_postGems.ToString ();
						refill_gemsText.Commit ();
				}
		
				allowClick = true;
				GameObject.Find ("menu").GetComponent<h_FBLoadData> ().enabled = true;
		}

		/// <summary>
		/// Friend-request callback: marks the social account as logged in and restores input and
		/// h_FBLoadData, which btn_labPass turned off.
		/// </summary>
		private void sentRequestCountEvent (int sentRequestCount)
		{
				allowClick = true;
				PlayerPrefs.SetInt ("fb_once_showed_Done", 1);
				PlayerPrefs.SetInt ("FbLoggedIn", 1);
				GameObject.Find ("menu").GetComponent<h_FBLoadData> ().enabled = true;
		}

		/// <summary>
		/// Only the resume case (pause false) is handled, when returning from an external social
		/// dialog.
		/// </summary>
		void OnApplicationPause (bool pause)
		{
				if (!pause) {
						s_menu_scroll.pop_up_Flag = true;
						if (isFBLoadData) {
								isFBLoadData = false;
								GameObject.Find ("menu").GetComponent<h_FBLoadData> ().enabled = true;
						}
				}
		}

		/// <summary>
		/// Input stays blocked for the 0.5 s before the backdrop and menu changes are applied.
		/// </summary>
		IEnumerator Start ()
		{
				allowClick = false;

				tk2dTextMesh gems_text = transform.FindChild ("btn_unlockwithgems").FindChild ("refill_text").GetComponent<tk2dTextMesh> ();
				gems_text.text = gemsToUnlock.ToString ();
				gems_text.Commit ();

				// Checks episodes 3 up to ceil(lastLevel / 20) and takes the first one whose
				// status is 0; e.g. lastLevel 65 gives ceil(3.25) = 4, so episodes 3 and 4 are
				// checked.
				for (int i = 3; i <= Mathf.CeilToInt (float.Parse (s_mainCamera.lastLevel.ToString ()) / 20); i++) {
						if (PlayerPrefs.GetInt ("episod_" + i + "_status", 0) == 0) {
								LabNumber = i;
								break;
						}
				}
		
				// Same greying as the success branch of graphRequestEvent, applied when this lab's
				// post was already rewarded.
				if (PlayerPrefs.GetInt ("fbPostSuccessfully", 0) == LabNumber) {
						Transform btn_fbGems = transform.FindChild ("btn_fbgems");
						btn_fbGems.gameObject.collider.enabled = false;
						tk2dSlicedSprite fb_gems = btn_fbGems.GetComponent<tk2dSlicedSprite> ();
						fb_gems.color = new Color (1.0f, 1.0f, 1.0f, 0.5f);
						fb_gems = null;

						tk2dTextMesh refill_gemsText = btn_fbGems.FindChild ("refill_text").GetComponent<tk2dTextMesh> ();
						refill_gemsText.text = fb_postGems.ToString ();
						refill_gemsText.Commit ();
				}

				yield return new WaitForSeconds (0.5f);
		
				s_menu_scroll.pop_up_Flag = true;
				if (!GameObject.Find ("otherScreen").transform.FindChild ("balck_back").gameObject.activeSelf) {
						GameObject.Find ("otherScreen").transform.FindChild ("balck_back").gameObject.SetActive (true);
						GameObject.Find ("otherScreen").transform.FindChild ("balck_back").renderer.material.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				}

				allowClick = true;

				// Hides the main screen's other social buttons while the popup is open.
				if (GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("btn_G+").gameObject.activeSelf) {
						GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("btn_G+").gameObject.SetActive (false);
				}
				if (GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("btn_fbmail").gameObject.activeSelf) {
						GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("btn_fbmail").GetChild (0).gameObject.SetActive (false);
						GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("btn_fbmail").GetChild (1).gameObject.SetActive (false);
				}

				Camera.main.SendMessage ("update_Data");
		}

		void Update ()
		{
				// Acts only on the first touch, and only when it ends or is cancelled; the raycast
				// must hit an object tagged GUI_Button.
				if (Input.touchCount > 0) {
						Touch touch = Input.GetTouch (0);
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
								Ray cameRay = Camera.main.ScreenPointToRay (touch.position);
								RaycastHit hit;
								if (Physics.Raycast (cameRay, out hit) && hit.transform.tag == "GUI_Button" && allowClick) {
										StartCoroutine (touch_handler (hit.transform.gameObject));
								}
						}
				}

				// The back key closes the popup only when the shared touch handler also allows it.
				if (Input.GetKeyUp (KeyCode.Escape) && allowClick && s_touch_handler.allow_backPress) {
						allowClick = false;
						s_touch_handler.closePopupTime = 0.5f;
						CloseThisPopup ();
				}

		}

		void OnGUI ()
		{
		}
		
		/// <summary>
		/// Closes this popup and opens an alert popup with an s_connectionError component;
		/// last_Screen records where it was opened from.
		/// </summary>
		void CallconnectionError ()
		{
				ShopDetails_Weapon.last_Screen = "labPassConnectionError";
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
				GameObject connectionError = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connectionError.AddComponent<s_connectionError> ();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage ("OpenPopUps", connectionError);
		}

		/// <summary>
		/// Dispatches on the tapped object's name. Most branches play the click sound, punch-scale
		/// the button and wait 0.5 s before acting, with input blocked.
		/// </summary>
		IEnumerator touch_handler (GameObject Btn)
		{

				s_touch_handler.closePopupTime = s_touch_handler.openPopupTime = 0.3f;
				if (Btn.name == "btn_unlockwithinapp") {
						allowClick = false;
						if (s_SettingScreen.sound_status == 1) {
								audio.Play ();
						}
						iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						yield return new WaitForSeconds (0.5f);

						// allowClick is set again before the purchase starts; UnlockLabByInApp
						// checks the connection a second time itself.
						if (s_mainCamera.isInternetAvailable ()) {
								allowClick = true;
								UnlockLabByInApp ();
						} else {
								CallconnectionError ();
						}

				} else if (Btn.name == "btn_fbgems") {
						allowClick = false;
						if (s_SettingScreen.sound_status == 1) {
								audio.Play ();
						}
						iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						yield return new WaitForSeconds (0.5f);

						if (s_mainCamera.isInternetAvailable ()) {
								// Goes to the menu's login flow only if the player has never
								// logged in and isn't logged in now; otherwise it posts straight
								// away, and input stays blocked until graphRequestEvent runs.
								if (PlayerPrefs.GetInt ("FBLoginSucFirst", 0) == 0 && !fbModule.userLoggedIn ()) {
										h_FBLoadData.FB_lastScreen = "EpisodUnlock";
										SocialHandler.FLURRYHALPER ("Facebook Lab Pass", "Lab_Pass_For_Lab_" + LabNumber, "Connected To Facebook");
										GameObject.Find ("menu").SendMessage ("labPassLogin");
								} else {
										allowClick = false;
										string MessagetoDisplay = "Just played the most addictive zombie game! I had a blast playing Zombie Ragdoll! Simply tap and shoot zombies into deadly weapons to complete levels.";
										string MessageTitle = "Zombie Ragdoll";
										fbModule.postHighScore (MessagetoDisplay, FB_Ragdoll_StoreLink, "Zombie Ragdoll", "http://www.garteria.com/zr/zr-zombie-ragdoll-icon-90.jpg", MessageTitle);
								}
						} else {
								CallconnectionError ();
						}

				} else if (Btn.name == "btn_unlockwithgems") {
						allowClick = false;
						if (s_SettingScreen.sound_status == 1) {
								audio.Play ();
						}
						iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						yield return new WaitForSeconds (0.5f);
			
						// Charges 20 gems; e.g. 25 gems leaves 5. Too few gems closes the popup
						// and opens the out-of-gems screen.
						if (s_mainCamera.Gems >= 20) {
								s_mainCamera.Gems -= 20;
								GameObject g = GameObject.Find ("main_design").gameObject;
								if (g != null) {
										s_touch_handler.closePopupTime = 0.3f;
										CloseThisPopup ();
										Camera.main.SendMessage ("unlockNewEpisod");
								}
						} else {
								s_touch_handler.closePopupTime = 0.3f;
								s_touch_handler.openPopupTime = 0.3f;
								ShopDetails_Weapon.last_Screen = "LabUnlockInapp";
								Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
								// Waits the same 0.3 s as closePopupTime so the close finishes
								// before the next screen opens.
								yield return new WaitForSeconds (0.3f);
								Camera.main.SendMessage ("OutOfGems");
						}

						allowClick = true;

				} else if (Btn.name == "btn_FreeGems") {
						allowClick = false;
						if (s_SettingScreen.sound_status == 1) {
								audio.Play ();
						}
						iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						yield return new WaitForSeconds (0.5f);

						// Waits for the close to finish, then opens the free-gems popup in its
						// place.
						if (s_mainCamera.isInternetAvailable ()) {
								allowClick = true;
								s_touch_handler.closePopupTime = 0.3f;
								s_touch_handler.openPopupTime = 0.3f;
								ShopDetails_Weapon.last_Screen = string.Empty;
								Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
								yield return new WaitForSeconds (0.3f);
								GameObject GetGemsScreen = (GameObject)Instantiate (Resources.Load ("prefab/labPass_pop_up_free_gems"));
								Camera.main.SendMessage ("OpenPopUps", GetGemsScreen);
						} else {
								CallconnectionError ();
						}

				} else if (Btn.name == "btn_close") {
						allowClick = false;
						if (s_SettingScreen.sound_status == 1) {
								audio.Play ();
						}
						s_touch_handler.closePopupTime = 0.5f;
						iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						yield return new WaitForSeconds (0.5f);
						ShopDetails_Weapon.last_Screen = string.Empty;
						// Hides the purchase overlay in case UnlockLabByInApp left it on.
						GameObject.Find ("otherScreen").transform.FindChild ("inapp").gameObject.SetActive (false);
						CloseThisPopup ();

				} else if (Btn.name == "btn_labPass") {
						allowClick = false;
						if (s_SettingScreen.sound_status == 1) {
								audio.Play ();
						}
						s_touch_handler.closePopupTime = 0.5f;
						iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						yield return new WaitForSeconds (0.5f);

						// Turns h_FBLoadData off while the friend-request dialog is open;
						// sentRequestCountEvent or the next resume turns it back on.
						if (s_mainCamera.isInternetAvailable ()) {
								isFBLoadData = true;

								GameObject.Find ("menu").GetComponent<h_FBLoadData> ().enabled = false;

								List<string> friends_id = new List<string> ();
								fbModule.inviteFriendsTitle = "I need Your Help To Unlock Lab " + LabNumber + " In Zombie Ragdoll";
								fbModule.inviteFriendsMessage = "I Need To Unlock Lab " + LabNumber + "! Can You Please Help Me Out?";
								List<string> list_SendTicketReq = new List<string> ();
								fbModule.appRequests (friends_id, "ticket_requested", LabNumber.ToString (), list_SendTicketReq);
								list_SendTicketReq.Clear ();
								list_SendTicketReq = null;
								friends_id = null;
								allowClick = true;
						} else {
								CallconnectionError ();
						}

				}
		}
		
		/// <summary>
		/// Closes the popup and gives control back to the main menu: it turns its components back
		/// on, reloads the active episode and resets the scroll click state.
		/// </summary>
		void CloseThisPopup ()
		{
				Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
				GameObject.Find ("menu").transform.FindChild ("main_screen").GetComponent<s_menu> ().enabled = true;
				GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true;
				s_menu.episod_no = PlayerPrefs.GetInt ("active_episod", 1);
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_menu_scroll.do_click = 0;
		}
		
		/// <summary>
		/// Creates the loading box with its first animation child hidden and shows the black
		/// backdrop behind the request.
		/// </summary>
		void showIndicator ()
		{
				GameObject loadingBox = (GameObject)Instantiate (Resources.Load ("FB_Prefeb/FB_Loading"));
				if (loadingBox != null) {
						Vector3 tempPos = loadingBox.transform.localPosition;
						loadingBox.transform.localPosition = new Vector3 (tempPos.x, tempPos.y, -8.5f);
						loadingBox.SetActive (true);
				
						loadingBox.transform.FindChild ("FB_Load1").gameObject.SetActive (false);
			
						tk2dTextMesh txt_loading = loadingBox.transform.FindChild ("txt_Loading").GetComponent<tk2dTextMesh> ();
						txt_loading.text = "Loading";
						txt_loading.Commit ();
			
						GameObject fbBlack = GameObject.Find ("otherScreen").transform.FindChild ("FB_Black").gameObject;
						fbBlack.renderer.material.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						fbBlack.transform.localPosition = new Vector3 (0f, 0f, -8.2f);
						fbBlack.SetActive (true);
				}
		}

		/// <summary>
		/// Logs the old flag value and turns input back on.
		/// </summary>
		void setBool ()
		{
				Debug.LogError ("Facebook log inside setbool method " + allowClick);
				allowClick = true;

				
		}

		/// <summary>
		/// Starts the lab-pass purchase for the current store. It shows the purchase overlay and
		/// loading indicator and records which item was clicked.
		/// </summary>
		void UnlockLabByInApp ()
		{
				if (s_mainCamera.isInternetAvailable ()) {
						ShopDetails_Weapon.last_Screen = "EpisodInApp";
						s_touch_handler.closePopupTime = 0.3f;
						GameObject.Find ("otherScreen").transform.FindChild ("inapp").gameObject.SetActive (true);
						// The purchase callbacks act only while this key still reads "Clicked", so
						// if other code changes it before the store answers, the result is
						// ignored.
						PlayerPrefs.SetString ("GotInappResponce", "Clicked");
						Camera.main.SendMessage ("INappTimeOut");
			
						if (SocialHandler.AppStore == "google") {
								// In test mode a consumable test product is bought, but completion
								// still reports the real product id.
								if (s_mainCamera.testMode == 0) {
										Prime31.IAP.purchaseNonconsumableProduct ("com.lannolin.zr.lp1", (didSucceed, error) => {
												if (PlayerPrefs.GetString ("GotInappResponce", "Clicked") == "Clicked") {
														if (didSucceed) {
																CloseThisPopup ();
																Camera.main.SendMessage ("InappPurchaseCompleted", "com.lannolin.zr.lp1");
														} else {
																s_touch_handler.closePopupTime = 0.3f;
																CloseThisPopup ();
																Camera.main.SendMessage ("InappPurchaseFailed", " ");
														}
												}
										});
								} else {
										Prime31.IAP.purchaseConsumableProduct ("android.test.purchased", (didSucceed, error) => {
												if (PlayerPrefs.GetString ("GotInappResponce", "Clicked") == "Clicked") {
														if (didSucceed) {
																CloseThisPopup ();
																Camera.main.SendMessage ("InappPurchaseCompleted", "com.lannolin.zr.lp1");
														} else {
																s_touch_handler.closePopupTime = 0.3f;
																CloseThisPopup ();
																Camera.main.SendMessage ("InappPurchaseFailed", " ");
														}
												}
										});
								}

								PlayerPrefs.SetString ("clicked_inappItem", "com.lannolin.zr.lp1");

						} else if (SocialHandler.AppStore == "samsung") {
						
								PlayerPrefs.SetString ("clicked_inappItem", "000001003691");

						} else if (SocialHandler.AppStore == "amazon") {
				
								PlayerPrefs.SetString ("clicked_inappItem", "com.lannolin.zr.lp1");
						}

						allowClick = true;
						s_mainCamera.increase_count = 0;
			
						showIndicator ();
			
						SocialHandler.FLURRYHALPER ("Facebook Lab Pass", "Lab_Pass_In-App_Action", "Clicked");
				} else {
						CallconnectionError ();
				}
		}

}

/// <summary>
/// Builds the in-app payload string and stores it under "InAppPayload".
/// </summary>
public class Payload
{
		/// <summary>
		/// Each digit of the Unix-seconds string is shifted right by a random 1 to 4 bits. A "."
		/// reuses and shifts the previous result again; e.g. "17.5" with shift 1 gives "0312".
		/// </summary>
		private static string GetTimestamp ()
		{


				int count = 0;
				int randomizer = 1;
				System.Random randomGen = new System.Random ();
				randomizer = randomGen.Next (1, 5);
		
				System.TimeSpan span = System.DateTime.UtcNow - new System.DateTime (1970, 1, 1);
				string valueTimeStamp = span.TotalSeconds.ToString (System.Globalization.CultureInfo.InvariantCulture);

				string[] values = new string[valueTimeStamp.Length];

				for (int i = 0; i < valueTimeStamp.Length; i++) {

						values [i] = valueTimeStamp [i].ToString ();
			
						if (!values [i].Equals (".")) {
								count = int.Parse (values [i].ToString ());
						}
						count >>= randomizer;
						values [i] = count.ToString ();
				}
		
				valueTimeStamp = string.Join (string.Empty, values);
		
				return valueTimeStamp;
		}
	
		public static string generatePayload ()
		{
				string generatedPayload = GetTimestamp () + GetDeviceId ();
				PlayerPrefs.SetString ("InAppPayload", generatedPayload);
				return generatedPayload;
		}

	

		/// <summary>
		/// Asks the Android plugin for the device id using the current activity; returns an empty
		/// string when it gives null.
		/// </summary>
		private static string GetDeviceId ()
		{
				using (AndroidJavaObject androidDeviceIDGetter = new AndroidJavaObject ("com.lannolin.unityplugins.UnityAndroidDeviceIDGetter")) {
						using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
								using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
										string devicePNId = androidDeviceIDGetter.CallStatic<string> ("GetAndroidDeviceID", CurrentActivity);
										if (devicePNId != null) {
												return devicePNId;
										}
								}
						}
				}
				return string.Empty;
		}
}
