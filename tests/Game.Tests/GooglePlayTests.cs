using System;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

// Google Play: s_touch_handler's buttons, the sign-in pop-ups and GameServices, over Prime31's PlayGameServices
public class GooglePlayTests : GameTest
{
	GameObject button;

	// the main menu, online and signed out, with btn_G+ and the pop-ups a sign-in opens
	void Menu()
	{
		Scene.Boot();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		GameObject menu = GameObject.Find("menu");
		button = Child(menu, "main_screen/btn_G+");
		Child(menu, "power_screen").SetActive(false);
		foreach (Transform s in GameObject.Find("otherScreen").transform)
			s.gameObject.AddComponent<MeshRenderer>();
		GameObject alert = Prefab("prefab/alertPopup", typeof(AudioSource));
		Child(alert, "title_text", typeof(tk2dTextMesh));
		Child(alert, "message_text", typeof(tk2dTextMesh));
		Child(alert, "btn_ok", typeof(tk2dSprite));
		Child(alert, "btn_ok/text", typeof(tk2dTextMesh));
		GameObject loading = Prefab("FB_Prefeb/FB_Loading");
		Child(loading, "txt_Loading", typeof(tk2dTextMesh));
		Child(loading, "FB_Load1");
	}

	static GameObject Prefab(string path, params Type[] components)
	{
		GameObject p = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Player.Register(path, p);
		foreach (Type t in components)
			p.AddComponent(t);
		return p;
	}

	// a tap on a pop-up's button: the script's own raycast hit (the stand-in's hits nothing)
	static void Hit(MonoBehaviour script, GameObject target)
	{
		target.AddComponent<BoxCollider>();
		script.GetType().GetField("hit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(script, new RaycastHit { collider = target.GetComponent<Collider>() });
	}

	static string Title(GameObject alert) { return alert.transform.FindChild("title_text").GetComponent<tk2dTextMesh>().committedText; }

	[Fact]
	public void Google_button_signs_in_hides_itself_and_says_so()
	{
		Menu();

		Camera.main.SendMessage("Btn_Clicked", button);
		Player.Seconds(5);

		Assert.True(PlayGameServices.isSignedIn());
		Assert.Equal(1, PlayerPrefs.GetInt("GoogleSignIn"));
		Assert.False(button.activeSelf);
		Assert.Equal("logged_in", PlayerPrefs.GetString("GPGS_status"));
		Assert.Null(GameObject.Find("FB_Loading(Clone)"));
		Assert.Equal(new[] { "Login Successfully" }, GameObject.FindObjectsOfType<s_notEnoughNote>().Select(n => Title(n.gameObject)));
		Assert.Empty(Errors);
	}

	static string[] Notes() { return GameObject.FindObjectsOfType<s_notEnoughNote>().Select(n => Title(n.gameObject)).ToArray(); }

	[Fact]
	public void Signing_in_from_the_social_connect_popup_rewards_it_once()
	{
		Menu();
		GameObject prefab = Prefab("prefab/SocialPopups/SocialConnect", typeof(AudioSource), typeof(scr_GooglePlusGP));
		foreach (string child in new[] { "reward", "g+", "btnLogin" })
			Child(prefab, child);
		float coins = s_mainCamera.Coins, gems = s_mainCamera.Gems;

		GameObject popup = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/SocialPopups/SocialConnect"));
		Player.Frames(2);
		Hit(popup.GetComponent<scr_GooglePlusGP>(), popup.transform.FindChild("btnLogin").gameObject);
		popup.SendMessage("buttonClick");
		Player.Seconds(3);

		Assert.True(PlayGameServices.isSignedIn());
		Assert.Equal(coins + 30, s_mainCamera.Coins);
		Assert.Equal(gems + 2, s_mainCamera.Gems);
		Assert.Equal(1, PlayerPrefs.GetInt("GoogleSignInGP"));
		Assert.False(popup);
		Assert.Equal(new[] { "Login Successfully" }, Notes());

		popup = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/SocialPopups/SocialConnect"));
		Player.Frames(2);
		Assert.Null(popup.transform.FindChild("reward"));
		Hit(popup.GetComponent<scr_GooglePlusGP>(), popup.transform.FindChild("btnLogin").gameObject);
		popup.SendMessage("buttonClick");
		Player.Seconds(3);
		Assert.Equal(coins + 30, s_mainCamera.Coins);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Leaderboards_sign_in_first_and_then_open()
	{
		Menu();
		GameObject board = Child(GameObject.Find("menu"), "main_screen/btn_leaderboad");

		Camera.main.SendMessage("Btn_Clicked", board);
		Player.Seconds(5);
		Assert.True(PlayGameServices.isSignedIn());
		Assert.Equal(1, PlayerPrefs.GetInt("GoogleSignIn"));
		Assert.Equal(new[] { "Login Successfully" }, Notes());
		Assert.Null(GameObject.Find("FB_Loading(Clone)"));

		PlayGameServices.signedIn = false;
		Camera.main.SendMessage("Btn_Clicked", board);
		Player.Seconds(5);
		Assert.False(PlayGameServices.isSignedIn());
		Assert.Empty(Errors);
	}

	[Fact]
	public void Google_sign_in_popup_offline_shows_the_connection_error()
	{
		Menu();
		Application.internetReachability = NetworkReachability.NotReachable;
		GameObject popup = Prefab("prefab/GoogleSignIn", typeof(AudioSource), typeof(scr_GoogleSignIn));
		Child(popup, "G+");
		popup = (GameObject)UnityEngine.Object.Instantiate(popup);

		Hit(popup.GetComponent<scr_GoogleSignIn>(), popup.transform.FindChild("G+").gameObject);
		popup.SendMessage("buttonTouch");
		Player.Seconds(2);

		Assert.False(PlayGameServices.isSignedIn());
		Assert.False(popup);
		Assert.NotNull(GameObject.Find("alertPopup(Clone)").GetComponent<s_connectionError>());
		Assert.Empty(Errors);
	}
}
