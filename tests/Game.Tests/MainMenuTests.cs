using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// the main menu after boot, with the named objects that the menu's buttons and pop-ups look up
public abstract class MenuGameTest : GameTest
{
	// quits and launches again on the same folder, with the prefabs registered again
	protected static void Relaunch(Action prefabs)
	{
		Camera.main.SendMessage("OnApplicationQuit");
		PlayerPrefs.Save();
		string folder = Application.persistentDataPath;
		Player.Reset();
		Application.persistentDataPath = folder;
		prefabs();
		Scene.Boot();
	}

	protected static GameObject Other(string name) { return GameObject.Find("otherScreen").transform.FindChild(name).gameObject; }

	// a prefab registered under its path before its parts are added, so nothing runs until it is instantiated
	protected static GameObject Prefab(string path, Action<GameObject> build = null)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Player.Register(path, go);
		if (build != null)
			build(go);
		return go;
	}

	// an alert pop-up (prefab/alertPopup and its kin): title, message and an OK button with its label
	protected static void Alert(GameObject go)
	{
		Child(go, "title_text", typeof(tk2dTextMesh));
		Child(go, "message_text", typeof(tk2dTextMesh));
		Child(go, "btn_ok", typeof(tk2dSprite));
		Child(go, "btn_ok/text", typeof(tk2dTextMesh));
		go.AddComponent<AudioSource>();
	}

	// a tap on a menu button, as s_touch_handler's input code sends it after a hit
	protected static GameObject Tap(string parent, string name)
	{
		GameObject button = Child(GameObject.Find(parent), name);
		Camera.main.SendMessage("Btn_Clicked", button);
		return button;
	}

	protected static string Text(GameObject go, string child) { return go.transform.FindChild(child).GetComponent<tk2dTextMesh>().committedText; }

	protected static bool Flurry(string name, string key, string value)
	{
		return FlurryAnalytics.events.Any(e => e.name == name && e.parameters.ContainsKey(key) && e.parameters[key] == value);
	}
}

// records the messages the menu sends to the shop (otherScreen/inapp), whose own script is the shop's job
public class ShopPages : MonoBehaviour
{
	public List<int> pages = new List<int>();
	void LoadCoinData(int page) { pages.Add(page); }
}

