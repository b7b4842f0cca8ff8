using System;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

// Facebook: h_FBLoadData on "menu" and fbModule on the camera, over the Facebook stand-in
public class FacebookTests : GameTest
{
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
	GameObject menu;
	h_FBLoadData fb;

	public FacebookTests()
	{
		FacebookService.player.score = 0;

		Prefab("prefab/FaceBookScreen", typeof(k_FacebookScreenScript));
		Make("prefab/FaceBookScreen", "Background");
		Make("prefab/FaceBookScreen", "btnFbLogin", typeof(BoxCollider));
		Make("prefab/FaceBookScreen", "btnFbLogin/arrow");
		Make("prefab/FaceBookScreen", "btnFbLogin/imageGems/iamgeRays");
		Prefab("FB_Prefeb/FB_Loading_Black");
		Prefab("FB_Prefeb/FB_Connecting");
		Make("FB_Prefeb/FB_Connecting", "btnFB_Con_Close").SetActive(false);
		Prefab("FB_Prefeb/FB_Loading", typeof(h_FB_Loading));
		Make("FB_Prefeb/FB_Loading", "txt_Loading", typeof(tk2dTextMesh));
		Make("FB_Prefeb/FB_Loading", "FB_Load1", typeof(MeshRenderer));
		Make("FB_Prefeb/FB_Loading", "FB_Load/FB_Load_1");
		Make("FB_Prefeb/FB_Loading", "FB_Load/FB_Load_2");
	}

	// the registered prefab at path (nothing runs until it is instantiated)
	static GameObject Prefab(string path, params Type[] components)
	{
		GameObject p = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Player.Register(path, p);
		foreach (Type t in components)
			p.AddComponent(t);
		return p;
	}

	// the child at path under the prefab, made with its parents where missing
	static GameObject Make(string prefab, string path, params Type[] components)
	{
		return Child((GameObject)Resources.Load(prefab), path, components);
	}

	// the main menu, online, with h_FBLoadData on "menu"; loggedIn: a returning player, logged in with these friends
	// (name, level), as fbModule answers initializeFacebook and getFriendsData
	void Menu(params (string name, int level)[] loggedIn)
	{
		Scene.Boot();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		menu = GameObject.Find("menu");
		foreach (string screen in new[] { "power_screen", "level_completed" })
		{
			GameObject s = new GameObject(screen);
			s.transform.parent = menu.transform;
			s.SetActive(false);
		}
		if (loggedIn.Length > 0)
		{
			for (int i = 0; i < loggedIn.Length; i++)
				FacebookService.friends.Add(new FacebookService.User { id = (2 + i).ToString(), name = loggedIn[i].name, score = loggedIn[i].level });
			FacebookService.player.score = 5;
			foreach (string key in new[] { "FbLoggedIn", "reauthorize", "FBLoginSuc" })
				PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.SetInt("FBLoginSucFirst", 2);
			Camera.main.SendMessage("initializeFacebook");
			Camera.main.SendMessage("getFriendsData");
		}
		foreach (Transform s in GameObject.Find("otherScreen").transform)
			s.gameObject.AddComponent<MeshRenderer>();
		fb = menu.AddComponent<h_FBLoadData>();
	}

	// a tap on a button of a Facebook screen: h_FBLoadData's own raycast hit (the stand-in's hits nothing)
	void Hit(GameObject button)
	{
		if (button.GetComponent<Collider>() == null)
			button.AddComponent<BoxCollider>();
		typeof(h_FBLoadData).GetField("hit", Any).SetValue(fb, new RaycastHit { collider = button.GetComponent<Collider>() });
	}

	static bool Event(FlurryAnalytics.LoggedEvent e, string name, string key, string value)
	{
		string v;
		return e.name == name && e.parameters.TryGetValue(key, out v) && v == value;
	}

