using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// the game's Facebook layer, on the main camera: login, the player's and friends' levels, app requests, posts and stories.
// h_FBLoadData and the screens send it initializeFacebook, getFriendsData, getPublishPermission, checkRequestReceived, InterNetCheck.
public class fbModule : MonoBehaviour {

	public class FacebookFriendsData {
		public string id;
		public string name;
		public int level;
		public Texture photoTexture;
		public bool isImageLoaded;
		public bool canAskForLife;
		public bool canSendLife;
		public bool canSendTicket;
	}

	// an app request the player has received; type: "send" (energy), "ask" (for energy), "invite",
	// "ticket_requested" (a friend asks for a lab ticket), "ticket" (a friend's ticket for the player's locked lab)
	public class Life {
		public string requestId;
		public string fromId;
		public string fromName;
		public string type;
		public string lab;
	}

	public static string me = "0";
	public static string meName = "0";
	public static string meScore;
	public static List<FacebookFriendsData> data = new List<FacebookFriendsData>();
	public static List<Life> appRequestsData = new List<Life>();
	public static int sentRequestCount;
	public static int currentLockedLab;
	public static bool currentUserInfo;
	public static string inviteFriendsMessage = string.Empty;
	public static string inviteFriendsTitle = string.Empty;
	public static GameObject LoginLoading;

	public static event Action<bool,string> loginEvent;
	public static event Action<bool,string> graphRequestEvent;
	public static event Action<bool,string> appRequestsEvent;
	public static event Action<bool> checkInternetEvent;
	public static event Action<int> sentRequestCountEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action reauthorizationFailedEvent;

	const double DAY = 86400;	// a friend gets one request of a kind a day; stories wait a day after settingTimeStamp

	public static bool userLoggedIn()
	{
		return FacebookService.isSessionValid();
	}

	void InterNetCheck()
	{
		if(checkInternetEvent != null) {
			checkInternetEvent(Application.internetReachability != NetworkReachability.NotReachable);
		}
	}

	void initializeFacebook()
	{
		bool status = FacebookService.login();
		if(status) {
			me = FacebookService.player.id;
			meName = FacebookService.player.name;
			getPublishPermission();
		}
		if(LoginLoading != null) {
			LoginLoading.SetActive(false);
		}
		if(loginEvent != null) {
			loginEvent(status, status ? "loggedIn" : "loginFailed");
		}
	}

	// "HavePermission" 1: posting on the player's behalf is not granted yet, so the game shows the authorize pop-up
	void getPublishPermission()
	{
		PlayerPrefs.SetInt("HavePermission", FacebookService.permissions.Contains("publish_actions") ? 0 : 1);
	}

	public static void askPublishPermissions()
	{
		if(FacebookService.reauthorize("publish_actions")) {
			if(reauthorizationSucceededEvent != null) {
				reauthorizationSucceededEvent();
			}
		}
		else if(reauthorizationFailedEvent != null) {
			reauthorizationFailedEvent();
		}
	}

	void getFriendsData()
	{
		if(!userLoggedIn()) {
			graphRequest(false, "friendsData");
			return;
		}
		List<FacebookFriendsData> friends = new List<FacebookFriendsData>();
		if(currentUserInfo) {
			me = FacebookService.player.id;
			meName = FacebookService.player.name;
			meScore = FacebookService.player.score.ToString();
			friends.Add(friendData(FacebookService.player));
		}
		foreach(FacebookService.User user in FacebookService.friends) {
			friends.Add(friendData(user));
		}
		data = friends;
		graphRequest(true, "friendsData");
	}

	FacebookFriendsData friendData(FacebookService.User user)
	{
		FacebookFriendsData friend = new FacebookFriendsData();
		friend.id = user.id;
		friend.name = user.name;
		friend.level = user.score;
		friend.canSendLife = isDue(requestKey("send", string.Empty, user.id));
		friend.canAskForLife = isDue(requestKey("ask", string.Empty, user.id));
		friend.canSendTicket = isDue(requestKey("ticket_requested", currentLockedLab.ToString(), user.id));
		return friend;
	}

