/*
 * Runs the game's Facebook features: login, friend lists by level, lab or overall rank, sending
 * and asking for energy, lab ticket requests, invites, brag posts and high-score posts. Update
 * raycasts touches against button names and starts coroutines that instantiate prefabs from
 * Resources and hand them to the main camera through SendMessage. fbModule events (login, app
 * requests, graph requests, internet check, reauthorization) come back to handlers here, which
 * pick the pending action from a set of boolean flags. FBDetails holds the open popup and its name
 * selects the close path, isCloseTap locks taps during transitions, and PlayerPrefs keys such as
 * reauthorize, FBLoginSuc and FBLoginSucFirst carry login progress between calls and sessions.
 * Network actions first open a loading overlay through FB_InLoadLoadOpen, which asks the camera
 * for an internet check whose reply, checkInternetEvent, resumes the pending request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
/// <summary>
/// Expects to sit on a parent whose children include power_screen, level_completed and main_screen,
/// because many methods reach them with transform.FindChild and send them messages.
/// </summary>
public class h_FBLoadData : MonoBehaviour {

	/// <summary>
	/// ray and hit are fields, not locals, because coroutines started from a tap
	/// (Facebook_LoginBtn, Facebook_LevelList, Display_FBContainer, Facebook_LoginClose) read
	/// hit.transform after one or more waits, so they see whatever the most recent raycast struck.
	/// </summary>
	private Ray ray;
	private RaycastHit hit;

	public GUISkin skin;

	/// <summary>
	/// The popup currently shown. Its name (FB_LoginPage, FB_LevelList, FB_OverAllList,
	/// FB_OverAllList_ViewAll, FB_LabList, FB_BragFriendList, FB_AllBragFriendList, FBClose)
	/// decides which close coroutine runs, which analytics label is sent and which extra steps
	/// Facebook_Close takes.
	/// </summary>
	GameObject FBDetails;
	/// <summary>
	/// Parent of the friend rows inside a list popup; each row is named FB_SendContainer_&lt;n&gt;,
	/// where n is the row's Index in listFriendData, which lets a tapped row and a sent request be
	/// mapped back to its data.
	/// </summary>
	GameObject FBMoveContainer;
	/// <summary>
	/// Loading panel placed inside FBDetails while a list or the login result is prepared; it is
	/// destroyed and set to null when building finishes.
	/// </summary>
	GameObject FBLoading;
	GameObject FB_Note;
	/// <summary>
	/// Banner shown while a high-score post is pending; removed by Facebook_PostHighLoading_Close,
	/// with isFBPostNull preventing a second removal.
	/// </summary>
	GameObject FB_PostLoading;

	/// <summary>
	/// Number of successful energy sends since the current list popup opened; reported in the
	/// close, brag and invite analytics and then reset to 0.
	/// </summary>
	int CountSendLife = 0;

	/// <summary>
	/// These four flags record which app request or brag post is waiting for its result;
	/// appRequestsEvent checks them in a fixed order to choose the success handler, and clears them
	/// all on failure.
	/// </summary>
	bool isSendLife = false;
	bool isSendAsklife = false;
	bool isSendInviteFrined = false;
	bool isTicketReq = false;
	/// <summary>
	/// Tap lock. While true, Update ignores close and main buttons and Escape, so a second tap
	/// cannot start another open or close while a transition or request is in progress; most end
	/// paths set it back to false.
	/// </summary>
	bool isCloseTap = false;
	bool isBragFriendPost = false;
	bool isInviteFriend = false;
	/// <summary>
	/// Set while a brag popup opened after a level is shown; Facebook_Close then sends the
	/// don't-show analytics and tells level_completed to continue its animation.
	/// </summary>
	bool isAhead_Friend = false;
	/// <summary>
	/// isAskForEnergy, isInviteFriend (above), isTicketReqOpen and isLoginPage mark the action to
	/// resume once checkInternetEvent confirms the network, and they also decide what
	/// FB_InLoadingClose tears down.
	/// </summary>
	bool isAskForEnergy = false;
	bool isMainScreen = false;
	bool isLoginStatus = false;
	bool isTicketReqOpen = false;
	bool isLoginPage = false;

	string FB_Ragdoll_StoreLink = "https://play.google.com/store/apps/details?id=com.gamehouse.zombieragdoll";

	/// <summary>
	/// graphRequestEvent only treats a friendsData reply as the end of login when this text
	/// contains FB_LoginDetails; it is cleared after each handled request.
	/// </summary>
	private string sendMsgFbLoad = string.Empty;
	/// <summary>
	/// Rows of the list popup shown now. In level and rank lists Id is 1 when energy can be sent to
	/// that friend and 3 when it cannot or was already sent; Index equals the row number in its
	/// FB_SendContainer_ name.
	/// </summary>
	List<FriendsData> listFriendData;
	/// <summary>
	/// Recipients of the pending request. Left empty for ask, ticket and invite requests; filled
	/// for energy sends so Facebook_SuccesSendLife can find and mark the rows that were sent to.
	/// </summary>
	List<string> friends_id;
	
	/// <summary>
	/// False while a list popup is still being built; Update's main-button block needs it true, so
	/// buttons inside a half-built popup do nothing.
	/// </summary>
	bool isLoadingOver = true;
	string lastText = string.Empty;
	/// <summary>
	/// Analytics label naming the feature that opened the login page when the player had to log in
	/// first.
	/// </summary>
	string Facebook_Login_From = string.Empty;
	/// <summary>
	/// Analytics label of the list screen (lab, level, see who is playing, main menu) that an
	/// action was started from.
	/// </summary>
	string FB_Last_DisScreen = string.Empty;
	
	/// <summary>
	/// Guards the close button of the connecting overlay: it can only be used while false, which
	/// FB_InLoadLoadOpen sets and FB_InLoadingClose and the close tap itself reset to true.
	/// </summary>
	bool isInClose = true;
	bool isLoginManual = false;
	bool isFBPostNull = false;
	AudioClip tapSound;
	/// <summary>
	/// Debounce for the main login button: cleared on tap and set again one second after
	/// Facebook_LoginBtn finishes, or at once when there is no network.
	/// </summary>
	bool allowClick = true;
	bool isLoadAppRequest = false;
	/// <summary>
	/// True when the current login or ticket request was started from a lab pass popup; failure
	/// paths call labPassFailed, which sends setBool to that popup and clears this flag.
	/// </summary>
	bool isLabpass = false;
	/// <summary>
	/// isInLoading and isInResult are set together when the connecting overlay opens;
	/// checkInternetEvent clears isInResult first, so only the first reply after each open is acted
	/// on.
	/// </summary>
	bool isInLoading = false;
	bool isInResult = false;
	GameObject FB_InLoading;
	tk2dTextMesh txt_temp;
	/// <summary>
	/// Name of the lab button that opened the lab list; Display_FBContainer parses the episode
	/// number from it instead of from hit, which may have changed by then.
	/// </summary>
	string LabHitName = string.Empty;
	/// <summary>
	/// Blocks repeated taps on the see-who-is-playing button until Facebook_Close or the lab list
	/// build clears it, or the offline path resets it.
	/// </summary>
	bool isSeeWhoPlayingTap = false;
	bool isBragCommMsg = false;
	/// <summary>
	/// Static so the guard is shared by all instances: once the login-failed alert is open, no
	/// second alert is created and the Escape key is ignored here while it stays true.
	/// </summary>
	public static bool isLoginFailedCalled = false;
	/// <summary>
	/// Set when the player asks for energy before ever logging in; the next successful loginEvent
	/// refills energy to FullEnergy once and clears it.
	/// </summary>
	bool isloginFirstTime = false;
	/// <summary>
	/// One-second debounce for Facebook_LoginPage, cleared by EnableLoginPageCalled through Invoke.
	/// </summary>
	bool isLogincallpage = false;
	
	/// <summary>
	/// Static name of the screen that opened the Facebook flow (levelComplete, levelFailed,
	/// FinallevelComplete, levelCompleteNext, NoLeftEnergy, EpisodUnlock, FBFirstLaunch). The close
	/// paths restore that screen and then clear it.
	/// </summary>
	public static string FB_lastScreen = string.Empty;
	/// <summary>
	/// Static text for the post-success notice; set just before the notice object receives
	/// showFBPost.
	/// </summary>
	public static string FB_DisplayMsg = string.Empty;

	/// <summary>
	/// Stores InvitedOnce = 1 on every enable; Facebook_SuccessInviteFriend, Facebook_LevelList and
	/// Display_FBContainer test this key for 0 to decide about the first-invite reward and the
	/// FB_InviGems badge.
	/// </summary>
	void OnEnable() {
		PlayerPrefs.SetInt("InvitedOnce",1);
		
		// The six subscriptions here are removed one for one in OnDisable, so enabling and
		// disabling the object repeatedly does not stack handlers.
		fbModule.loginEvent += loginEvent;
		fbModule.appRequestsEvent += appRequestsEvent;
		fbModule.graphRequestEvent += graphRequestEvent;
		fbModule.checkInternetEvent += checkInternetEvent;
		fbModule.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
		fbModule.reauthorizationFailedEvent += reauthorizationFailedEvent;
		
		tapSound = (AudioClip)Resources.Load("MainButton");
	}
	
	/// <summary>
	/// reauthorize 0 means a login is waiting in LoginSuccess_NotReautho. Success and failure both
	/// stop that four-second fallback, close the overlay, store 1 and run checkReauthorized, so the
	/// finishing step runs once whichever arrives first. Only success also asks the camera for
	/// publish permission.
	/// </summary>
	void reauthorizationSucceededEvent() {
		Camera.main.SendMessage("getPublishPermission");
		
		if(PlayerPrefs.GetInt("reauthorize",0) == 0) {
			StopCoroutine("LoginSuccess_NotReautho");
			FB_InLoadingClose();
			PlayerPrefs.SetInt("reauthorize",1);
			checkReauthorized();
		}
	}

	void reauthorizationFailedEvent() {
		if(PlayerPrefs.GetInt("reauthorize",0) == 0) {
			StopCoroutine("LoginSuccess_NotReautho");
			FB_InLoadingClose();
			PlayerPrefs.SetInt("reauthorize",1);
			checkReauthorized();
		}
	}

	/// <summary>
	/// Completes a login after the reauthorization step: marks the session and FBLoginSuc as logged
	/// in, then either finishes through Facebook_Loading_L or, when power_screen is open without
	/// the login page, grants the first-login reward and refreshes friends directly.
	/// </summary>
	void checkReauthorized() {
		ShowFBLog("FBLoginSuc.......................");
		isLoginStatus = true;
		PlayerPrefs.SetInt("FBLoginSuc",1);
		
		// power_screen is told to refresh its Facebook details in both inner branches, since it
		// stays open behind the login result.
		if(transform.FindChild("power_screen").gameObject.activeSelf) {
			ShowFBLog("Facebook_Loading_L.......................");
			if(FBDetails != null && FBDetails.name.Equals("FB_LoginPage")) {
				StartCoroutine("Facebook_Loading_L");
			} else {
				Camera.main.SendMessage("getFriendsData");
				FB_First_Login();
			}
			transform.FindChild("power_screen").SendMessage("FB_UpdateDetails");
		} else {
			ShowFBLog("Facebook_Loading_L.......................");
			
			StartCoroutine("Facebook_Loading_L");
		}
		
		ShowFBLog(" is login Event compeleted Called.........");
	}
	
	/// <summary>
	/// Unsubscribes the same handlers OnEnable added, so fbModule does not call back into a
	/// disabled component.
	/// </summary>
	void OnDisable() {
		fbModule.loginEvent -= loginEvent;
		fbModule.appRequestsEvent -= appRequestsEvent;
		fbModule.graphRequestEvent -= graphRequestEvent;
		fbModule.checkInternetEvent -= checkInternetEvent;
		
		fbModule.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
		fbModule.reauthorizationFailedEvent -= reauthorizationFailedEvent;
	}

	/// <summary>
	/// Reply to the InterNetCheck that FB_InLoadLoadOpen asks the camera for. The isInResult gate
	/// drops extra replies. With network, the pending action is resumed by priority: invite, ask
	/// for energy, ticket request, brag, then login.
	/// </summary>
	void checkInternetEvent(bool status) {
		if(isInResult){
			ShowFBLog("CheckInternetEvent..... ");
			isInResult = false;
			if(status) {
				if(isInLoading) {

					isInLoading = false;
					isInClose = true;
					if(isInviteFriend) {
						Facebook_InviteLoading();
					} else if(isAskForEnergy) {
						Facebook_SendAskEnergy();
					} else if(isTicketReqOpen) {
						Facebook_SendTicketReq();
					} else if(isBragCommMsg) {
						FB_Common_Brag_Friend();
					} else if(isLoginPage) {
						FacebookLogin_Loading();
					}
				}
			} else {
				// No network: the overlay is closed and the login-failed alert is shown, and the
				// pending first-login energy refill is dropped so a later login does not grant it.
				FB_InLoadingClose();
				LoginFailed_Dailog();
				isInLoading = false;
				
				isloginFirstTime = false;
			}
		}
	}

	/// <summary>
	/// Result of a Facebook login. On success the login flags are stored and, if reauthorization
	/// already finished (reauthorize 1), the result is handled here; otherwise
	/// LoginSuccess_NotReautho waits for the reauthorization events. On failure the overlay closes,
	/// the alert opens and the power screen or lab pass popup is reset.
	/// </summary>
	void loginEvent( bool status, string msg ) {
		ShowFBLog("h_FBLoadData loginEvent Msg======== "+msg+" ::::: "+status);
		Debug.LogError("Facebook Log = Msg======== "+msg+" ::::: "+status); 

		if(status) {

			// fb_once_showed is written only while still 0, while fb_once_showed_Done and
			// FbLoggedIn are written on every successful login.
			if(PlayerPrefs.GetInt("fb_once_showed",0) == 0) {
				PlayerPrefs.SetInt("fb_once_showed",1);
			}
			PlayerPrefs.SetInt("fb_once_showed_Done", 1);

			PlayerPrefs.SetInt("FbLoggedIn",1);

			// One-time energy refill for a player who was out of energy and logged in from the
			// ask-for-energy prompt; the value is also saved to TotalEnergy.
			if(isloginFirstTime){
				s_mainCamera.energy=s_mainCamera.FullEnergy;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.FullEnergy);

				isloginFirstTime=false;
			}


			// reauthorize 1 means the reauthorization step already happened, so this login is
			// finished here without the four-second wait.
			if(PlayerPrefs.GetInt("reauthorize",0) == 1) {
				FB_InLoadingClose();

				// FBLoginSuc 0 is set by the login button just before logging in, so this branch
				// is the first success after a button login; it takes the same route as
				// checkReauthorized.
				if(PlayerPrefs.GetInt("FBLoginSuc",0) == 0) {
					isLoginStatus = true;
					PlayerPrefs.SetInt("FBLoginSuc",1);
					
					if(transform.FindChild("power_screen").gameObject.activeSelf) {
						Camera.main.SendMessage("getFriendsData");
						FB_First_Login();
						transform.FindChild("power_screen").SendMessage("FB_UpdateDetails");
					} else {
						ShowFBLog("Facebook_Loading_L.......................");
						
						StartCoroutine("Facebook_Loading_L");
					}
					
				} else {
					ShowFBLog("Else Part is called :::: "+PlayerPrefs.GetInt("FBLoginSucFirst",0));
					
					// An open lab pass popup is told to refresh its ask-ticket state whenever a
					// login succeeds after the first one.
					if(GameObject.Find("labPass_pop_up(Clone)") != null) {
						GameObject.Find("labPass_pop_up(Clone)").SendMessage("UpdateAskTicket");
					}
					
					// FBLoginSucFirst above 0 means the first-login reward was already given. The
					// branches then go by context: lab pass, open power screen, an open popup that
					// is closed, or just a friends refresh.
					if(PlayerPrefs.GetInt("FBLoginSucFirst",0)>0) {
						if(isLabpass) {
							isLoginStatus = true;
							
							StartCoroutine("Facebook_Loading_L");
						} else if(transform.FindChild("power_screen").gameObject.activeSelf) {
							Camera.main.SendMessage("getFriendsData");
							FB_First_Login();
							transform.FindChild("power_screen").SendMessage("FB_UpdateDetails");
						} else if(FBDetails != null) {
							
							isLoginStatus = true;
							
							// The stored login id is replaced only when a different account is now
							// logged in.
							if(fbModule.me != PlayerPrefs.GetString("FBLoginId",string.Empty)) {
								PlayerPrefs.SetString("FBLoginId",fbModule.me);
							}
							
							isCloseTap = true;
							// Renaming to FBClose keeps Facebook_Close from matching any list
							// screen name, so it sends no list analytics for this close.
							FBDetails.name = "FBClose";
							StartCoroutine("Facebook_Close");
							
							Camera.main.SendMessage("getFriendsData");
						} else{
							Camera.main.SendMessage("getFriendsData");
						}
					}
				}
				
				
			} 
			
			// Reauthorization is still pending: wait up to four seconds for its event before
			// finishing the login anyway.
			if(PlayerPrefs.GetInt("reauthorize",0) == 0) {
				StartCoroutine("LoginSuccess_NotReautho");
			}
			isCloseTap = false;
		} else {
			// isCloseTap is cleared on failure too, so the player can tap again after closing the
			// alert.
			isCloseTap = false;
			FB_InLoadingClose();
			LoginFailed_Dailog();
			
			Debug.LogError("Facebook Log = islabpass - "+isLabpass);
			
			// On failure the open power screen gets FB_SetBool; otherwise an open lab pass flow is
			// reset through labPassFailed.
			if(transform.FindChild("power_screen").gameObject.activeSelf) {
				transform.FindChild("power_screen").SendMessage("FB_SetBool");
			}else if(isLabpass) {
				labPassFailed();
			}
			
			isLabpass = false;
			isLoginStatus = false;
			isCloseTap = false;
		}
	}
	
	/// <summary>
	/// Result of a request dialog opened by fbModule.appRequests. On success the first set flag, in
	/// the order invite, ask, ticket, send energy, brag, picks the success handler, and the message
	/// and recipients are cleared.
	/// </summary>
	void appRequestsEvent( bool status, string msg ) {
			if(status) {
				if(isSendInviteFrined) {
					isInClose = false;
					if(transform.FindChild("power_screen").gameObject.activeSelf) {
						transform.FindChild("power_screen").SendMessage("FB_SetBool");
					}
					Facebook_SuccessInviteFriend();
					isSendInviteFrined = false;
				} else if(isSendAsklife) {
					isInClose = false;
					Facebook_SuccessAskLife();
					isSendAsklife = false;
				} else if(isTicketReq) {
					isInClose = false;
					Facebook_SuccessSendTicket();
					isTicketReq = false;
				} else if(isSendLife) {
					isSendLife = false;
					Facebook_SuccesSendLife();
				} else if(isBragFriendPost) {
					isBragFriendPost = false;
					Facebook_BragPostSucessfully();
				}
				// Cleared after every successful request so the next request starts with no stale
				// recipients.
				sendMsgFbLoad = string.Empty;
				friends_id = null;
			} else {
				// Failure or cancel: invite, ask, ticket and brag flows close the native flow and
				// the overlay; the energy-send flow only clears its flag, so its list popup stays
				// open.
				isInClose = false;
				if(isSendInviteFrined || isSendAsklife || isTicketReq || isBragCommMsg) {
					if(isSendInviteFrined && transform.FindChild("power_screen").gameObject.activeSelf) {
						transform.FindChild("power_screen").SendMessage("FB_SetBool");
					}
					Close_NativeFacebook();
				}
				isSendLife = false;
				isSendAsklife = false;
				isSendInviteFrined = false;
				isTicketReq = false;
				isCloseTap = false;
				
				isBragCommMsg = false;
				isBragFriendPost = false;
			}
	}

	/// <summary>
	/// msg names the graph request that finished. A successful friendsData reply finishes the login
	/// only when sendMsgFbLoad asks for it; highScore success or failure updates the post banner
	/// and the high-score image. A failed friendsData reply is ignored.
	/// </summary>
	void graphRequestEvent( bool isStatus, string msg ) {
		if(isStatus) {
			if(msg == "friendsData") {
				if(sendMsgFbLoad.Length > 0) {
					if(sendMsgFbLoad.Contains("FB_LoginDetails")){
						isLoadAppRequest = true;
						
						ShowFBLog("FB_ Login Details Success");
						
						StartCoroutine("Facebook_SuccessLogin");
						
						sendMsgFbLoad = string.Empty;
					}
				}
			} else if(msg == "highScore") {
				
				Facebook_PostSucessfully();
			}
		} else if(msg == "highScore"){
			
			Facebook_postUnsuccessfull();
		}
		
	}

	/// <summary>
	/// Shows the connection error popup. The current popup's name is saved in the popup's FB_Name
	/// so OnConnectionError can restore it, the popup slides to x 0 in 0.3 seconds regardless of
	/// time scale, and isCloseTap blocks other taps meanwhile.
	/// </summary>
	void callConnectionError() {
		isCloseTap = true;
		string lastFBName = (FBDetails != null) ? FBDetails.name.ToString() : string.Empty;
		ShowFBLog(lastFBName+"   FBDetails.name in callConnectioinError");
		GameObject FB_Popup = (GameObject)Instantiate(Resources.Load("prefab/FBConnectionError"));
		FB_Popup.GetComponent<s_FBconnectionPopup>().FB_Name = lastFBName;
		iTween.MoveTo(FB_Popup, iTween.Hash("x",0,"easeType","linear","ignoretimescale",true,"time",0.3f));
		FB_Popup = null;
	}

	/// <summary>
	/// Called after the connection error popup is dismissed: puts back the popup name saved by
	/// callConnectionError, then closes the login page with Facebook_LoginClose or any other popup
	/// with Facebook_Close.
	/// </summary>
	void OnConnectionError() {
		isCloseTap = false;
		if(FBDetails != null)
			FBDetails.name = GameObject.Find("FBConnectionError(Clone)").GetComponent<s_FBconnectionPopup>().FB_Name.ToString();
		if(FBDetails != null && FBDetails.name.Contains("FB_LoginPage")) {
			isCloseTap = true;
			StartCoroutine("Facebook_LoginClose");
		} else {
			isCloseTap = true;
			StartCoroutine("Facebook_Close");
		}
	}
	
	/// <summary>
	/// Per frame input. Escape closes the current popup only when no transition or internet check
	/// is pending, no other screen handles back, the login-failed alert is not open and a popup
	/// exists.
	/// </summary>
	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape) && !isCloseTap && !s_touch_handler.allow_backPress && !isInResult && !isLoginFailedCalled && FBDetails != null) {
			if(FBDetails.name.Contains("FB_LoginPage")) {
				isCloseTap = true;
				StartCoroutine("Facebook_LoginClose");
			} else {
				isCloseTap = true;
				StartCoroutine("Facebook_Close");
			}
		}
		
		// Only the first touch is used; a raycast of up to 20 units from the main camera finds the
		// button, and actions fire when that touch ends.
		if(Input.touchCount>0) {
			Touch touch_pos = Input.GetTouch(0);
			ray = Camera.main.ScreenPointToRay(touch_pos.position);
			if(Physics.Raycast(ray, out hit, 20)) {

				
				if(touch_pos.phase == TouchPhase.Ended) {
					// The overlay close button works only after FB_InLoadLoadOpen set isInClose to
					// false; it is set back to true here at once so a second tap in the same
					// gesture does nothing.
					if(hit.transform.name == "btnFB_Con_Close" && !isInClose) {
						isInClose = true;
						iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
						if(s_SettingScreen.sound_status == 1) {
							Camera.main.audio.PlayOneShot(tapSound);
						}
						FB_InLoadingCloseTap();
						
					}
					
					// Close buttons are checked before the isLoadingOver block, so a popup can be
					// closed while its list is still loading; btnFBLoginClose is an exact match,
					// FB_Close a substring match.
					if(hit.transform.name == "btnFBLoginClose" && !isCloseTap) {
						iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
						isCloseTap = true;
						if(s_SettingScreen.sound_status  == 1) {
							Camera.main.audio.PlayOneShot(tapSound);
						}
						StartCoroutine("Facebook_LoginClose");
					}else if(hit.transform.name.Contains("FB_Close") && !isCloseTap) {
						isCloseTap = true;
						if(s_SettingScreen.sound_status  == 1) {
							Camera.main.audio.PlayOneShot(tapSound);
						}
						iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
						StartCoroutine("Facebook_Close");
					} else if(hit.transform.name.Contains("FB_BtnOk") && !isCloseTap) {
							if(s_SettingScreen.sound_status  == 1) {
								Camera.main.audio.PlayOneShot(tapSound);
							}
							iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
							Facebook_NoteOk();
					} else if(isLoadingOver && !isCloseTap) {
#region MainButtonTap
						// Main buttons only act once loading is over and no transition runs. Name
						// matching uses case-sensitive Contains, so FB_Btn_Brag_Fr,
						// FB_Btn_AllBrag_Fr and btn_FB_Brag_FR are distinct buttons.
						if(hit.transform.name == "btnFbLogin" && allowClick) {
								ShowFBLog("btnFBLogin PRess");
								allowClick = false;
								if(s_SettingScreen.sound_status == 1) {
									Camera.main.audio.PlayOneShot(tapSound);
								}
								if(s_mainCamera.isInternetAvailable()) {
									StartCoroutine("Facebook_LoginBtn");
								} else {
									allowClick = true;
									// Offline: the connection error popup opens and the login
									// button is re-enabled at once.
									StartCoroutine("callConnectionError");		// call conncetion error popup
								}
						} else if(hit.transform.name.Contains("FB_Btn_DontShow")) {
								// Ignored while a brag post is pending.
								if(!isBragFriendPost) {
									if(s_SettingScreen.sound_status == 1) {
										Camera.main.audio.PlayOneShot(tapSound);
									}
									
									// Toggles bragEnabledFB between 0 and 1; the FB_Accept_Done
									// check mark is shown when the value is 0, and the brag popups
									// drop the don't-show button once it is 0.
									if(PlayerPrefs.GetInt("bragEnabledFB",1) == 0) {
										PlayerPrefs.SetInt("bragEnabledFB",1);
										FBDetails.transform.FindChild("FB_Btn_DontShow").transform.FindChild("FB_Accept_Done").gameObject.SetActive(false);
									} else {
										PlayerPrefs.SetInt("bragEnabledFB",0);
										FBDetails.transform.FindChild("FB_Btn_DontShow").transform.FindChild("FB_Accept_Done").gameObject.SetActive(true);
									}
								}
						} else if(hit.transform.name.Contains("FB_Btn_Brag_Fr")) {
								// Brag to the friend shown in the level-beat brag popup; ignored
								// while a brag post is already pending.
								if(!isBragFriendPost) {
									if(s_SettingScreen.sound_status  == 1) {
										Camera.main.audio.PlayOneShot(tapSound);
									}
									iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
									if(s_mainCamera.isInternetAvailable()) {
										StartCoroutine("Facebook_Send_Brag");
									} else {
										StartCoroutine("callConnectionError");		// call conncetion error popup
									}
								}
						} else if(hit.transform.name.Contains("FB_Btn_AllBrag_Fr")) {
								// Brag for the ahead-of-all popup; Facebook_Send_AllBrag itself
								// handles the logged-out case.
								if(!isBragFriendPost) {
									if(s_SettingScreen.sound_status  == 1) {
										Camera.main.audio.PlayOneShot(tapSound);
									}
									iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
									if(s_mainCamera.isInternetAvailable()) {
										Facebook_Send_AllBrag();
									} else {
										StartCoroutine("callConnectionError");		// call conncetion error popup
									}
								}
						} else if(hit.transform.name.Contains("btn_FB_Brag_FR") && !isCloseTap) {
								// General brag from a list popup; isCloseTap is set before the
								// request and released by the brag result handlers.
								if(!isBragFriendPost) {
									if(s_SettingScreen.sound_status == 1) {
										Camera.main.audio.PlayOneShot(tapSound);
									}
									iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
									if(s_mainCamera.isInternetAvailable()) {
										isCloseTap = true;
										Facebook_Send_Brag_Common();
									} else {
										StartCoroutine("callConnectionError");		// call conncetion error popup
									}
									
								}
						} else if(hit.transform.name.Contains("FBLabDialogF_")) {
							// Locked lab dialog taps only send analytics here.
							int CurLevel = PlayerPrefs.GetInt("last_played_level", 1);
							SocialHandler.FLURRYHALPER("Facebook Episode Locked But See Friends Ahead","User_Current_Level","Level "+CurLevel.ToString("000"));
							SocialHandler.FLURRYHALPER("Facebook Episode Locked But See Friends Ahead","Facebook_Button_Tap","Tap 1");
						} else if(hit.transform.name.Contains("FB_Btn_SendEnergy") && isAskForEnergy) {
								
								// Works only inside the ask-for-energy flow and not while an ask
								// request is already pending.
								if(!isSendAsklife) {
									if(s_SettingScreen.sound_status  == 1) {
										Camera.main.audio.PlayOneShot(tapSound);
									}
									iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
									
									if(s_mainCamera.isInternetAvailable()) {
										Facebook_SendAskEnergy();
									} else {
										StartCoroutine("callConnectionError");		// call conncetion error popup
									}
								}
						} else if(hit.transform.name.Contains("FBLevelDialog_")) {
								
								// Facebook_LevelList waits 0.3 seconds and then parses the level
								// number from hit.transform's name.
								if(s_SettingScreen.sound_status  == 1) {
									Camera.main.audio.PlayOneShot(tapSound);
								}
								iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
								
								if(s_mainCamera.isInternetAvailable()) {
									
									StartCoroutine("Facebook_LevelList");
								} else {
									StartCoroutine("callConnectionError");		// call conncetion error popup
								}
						} else if(hit.transform.name.Contains("btn_FB_FR_List") && !isSeeWhoPlayingTap && !isCloseTap) {
							// isSeeWhoPlayingTap is set before the network check and reset on the
							// offline path, so an offline tap does not leave the button locked.
							isSeeWhoPlayingTap = true;
							
							if(s_SettingScreen.sound_status  == 1) {
								Camera.main.audio.PlayOneShot(tapSound);
							}
							iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
							
							if(s_mainCamera.isInternetAvailable()) {
								isCloseTap = true;
								StartCoroutine("Facebook_Who_Friend");
							} else {
								isSeeWhoPlayingTap = false;
								StartCoroutine("callConnectionError");		// call conncetion error popup
							}
						} else if(hit.transform.name.Contains("btn_FB_InviteFri") && !isInviteFriend && !isCloseTap) {
							// Invite from a list popup; isInviteFriend is checked here and set
							// inside Facebook_BtnInvite.
							if(s_SettingScreen.sound_status  == 1) {
								Camera.main.audio.PlayOneShot(tapSound);
							}
							iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
							
							if(s_mainCamera.isInternetAvailable()) {
								isCloseTap = true;
								StartCoroutine("Facebook_BtnInvite");
							} else {
								StartCoroutine("callConnectionError");		// call conncetion error popup
							}
						}
#endregion
					} 
				}
			}
		}	
	}
	
	/// <summary>
	/// Opens the connecting overlay and asks for an internet check. Nothing happens when a
	/// transition runs or the device is offline. The overlay is built only on Android, iPhone and
	/// the Windows editor; elsewhere the lock is released and a lab pass flow is reset.
	/// </summary>
	void FB_InLoadLoadOpen() {
		Debug.Log("Facebook :: "+Application.platform.ToString());
		if(!isCloseTap && s_mainCamera.isInternetAvailable())	{
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsEditor) {
				FB_InLoading = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Loading_Black"));
				FB_InLoading.transform.localPosition = new Vector3(0, 0, -9.3f);
				
				GameObject FBConnecting = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Connecting"));
				FBConnecting.name = ("FB_Connectiong");
				FBConnecting.transform.parent = FB_InLoading.transform;
				
				StartCoroutine("FB_InCloseDisplay");
				StartCoroutine("FB_CompletedDisplay");
				
				
				// These flags must be set before the internet check is requested, since
				// checkInternetEvent reads them to decide whether and what to resume.
				isInResult = true;
				isInLoading = true;
				isInClose = false;
				
				// Freezes list scrolling while the overlay covers it; FB_InLoadingClose turns it
				// back on.
				if(FBMoveContainer != null && FBMoveContainer.GetComponent<scroller_FB>() != null) {
					scroller_FB.startTouch = false;
				}

				ShowFBLog(" FB_InLoadLoadOpen..InterNetCheck");
				// The internet check is sent 0.05 seconds later through Invoke, after the overlay
				// objects are in place.
				Invoke("CalledLogin1",0.05f);
				
				GameObject.Find("menu").transform.FindChild("power_screen").gameObject.SendMessage("showData");
				
			} else {
				// Platforms without the overlay end here: the lock is released and a lab pass flow
				// is reported as failed.
				isCloseTap = false;
				if(isLabpass) {
					labPassFailed();
				}
				isLabpass = false;
			}
		}
	}

	/// <summary>
	/// Invoke target used by FB_InLoadLoadOpen to ask the camera for InterNetCheck.
	/// </summary>
	void CalledLogin1() {
		Camera.main.SendMessage("InterNetCheck");
	}

	/// <summary>
	/// The player cancelled the connecting overlay: the lock is released, the close-button timer is
	/// stopped, the overlay is destroyed and cleared, and the power screen or lab pass popup is
	/// reset.
	/// </summary>
	void FB_InLoadingCloseTap() {
		isCloseTap = false;
		if(FB_InLoading != null) {
			StopCoroutine("FB_InCloseDisplay");
			Destroy(FB_InLoading);
			FB_InLoading = null;
			if(transform.FindChild("power_screen").gameObject.activeSelf) {
				transform.FindChild("power_screen").SendMessage("FB_SetBool");
			}
		}
		if(isLabpass) {
			labPassFailed();
		}
	}

	/// <summary>
	/// The overlay's close button appears only after two seconds, so a quick internet check
	/// finishes before the player can cancel.
	/// </summary>
	IEnumerator FB_InCloseDisplay() {
		yield return(new WaitForSeconds(2));
		if(FB_InLoading != null) {
			FB_InLoading.transform.FindChild("FB_Connectiong").transform.FindChild("btnFB_Con_Close").gameObject.SetActive(true);
		}
		if(transform.FindChild("level_completed").gameObject.activeSelf) {
						transform.FindChild("level_completed").SendMessage("setBool");
		} 
	}

	/// <summary>
	/// Common teardown of the connecting overlay. A flow started from NoLeftEnergy first reopens
	/// the energy popup or refreshes the existing one with the ask-friend view.
	/// </summary>
	void FB_InLoadingClose() {
		
		if(FB_lastScreen.Equals("NoLeftEnergy")) {
			if(GameObject.Find("energy_pop_up(Clone)") == null) {
				Debug.Log("Energy Popup");
				GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
				s_touch_handler.openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps",energy_pop_up);
				GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
				energy_pop_up.SendMessage("DisplayAskFriend");
				energy_pop_up = null;
			} else {
				GameObject.Find("energy_pop_up(Clone)").SendMessage("DisplayAskFriend");
			}
		}	

		// Scrolling is switched back on here, undoing FB_InLoadLoadOpen.
		if(FBMoveContainer != null && FBMoveContainer.GetComponent<scroller_FB>() != null) {
			scroller_FB.startTouch = true;
		}
		
		// isInClose true disables the overlay close button again, and the pending login mark is
		// dropped.
		isInClose = true;
		
		isLoginPage = false;
		
		if(FB_InLoading != null) {
			Destroy(FB_InLoading);
		}
		
		// Invite, ask and ticket flows end through Close_NativeFacebook, which calls back into
		// this method; that second call stops after one round because Close_NativeFacebook clears
		// those three flags and isLabpass first.
		if(isInviteFriend || isAskForEnergy || isTicketReqOpen){
			Close_NativeFacebook();
		} else if(isLabpass){
			labPassFailed();
		}
	}
	
	/// <summary>
	/// Cancels the connecting overlay first, then opens the login-failed alert at most once while
	/// the static guard is set.
	/// </summary>
	void LoginFailed_Dailog() {
		FB_InLoadingCloseTap();
		if(!isLoginFailedCalled) {
			isLoginFailedCalled = true;
			GameObject Popup_Notes = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
			// z -9.7 puts the alert in front of the connecting overlay, which sits at -9.3.
			Popup_Notes.transform.position = new Vector3(Popup_Notes.transform.position.x, Popup_Notes.transform.position.y, -9.7f);	
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage("OpenFbPopUp",Popup_Notes);
			Popup_Notes.AddComponent<s_loginFailed>();
		}
	}

	/// <summary>
	/// Three seconds after the overlay opens, an active level_completed screen is sent setBool.
	/// </summary>
	IEnumerator FB_CompletedDisplay() {
		yield return(new WaitForSeconds(3));
		if(transform.FindChild("level_completed").gameObject.activeSelf) {
			transform.FindChild("level_completed").SendMessage("setBool");
		}
		StopCoroutine("FB_CompletedDisplay");
	}
	
	/// <summary>
	/// Handles a tap on a friend row named FB_SendContainer_&lt;n&gt;. The index comes from the
	/// third part of the name, so FB_SendContainer_5 gives 5. The row is used only when in range
	/// and marked sendable (Id 1), and the read uses hit, not the parameter.
	/// </summary>
	void Facebook_Touch(string hit_Name) {
		
		if(hit.transform.name.Contains("FB_SendContainer_") && !isCloseTap) {
			int index = -1;
			index = int.Parse(hit.transform.name.Split(new char[]{'_'})[2]);
			
			if(index > -1 && index < listFriendData.Count && listFriendData[index].Id == 1) {
				
				isCloseTap = true;
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f, "y", -0.5f, "easeType", "linear","time",0.5f));
				if(s_SettingScreen.sound_status  == 1) {
					Camera.main.audio.PlayOneShot(tapSound);
				}
				Facebook_SendEnergy(index);
			}
		}
	}


	/// <summary>
	/// Returns the first lab whose episod_&lt;i&gt;_status key is 0, checking ceil(lastLevel / 20)
	/// labs. Example: lastLevel 140 gives labs 1 to 7; if labs 1 and 2 are nonzero and lab 3 is 0,
	/// the result is "3".
	/// </summary>
	string Facebook_LabNumber() {
		
		for(int i=1;i <= Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString())/20);i++) {
			if(PlayerPrefs.GetInt("episod_"+i+"_status",0) == 0) {
				return i.ToString();
			}
		}
		// When every lab has a nonzero status the result falls back to "1".
		return "1";
	}

	/// <summary>
	/// Fallback that finishes a login when no reauthorization event arrives within four seconds.
	/// The overlay close button is hidden first, so the player cannot cancel during the wait. Both
	/// reauthorization handlers stop this coroutine by name.
	/// </summary>
	IEnumerator LoginSuccess_NotReautho() {
		ShowFBLog("LoaginSuccess_NotReautho");
		if(FB_InLoading != null) {
			FB_InLoading.transform.FindChild("FB_Connectiong").transform.FindChild("btnFB_Con_Close").gameObject.SetActive(false);
		}
		
		yield return(new WaitForSeconds(4));
		FB_InLoadingClose();
		
		PlayerPrefs.SetInt("reauthorize",1);
		checkReauthorized();
	}

	/// <summary>
	/// Invoke target that ends the one-second debounce of Facebook_LoginPage.
	/// </summary>
	void EnableLoginPageCalled() {
		isLogincallpage = false;
	}

	/// <summary>
	/// Opens the login popup named FB_LoginPage, at most once per second. isLoginManual selects
	/// which analytics event counts the display.
	/// </summary>
	void Facebook_LoginPage() {
		if(!isLogincallpage) {
			isLogincallpage = true;
			Invoke("EnableLoginPageCalled",1);

			isLoadingOver = true;
			PlayerPrefs.SetInt("FBAtLaunch",1);
			FBDetails = (GameObject)Instantiate(Resources.Load("prefab/FaceBookScreen"));
			FBDetails.name = "FB_LoginPage";
			
			if(isLoginManual) {
				SocialHandler.FLURRYHALPER("Facebook Login Without Popup","Total_Times_Display","Display 1");
				SocialHandler.FLURRYHALPER("Facebook Login Without Popup","Facebook_Login_From",Facebook_Login_From);
			} else{
				SocialHandler.FLURRYHALPER("Facebook Connect Popup","Total_Times_Display","Display 1");
			}
			s_touch_handler.openPopupTime = 0.7f;
			isCloseTap = false;
			
			Camera.main.SendMessage("OpenFbPopUp",FBDetails);
		}
	}
	
	/// <summary>
	/// Login button coroutine. After the press animation, FBLoginSuc is reset to 0 so the next
	/// loginEvent takes its first-success branch, and the overlay opens with login pending.
	/// allowClick is restored one second later even when the lock skipped the login.
	/// </summary>
	IEnumerator Facebook_LoginBtn() {
		Debug.Log("Facebook :: "+isCloseTap);
		if(!isCloseTap) {
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear","time",1f));
			yield return(new WaitForSeconds(0.5f));
			PlayerPrefs.SetInt("FBLoginSuc",0);
			PlayerPrefs.SetInt("FBAtLaunch",1);
			isLoginPage = true;
			FB_InLoadLoadOpen();
		}
		yield return(new WaitForSeconds(1));
		allowClick = true;
		s_touch_handler.closePopupTime = 0.5f;
	}

	/// <summary>
	/// Used by actions that need a logged-in user: marks login as the pending action and opens the
	/// overlay.
	/// </summary>
	void FacebookLogin() {
		isLoginPage = true;
		FB_InLoadLoadOpen();
	}
	/// <summary>
	/// Reached from checkInternetEvent once the network is confirmed: the camera initializes
	/// Facebook. isCloseTap stays true until a login result clears it, and isInClose false keeps
	/// the overlay close button usable.
	/// </summary>
	void FacebookLogin_Loading() {
		ShowFBLog(" FacebookLogin_loading Called...");
		if(!isCloseTap) {
			isCloseTap = true;
			Camera.main.SendMessage("initializeFacebook");
			isInClose = false;
		}
	}

	/// <summary>
	/// Closes the login popup. First one analytics outcome is sent from the login state and
	/// FBLoginSucFirst: Not Logged In, Cancel when the close button was pressed before any first
	/// login, or Logged In right after the first login.
	/// </summary>
	IEnumerator Facebook_LoginClose() {
		isCloseTap = true;
		isMainScreen = false;
		string EventName = string.Empty;
		
		if(isLoginManual) {
			EventName = "Facebook Login Without Popup";
		} else {
			EventName = "Facebook Connect Popup";
		}
		
		if(!isLoginStatus && PlayerPrefs.GetInt("FBLoginSucFirst",0) < 2) {
			SocialHandler.FLURRYHALPER(EventName,"FB_Connect_Action","Not Logged In");
		} else if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 0 && hit.transform.name.Contains("btnFBLoginClose")) {
			SocialHandler.FLURRYHALPER(EventName,"FB_Connect_Action","Cancel");
		} else if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 1) {
			SocialHandler.FLURRYHALPER(EventName,"FB_Connect_Action","Logged In");
		}
		EventName = null;
		
		// When the settings screen is open it is told about the login and FB_lastScreen is
		// cleared, so the screen-restore block below is skipped.
		if(GameObject.Find("SettingScreen(Clone)") != null) {
			if(isLoginStatus) {
				GameObject.Find("SettingScreen(Clone)").SendMessage("Successfully_FBLogin");
				Camera.main.SendMessage("checkRequestReceived");
			}
			FB_lastScreen = string.Empty;
		}
		
		// Restores the screen that opened the flow, named by FB_lastScreen, and then clears it.
		if(FB_lastScreen.Length > 0) {
			if(FB_lastScreen.Equals("FBFirstLaunch")) {
				transform.FindChild("level_completed").SendMessage("setBool");
			}else if(FB_lastScreen.Equals("levelComplete")) {
				transform.FindChild("level_completed").SendMessage("setBool");
				transform.FindChild("level_completed").SendMessage("reassignData");
			} else if(FB_lastScreen.Equals("FinallevelComplete")) {
				GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
				GameObject.Find("allLevelComplete(Clone)").SendMessage("reassignData",SendMessageOptions.DontRequireReceiver);
			} else if(FB_lastScreen.Equals("levelCompleteNext")) {
				
				GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				power_screen.SetActiveRecursively(true);
				power_screen.SendMessage("checkForPowerUnlock");
				
				s_touch_handler.openPopupTime = 0.7f;
				
				Camera.main.SendMessage("OpenPopUps",power_screen);
				GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
				
				power_screen = null;
			} else if(FB_lastScreen.Equals("NoLeftEnergy")) {
				
				// A saved NoEnergyLastScreen routes the return through the inapp screen's
				// OnBackPress and is cleared so this happens once.
				if(PlayerPrefs.GetString("NoEnergyLastScreen",string.Empty) != string.Empty) {
					Debug.Log("Energy Popup");
					ShopDetails_Weapon.last_Screen = PlayerPrefs.GetString("NoEnergyLastScreen");
					Debug.LogError("in first if:::::::::calling on back press:::::::::::::::::::::::::"+PlayerPrefs.GetString("NoEnergyLastScreen"));
					GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive(true);
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage("OnBackPress",energy_pop_up);
					PlayerPrefs.SetString("NoEnergyLastScreen",string.Empty);
				} else if(GameObject.Find("energy_pop_up(Clone)") == null) {
					Debug.Log("Energy Popup");
					GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
					
					s_touch_handler.openPopupTime = 0.7f;
					
					Camera.main.SendMessage("OpenPopUps",energy_pop_up);
					GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
					energy_pop_up.SendMessage("DisplayAskFriend");
					energy_pop_up = null;
				} else {
					GameObject.Find("energy_pop_up(Clone)").SendMessage("DisplayAskFriend");
				}
			} else if(FB_lastScreen.Equals("EpisodUnlock")) {
				// For EpisodUnlock, a first login advances FBLoginSucFirst to 2; otherwise a lab
				// pass flow fades out and hides the dark backdrop.
				if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 1) {
					PlayerPrefs.SetInt("FBLoginSucFirst",2);
				} else if(isLabpass) {
					s_touch_handler.closePopupTime = 0.5f;
					GameObject black_back = GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject;
					iTween.FadeTo(black_back, iTween.Hash("a", 0, "time", 0.1f, "ignoretimescale",true,"easeType", "linear"));
					black_back.SetActive(false);
					black_back = null;
				}
				
				// An open free-gems lab pass popup is replaced by labPass_pop_up_New using shorter
				// 0.3-second popup times.
				if(GameObject.Find("labPass_pop_up_free_gems(Clone)") != null) {
					s_touch_handler.closePopupTime = 0.3f;
					s_touch_handler.openPopupTime = 0.3f;
					Camera.main.SendMessage("ClosePopUps",GameObject.Find("labPass_pop_up_free_gems(Clone)"));
					
					GameObject LabPassScreen = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up_New"));
					Camera.main.SendMessage("OpenPopUps",LabPassScreen);
				}
			} else if(FB_lastScreen.Equals("levelFailed")) {
				GameObject.Find("level_failed(Clone)").SendMessage("setBool");
			} 
			FB_lastScreen = string.Empty;
		}
		
		// Stage 1 (just rewarded) becomes 2, so later closes no longer report Logged In.
		if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 1) {
			PlayerPrefs.SetInt("FBLoginSucFirst",2);
		}
		
		isloginFirstTime = false;
		// Two half-second waits let the popup close animation play before the object is destroyed.
		if(FBDetails != null) {
			yield return(new WaitForSeconds(0.5f));
			
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("CloseFbPopUp",FBDetails);
			
			yield return(new WaitForSeconds(0.5f));
			Destroy(FBDetails);
			
		}

		// With the settings screen open, the menu's popup flag is set after the login popup is
		// gone.
		if(GameObject.Find("SettingScreen(Clone)") != null) {
			s_menu_scroll.pop_up_Flag = true;
		}
		isCloseTap = false;
		isLabpass = false;
	}
	
	/// <summary>
	/// First-login reward, granted once: it runs only while FBLoginSucFirst is 0 and sets it to 1.
	/// A lab pass login gives 25 gems and notes a lab to unlock; any other login gives 2 gems and
	/// 50 coins.
	/// </summary>
	void FB_First_Login() {
		if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 0) {
			
			PlayerPrefs.SetInt("FBLoginSucFirst",1);
			
			if(isLabpass) {
				s_mainCamera.Gems += 25;
				
				int Lock_No = 0;
				
				// Finds the first lab from 3 upward whose status is 0. Example: lastLevel 140
				// checks labs 3 to 7; if lab 3 has status 0, labUnlockwithLogin becomes 3. Nothing
				// is stored when none match.
				for(int i=3;i <= Mathf.CeilToInt(float.Parse(s_mainCamera.lastLevel.ToString())/20);i++) {
					if(PlayerPrefs.GetInt("episod_"+i+"_status",0) == 0) {
						Lock_No = i;
						break;
					}
				}
				
				if(Lock_No != 0) {
					PlayerPrefs.SetInt("labUnlockwithLogin",Lock_No);
				}
				
			} else {
				s_mainCamera.Gems += 2;
				s_mainCamera.Coins += 50;
			}
			
			// The new totals are saved and the HUD refreshed with update_Data when game_mode is 0,
			// or updateData otherwise.
			PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
			
			if(scr_MC_Play.game_mode == 0) {
				Camera.main.SendMessage("update_Data");
			} else {
				Camera.main.SendMessage("updateData");
			}
			
			// A login started from the main-screen invite refreshes the lab display on main_design
			// once.
			if(isMainScreen) {
				isMainScreen = false;
				transform.FindChild("main_screen").transform.FindChild("main_design").SendMessage("FB_Update_Lab");
				
			}
			
			
		}
	}
	
	/// <summary>
	/// Finishes a login: it sets up the loading view, grants the first-login reward, continues to
	/// Facebook_SuccessLogin or Facebook_LoginClose, and refreshes friends.
	/// </summary>
	IEnumerator Facebook_Loading_L() {
		
		// An open lab pass popup makes this a lab pass login, which skips the login popup's
		// loading view and its level note.
		if(GameObject.Find("labPass_pop_up_free_gems(Clone)") != null || GameObject.Find("labPass_pop_up_New(Clone)") != null) {
			SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_For_Lab_"+Facebook_LabNumber(),"Connected To Facebook");
			isLabpass = true;
		}
		
		// Every child of the login popup except the background is removed and replaced by a
		// loading panel scaled to 1.5.
		if(!isLabpass  && FBDetails != null) {
			foreach(Transform c in FBDetails.transform) {
				if(!c.name.Contains("Backgrou")) {
					Destroy(c.gameObject);
				}
			}			
			
			FBLoading = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Loading"));
			FBLoading.transform.parent = FBDetails.transform;
			FBLoading.transform.localPosition = new Vector3(0,0,FBLoading.transform.localPosition.z);
			FBLoading.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
			tk2dTextMesh txt_Loading = FBLoading.transform.FindChild("txt_Loading").GetComponent<tk2dTextMesh>();
			txt_Loading.text = "Loading......";
			txt_Loading.Commit();
			txt_Loading = null;
			FBLoading.transform.FindChild("FB_Load1").renderer.enabled = false;
		}

		// With no popup and no loading panel there is nothing to show a result in, so the login is
		// handled as a lab pass and closed directly.
		if(FBDetails == null && FBLoading == null) {
			isLabpass = true;
		}
		ShowFBLog("5");
		FB_First_Login();
		ShowFBLog("6");
		ShowFBLog("FB_ Login Details Success");
		
		// Only an open popup can show the login result; otherwise the login close path runs at
		// once.
		if(FBDetails != null) {
			StartCoroutine("Facebook_SuccessLogin");
		} else {
			StartCoroutine("Facebook_LoginClose");
		}
		
		sendMsgFbLoad = string.Empty;
		
		Camera.main.SendMessage("getFriendsData");
		ShowFBLog("7");
		yield return(new WaitForSeconds(1));
		ShowFBLog("8");
	}
	
	
	void FB_LoginGoal() {
	}
	
	/// <summary>
	/// Shows the login result. The online level in meScore is parsed, with null taken as "0" and
	/// values below 1 raised to 1, and the login id is saved.
	/// </summary>
	IEnumerator Facebook_SuccessLogin() {
		
		ShowFBLog("Successfully called Facebook_SuccessLogin");
		
		bool isFB_NoteCalled = false;
		
		if(fbModule.meScore == null) {
			fbModule.meScore = "0" ;
		}
		
		int FinalLevel = int.Parse(fbModule.meScore);
		
		if(FinalLevel < 1) {
			FinalLevel = 1;
		}
		
		PlayerPrefs.SetString("FBLoginId", fbModule.me);
		
		// When the online level is above the local last_played_level, the popup shows a
		// reach-level note, capped at lastLevel. Example: meScore "35", local level 20, lastLevel
		// 140 shows "reach level 35.", and the OK button closes it.
		if(PlayerPrefs.GetInt("last_played_level",1) < FinalLevel && FBDetails != null) {
			isFB_NoteCalled = true;
			foreach(Transform c in FBDetails.transform) {
				if(c.name.Contains("Backg")) {
					Destroy(c.gameObject);
				}
			}
			
			if(FinalLevel >=s_mainCamera.lastLevel) {
				FinalLevel = s_mainCamera.lastLevel;
			}
			
			FB_Note = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_User_Info_2"));
			FB_Note.transform.parent = FBDetails.transform;
			
			tk2dTextMesh txt_Info = FB_Note.transform.FindChild("txtFBInfo").GetComponent<tk2dTextMesh>();
			txt_Info.text = "reach level "+ FinalLevel + ".";
			txt_Info.Commit();
			txt_Info = null;
		}
		
		// A lab pass login counts as handled so the popup is not closed on the first branch, and
		// the loading panel is removed below.
		if(isLabpass) {
			isFB_NoteCalled = true;
		}
		
		// No note to show: the popup closes at once and the coroutine waits half a second.
		if(!isFB_NoteCalled) {
			ShowFBLog(".......isFB_NoteCalled false ::"+isLabpass);
			StartCoroutine("Facebook_LoginClose");
			yield return(new WaitForSeconds(0.5f));
		} else {
			ShowFBLog("FB Data is remove.......isFB_NoteCalled true :: "+isLabpass);
			// The loading panel is removed so the note, or the lab pass close, is visible.
			Destroy(FBLoading);
			isCloseTap = false;
			FBLoading = null;
			
			if(isLabpass) {
				StartCoroutine("Facebook_LoginClose");
			}
		}
		isCloseTap = false;
		isLoadingOver = true;
		
	}
	
	/// <summary>
	/// OK on the reach-level note closes the login popup.
	/// </summary>
	void Facebook_NoteOk() {
		StartCoroutine("Facebook_LoginClose");
	}
	
	/// <summary>
	/// Level-complete entry to see who is playing: logged in opens the overall list, otherwise the
	/// login page opens labeled See Who is Playing.
	/// </summary>
	void FBLevelComplete() {
		if(fbModule.userLoggedIn()) {
			s_touch_handler.openPopupTime = 0.7f;
			StartCoroutine("Facebook_OverAllList");
		} else {
			isLoginManual = true;
			isLoadingOver = true;
			Facebook_Login_From = "See Who is Playing";
			Facebook_LoginPage();
		}
	}
	
	/// <summary>
	/// Closes any non-login popup. After a 0.4-second delay the list-building coroutines are
	/// stopped by name, so a half-built list stops adding rows to a popup that is being closed.
	/// </summary>
	IEnumerator Facebook_Close() {
		isCloseTap = true;
		yield return(new WaitForSeconds(0.4f));
		
		StopCoroutine("Facebook_LabList");
		StopCoroutine("Facebook_LevelList");
		StopCoroutine("Facebook_Who_Friend");
		StopCoroutine("Facebook_OverAllList");
		
		if(transform.FindChild("power_screen").gameObject.activeSelf) {
			transform.FindChild("power_screen").SendMessage("FB_SetBool");
		}
		
		// When a list was shown, its tween is stopped and the scroller removed before the popup is
		// closed.
		if(FBMoveContainer != null) {
			iTween.Stop(FBDetails,true);
			Destroy(FBMoveContainer.GetComponent("scroller_FB"));
		}
		
		lastText = string.Empty;
		FB_Last_DisScreen = string.Empty;
		if(FBDetails.name.Contains("FB_LabList")) {
			FB_Last_DisScreen = "Facebook Friends At Lab";
		} else if(FBDetails.name.Contains("FB_LevelList")) {
			FB_Last_DisScreen = "Facebook Friends At Level";
		} else if(FBDetails.name.Contains("FB_OverAllList")) {
			FB_Last_DisScreen = "Facebook See Who is Playing";
		}
		
		// List screens send Close plus a send-count bucket: more than 10 reports More Than 10,
		// otherwise two digits, so 3 sends give Send Life Count 03.
		if(FB_Last_DisScreen.Length > 0) {
			SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Close");
			
			if(CountSendLife > 10) {
				SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Send Life Count More Than 10");
			} else {
				SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Send Life Count "+CountSendLife.ToString("00"));
			}
		}
		
		CountSendLife = 0;
		FB_Last_DisScreen = string.Empty;
		
		ShowFBLog("Facebook_Close 6");
		// Restores the screen that opened the list, using FB_lastScreen, and then clears it.
		if(FB_lastScreen.Length > 0) {
			if(FB_lastScreen.Equals("levelComplete")) {
				ShowFBLog("Facebook_Close 6_1_1");
				transform.FindChild("level_completed").SendMessage("setBool");
				transform.FindChild("level_completed").SendMessage("reassignData");
				ShowFBLog("Facebook_Close 6_1_2");
			} else if(FB_lastScreen.Equals("levelFailed")) {
				ShowFBLog("Facebook_Close 6_2_1");
				if(GameObject.Find("level_failed(Clone)") != null) {
					GameObject.Find("level_failed(Clone)").SendMessage("setBool");
				}
				ShowFBLog("Facebook_Close 6_2_2");
			} else if(FB_lastScreen.Equals("FinallevelComplete")) {
				ShowFBLog("Facebook_Close 6_3_1");
				if(GameObject.Find("allLevelComplete(Clone)") != null) {
					GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
					GameObject.Find("allLevelComplete(Clone)").SendMessage("reassignData");
				}
				ShowFBLog("Facebook_Close 6_3_2");
			} else if(FB_lastScreen.Equals("levelCompleteNext")) {
				ShowFBLog("Facebook_Close 6_4_1");
				GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				power_screen.SetActiveRecursively(true);
				power_screen.SendMessage("checkForPowerUnlock");
				ShowFBLog("Facebook_Close 6_4_2");
				s_touch_handler.openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps",power_screen);
				GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
				power_screen = null;
				ShowFBLog("Facebook_Close 6_4_3");
			}
			FB_lastScreen = string.Empty;
			ShowFBLog("Facebook_Close 6_5");
		}
		
		ShowFBLog("Facebook_Close 7");
		
		// A brag popup closed after a level sends the don't-show analytics when that box was
		// ticked and the button was offered, and then lets level_completed continue its animation.
		if(isAhead_Friend) {
			int bragCount = PlayerPrefs.GetInt("bragToFriendsCount");
			
			if(bragCount > 1) {
				ShowFBLog("Facebook_Close 7_1_1");
				if(FBDetails.transform.FindChild("FB_Btn_DontShow")!=null) {
					ShowFBLog("Facebook_Close 7_1_2");
					if(PlayerPrefs.GetInt("bragEnabledFB",1) == 0) {
						ShowFBLog("Facebook_Close 7_1_3");
						string SName = "Level Beat";
						if(FBDetails.name == "FB_AllBragFriendList") {
							SName = "Ahead Of All Friends";
						}
						SocialHandler.FLURRYHALPER("Facebook Brag Friends","Dont_Show_Again_Checked_At",SName);
						SName = null;
						ShowFBLog("Facebook_Close 7_1_4");
					}					
				}
				ShowFBLog("Facebook_Close 7_1_5");
			}
			transform.FindChild("level_completed").gameObject.SendMessage("continue_animation");
			ShowFBLog("Facebook_Close 7_1_6");
		}
		ShowFBLog("Facebook_Close 8");
		// Cancelling the ask-for-energy flow sends Cancel and instantiates a fresh energy popup
		// with the dark backdrop.
		if(isAskForEnergy) {
			ShowFBLog("Facebook_Close 8_1");
			SocialHandler.FLURRYHALPER("Facebook Out Of Energy","Ask_Friends_Action","Cancel");
			
			Debug.Log("Energy Popup");
			GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
			GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
			energy_pop_up = null;
			ShowFBLog("Facebook_Close 8_2");
		}
		
		// The list data and the invite and ticket flags are reset, since the popup they belong to
		// is being closed.
		listFriendData = null;
		isInviteFriend = false;
		isTicketReqOpen = false;
		ShowFBLog("Facebook_Close 9");
		// A ticket list popup also resumes gameplay on close.
		if(FBDetails.name == "FB_TicketList") {
			Camera.main.SendMessage("continueGameplay");
			ShowFBLog("Facebook_Close 9_1");
		}
		
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("CloseFbPopUp",FBDetails);
		
		ShowFBLog("Facebook_Close 10");
		// The lock is released before the final wait, but FBDetails is only destroyed and cleared
		// after 0.5 seconds so the close animation can finish.
		isCloseTap = false;
		yield return(new WaitForSeconds(0.5f));
		isAhead_Friend = false;
		isAskForEnergy = false;
		isSeeWhoPlayingTap = false;
		isLoadingOver = true;
		ShowFBLog("Facebook_Close 11");
		Destroy(FBDetails);
		FBDetails = null;
		ShowFBLog("Facebook_Close 12");
	}

	/// <summary>
	/// High-score publish: HavePermission 1 shows an authorize popup over a black layer that fades
	/// in over 0.5 seconds; otherwise the score is posted at once. Logged-out players get the login
	/// page labeled Publish High Score.
	/// </summary>
	void Facebook_LevelCom_highScore(int star) {
		if(fbModule.userLoggedIn()) {
			isLoadingOver = true;
			if(PlayerPrefs.GetInt("HavePermission",0) == 1) {
				GameObject FB_Black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
				FB_Black.SetActive(true);
				FB_Black.transform.localPosition = new Vector3(0,0,-9.2f);
				FB_Black.renderer.material.color = new Color(1,1,1,0);
				iTween.FadeTo(FB_Black, iTween.Hash("a", 1, "time", 0.5f, "ignoretimescale", true, "easeType", "linear"));
				
				FB_Black = null;
				
				GameObject FBAutho = (GameObject)Instantiate(Resources.Load("prefab/authorizePopUp"));
				FBAutho.AddComponent<s_authorize_popup>();
				Vector3 rec = FBAutho.transform.localPosition;
				FBAutho.transform.localPosition = new Vector3(rec.x,rec.y,-9.5f);
				
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",FBAutho);
				FBAutho = null;
			} else {
				Facebook_PostHighScore(star);
			}
		} else {
			isLoginManual = true;
			isLoadingOver = true;
			Facebook_Login_From = "Publish High Score";
			Facebook_LoginPage();
		}
	}
	
	/// <summary>
	/// Builds and posts the high-score story. In special mode the shown level is the edit level
	/// minus specialModeLevel, so an edit level "145" with offset 140 shows level 5.
	/// </summary>
	void Facebook_PostHighScore(int star) {
		string Special = string.Empty;
		int Level = 0;
		
		if(SocialHandler.specialMode != string.Empty) {
			Special = " of Halloween Special Mode";
			Level = int.Parse(LevelEditor.EditLevel_ID) - SocialHandler.specialModeLevel;
		} else {
			Level = int.Parse(LevelEditor.EditLevel_ID);
		}
		
		// The score is grouped with invariant culture, so 12345 becomes "12,345" on any device
		// locale.
		string message = "I Just Beat Level "+Level.ToString()+Special+" With New High Score Of "+scr_MC_Play.newScore.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture)+" Points And Got "+star+" Stars.";
		string description = "Wooho! I Beat My Own High Score In Level "+Level.ToString()+Special;
		fbModule.postHighScore(message,FB_Ragdoll_StoreLink,"Zombie Ragdoll","http://www.gamehouse.example/zr/zr-zombie-ragdoll-icon-90.jpg",description);
		
		int LevelNum = PlayerPrefs.GetInt("last_played_level",1);
		
		SocialHandler.FLURRYHALPER("Facebook HighScore Published","Published_At_Level","Level "+LevelNum.ToString("000"));
		
		// The pending-post banner starts here and closes on the highScore result or after nine
		// seconds.
		StartCoroutine("Facebook_PostHighLoading");
		
		// The level complete screen is restored immediately, without waiting for the post result.
		if(FB_lastScreen.Length > 0) {
			if(FB_lastScreen.Equals("levelComplete")) {
				transform.FindChild("level_completed").SendMessage("setBool");
				transform.FindChild("level_completed").SendMessage("reassignData");
			} else if(FB_lastScreen.Equals("FinallevelComplete")) {
				GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
			}
		}
	}
	
	/// <summary>
	/// Successful post: the banner timer is stopped, the banner slides out, a notice shows
	/// FB_DisplayMsg, and the high-score image goes to state 1.
	/// </summary>
	void Facebook_PostSucessfully() {
		StopCoroutine("Facebook_PostHighLoading");
		StartCoroutine("Facebook_PostHighLoading_Close");
		
		ShowFBLog("Facebook Post Sucessfully....  ");
		// Set before the notice object receives showFBPost.
		FB_DisplayMsg = "Successfully Posted On Facebook.";
		
		GameObject message = (GameObject)Instantiate(Resources.Load("prefab/goal_notIntroduced"));
		message.AddComponent<s_notintroducedGoal>();
		message.SendMessage("showFBPost");
		message = null;
		
		// The final all-levels screen takes priority over level_completed when FB_lastScreen names
		// it.
		if(FB_lastScreen.Equals("FinallevelComplete")) {
			GameObject.Find("allLevelComplete(Clone)").SendMessage("changeHighScoreImage",1);
		} else if(transform.FindChild("level_completed") != null) {
			transform.FindChild("level_completed").SendMessage("changeHighScoreImage",1);
		}
	}
	
	/// <summary>
	/// Failed post: the high-score image goes to state 0 on the same screen the success path would
	/// use.
	/// </summary>
	void Facebook_postUnsuccessfull() {
		if(FB_lastScreen.Equals("FinallevelComplete")) {
			GameObject.Find("allLevelComplete(Clone)").SendMessage("changeHighScoreImage",0);
		} else if(transform.FindChild("level_completed") != null) {
			transform.FindChild("level_completed").SendMessage("changeHighScoreImage",0);
		}
	}
	
	/// <summary>
	/// Removes the post banner at most once: the success handler and the nine-second timer can both
	/// start this, and isFBPostNull makes the second call do nothing.
	/// </summary>
	IEnumerator Facebook_PostHighLoading_Close() {
		if(FB_PostLoading != null && !isFBPostNull) {
			isFBPostNull = true;
			
			// Slides the banner up to y 7 over half a second before destroying it.
			iTween.MoveTo(FB_PostLoading, iTween.Hash("y", 7, "easeType", "easeOutBounce","time",0.5f));
			yield return(new WaitForSeconds(0.5f));
			Destroy(FB_PostLoading);
			FB_PostLoading = null;
		}
	}
	
	/// <summary>
	/// Slides the banner in to y 5.2 and removes it automatically after nine seconds if no result
	/// has arrived.
	/// </summary>
	IEnumerator Facebook_PostHighLoading() {
		
		FB_PostLoading = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_PostLoading"));
		iTween.MoveTo(FB_PostLoading, iTween.Hash("y", 5.2f, "easeType", "easeOutBounce","time",0.5f));
		isFBPostNull = false;
		yield return(new WaitForSeconds(9));
		StartCoroutine("Facebook_PostHighLoading_Close");
	}
	
	/// <summary>
	/// Sends energy to friends in the current list. index -1 selects every row with Id 1, any other
	/// index only the matching sendable row. Offline shows the connection error, and logged-out
	/// players start a login.
	/// </summary>
	void Facebook_SendEnergy(int index) {
		
		ShowFBLog("Facebook_SendEnergy Called: "+isSendLife);
		
		if(s_mainCamera.isInternetAvailable()) {
			if(fbModule.userLoggedIn()) {
				
				// A send already pending is not repeated; isSendLife is set before the request so
				// appRequestsEvent routes its result to Facebook_SuccesSendLife.
				if(!isSendLife) {
					
					var updatelRow1 = from p in listFriendData where p.Id == 1 select p;
					
					// The LINQ queries run lazily, so Count and the loop below read listFriendData
					// as it is at that moment.
					if(index == -1) {
						updatelRow1 = from p in listFriendData where p.Id == 1 select p;
					} else {
						updatelRow1 = from p in listFriendData where p.Id == 1 && p.Index == index select p;
					}
					
					int Count = updatelRow1.Count();
					
					string FBName = fbModule.meName;
					
					if(Count > 0) {
						friends_id = new List<string>();
						
						fbModule.inviteFriendsTitle = "You Just Got An Energy In Zombie Ragdoll.";
						fbModule.inviteFriendsMessage = FBName+" Sent You An Energy In Zombie Ragdoll! Have Fun & Kill More Zombies.";
						
						
						foreach(FriendsData updatelRow in updatelRow1) {
							friends_id.Add(updatelRow.friendUid);
						}
						
						isSendLife = true;
						
						// The block list is empty for energy sends; only the chosen recipients are
						// passed.
						List<string> fb_block = new List<string>();
						fbModule.appRequests(friends_id, "send", Facebook_LabNumber(), fb_block);
						fb_block.Clear();
						fb_block = null;
					}
				}
			} else {
				FacebookLogin();
			}
		} else {
			StartCoroutine("callConnectionError");		// call conncetion error popup
		}
	}
	
	/// <summary>
	/// Energy sent: the send story is posted when possible and analytics count it. The Post event
	/// is sent only when the local timestamp is at or after lastGraphStoryPosted.
	/// </summary>
	void Facebook_SuccesSendLife() {
		if(s_mainCamera.isInternetAvailable()) {
			if(fbModule.userLoggedIn()){
				fbModule.postingSentEnergyStory(" ","http://gamehouse.example/fb/Send-energy-To-Friends.png","Use energy to play & shoot some zombies.");
			}
			
			SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_6_Send_Energy","Count");
			double lastPostTime = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
			if(fbModule.getLocalTimeStamp() >= lastPostTime) {
				SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_6_Send_Energy","Post");
			}
		}
		
		// The rows whose friend id was in the request are found through friends_id, so this needs
		// the list from Facebook_SendEnergy still in place.
		var updatelRow1 = from p in listFriendData where friends_id.Contains(p.friendUid) select p;
		// One increment per successful request, however many friends it reached.
		CountSendLife++;
		
		foreach(FriendsData updatelRow in updatelRow1) {
			// Each sent row gets Id 3 and loses its collider so it cannot be tapped again, and its
			// button shows the energy-sent sprite.
			listFriendData[updatelRow.Index].Id = 3;
			
			Destroy(FBMoveContainer.transform.FindChild("FB_SendContainer_"+updatelRow.Index).GetComponent("BoxCollider"));
			
			FBMoveContainer.transform.FindChild("FB_SendContainer_"+updatelRow.Index).transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().spriteId = FBMoveContainer.transform.FindChild("FB_SendContainer_"+updatelRow.Index).transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().GetSpriteIdByName("energy-sent");			
		}
		
		// Request state is cleared and taps are allowed again.
		friends_id = null;
		isCloseTap = false;
	}
	
	/// <summary>
	/// Starts a login from a lab pass popup once; isLabpass routes the result to the lab pass
	/// handling.
	/// </summary>
	void labPassLogin() {
		if(!isLabpass) {
			isLabpass = true;
			isLoginManual = false;
			FacebookLogin();
		}
	}		
	
	/// <summary>
	/// Resets whichever lab pass popup is open with setBool, preferring the free-gems one, and
	/// always clears the lab pass flag and the tap lock.
	/// </summary>
	void labPassFailed() {
		if(isLabpass) {
			if(GameObject.Find("labPass_pop_up_free_gems(Clone)") != null) {
				GameObject.Find("labPass_pop_up_free_gems(Clone)").SendMessage("setBool");
			} else if(GameObject.Find("labPass_pop_up_New(Clone)") != null) {
				GameObject.Find("labPass_pop_up_New(Clone)").SendMessage("setBool");
			}
		}
		
		isLabpass = false;
		isCloseTap = false;
	}
	
	/// <summary>
	/// Lab ticket request: logged-in players open the overlay with the ticket flow pending;
	/// otherwise a lab pass login starts.
	/// </summary>
	void FB_Ticket_Req() {
		if(fbModule.userLoggedIn()) {
			if(!isTicketReqOpen) {
				isLabpass = true;
				isTicketReqOpen = true;
				FB_InLoadLoadOpen();
			}
		} else{
			labPassLogin();
		}
	}
	
	/// <summary>
	/// Sends the ticket request dialog. recipients stay empty and the friends whose canSendTicket
	/// is not true are passed as the block list.
	/// </summary>
	void Facebook_SendTicketReq() {
		if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()) {
			friends_id = new List<string>();
			fbModule.inviteFriendsTitle = "I need Your Help To Unlock Lab "+Facebook_LabNumber()+" In Zombie Ragdoll";
			fbModule.inviteFriendsMessage = "I Need To Unlock Lab "+Facebook_LabNumber()+"! Can You Please Help Me Out?";
			
			isTicketReq = true;
			
			List<string> fb_block = new List<string>();
			
			// The filter keeps friends where canSendTicket is false, the entries to block.
			var QueryFB_TicketFilter = from p in fbModule.data where p.canSendTicket != true select p;
			
			foreach(fbModule.FacebookFriendsData QueryFB_Ticket in QueryFB_TicketFilter) {
					fb_block.Add(QueryFB_Ticket.id);
			}
			
			// The request is tagged ticket_requested with the lab number from Facebook_LabNumber.
			fbModule.appRequests(friends_id,"ticket_requested",Facebook_LabNumber(),fb_block);
			isInClose = false;
			fb_block.Clear();
			fb_block = null;
		}
	}
	
	/// <summary>
	/// Ticket request sent: analytics report the lab and a sent-count bucket (more than 10, or
	/// three digits such as 007), then the lab pass and native flow are closed.
	/// </summary>
	void Facebook_SuccessSendTicket() {
		SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_For_Lab_"+Facebook_LabNumber(),"Asked To Facebook Friend");
		
		if(fbModule.sentRequestCount > 10) {
			SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_For_Lab_"+Facebook_LabNumber(),"Number Of Friends Request Sent More Than 10");
		} else {
			SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_For_Lab_"+Facebook_LabNumber(),"Number Of Friends Request Sent "+fbModule.sentRequestCount.ToString("000"));
		}
		
		friends_id = null;
		isTicketReq = false;
		
		if(isLabpass) {
			labPassFailed();
		}
		
		Close_NativeFacebook();
	}
	
	/// <summary>
	/// Common end of native request flows: it resets the lab pass popup and all flow flags,
	/// releases the tap lock and closes the overlay through FB_InLoadingClose.
	/// </summary>
	void Close_NativeFacebook() {
		if(isLabpass){
			labPassFailed();
		}
		isTicketReqOpen = false;
		isCloseTap = false;
		isAskForEnergy = false;
		isInviteFriend = false;
		isBragCommMsg = false;
		
		// When the Facebook screen was opened from the scroller, its marker and the menu popup
		// flag are reset 0.3 seconds later.
		if(Scroller.ScreenCalled == "FaceBook") {
			StartCoroutine(setMainScreenVar());
		}
		
		// In game_mode 0 the menu click state is cleared at once, and again after the delay in
		// setMainScreenVar.
		if(scr_MC_Play.game_mode == 0) {
			s_menu_scroll.do_click = 0;
		}
		
		FB_InLoadingClose();
	}
	
	/// <summary>
	/// Runs 0.3 seconds after Close_NativeFacebook so the menu state is reset after the closing
	/// popup is gone.
	/// </summary>
	IEnumerator setMainScreenVar(){
		yield return new WaitForSeconds(0.3f);
		Scroller.ScreenCalled = string.Empty;
		s_menu_scroll.pop_up_Flag = false;
		
		if(scr_MC_Play.game_mode == 0) {
			s_menu_scroll.do_click = 0;
		}
	}
	
	/// <summary>
	/// Ask for energy: logged-in players open the overlay with the ask flow pending. Otherwise the
	/// login page opens, with a one-time energy refill when no first login has happened yet.
	/// </summary>
	void FB_Ask_For_Energy() {
		if(fbModule.userLoggedIn()) {
			if(!isAskForEnergy) {
				isAskForEnergy = true;
				FB_InLoadLoadOpen();
			}
		} else{
			isLoginManual = true;
			isLoadingOver = true;
			Facebook_Login_From = "Ask for Energy";
			if(PlayerPrefs.GetInt("FBLoginSucFirst",0)==0)
				isloginFirstTime=true;
			Facebook_LoginPage();
		}
	}
	
	/// <summary>
	/// Sends the ask-for-energy dialog, blocking friends whose canAskForLife is not true; the
	/// result arrives in appRequestsEvent under isSendAsklife.
	/// </summary>
	void Facebook_SendAskEnergy() {
		if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()) {
			friends_id = new List<string>();
			fbModule.inviteFriendsTitle = "Ask For Energy";
			fbModule.inviteFriendsMessage = fbModule.meName+" Has Asked For Energy To Continue Playing.";
			
			isSendAsklife = true;
			
			List<string> fb_block = new List<string>();
			
			var QueryFB_LevelAskLifeFilter = from p in fbModule.data where p.canAskForLife != true select p;
			
			foreach(fbModule.FacebookFriendsData QueryFB_LevelAskLife in QueryFB_LevelAskLifeFilter) {
				fb_block.Add(QueryFB_LevelAskLife.id);
			}
			
			fbModule.appRequests(friends_id,"ask",Facebook_LabNumber(),fb_block);
			isInClose = false;
			fb_block.Clear();
			fb_block = null;
			isInClose = false;
		}
	}
	
	/// <summary>
	/// Ask sent: a sent-count bucket is reported, the ask flags are cleared and the native flow
	/// closes.
	/// </summary>
	void Facebook_SuccessAskLife() {
		if(fbModule.sentRequestCount > 10) {
			SocialHandler.FLURRYHALPER("Facebook Out Of Energy","Ask_Friends_Action","Number Of Request Sent More Than 10");
		} else {
			SocialHandler.FLURRYHALPER("Facebook Out Of Energy","Ask_Friends_Action","Number Of Request Sent "+fbModule.sentRequestCount.ToString("000"));
		}
		
		friends_id = null;
		isSendAsklife = false;
		isAskForEnergy = false;
		ShowFBLog("Facebook_SuccesskLife...Close_NatiFacebook..");
		Close_NativeFacebook();
	}
	
	/// <summary>
	/// Opens the ahead-of-all-friends brag popup once per isAhead_Friend. When online it first
	/// posts a pass-a-friend story with the edit level, adjusted in special mode.
	/// </summary>
	void Facebook_AllBrag_Friend() {
		if(!isAhead_Friend) {
			isAhead_Friend = true;
			if(s_mainCamera.isInternetAvailable()) {
				int levelId = 0;
				if(SocialHandler.specialMode != string.Empty) {
					levelId = int.Parse(LevelEditor.EditLevel_ID) - SocialHandler.specialModeLevel;
				} else {
					levelId = int.Parse(LevelEditor.EditLevel_ID);
				}
				
				if(fbModule.userLoggedIn()){
					fbModule.postingPassAFriendStory(" ","http://gamehouse.example/fb/brag-to-friends-8.png","I have reached level "+levelId.ToString()+".  Beat that!");
				}
				SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_7_Pass_Friend","Count");
				double lastPostTime = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
				if(fbModule.getLocalTimeStamp() >= lastPostTime) {
					SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_7_Pass_Friend","Post");
				}
			}
			
			isCloseTap = false;
			isBragFriendPost = false;
			// The popup is placed at z -7 and opened by the camera with a 0.7-second animation.
			FBDetails = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Brag_All_Friend"));
			FBDetails.name = "FB_AllBragFriendList";
			FBDetails.transform.position = new Vector3(0,0, -7);
			SocialHandler.FLURRYHALPER("Facebook Brag Friends","Brag_Friends_By","Ahead Of All");
			
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage("OpenFbPopUp",FBDetails);
			
			int LevelComplete = PlayerPrefs.GetInt("bragToFriendsCount");
			
			GameObject starAnimation;
			
			// Stars FB_Star_0 to FB_Star_4 spin forever, even indexes to -720 and odd to 720
			// degrees, each turn lasting two seconds.
			for(int i=0;i<5;i++) {
				
				starAnimation = FBDetails.transform.FindChild("FB_ME").transform.FindChild("FB_Star_"+i).gameObject;
				
				if(i%2 == 0) {
					iTween.RotateTo(starAnimation, iTween.Hash("z",-720f,"EaseType","linear","time",2f,"looptype","loop"));
				} else {
					iTween.RotateTo(starAnimation, iTween.Hash("z",720f,"EaseType","linear","time",2f,"looptype","loop"));
				}
			}
			
			starAnimation = null;
			
			// The don't-show button is removed for the first two displays, raising
			// bragToFriendsCount each time, and afterwards whenever the player has ticked it
			// (bragEnabledFB 0).
			if(LevelComplete < 2) {
				Destroy(FBDetails.transform.FindChild("FB_Btn_DontShow").gameObject);
				LevelComplete++;
				PlayerPrefs.SetInt("bragToFriendsCount",LevelComplete);
			} else if(PlayerPrefs.GetInt("bragEnabledFB",1) == 0) {
				Destroy(FBDetails.transform.FindChild("FB_Btn_DontShow").gameObject);
			}
			
			FBDetails.transform.FindChild("FB_ME").transform.FindChild("FB_ME_Img").gameObject.SetActive(false);
			// The player's own picture is shown only when their entry exists in fbModule.data and
			// its image has loaded.
			int meIndex = fbModule.data.FindIndex(f => f.id == fbModule.me);
			if(meIndex > -1 && fbModule.data[meIndex].isImageLoaded) {
				FBDetails.transform.FindChild("FB_ME").transform.FindChild("FB_ME_Img").gameObject.SetActive(true);
				FBDetails.transform.FindChild("FB_ME").transform.FindChild("FB_ME_Img").renderer.material.mainTexture = fbModule.data[meIndex].photoTexture;
			}
		}
	}
	
	/// <summary>
	/// Posts the ahead-of-all brag. The level is last_played_level minus one when above 1, capped
	/// at lastLevel, so 21 gives 20.
	/// </summary>
	void Facebook_Send_AllBrag() {
		if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()) {
			if(!isBragFriendPost) {
				isBragFriendPost = true;
				int level = PlayerPrefs.GetInt("last_played_level",1);
				
				if(level > 1) {
					level--;
				}
				
				if(level >= s_mainCamera.lastLevel) {
					level = s_mainCamera.lastLevel;
				}
				
				string message = "I Just Passed Level "+level+" And Got Ahead Of All My Friends";
				fbModule.bragFriends(FB_Ragdoll_StoreLink,"Yeah! I Just Got Ahead Of All My Friends.","http://www.gamehouse.example/zr/zr-Ahead-To-All-Friends.jpg",message);
				message = null;
			}
		} else {
			// Offline or logged out: no post is made and the success handler runs, which closes
			// the popup.
			isBragFriendPost = false;
			Facebook_BragPostSucessfully();
		}
	}
	
	/// <summary>
	/// Opens the level-beat brag popup once per isAhead_Friend for friends, excluding the player,
	/// whose level equals the level just played.
	/// </summary>
	void Facebook_Brag_Friend() {
		if(!isAhead_Friend) {
			isAhead_Friend = true;
			isCloseTap = false;
			
			SocialHandler.FLURRYHALPER("Facebook Brag Friends","Brag_Friends_By","Level Beat");
			
			int levelId = 0;
			if(SocialHandler.specialMode != string.Empty) {
				levelId = int.Parse(LevelEditor.EditLevel_ID) - SocialHandler.specialModeLevel;
			} else {
				levelId = int.Parse(LevelEditor.EditLevel_ID);
			}
			
			int FriendCount = 0;
			
			// The query is lazy; Count and the loop below read fbModule.data when they run.
			var Query1 = from p in fbModule.data where p.id != fbModule.me && p.level == levelId select p;
			
			int Count = Query1.Count();
			
			FBDetails = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Brag_Friend"));
			FBDetails.name = "FB_BragFriendList";
			FBDetails.transform.position = new Vector3(0,0, -7);
			
			s_touch_handler.openPopupTime = 0.7f;
			
			Camera.main.SendMessage("OpenFbPopUp",FBDetails);
			
			int LevelComplete = PlayerPrefs.GetInt("bragToFriendsCount");
			
			// The don't-show button follows the same rule as in Facebook_AllBrag_Friend: removed
			// for the first two displays and when the player has ticked it.
			if(LevelComplete<2) {
				Destroy(FBDetails.transform.FindChild("FB_Btn_DontShow").gameObject);
				LevelComplete++;
				PlayerPrefs.SetInt("bragToFriendsCount",LevelComplete);
			} else if(PlayerPrefs.GetInt("bragEnabledFB",1) == 0) {
				Destroy(FBDetails.transform.FindChild("FB_Btn_DontShow").gameObject);
			}
			
			// At most one row is added below, built as FriendsData(0, FriendCount, name, name), so
			// friendUid holds the name and Facebook_Send_Brag reads the first row's friendName.
			listFriendData = new List<FriendsData>();
			listFriendData.Clear();
			
			FBDetails.transform.FindChild("FB_FR").transform.FindChild("FB_FR_Img").gameObject.SetActive(false);
			
			// "$" marks that no single friend is named. It stays "$" for zero or several friends;
			// with exactly one, their name is tagged in the story.
			string friendNameForStatus = "$";
			
			foreach(fbModule.FacebookFriendsData QueryUpdate in Query1) {
				listFriendData.Add(new FriendsData(0,FriendCount,QueryUpdate.name,QueryUpdate.name));
				
				// Only the first friend is shown; with three matches the text reads that friend's
				// quoted name followed by " & 2  More.", and the loop breaks on the second item.
				if(FriendCount == 0) {
					
					string FriendNames = "\" "+QueryUpdate.name+" \"";
					string Diff_name = string.Empty;
					if(Count > 1) {
						Diff_name = " & "+(Count - 1)+"  More.";
					}else{
						friendNameForStatus = QueryUpdate.name;
					}
					
					FBDetails.transform.FindChild("txtFB_Main").GetComponent<tk2dTextMesh>().text = FriendNames + Diff_name;
					FBDetails.transform.FindChild("txtFB_Main").GetComponent<tk2dTextMesh>().Commit();
					
					Diff_name = null;
					FriendNames = null;
					
					if(QueryUpdate.isImageLoaded) {
						FBDetails.transform.FindChild("FB_FR").transform.FindChild("FB_FR_Img").gameObject.SetActive(true);
						FBDetails.transform.FindChild("FB_FR").transform.FindChild("FB_FR_Img").renderer.material.mainTexture = QueryUpdate.photoTexture;
					}
					FriendCount++;
				} else {
					break;
				}
			}
			
			// The story is posted only when online and logged in, with the level recomputed the
			// same way as above.
			if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()){
				levelId = 0;
				if(SocialHandler.specialMode != string.Empty) {
					levelId = int.Parse(LevelEditor.EditLevel_ID) - SocialHandler.specialModeLevel;
				} else {
					levelId = int.Parse(LevelEditor.EditLevel_ID);
				}
				
				if(friendNameForStatus.Equals("$")) {
					fbModule.postingPassAFriendStory(" ","http://gamehouse.example/fb/brag-to-friends-2.png","I have reached level "+levelId.ToString()+".  Beat that!");
				} else {
					fbModule.postingPassAFriendStory(friendNameForStatus,"http://gamehouse.example/fb/brag-to-friends-2.png","I have reached level "+levelId.ToString()+".  Beat that!");
				}
				
				SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_7_Pass_Friend","Count");
				double lastPostTime = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
				if(fbModule.getLocalTimeStamp() >= lastPostTime) {
					SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_7_Pass_Friend","Post");
				}
			}
			
			FBDetails.transform.FindChild("FB_ME").transform.FindChild("FB_ME_Img").gameObject.SetActive(false);
			
			int meIndex = fbModule.data.FindIndex(f => f.id == fbModule.me);
			
			if(meIndex > -1 && fbModule.data[meIndex].isImageLoaded) {
				FBDetails.transform.FindChild("FB_ME").transform.FindChild("FB_ME_Img").gameObject.SetActive(true);
				FBDetails.transform.FindChild("FB_ME").transform.FindChild("FB_ME_Img").renderer.material.mainTexture = fbModule.data[meIndex].photoTexture;
			}
		}
	}
	
	/// <summary>
	/// Posts the level-beat brag to the friend shown in the popup. Allow_Count counts the names
	/// added, at most one.
	/// </summary>
	void Facebook_Send_Brag() {
		if(!isBragFriendPost) {
			var UpdateFBFriendName = from p in listFriendData select p;
			
			int Allow_Count = 0;
			int Count = 1;
			string FriendName = string.Empty;
			
			foreach(FriendsData Line in UpdateFBFriendName) {
				if(Allow_Count < 1) {
					FriendName = FriendName + Line.friendName;
				} else {
					break;
				}
				
				Allow_Count++;
			}
			
			// The level comes from the edit level; when zombiTarget is -1 and the level is above 2
			// it is lowered by one, then capped at lastLevel.
			int Level = int.Parse(LevelEditor.EditLevel_ID);
			
			if(scr_MC_Play.zombiTarget == -1) {
				if(Level > 2) {
					Level--;
				}
			}
			
			if(Level >=s_mainCamera.lastLevel) {
				Level = s_mainCamera.lastLevel;
			}
			
			if(Allow_Count > 1) {
				FriendName = FriendName + " & "+(Allow_Count - 1)+" Others";
			}
			
			// The score is grouped with invariant culture, the same as in the high-score post.
			string message = "I Just Passed Level "+Level+" And Got Ahead Of You With Score Of "+scr_MC_Play.newScore.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture)+".";
			string description = "Yeah! I Just Got Ahead Of "+FriendName;
			
			isBragFriendPost = true;
			
			fbModule.bragFriends(FB_Ragdoll_StoreLink,description,"http://www.gamehouse.example/zr/zr-Ahead-To-perticular-Friends.jpg",message);
			
			FriendName = null;
			message = null;
			description = null;
		}
	}
	
	/// <summary>
	/// General brag from a list popup. The level is the number of levelInfo rows with stars, raised
	/// to the player's online level when that is higher and capped at lastLevel; its stored score
	/// is then read and posted.
	/// </summary>
	void FB_Common_Brag_Friend(){
		if(!isBragFriendPost) {
			
			SocialHandler.FLURRYHALPER("Facebook See Who is Playing","Action","Brag Friends");
			SocialHandler.FLURRYHALPER("Facebook Brag Friends","Brag_Friends_By","General");
			
			isBragFriendPost = true;
			
			IDbCommand dbcmd =  s_mainCamera.dbcon.CreateCommand();
			IDataReader reader;
			
			// Counts levels with at least one star. Example: 12 starred levels and an online level
			// of 15 give level 15.
			string sqlQuery = "select count(status) from levelInfo where totalStar > 0";
			dbcmd.CommandText = sqlQuery;
			reader = dbcmd.ExecuteReader();
			int level =0;
			while (reader.Read()) {
				level = reader.GetInt32(0);
			}
			int meIndex = fbModule.data.FindIndex(f => f.id == fbModule.me);
			
			if(meIndex > -1 && fbModule.data[meIndex].level > level) {
				level = fbModule.data[meIndex].level;
			}
			
			if(level >=s_mainCamera.lastLevel) {
				level = s_mainCamera.lastLevel;
			}
			
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			
			int levelscore =0;
			
			dbcmd =  s_mainCamera.dbcon.CreateCommand();
			// The score is read through a bound @id parameter for the chosen level; without a
			// matching row levelscore stays 0.
			sqlQuery = "select levelScore from levelInfo where id = @id";
			dbcmd.CommandText = sqlQuery;
			IDbDataParameter idParam = dbcmd.CreateParameter();
			idParam.ParameterName = "@id";
			idParam.Value = level;
			dbcmd.Parameters.Add(idParam);
			reader = dbcmd.ExecuteReader();
			while (reader.Read()) {
				levelscore= reader.GetInt32(0) ;
			}
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			
			string message = "I Just Scored "+levelscore.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture)+" Points And Beat Level "+level+".";
			
			// A zero score drops the points from the message.
			if(levelscore == 0) {
				message = "I Just Beat Level "+level+" in Zombie Ragdoll.";
			}
			
			fbModule.bragFriends(FB_Ragdoll_StoreLink,"Level "+level+" Completed In Zombie Ragdoll!","http://www.gamehouse.example/zr/zr-zombie-ragdoll-icon-90.jpg",message);
			
			message = null;
			
			sqlQuery = null;
			
		}
	}
	
	/// <summary>
	/// Brag button inside a list popup: runs once per isBragCommMsg, which appRequestsEvent clears
	/// on failure and Close_NativeFacebook clears otherwise. List analytics and the send count are
	/// reported first; logged-out players start a login.
	/// </summary>
	void Facebook_Send_Brag_Common() {
		if(fbModule.userLoggedIn()) {
			if(!isBragCommMsg) {
				isBragCommMsg = true;
				if(FBDetails != null) {
					if(FBDetails.name.Contains("FB_LabList")) {
						FB_Last_DisScreen = "Facebook Friends At Lab";
					} else if(FBDetails.name.Contains("FB_LevelList")) {
						FB_Last_DisScreen = "Facebook Friends At Level";
					} else if(FBDetails.name.Contains("FB_OverAllList")) {
						FB_Last_DisScreen = "Facebook See Who is Playing";
					} 
					
					SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Brag Friend");
					SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Send Life Count "+CountSendLife.ToString("00"));
					
					CountSendLife = 0;
				} 
				
				// When the overlay's internet check resumes a brag, it calls FB_Common_Brag_Friend
				// directly.
				FB_Common_Brag_Friend();
			}
		} else {
			FacebookLogin();
		}
	}
	
	/// <summary>
	/// Brag for finishing every level: logged in posts once per pending-post flag, otherwise the
	/// login page opens labeled All Level Compeleted.
	/// </summary>
	void Facebook_FinalComp_Brag_FR() {
		
		if(fbModule.userLoggedIn()) {
			if(!isBragFriendPost) {
				SocialHandler.FLURRYHALPER("Facebook Brag Friends","Brag_Friends_By","Game Complete");
				isBragFriendPost = true;
				string message = "Awesome Game! I Just Beat All Levels Of Zombie Ragdoll. Download it now!";
				
				fbModule.bragFriends(FB_Ragdoll_StoreLink,"I Just Beat Zombie Ragdoll Game","http://www.gamehouse.example/zr/zr-complete-140-levels.jpg",message);
				
				message = null;
			}
		} else{
			isLoginManual = true;
			isLoadingOver = true;
			Facebook_Login_From = "All Level Compeleted";
			Facebook_LoginPage();
		}
		
	}
	
	/// <summary>
	/// Brag finished or skipped: the post flag and tap lock are released, the native flow is
	/// closed, and a level-beat or ahead-of-all brag popup is also closed.
	/// </summary>
	void Facebook_BragPostSucessfully() {
		isBragFriendPost = false;
		isCloseTap = false;
		
		Close_NativeFacebook();
		
		if(isAhead_Friend) {
			StartCoroutine("Facebook_Close");
		}
	}
	
	/// <summary>
	/// Main-menu invite: logged-in players open the overlay with the invite pending. Otherwise the
	/// login page opens, and isMainScreen makes the first-login reward refresh the main screen's
	/// lab display.
	/// </summary>
	void MainPage_InviteFri() {
		if(fbModule.userLoggedIn()) {
			s_touch_handler.openPopupTime = 0.7f;
			
			isInviteFriend = true;
			FB_Last_DisScreen = "Main Menu";
			FB_InLoadLoadOpen();
		} else{
			isMainScreen = true;
			isLoginManual = true;
			Facebook_Login_From = "Invite Friend";
			Facebook_LoginPage();
		}
	}
	
	/// <summary>
	/// Opens the messages popup when logged in, otherwise the login page labeled Check Messages.
	/// </summary>
	void MainPage_Email() {
		if(fbModule.userLoggedIn()) {
			GameObject FBEmailList = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Message"));
			FBEmailList.name = "FB_EmailList";
			
			s_touch_handler.openPopupTime = 0.7f;
			
			Camera.main.SendMessage("OpenFbPopUp",FBEmailList);
			
			FBEmailList = null;
		} else{
			isLoginManual = true;
			Facebook_Login_From = "Check Messages";
			isLoadingOver = true;
			Facebook_LoginPage();
		}
	}
	
	/// <summary>
	/// Main-menu login entry.
	/// </summary>
	void MainPage_LoginDialog() {
		isLoginManual = true;
		Facebook_Login_From = "Main Menu";
		isLoadingOver = true;
		Facebook_LoginPage();
	}
	
	/// <summary>
	/// Invite from a list popup after a 0.3-second wait for the button animation; list analytics
	/// and the send count are reported and the count reset before the dialog opens.
	/// </summary>
	IEnumerator Facebook_BtnInvite() {
		yield return(new WaitForSeconds(0.3f));
		if(fbModule.userLoggedIn()) {
			if(!isInviteFriend) {
				isInviteFriend = true;
				if(FBDetails != null) {
					if(FBDetails.name.Contains("FB_LabList")) {
						FB_Last_DisScreen = "Facebook Friends At Lab";
					} else if(FBDetails.name.Contains("FB_LevelList")) {
						FB_Last_DisScreen = "Facebook Friends At Level";
					} else if(FBDetails.name.Contains("FB_OverAllList")) {
						FB_Last_DisScreen = "Facebook See Who is Playing";
					} 
					
					SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Invite Friends");
					SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Send Life Count "+CountSendLife.ToString("00"));
					
					CountSendLife = 0;
				} 
				
				Facebook_InviteLoading();
			}
		} else {
			FacebookLogin();
		}
		
	}
	
	/// <summary>
	/// Opens the invite dialog with no preset recipients and an empty block list. The sender text
	/// uses the first word of meName, so a name of two words gives the first word plus " Has", and
	/// "0" gives "I Have".
	/// </summary>
	void Facebook_InviteLoading() {
		isSendInviteFrined = true;
		friends_id = null;
		friends_id = new List<string>();
		friends_id.Clear();
		string Name = string.Empty;
		
		if(fbModule.meName == "0") {
			Name = "I Have";
		} else {
			Name = fbModule.meName.Split(new char[]{' '})[0] +" Has";
		}
		
		fbModule.inviteFriendsTitle = "Invited You To Play Zombie Ragdoll!";
		fbModule.inviteFriendsMessage = Name+" Invited You To Play Zombie Ragdoll - An Exciting Zombie Killing Game.";
		
		List<string> fb_block = new List<string>();
		fbModule.appRequests(friends_id,"invite",Facebook_LabNumber(),fb_block);
		isInClose = false;
		Name = null;
		fb_block.Clear();
		fb_block = null;
	}
	
	/// <summary>
	/// Invite sent. While InvitedOnce is 0, first-invite analytics are sent, 50 coins and 2 gems
	/// are granted, the FB_InviGems badge is removed and the HUD refreshed; later invites send only
	/// invite analytics.
	/// </summary>
	void Facebook_SuccessInviteFriend() {
		ShowFBLog("FB_ Invite Friend Goal....");
		
		if(PlayerPrefs.GetInt("InvitedOnce",0) == 0) {
			
			int Last_Level = PlayerPrefs.GetInt("last_played_level",1);
			
			int SessionCount = PlayerPrefs.GetInt("gameLoadCount",0);
			
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Last_Level_Unlocked","Level "+Last_Level.ToString("000"));
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Gems_Balance",s_mainCamera.Gems.ToString()+" Gems");
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Coins_Balance",s_mainCamera.Coins.ToString()+" Coins");
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Total_Game_Play_Sessions",SessionCount.ToString()+" Sessions");
			
			if(fbModule.sentRequestCount > 10) {
				SocialHandler.FLURRYHALPER("Facebook Invite First Time","Invitation_Sent_To_Number_Of_Friends","More Than 10 Friends");
			} else {
				SocialHandler.FLURRYHALPER("Facebook Invite First Time","Invitation_Sent_To_Number_Of_Friends",fbModule.sentRequestCount.ToString()+" Friends");
			}
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Invite_Sent_From_Screen",FB_Last_DisScreen);
			
			// The reward is saved to TotalCoins and TotalGems below so it survives a restart.
			s_mainCamera.Coins += 50;
			s_mainCamera.Gems += 2;
			if(FBDetails!=null){
				if(FBDetails.transform.FindChild("FB_InviGems")!=null){
					Destroy(FBDetails.transform.FindChild("FB_InviGems").gameObject);
				}
			}
			PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);	
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
			
			if(scr_MC_Play.game_mode == 0) {
				Camera.main.SendMessage("update_Data");
			} else {
				Camera.main.SendMessage("updateData");
			}
			
		} else {
			int SessionCount = PlayerPrefs.GetInt("gameLoadCount",0);
			
			SocialHandler.FLURRYHALPER("Facebook Invite Friends","Invite_Friends_From",FB_Last_DisScreen);
			if(fbModule.sentRequestCount > 10) {
				SocialHandler.FLURRYHALPER("Facebook Invite Friends","Total_Friends_Invited","More Than 10 Friends");
			} else {
				SocialHandler.FLURRYHALPER("Facebook Invite Friends","Total_Friends_Invited",fbModule.sentRequestCount.ToString()+" Friends");
			}
			
			SocialHandler.FLURRYHALPER("Facebook Invite Friends","Total_Game_Play_Sessions",SessionCount.ToString()+" Sessions");
		}
		
		// Setting InvitedOnce to 1 makes the reward a one-time grant.
		PlayerPrefs.SetInt("InvitedOnce",1);
		isSendInviteFrined = false;
		
		Close_NativeFacebook();
	}
	
	/// <summary>
	/// Opens the friends-at-lab list. The lab button name is saved in LabHitName because
	/// Display_FBContainer parses the lab number from it after a wait.
	/// </summary>
	IEnumerator Facebook_LabList(string hit_Name) {
		
		if(s_mainCamera.isInternetAvailable()) {
			if(fbModule.userLoggedIn()) {
				int CurLevel = PlayerPrefs.GetInt("last_played_level", 1);
				SocialHandler.FLURRYHALPER("Facebook Episode Locked But See Friends Ahead","User_Current_Level","Level "+CurLevel.ToString("000"));
				SocialHandler.FLURRYHALPER("Facebook Episode Locked But See Friends Ahead","Facebook_Button_Tap","Tap 1");
				
				LabHitName = hit_Name;
				StartCoroutine("Display_FBContainer","FB_LabList");
				yield return(new WaitForSeconds(0.5f));
			} else{
				isLoginManual = true;
				isLoadingOver = true;
				
				// Logged out in game_mode 0: the main screen's message is updated and its Facebook
				// dialog child removed before the login page opens.
				if(scr_MC_Play.game_mode == 0) {
					GameObject.Find("menu").transform.FindChild("main_screen").SendMessage("UpdateFB_Msg");
					GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").SendMessage("Destory_FBDialog_Child");
				}
				Facebook_LoginPage();
			}
		} else {
			allowClick = true;
			StartCoroutine("callConnectionError"); 
		}
	}
	
	/// <summary>
	/// Builds the friends-at-level list. After a 0.3-second wait the level number is read from the
	/// tapped button.
	/// </summary>
	IEnumerator Facebook_LevelList() {
		if(s_mainCamera.isInternetAvailable()) {
			if(fbModule.userLoggedIn()) {
				int CurLevel = PlayerPrefs.GetInt("last_played_level", 1);
				SocialHandler.FLURRYHALPER("Facebook Level Selection Multiple Friends Ahead","User_Current_Level","Level "+CurLevel.ToString("000"));
				SocialHandler.FLURRYHALPER("Facebook Level Selection Multiple Friends Ahead","Facebook_Button_Tap","Tap 1");
				
				yield return(new WaitForSeconds(0.3f));
				
				// Level = second name part + (episode - 1) * 20. Example: FBLevelDialog_7 in
				// episode 3 gives 7 + 40 = 47.
				int LevelNo = int.Parse(hit.transform.name.Split(new char[]{'_'})[1]) + ((s_menu.episod_no - 1) * 20);
				
				// Excludes the player; the query is lazy and is read again by Count() further
				// down.
				var Query = from p in fbModule.data where p.level == LevelNo && p.id != fbModule.me select p;
				
				FBDetails = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Episode"));
				
				FBDetails.name = "FB_LevelList";
				
				txt_temp = FBDetails.transform.FindChild("FB_Banner").transform.FindChild("txtFB_Title").GetComponent<tk2dTextMesh>();
				txt_temp.text = "Friends At Level " + LevelNo;
				txt_temp.Commit();
				txt_temp = null;
				
				FBDetails.transform.FindChild("btn_FB_FR_List").gameObject.SetActiveRecursively(true);
				FBDetails.transform.FindChild("btn_FB_Brag_FR").gameObject.SetActiveRecursively(false);
				
				FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActiveRecursively(false);
				
				// The invite-gems badge stays only while no invite has been rewarded; otherwise it
				// is destroyed.
				if(PlayerPrefs.GetInt("InvitedOnce",0) == 0) {
					FBDetails.transform.FindChild("FB_InviGems").gameObject.SetActiveRecursively(true);
				} else {
					PlayerPrefs.SetInt("InvitedOnce",1);
					if(FBDetails.transform.FindChild("FB_InviGems").gameObject != null) {
						Destroy(FBDetails.transform.FindChild("FB_InviGems").gameObject);
					}
				}
				
				FBDetails.transform.position = new Vector3(0,0, -7);
				
				// Main buttons stay disabled until the rows are built, and the loading panel
				// covers the popup meanwhile.
				isLoadingOver = false;
				FBLoading = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Loading"));
				FBLoading.transform.parent = FBDetails.transform;
				tk2dTextMesh txt_Loading = FBLoading.transform.FindChild("txt_Loading").GetComponent<tk2dTextMesh>();
				txt_Loading.text = "Loading......";
				txt_Loading.Commit();
				txt_Loading = null;
				
				s_touch_handler.openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenFbPopUp",FBDetails);
				
				
				
				// Waits one second after the popup opens before building rows.
				yield return(new WaitForSeconds(1f));
				
				int Container = 0;
				int SpriteChg = 0;
				int Count = 0;
				float XPosition = -3.1f;
				float Yposition = 2.5f;
				
				FBMoveContainer = new GameObject("LevelMoveContainer");
				FBMoveContainer.transform.parent = FBDetails.transform;
				FBMoveContainer.SetActiveRecursively(false);
				listFriendData = new List<FriendsData>();
				listFriendData.Clear();
				
				GameObject FBData;
				
				foreach(fbModule.FacebookFriendsData QueryUpdate in Query) {
					FBData = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Level_Tab_Container"));
					
					// Rows sit two per line, at x -3.1 and 2.9, starting at y 2.5 and going down
					// 1.7 per line, with the sprite alternating each line. Three friends give
					// (-3.1, 2.5), (2.9, 2.5) and (-3.1, 0.8).
					if( SpriteChg == 0) {
						FBData.GetComponent<tk2dSprite>().spriteId = FBData.GetComponent<tk2dSprite>().GetSpriteIdByName("Withlist-1");
					} else {
						FBData.GetComponent<tk2dSprite>().spriteId = FBData.GetComponent<tk2dSprite>().GetSpriteIdByName("Withlist-2");
					}
					
					FBData.name = "FB_SendContainer_"+Container;
					FBData.transform.parent = FBMoveContainer.transform;
					FBData.transform.position = new Vector3(XPosition,Yposition,-7.5f);
					
					string FriendName = QueryUpdate.name;
					
					// Names longer than 12 characters are cut to 12 and followed by "..".
					if(FriendName.Length > 12) {
						FriendName = FriendName.Substring(0,12)+"..";
					}
					
					txt_temp = FBData.transform.FindChild("txtFB_FR_Name").GetComponent<tk2dTextMesh>();
					txt_temp.text = FriendName ;
					txt_temp.Commit();
					txt_temp = null;
					FriendName = string.Empty;
					
					FBData.transform.FindChild("FB_FR_Img").gameObject.SetActive(false);
					
					
					if(QueryUpdate.isImageLoaded) {
						FBData.transform.FindChild("FB_FR_Img").gameObject.SetActive(true);
						FBData.transform.FindChild("FB_FR_Img").renderer.material.mainTexture = QueryUpdate.photoTexture;
					}
					
					// Friends who cannot receive energy, and the player's own entry, get Id 3, no
					// collider and the energy-sent sprite; the others get Id 1.
					int SendEnergy = 3;
					if(QueryUpdate.id == fbModule.me) {
						QueryUpdate.canSendLife = false;
					}
					
					if(QueryUpdate.canSendLife) {
						SendEnergy = 1;
					} else {
						SendEnergy = 3;
						Destroy(FBData.GetComponent("BoxCollider"));
						
						FBData.transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().spriteId = FBData.transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().GetSpriteIdByName("energy-sent");			
					}
					
					listFriendData.Add(new FriendsData(Container,SendEnergy,QueryUpdate.id,QueryUpdate.name));
					
					Count ++;
					Container++;
					
					// After the second row of a line the column resets and the next line starts.
					if(Count > 1) {
						Count = 0;
						XPosition = -3.1f;
						Yposition -= 1.7f;
						
						if(SpriteChg == 0) {
							SpriteChg = 1;
						} else {
							SpriteChg = 0;
						}
					} else {
						XPosition += 6; 
					}
				}
				
				
				// Scrolling turns on only for more than 8 friends (four full lines); the scroll
				// limit is the next line's y minus another 1.7.
				FBMoveContainer.AddComponent<scroller_FB>();
				FBMoveContainer.GetComponent<scroller_FB>().allow_scroll = false;
				
				if(Query.Count() > 8) {
					FBMoveContainer.GetComponent<scroller_FB>().allow_scroll = true;
					Yposition -= 1.7f;
					FBMoveContainer.GetComponent<scroller_FB>().setPos1(Yposition);
				}
				
				
				// The loading panel stays 0.7 seconds more, then buttons are enabled and the rows
				// shown.
				yield return(new WaitForSeconds(0.7f));
				Destroy(FBLoading);
				FBLoading = null;
				
				isLoadingOver = true;
				isCloseTap = false;
				
				FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActiveRecursively(true);
				
				FBMoveContainer.SetActiveRecursively(true);
			} else {
				FacebookLogin();
			}
			
			
		} else {
			allowClick = true;
			StartCoroutine("callConnectionError");		// call conncetion error popup
		}
	}
	
	/// <summary>
	/// See who is playing from a lab or level list: after 0.3 seconds the list label and send count
	/// are reported, the current popup is destroyed and the overall list opens.
	/// </summary>
	IEnumerator Facebook_Who_Friend() {
		yield return(new WaitForSeconds(0.3f));
		
		if(s_mainCamera.isInternetAvailable()) {
			if(fbModule.userLoggedIn()) {
				if(FBDetails != null) {
					string SName = "Facebook Friends At Lab";
					if(FBDetails.name.Contains("FB_LabList")) {
						SName = "Facebook Friends At Lab";
					} else if(FBDetails.name.Contains("FB_LevelList")) {
						SName = "Facebook Friends At Level";
					}
					SocialHandler.FLURRYHALPER(SName,"Action","See Who is Playing");
					SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Send Life Count "+CountSendLife.ToString("00"));
					
					CountSendLife = 0;
					
					// The tween is stopped before the popup is destroyed so nothing animates the
					// removed object.
					iTween.Stop(FBDetails,true);
					
					SName = null;
					
					Destroy(FBDetails);
					FBDetails = null;
					isCloseTap = false;
				}
				StartCoroutine("Facebook_OverAllList");
			} else {
				FacebookLogin();
			}
		} else {
			allowClick = true;
			StartCoroutine("callConnectionError");		// call conncetion error popup
		}
		
		
	}
	
	// View All Button
	IEnumerator Facebook_Who_Friend_ViewAll() {
		
		// View-all variant: the player's own entry in fbModule.data is raised to the higher of its
		// online level and last_unlocked_level before the list opens that includes the player.
		isCloseTap = false;
		yield return(new WaitForSeconds(0.3f));
		
		if(s_mainCamera.isInternetAvailable()) {
			if(fbModule.userLoggedIn()) {
				int MeLevelNumber = 1;
				int DisplayLevel = PlayerPrefs.GetInt("last_unlocked_level",1);
				
				// fbModule.data is changed in place, so the raised level also shows in later
				// lists.
				int meIndex = fbModule.data.FindIndex(f => f.id == fbModule.me);
				if(meIndex > -1) {
					MeLevelNumber = fbModule.data[meIndex].level;
					MeLevelNumber = (MeLevelNumber > DisplayLevel) ? MeLevelNumber : DisplayLevel;
					fbModule.data[meIndex].level = MeLevelNumber;
				}
				
				StartCoroutine("Display_FBContainer","FB_OverAllList_ViewAll");
			} else {
				FacebookLogin();
			}
		} else {
			allowClick = true;
			StartCoroutine("callConnectionError");		// call conncetion error popup
		}
	}
	
	/// <summary>
	/// Opens the overall list after 0.5 seconds, or starts a login or shows the connection error.
	/// </summary>
	IEnumerator Facebook_OverAllList() {
		yield return(new WaitForSeconds(0.5f));
		if(s_mainCamera.isInternetAvailable()) {
			if(fbModule.userLoggedIn()) {
				StartCoroutine("Display_FBContainer","FB_OverAllList");
			} else {
				FacebookLogin();
			}
		} else {
			allowClick = true;
			StartCoroutine("callConnectionError");		// call conncetion error popup
		}
	}

	/// <summary>
	/// Receives the trace messages placed through the class; its body is empty, so they produce no
	/// output.
	/// </summary>
	void ShowFBLog(string Message) {
	}
	
	/// <summary>
	/// Builds one of three list popups: overall rank without the player, the view-all rank with the
	/// player, or friends at one lab. It opens the popup with a loading panel, waits 1.5 seconds,
	/// then lays out ranked rows in two columns.
	/// </summary>
	IEnumerator Display_FBContainer(string FBDetailsName) {
		s_touch_handler.openPopupTime = 0.5f;
		FBDetails = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Episode"));
		string txtFBTitle = string.Empty;
		string txtFBMoveContainer = string.Empty;
		
		int Episode = 1;
		// The mode picks the title, the scroller name and which of the see-who and brag buttons is
		// active.
		if(FBDetailsName.Equals("FB_OverAllList")) {
			txtFBTitle = "Friends Levels Completed";
			txtFBMoveContainer = "OverAllMoveContainer";
			FBDetails.transform.FindChild("btn_FB_Brag_FR").gameObject.SetActiveRecursively(true);
			FBDetails.transform.FindChild("btn_FB_FR_List").gameObject.SetActiveRecursively(false);
		} else if(FBDetailsName.Equals("FB_OverAllList_ViewAll")) {
			txtFBTitle = "Friends Levels Completed";
			txtFBMoveContainer = "OverViewAllMoveContainer";
			FBDetails.transform.FindChild("btn_FB_FR_List").gameObject.SetActiveRecursively(false);
			FBDetails.transform.FindChild("btn_FB_Brag_FR").gameObject.SetActiveRecursively(true);
		} else if(FBDetailsName.Equals("FB_LabList")) {
			FBDetails.transform.FindChild("btn_FB_Brag_FR").gameObject.SetActiveRecursively(false);
			FBDetails.transform.FindChild("btn_FB_FR_List").gameObject.SetActiveRecursively(true);
			
			// The lab number is the second underscore part of the saved lab button name, or of hit
			// when nothing was saved.
			if(LabHitName.Length > 0) {
				Episode = int.Parse(LabHitName.Split(new char[]{'_'})[1]);
			} else {
				Episode = int.Parse(hit.transform.name.Split(new char[]{'_'})[1]);
			}
			int CurrentLab = Episode;
			txtFBTitle = "Friends At Lab "+CurrentLab;
			txtFBMoveContainer = "LabMoveContainer";
		}
		
		FBDetails.name=FBDetailsName;
		
		txt_temp = FBDetails.transform.FindChild("FB_Banner").transform.FindChild("txtFB_Title").GetComponent<tk2dTextMesh>();
		txt_temp.text=txtFBTitle;
		txt_temp.Commit();
		txt_temp = null;
		
		FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActiveRecursively(false);
		
		if(PlayerPrefs.GetInt("InvitedOnce",0) == 0) {
			FBDetails.transform.FindChild("FB_InviGems").gameObject.SetActiveRecursively(true);
		} else {
			Destroy(FBDetails.transform.FindChild("FB_InviGems").gameObject);
		}
		
		FBDetails.transform.position = new Vector3(0,0, -7);
		
		isLoadingOver = false;
		FBLoading = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Loading"));
		FBLoading.transform.parent = FBDetails.transform;
		tk2dTextMesh txt_Loading = FBLoading.transform.FindChild("txt_Loading").GetComponent<tk2dTextMesh>();
		txt_Loading.text = "Loading......";
		txt_Loading.Commit();
		txt_Loading = null;
		
		Camera.main.SendMessage("OpenFbPopUp",FBDetails);
		
		yield return(new WaitForSeconds(1.5f));
		
		// Every friend above lastLevel is capped to it in fbModule.data itself before filtering.
		var Query_FilterMax = from p in fbModule.data where p.level >= s_mainCamera.lastLevel orderby p.level descending select p;
		
		if(Query_FilterMax.Count() > 0) {
			foreach(fbModule.FacebookFriendsData QueryUpdate in Query_FilterMax) {
				QueryUpdate.level  = s_mainCamera.lastLevel;
			}
		}
		
		var FilterDirectResult = from p in fbModule.data select p;
		
		// The filters sort by level, highest first. A lab list keeps levels in (20 × (lab - 1), 20
		// × lab], so lab 3 shows levels 41 to 60.
		if(FBDetailsName.Equals("FB_OverAllList")) {
			FilterDirectResult = from p in fbModule.data where p.id != fbModule.me && p.level > 0 orderby p.level descending select p;							//Full List
		} else if(FBDetailsName.Equals("FB_OverAllList_ViewAll")) {
			FilterDirectResult = from p in fbModule.data where p.level > 0 orderby p.level descending select p;
		} else if(FBDetailsName.Equals("FB_LabList")) {
			isSeeWhoPlayingTap = false;
			Episode = 20 * (Episode - 1);
			FilterDirectResult = from p in fbModule.data where p.level > Episode && p.level <= (Episode + 20) && p.id != fbModule.me orderby p.level descending select p;			
		}
		
		// With no match the popup shows an invite prompt instead of rows.
		int Count = 0;
		if(FilterDirectResult.Count() > 0) {
			FBMoveContainer = new GameObject(txtFBMoveContainer);
			FBMoveContainer.transform.parent = FBDetails.transform;
			FBMoveContainer.SetActiveRecursively(false);
			
			listFriendData = new List<FriendsData>();
			listFriendData.Clear();
			
			int SpriteChg = 0;
			string SpriteName = "list-1";
			int RankCount = 0;
			int RankLevel = 0;
			
			int Remainder = 0;
			
			float XPosition = -3.1f;
			float diffYPosition = 1.7f;
			float Yposition = 2.2f;
			float defaultYpostion = 2.2f;
			float MoveYPostion = 0;
			int Container = 0;
			
			int TotalCount = FilterDirectResult.Count();
			bool isLoopOver = false;
			int LoopCount = 0;
			
			// Left column size: under 9 friends, up to 4 (6 friends give 4 and 2, 3 friends all
			// left); otherwise half rounded up (11 give 6 and 5).
			if(TotalCount < 9) {
				LoopCount = TotalCount;
				
				if(TotalCount > 4) {
					LoopCount = 4;
				}
			} else {
				LoopCount = TotalCount / 2;
				Remainder = TotalCount % 2;
				
				LoopCount += Remainder;
			}
			
			GameObject FBtxtLevel = (GameObject)Instantiate(Resources.Load("FB_Prefeb/txtFB_Level"));
			FBtxtLevel.transform.position = new Vector3(-5.9f,3.3f,-7.52f);
			FBtxtLevel.transform.parent = FBMoveContainer.transform;
			
			
			GameObject FBData;
			
			// Rows go down the left column from y 2.2 in steps of 1.7, then continue in the right
			// column at x 3.1, each column with a txtFB_Level header.
			foreach(fbModule.FacebookFriendsData QueryUpdate in FilterDirectResult) {
				
				// Rank Of Level
				if(RankLevel != QueryUpdate.level) {
					// Rank goes up with each new distinct level. The first three levels get gold,
					// silver and bronze backgrounds for every friend sharing them; later rows
					// alternate list-1 and list-2.
					RankLevel = QueryUpdate.level;
					RankCount++;
					
					if(RankCount == 1) {
						SpriteName = "gold-bg";
					} else if(RankCount == 2) {
						SpriteName = "silver-bg";
					} else if(RankCount == 3) {
						SpriteName = "bronze-bg";
					}
				}
				
				// On the switch, the left column's end is saved in MoveYPostion and the
				// alternation restarts.
				if(!isLoopOver && LoopCount == Container) {
					isLoopOver = true;
					MoveYPostion = Yposition;
					Yposition = defaultYpostion;
					XPosition = 3.1f;
					SpriteChg = 0;
					
					FBtxtLevel = (GameObject)Instantiate(Resources.Load("FB_Prefeb/txtFB_Level"));
					FBtxtLevel.transform.position = new Vector3(0.3f,3.25f,-7.52f);
					FBtxtLevel.transform.parent = FBMoveContainer.transform;
				}
				
				if(SpriteChg == 0) {
					SpriteChg = 1;
					if(RankCount > 3) {
						SpriteName = "list-2";
					}
				} else {
					SpriteChg = 0;
					if(RankCount > 3) {
						SpriteName = "list-1";
					}
				}
				
				FBData = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_All_FR_Container"));
				
				FBData.name = "FB_SendContainer_"+Container;
				FBData.transform.parent = FBMoveContainer.transform;
				FBData.transform.position = new Vector3(XPosition,Yposition,-7.5f);
				
				FBData.GetComponent<tk2dSprite>().spriteId = FBData.GetComponent<tk2dSprite>().GetSpriteIdByName(SpriteName);
				
				
				string FriendName = string.Empty;
				
				// The player's own row reads "You"; others show their first name word, and words
				// over 8 characters become their first 9 characters plus "..".
				if(QueryUpdate.id.Contains(fbModule.me) && !fbModule.me.Equals("0")) {
					FriendName = "You";
				} else {
					FriendName = QueryUpdate.name.Split(new char[]{' '})[0];
				}
				
				if(FriendName.Length > 8) {
					FriendName = FriendName.Substring(0,9)+"..";
				}
				
				txt_temp = FBData.transform.FindChild("txtFB_FR_Name").GetComponent<tk2dTextMesh>();
				txt_temp.text = FriendName ;
				txt_temp.Commit();
				
				txt_temp = FBData.transform.FindChild("txtFB_FR_Level").GetComponent<tk2dTextMesh>();
				txt_temp.text = QueryUpdate.level.ToString() ;
				txt_temp.Commit();
				
				txt_temp = null;
				
				FriendName = string.Empty;
				
				FBData.transform.FindChild("FB_FR_Img").gameObject.SetActive(false);
				
				if(QueryUpdate.isImageLoaded) {
					FBData.transform.FindChild("FB_FR_Img").gameObject.SetActive(true);
					FBData.transform.FindChild("FB_FR_Img").renderer.material.mainTexture = QueryUpdate.photoTexture;
				}
				
				// Only friends who can receive energy and are not the player get Id 1 and keep
				// their collider; the player's own energy button is also hidden.
				int SendEnergy = 3;
				if(QueryUpdate.canSendLife && QueryUpdate.id != fbModule.me) {
					SendEnergy = 1;
				} else {
					SendEnergy = 3;
					Destroy(FBData.GetComponent("BoxCollider"));
					
					FBData.transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().spriteId = FBData.transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().GetSpriteIdByName("energy-sent");			
					
					if(QueryUpdate.id.Equals(fbModule.me)) {
						GameObject game = FBData.transform.FindChild("FB_Btn_Energy").gameObject;
						game.renderer.enabled=false;
						game=null;
					}
				}
				// Index equals the row number in the FB_SendContainer_ name so a tap and a send
				// can find the row.
				listFriendData.Add(new FriendsData(Container,SendEnergy,QueryUpdate.id,QueryUpdate.name));
				
				Yposition -= diffYPosition;
				
				Container++;
			}
			
			FBtxtLevel = null;
			
			FBMoveContainer.AddComponent<scroller_FB>();
			FBMoveContainer.GetComponent<scroller_FB>().allow_scroll = false;
			
			ShowFBLog(txtFBTitle+" Result count "+FilterDirectResult.Count());
			
			// Scrolling turns on for more than 3 friends. The limit passed to setPos1 is the saved
			// left-column end when it is above the current end, otherwise the current end, with
			// 1.7 subtracted either way.
			if(FilterDirectResult.Count() > 3) {
				FBMoveContainer.GetComponent<scroller_FB>().allow_scroll = true;
				if(MoveYPostion > Yposition) {
					ShowFBLog("MoveYPostion is called");
					MoveYPostion -= 1.7f;
					FBMoveContainer.GetComponent<scroller_FB>().setPos1(MoveYPostion);
				}else{
					ShowFBLog("Yposition is called");
					Yposition -= 1.7f;
					FBMoveContainer.GetComponent<scroller_FB>().setPos1(Yposition);
				}
			}
			
			SpriteName = null;
			FBData = null;
			
			FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActiveRecursively(true);
			
			FBMoveContainer.SetActiveRecursively(true);
			
		} else {
			// Empty result: the invite prompt is shown and the divider hidden.
			FBDetails.transform.FindChild("txtFB_NoMsg").gameObject.SetActive(true);
			txt_temp = FBDetails.transform.FindChild("txtFB_NoMsg").GetComponent<tk2dTextMesh>();
			txt_temp.text = "Invite Your Friends To Play & Compete In Zombie Ragdoll!";
			txt_temp.Commit();
			txt_temp = null;
			FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActive(false);
		}
		
		// On both paths the loading panel is removed and buttons are enabled again.
		Destroy(FBLoading);
		FBLoading = null;
		
		isLoadingOver = true;
		isCloseTap = false;
	}
	
	/// <summary>
	/// One row of a list popup. In level and rank lists Index is the row number and Id the energy
	/// state, 1 for sendable and 3 for sent or unavailable; the brag list builds it as (0,
	/// FriendCount, name, name) instead.
	/// </summary>
	public class FriendsData {
		public int Id;
		public int Index;
		public string friendUid;
		public string friendName;
		public bool isAppinstalled;
		
		public FriendsData(int index, int id, string uid, string fname) {
			Index = index;
			Id = id;
			friendUid = uid;
			friendName = fname;
		}
	}
	
}