	[Fact]
	public void Login_from_the_main_menu_logs_in_the_player_and_rewards_the_first_login()
	{
		Menu();
		float coins = s_mainCamera.Coins, gems = s_mainCamera.Gems;
		menu.SendMessage("MainPage_LoginDialog");
		Player.Frames(30);
		GameObject page = GameObject.Find("FB_LoginPage");
		Assert.NotNull(page);
		Assert.False(fbModule.userLoggedIn());

		Hit(page.transform.FindChild("btnFbLogin").gameObject);
		menu.SendMessage("Facebook_LoginBtn");
		Player.Seconds(8);

		Assert.True(fbModule.userLoggedIn());
		Assert.Equal(FacebookService.player.id, fbModule.me);
		Assert.Equal(FacebookService.player.id, PlayerPrefs.GetString("FBLoginId"));
		Assert.Equal(1, PlayerPrefs.GetInt("FbLoggedIn"));
		Assert.Equal(2, PlayerPrefs.GetInt("FBLoginSucFirst"));
		Assert.Equal(coins + 50, s_mainCamera.Coins);
		Assert.Equal(gems + 2, s_mainCamera.Gems);
		Assert.Null(GameObject.Find("FB_LoginPage"));
		Assert.Contains(FlurryAnalytics.events, e => Event(e, "Facebook Login Without Popup", "FB_Connect_Action", "Logged In"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_login_that_loses_the_connection_shows_the_login_failed_popup()
	{
		Menu();
		Prefab("prefab/alertPopup");
		Make("prefab/alertPopup", "title_text", typeof(tk2dTextMesh));
		Make("prefab/alertPopup", "message_text", typeof(tk2dTextMesh));
		Make("prefab/alertPopup", "btn_ok", typeof(tk2dSprite));
		Make("prefab/alertPopup", "btn_ok/text", typeof(tk2dTextMesh));

		menu.SendMessage("labPassLogin");
		Assert.NotNull(GameObject.Find("FB_Loading_Black(Clone)"));
		Application.internetReachability = NetworkReachability.NotReachable;
		Player.Seconds(1);

		Assert.False(fbModule.userLoggedIn());
		Assert.Null(GameObject.Find("FB_Loading_Black(Clone)"));
		GameObject popup = GameObject.Find("alertPopup(Clone)");
		Assert.NotNull(popup.GetComponent<s_loginFailed>());
		Assert.Equal("Unable to login to Facebook,\nplease try again in a few minutes!", popup.transform.FindChild("message_text").GetComponent<tk2dTextMesh>().committedText);
		Assert.True(h_FBLoadData.isLoginFailedCalled);
		Assert.Empty(Errors);
	}

	// FB_Episode, the friends' list, and its rows
	void EpisodePrefabs()
	{
		Prefab("FB_Prefeb/FB_Episode");
		foreach (string child in new[] { "btn_FB_Brag_FR", "btn_FB_FR_List", "FB_Layout_Devider", "FB_InviGems" })
			Make("FB_Prefeb/FB_Episode", child);
		Make("FB_Prefeb/FB_Episode", "FB_Banner/txtFB_Title", typeof(tk2dTextMesh));
		Make("FB_Prefeb/FB_Episode", "txtFB_NoMsg", typeof(tk2dTextMesh));
		Prefab("FB_Prefeb/txtFB_Level");
		foreach (string row in new[] { "FB_Prefeb/FB_All_FR_Container", "FB_Prefeb/FB_Level_Tab_Container" })
		{
			Prefab(row, typeof(tk2dSprite), typeof(BoxCollider));
			Make(row, "txtFB_FR_Name", typeof(tk2dTextMesh));
			Make(row, "txtFB_FR_Level", typeof(tk2dTextMesh));
			Make(row, "FB_FR_Img", typeof(MeshRenderer));
			Make(row, "FB_Btn_Energy", typeof(tk2dSprite), typeof(MeshRenderer));
		}
	}

	static string Text(Transform t, string child) { return t.FindChild(child).GetComponent<tk2dTextMesh>().committedText; }
	static bool Sprite(Transform t, string name) { tk2dSprite s = t.GetComponent<tk2dSprite>(); return s.spriteId == s.GetSpriteIdByName(name); }

	[Fact]
	public void Friends_ranking_lists_friends_by_level_and_sends_one_of_them_energy()
	{
		Menu(("Bob Stone", 30), ("Ann Lee", 12), ("Cid Moe", 12), ("Dee Noe", 0));
		EpisodePrefabs();

		menu.SendMessage("FBLevelComplete");
		Player.Seconds(2.5f);

		Transform list = GameObject.Find("FB_OverAllList").transform.FindChild("OverAllMoveContainer");
		Transform[] rows = Enumerable.Range(0, 4).Select(i => list.FindChild("FB_SendContainer_" + i)).ToArray();
		Assert.Equal(new[] { "Bob", "Ann", "Cid" }, rows.Take(3).Select(r => Text(r, "txtFB_FR_Name")));
		Assert.Equal(new[] { "30", "12", "12" }, rows.Take(3).Select(r => Text(r, "txtFB_FR_Level")));
		Assert.Null(rows[3]);
		Assert.True(Sprite(rows[0], "gold-bg") && Sprite(rows[1], "silver-bg") && Sprite(rows[2], "silver-bg"));

		Hit(rows[0].gameObject);
		menu.SendMessage("Facebook_Touch", rows[0].name);
		Player.Frames(2);

		Assert.True(Sprite(rows[0].FindChild("FB_Btn_Energy"), "energy-sent"));
		Assert.Null(rows[0].GetComponent<BoxCollider>());
		Assert.True(PlayerPrefs.HasKey("FBRequest_send_2"));
		Assert.False(PlayerPrefs.HasKey("FBRequest_send_3"));
		Assert.Contains(FacebookService.posts, p => p.StartsWith("me/send_energy"));
		Camera.main.SendMessage("getFriendsData");
		Assert.Equal(new[] { false, true }, fbModule.data.Where(f => f.id == "2" || f.id == "3").Select(f => f.canSendLife));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Lab_and_level_tabs_list_the_friends_there()
	{
		Menu(("Bob Stone", 30), ("Ann Lee", 25), ("Cid Moe", 45), ("Eve Kay", 25));
		EpisodePrefabs();

		menu.SendMessage("Facebook_LabList", "FBLabDialog_2");
		Player.Seconds(2);
		Transform lab = GameObject.Find("FB_LabList").transform;
		Assert.Equal("Friends At Lab 2", Text(lab, "FB_Banner/txtFB_Title"));
		Assert.Equal(new[] { "Bob", "Ann", "Eve" }, lab.FindChild("LabMoveContainer").Cast<Transform>().Where(r => r.name.StartsWith("FB_SendContainer_")).Select(r => Text(r, "txtFB_FR_Name")));

		GameObject tab = new GameObject("FBLevelDialog_5");
		s_menu.episod_no = 2;
		Hit(tab);
		fb.StartCoroutine("Facebook_LevelList");
		Player.Seconds(2);
		Transform level = GameObject.Find("FB_LevelList").transform;
		Assert.Equal("Friends At Level 25", Text(level, "FB_Banner/txtFB_Title"));
		Assert.Equal(new[] { "Ann Lee", "Eve Kay" }, level.FindChild("LevelMoveContainer").Cast<Transform>().Select(r => Text(r, "txtFB_FR_Name")));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Asking_friends_for_energy_asks_each_friend_once_a_day()
	{
		Menu(("Bob Stone", 30), ("Ann Lee", 12), ("Cid Moe", 12));

		menu.SendMessage("FB_Ask_For_Energy");
		Player.Seconds(1);
		Assert.Equal(3, fbModule.sentRequestCount);
		Assert.True(new[] { "2", "3", "4" }.All(id => PlayerPrefs.HasKey("FBRequest_ask_" + id)));
		Assert.Contains(FlurryAnalytics.events, e => Event(e, "Facebook Out Of Energy", "Ask_Friends_Action", "Number Of Request Sent 003"));
		Assert.Null(GameObject.Find("FB_Loading_Black(Clone)"));

		Camera.main.SendMessage("getFriendsData");
		menu.SendMessage("FB_Ask_For_Energy");
		Player.Seconds(1);
		Assert.Equal(0, fbModule.sentRequestCount);
		Assert.Contains(FlurryAnalytics.events, e => Event(e, "Facebook Out Of Energy", "Ask_Friends_Action", "Number Of Request Sent 000"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Inviting_from_the_main_menu_invites_every_friend()
	{
		Menu(("Bob Stone", 30), ("Ann Lee", 12));
		float coins = s_mainCamera.Coins, gems = s_mainCamera.Gems;

		menu.SendMessage("MainPage_InviteFri");
		Player.Seconds(1);

		Assert.Equal(2, fbModule.sentRequestCount);
		Assert.True(PlayerPrefs.HasKey("FBRequest_invite_2") && PlayerPrefs.HasKey("FBRequest_invite_3"));
		Assert.Contains(FlurryAnalytics.events, e => Event(e, "Facebook Invite Friends", "Total_Friends_Invited", "2 Friends"));
		Assert.Equal(1, PlayerPrefs.GetInt("InvitedOnce"));
		Assert.Equal(coins, s_mainCamera.Coins);
		Assert.Equal(gems, s_mainCamera.Gems);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Back_on_the_main_menu_the_requests_received_are_read_and_a_ticket_for_the_locked_lab_is_counted()
	{
		Menu(("Bob Stone", 30), ("Ann Lee", 12));
		string lab = fbModule.currentLockedLab.ToString();
		FacebookService.requests.Add(new FacebookService.Request { id = "r1", fromId = "2", fromName = "Bob Stone", data = "send_1" });
		FacebookService.requests.Add(new FacebookService.Request { id = "r2", fromId = "3", fromName = "Ann Lee", data = "ticket_" + lab });
		FacebookService.requests.Add(new FacebookService.Request { id = "r3", fromId = "3", fromName = "Ann Lee", data = "ticket_9" });

		GameObject mainScreen = menu.transform.FindChild("main_screen").gameObject;
		mainScreen.SetActive(false);
		mainScreen.SetActive(true);
		Player.Frames(2);

		Assert.Equal(new[] { "send/1", "ticket/9" }, fbModule.appRequestsData.Select(r => r.type + "/" + r.lab));
		Assert.Equal(new[] { "r1", "r3" }, FacebookService.requests.Select(r => r.id));
		Assert.Equal(1, PlayerPrefs.GetInt("ticketsAccepted"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Bragging_after_beating_friends_posts_the_story_and_the_brag()
	{
		Menu(("Bob Stone", 5), ("Ann Lee", 5), ("Cid Moe", 9));
		Prefab("FB_Prefeb/FB_Brag_Friend");
		Make("FB_Prefeb/FB_Brag_Friend", "FB_Btn_DontShow/FB_Accept_Done");
		Make("FB_Prefeb/FB_Brag_Friend", "FB_FR/FB_FR_Img", typeof(MeshRenderer));
		Make("FB_Prefeb/FB_Brag_Friend", "FB_ME/FB_ME_Img", typeof(MeshRenderer));
		Make("FB_Prefeb/FB_Brag_Friend", "txtFB_Main", typeof(tk2dTextMesh));
		LevelEditor.EditLevel_ID = "5";
		scr_MC_Play.newScore = 12500;

		menu.SendMessage("Facebook_Brag_Friend");
		Player.Frames(2);
		Transform brag = GameObject.Find("FB_BragFriendList").transform;
		Assert.Equal("\" Bob Stone \" & 1  More.", Text(brag, "txtFB_Main"));
		Assert.Equal(new[] { "me/pass_a_friend:  : I have reached level 5.  Beat that!" }, FacebookService.posts);

		menu.SendMessage("Facebook_Send_Brag");
		Player.Seconds(1.5f);
		Assert.Equal("me/feed: I Just Passed Level 5 And Got Ahead Of You With Score Of 12,500.", FacebookService.posts.Last());
		Assert.Null(GameObject.Find("FB_BragFriendList"));
		Assert.Contains(FlurryAnalytics.events, e => Event(e, "Facebook Brag Friends", "Brag_Friends_By", "Level Beat"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Publishing_a_high_score_first_asks_for_the_publish_permission()
	{
		Menu(("Bob Stone", 30));
		Prefab("prefab/authorizePopUp", typeof(AudioSource));
		Make("prefab/authorizePopUp", "title_text", typeof(tk2dTextMesh));
		Make("prefab/authorizePopUp", "message_text", typeof(tk2dTextMesh));
		Make("prefab/authorizePopUp", "btn_ok", typeof(tk2dSprite));
		Make("prefab/authorizePopUp", "btn_ok/text", typeof(tk2dTextMesh));
		Prefab("FB_Prefeb/FB_PostLoading");
		Prefab("prefab/goal_notIntroduced");
		foreach (string child in new[] { "black_box", "text_box" })
			Make("prefab/goal_notIntroduced", child);
		Make("prefab/goal_notIntroduced", "goal_text", typeof(tk2dTextMesh));
		Make("prefab/goal_notIntroduced", "star", typeof(tk2dSprite));
		LevelEditor.EditLevel_ID = "7";
		scr_MC_Play.newScore = 4000;
		Assert.Equal(1, PlayerPrefs.GetInt("HavePermission"));

		menu.SendMessage("Facebook_LevelCom_highScore", 3);
		Player.Seconds(1);
		GameObject popup = GameObject.Find("authorizePopUp(Clone)");
		Assert.Equal("YES", Text(popup.transform, "btn_yes/text"));
		Assert.Empty(FacebookService.posts);

		popup.SendMessage("touch_handler", popup.transform.FindChild("btn_yes").gameObject);
		Player.Seconds(2);
		Assert.Contains("publish_actions", FacebookService.permissions);
		Assert.Equal(0, PlayerPrefs.GetInt("HavePermission"));
		Assert.Null(GameObject.Find("authorizePopUp(Clone)"));

		menu.SendMessage("Facebook_LevelCom_highScore", 3);
		Player.Frames(2);
		Assert.Equal(new[] { "me/feed: I Just Beat Level 7 With New High Score Of 4,000 Points And Got 3 Stars." }, FacebookService.posts);
		Assert.Equal("Successfully Posted On Facebook.", Text(GameObject.Find("goal_notIntroduced(Clone)").transform, "goal_text"));
		Assert.Empty(Errors);
	}
}