	public void checkRequestReceived()
	{
		if(!userLoggedIn()) {
			graphRequest(false, "appRequest");
			return;
		}
		List<Life> received = new List<Life>();
		foreach(FacebookService.Request request in FacebookService.requests.ToArray()) {
			Life life = new Life();
			life.requestId = request.id;
			life.fromId = request.fromId;
			life.fromName = request.fromName;
			life.type = request.data.Substring(0, request.data.LastIndexOf('_'));
			life.lab = request.data.Substring(request.data.LastIndexOf('_') + 1);
			if(life.type == "ticket" && life.lab == currentLockedLab.ToString()) {
				PlayerPrefs.SetInt("ticketsAccepted", PlayerPrefs.GetInt("ticketsAccepted", 0) + 1);
				FacebookService.deleteRequest(request);
			}
			else {
				received.Add(life);
			}
		}
		appRequestsData = received;
		graphRequest(true, "appRequest");
	}

	public static bool checkTicketsAcceptedCount(int count)
	{
		return PlayerPrefs.GetInt("ticketsAccepted", 0) >= count;
	}

	public static void resetTicketCount()
	{
		PlayerPrefs.SetInt("ticketsAccepted", 0);
	}

	// type: "invite", "send", "ask", "ticket_requested"; lab: the lab it is for; to: the friends, or none for the
	// friends' dialog, which leaves out those in exclude
	public static void appRequests(List<string> to, string type, string lab, List<string> exclude)
	{
		List<string> sent = FacebookService.appRequest(inviteFriendsTitle, inviteFriendsMessage, to, exclude, type + "_" + lab);
		if(sent == null) {
			if(appRequestsEvent != null) {
				appRequestsEvent(false, type);
			}
			return;
		}
		foreach(string id in sent) {
			PlayerPrefs.SetString(requestKey(type, lab, id), getLocalTimeStamp().ToString());
		}
		sentRequestCount = sent.Count;
		if(sentRequestCountEvent != null) {
			sentRequestCountEvent(sentRequestCount);
		}
		if(appRequestsEvent != null) {
			appRequestsEvent(true, type);
		}
	}

	static string requestKey(string type, string lab, string id)
	{
		return "FBRequest_" + type + (type == "ticket_requested" ? "_" + lab : string.Empty) + "_" + id;
	}

	static bool isDue(string key)
	{
		return getLocalTimeStamp() >= double.Parse(PlayerPrefs.GetString(key, "0")) + DAY;
	}

	public static void postHighScore(string message, string link, string name, string picture, string caption)
	{
		graphRequest(FacebookService.post("me/feed", message), "highScore");
	}

	// the feed dialog; it answers like a request dialog
	public static void bragFriends(string link, string name, string picture, string message)
	{
		bool status = FacebookService.post("me/feed", message);
		if(appRequestsEvent != null) {
			appRequestsEvent(status, "brag");
		}
	}

	// the player's level, kept as the player's Facebook score, which friends see as the player's level
	public static void postLevel(int level)
	{
		bool status = FacebookService.postScore(level);
		if(status) {
			meScore = level.ToString();
			int index = data.FindIndex(f => f.id == me);
			if(index > -1) {
				data[index].level = level;
			}
		}
		graphRequest(status, "postLevel");
	}

	public static void postingGraphStory(string title, string image, string description, int type)
	{
		postStory("me/story_" + type, title + ": " + description, false);
	}

	public static void postingPassAFriendStory(string friendName, string image, string description)
	{
		postStory("me/pass_a_friend", friendName + ": " + description, false);
	}

	public static void postingSentEnergyStory(string friendName, string image, string description)
	{
		postStory("me/send_energy", friendName + ": " + description, false);
	}

	// following: the story comes after another of the same batch (s_level_complete posts the powers together)
	public static void postingUnlockPowerGraphStory(string power, string image, string description, bool following)
	{
		postStory("me/unlock_power", power + ": " + description, following);
	}

	// a story goes out when its time has come ("lastGraphStoryPosted": the earliest time for the next one)
	static void postStory(string path, string text, bool following)
	{
		if(following || getLocalTimeStamp() >= double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted", "0"))) {
			graphRequest(FacebookService.post(path, text), "graphStory");
		}
	}

	public static void settingTimeStamp()
	{
		PlayerPrefs.SetString("lastGraphStoryPosted", (getLocalTimeStamp() + DAY).ToString());
	}

	public static double getLocalTimeStamp()
	{
		return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	static void graphRequest(bool status, string msg)
	{
		if(graphRequestEvent != null) {
			graphRequestEvent(status, msg);
		}
	}
}