public class MainMenuTests : MenuGameTest
{
	[Theory]
	[InlineData("btn_coins", 1, "coinIAPLocation")]
	[InlineData("btn_gems", 2, "gemsIAPLocation")]
	public void Coins_and_gems_buttons_open_the_shop_on_their_page(string button, int page, string location)
	{
		Scene.Boot();
		GameObject inapp = Other("inapp");
		inapp.SetActive(false);
		ShopPages shop = inapp.AddComponent<ShopPages>();

		Tap("menu/buttons", button);
		Player.Seconds(1.5f);

		Assert.True(inapp.activeSelf);
		Assert.Equal(new[] { page }, shop.pages);
		Assert.Equal("Main Menu", PlayerPrefs.GetString(location));
		Assert.True(s_menu_scroll.pop_up_Flag);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Energy_button_offers_energy_by_what_is_left()
	{
		Scene.Boot();
		Prefab("prefab/WantMoreEnergy");
		Prefab("prefab/ReloadFreeEnergy");
		Prefab("prefab/energy_pop_up");

		Tap("menu", "btn_energy");
		Player.Seconds(1.5f);
		Assert.Null(GameObject.Find("WantMoreEnergy(Clone)"));

		s_mainCamera.energy = 4;
		Tap("menu", "btn_energy");
		Player.Seconds(1.5f);
		Assert.Equal(0f, GameObject.Find("WantMoreEnergy(Clone)").transform.position.x);
		Assert.Equal("MainScreen", s_energy_pop_up.lastScreen);
		Assert.Equal("Main Menu", PlayerPrefs.GetString("energyIAPLocation"));

		s_mainCamera.energy = 0;
		Tap("menu", "btn_energy");
		Player.Seconds(1.5f);
		Assert.NotNull(GameObject.Find("ReloadFreeEnergy(Clone)"));
		Assert.Equal("mainScreen", k_ReloadFreeEnergyScript.lastScreen);
		Assert.Equal("true", PlayerPrefs.GetString("ReloadEnergy"));
		Assert.Null(GameObject.Find("energy_pop_up(Clone)"));

		Tap("menu", "btn_energy");
		Player.Seconds(1.5f);
		Assert.NotNull(GameObject.Find("energy_pop_up(Clone)"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Settings_open_from_the_menu_and_sound_and_music_stay_as_set()
	{
		Scene.Boot();
		Prefab("prefab/SettingScreen");

		Tap("menu/main_screen", "btn_settings");
		Player.Seconds(1.5f);
		Assert.Equal(0f, GameObject.Find("SettingScreen(Clone)").transform.position.x);
		Assert.True(s_menu_scroll.pop_up_Flag);

		s_SettingScreen.sound_status = 0;
		s_SettingScreen.music_status = 0;
		Relaunch();

		Assert.Equal(0, PlayerPrefs.GetInt("setSoundStatus"));
		Assert.Equal(0, PlayerPrefs.GetInt("setMusicStatus"));
		Assert.False(GameObject.Find("menu").audio.enabled);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Rate_button_opens_the_store_page_online_and_a_connection_error_offline()
	{
		Scene.Boot();
		Prefab("prefab/alertPopup", Alert);
		// hidden until the menu shows it to a player who has not reviewed
		s_menu menu = GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>();
		GameObject rate = Child(menu.gameObject, "btn_rateMain");
		rate.SetActive(false);
		menu.enabled = false;
		menu.enabled = true;
		Assert.True(rate.activeSelf);

		Tap("menu/main_screen", "btn_rateMain");
		Player.Seconds(1.5f);
		Assert.Equal("Connection Error!", Text(GameObject.Find("alertPopup(Clone)"), "title_text"));
		Assert.Empty(Player.OpenedUrls);

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Tap("menu/main_screen", "btn_rateMain");
		Player.Seconds(2f);
		Assert.Equal(new[] { SocialHandler.RateUrl }, Player.OpenedUrls);
		Assert.Equal(1, PlayerPrefs.GetInt("DoneReview"));
		Assert.True(Flurry("Rate Us", "03_Rate_Us_Location", "Main Menu"));
		Assert.Empty(Errors);
	}

	// the review pop-up that s_mainCamera opens when the game comes back online for its third session
	static GameObject ReviewOnThirdSession()
	{
		Prefab("prefab/review_Game", go =>
		{
			go.AddComponent<AudioSource>();
			Child(go, "btn_yes");
			Child(go, "btn_no");
			go.AddComponent<s_reviewGame>();
		});
		Prefab("prefab/p_feedbackPopup", go =>
		{
			Child(go, "img-txtBG/Canvas", typeof(Canvas));
			Child(go, "message");
			Child(go, "btn_Feedback");
			Child(go, "btn_feedbackback");
			s_feedbackpopup feedback = go.AddComponent<s_feedbackpopup>();
			feedback.SubmissionText = Child(go, "img-txtBG/Canvas/InputField", typeof(InputField)).GetComponent<InputField>();
			feedback.btndisable = Child(go, "btn_disable");
		});
		Scene.Boot();
		PlayerPrefs.SetInt("sessionCount", 2);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Camera.main.SendMessage("OnApplicationPause", true);
		Player.Frame(121f);
		Camera.main.SendMessage("OnApplicationPause", false);
		Player.Seconds(1.5f);
		Assert.Equal(3, PlayerPrefs.GetInt("sessionCount"));
		return GameObject.Find("review_Game(Clone)");
	}

	[Fact]
	public void Review_yes_opens_the_store_page()
	{
		GameObject review = ReviewOnThirdSession();

		review.SendMessage("touch_handler", review.transform.FindChild("btn_yes").gameObject);
		Player.Seconds(1.5f);

		Assert.Equal(new[] { SocialHandler.RateUrl }, Player.OpenedUrls);
		Assert.Equal(1, PlayerPrefs.GetInt("DoneReview"));
		Assert.Null(GameObject.Find("review_Game(Clone)"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Review_no_asks_for_feedback_and_sends_it()
	{
		GameObject review = ReviewOnThirdSession();

		review.SendMessage("touch_handler", review.transform.FindChild("btn_no").gameObject);
		Player.Seconds(1.5f);
		GameObject feedback = GameObject.Find("p_feedbackPopup(Clone)");
		feedback.GetComponent<s_feedbackpopup>().SubmissionText.text = "More labs please";
		feedback.SendMessage("touch_handler", feedback.transform.FindChild("btn_Feedback").gameObject);
		Player.Seconds(1.5f);

		Assert.True(Flurry("Feedback", "Comment", "More labs please"));
		Assert.Null(GameObject.Find("p_feedbackPopup(Clone)"));
		Assert.Null(GameObject.Find("review_Game(Clone)"));
		Assert.Empty(Player.OpenedUrls);
		Assert.Empty(Errors);
	}

	// the reset pop-up as the settings screen opens it
	static GameObject ResetPopUp()
	{
		GameObject popup = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/alertPopup"));
		popup.AddComponent<s_resetGame>().reset = true;
		Player.Seconds(0.5f);
		return popup;
	}

	[Fact]
	public void Reset_no_keeps_the_progress_and_yes_clears_it_and_restarts()
	{
		Scene.Boot();
		Prefab("prefab/SettingScreen");
		Prefab("prefab/alertPopup", Alert);
		Tap("menu/main_screen", "btn_settings");
		Player.Seconds(1.5f);
		Query("update levelInfo set status = 1, totalStar = 3, levelScore = 900 where id <= 5");
		Query("update goalInfo set status = 1 where id = 2");
		PlayerPrefs.SetInt("episod_2_status", 1);
		PlayerPrefs.SetInt("last_unlocked_level", 5);
		s_mainCamera.Coins = 300;

		GameObject popup = ResetPopUp();
		popup.SendMessage("touch_handler", popup.transform.FindChild("btn_no").gameObject);
		Player.Seconds(1f);
		Assert.False(popup);
		Assert.Equal(15L, QueryInt("select sum(totalStar) from levelInfo"));

		popup = ResetPopUp();
		popup.SendMessage("touch_handler", popup.transform.FindChild("btn_yes").gameObject);
		Player.Seconds(1f);

		Assert.Equal(1L, QueryInt("select count(*) from levelInfo where status = 1 and id = 1"));
		Assert.Equal(1L, QueryInt("select count(*) from levelInfo where status = 1"));
		Assert.Equal(0L, QueryInt("select sum(totalStar) + sum(levelScore) from levelInfo"));
		Assert.Equal(0L, QueryInt("select count(*) from goalInfo where status = 1"));
		Assert.Equal(0, PlayerPrefs.GetInt("episod_2_status"));
		Assert.Equal(1, PlayerPrefs.GetInt("episod_1_status"));
		Assert.Equal(1, PlayerPrefs.GetInt("last_unlocked_level", 1));
		Assert.Equal(300f, PlayerPrefs.GetFloat("TotalCoins"));
		Assert.Equal("0", Player.LoadedLevel);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Restore_answer_shows_its_result_over_the_settings_and_ok_closes_it()
	{
		Scene.Boot();
		Prefab("prefab/SettingScreen");
		Prefab("prefab/alertPopup", Alert);
		Tap("menu/main_screen", "btn_settings");
		Player.Seconds(1.5f);

		PlayerPrefs.SetString("GotInappResponce", "Clicked");
		Camera.main.SendMessage("onRestore", 1);
		Player.Seconds(1f);
		GameObject popup = GameObject.Find("alertPopup(Clone)");
		Assert.Equal("Purchase Restored", Text(popup, "title_text"));
		Assert.Equal("inappTimeOut", PlayerPrefs.GetString("GotInappResponce"));

		popup.SendMessage("touch_handler");
		Player.Seconds(1.5f);
		Assert.False(popup);

		PlayerPrefs.SetString("GotInappResponce", "Clicked");
		Camera.main.SendMessage("onRestore", SendMessageOptions.RequireReceiver);
		Player.Seconds(1f);
		Assert.Equal("Restore Failed", Text(GameObject.Find("alertPopup(Clone)"), "title_text"));
		Assert.Empty(Errors);
	}
}
