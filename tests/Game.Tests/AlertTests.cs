using System.Collections.Generic;
using UnityEngine;
using Xunit;

// stands for the receivers the alerts send to (the shop on otherScreen/inapp, h_FBLoadData on the menu): keeps the messages
public class Receiver : MonoBehaviour
{
	public List<string> got = new List<string>();
	void LoadCoinData(int inAppValue) { got.Add("LoadCoinData " + inAppValue); }
	void OnBackPress(GameObject popup) { got.Add("OnBackPress"); }
	void OnConnectionError() { got.Add("OnConnectionError"); }
}

public class AlertTests : GameTest
{
	Receiver shop;

	void Menu()
	{
		Scene.Boot();
		EnergyPopupTests.Prefab("prefab/alertPopup", "title_text=T", "message_text=T", "btn_ok=S", "btn_ok/text=T", "icon", "textBg=S", "textBg/message_text=T");
		shop = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.AddComponent<Receiver>();
	}

	static GameObject Alert<T>() where T : Component
	{
		GameObject alert = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/alertPopup"));
		alert.AddComponent<T>();
		Player.Seconds(1);
		return alert;
	}

	static string Text(GameObject popup, string path) { return popup.transform.Find(path).GetComponent<tk2dTextMesh>().committedText; }

	// the message the alert's touch code sends after a hit on the button
	static void Tap(GameObject popup, string method, string button)
	{
		popup.SendMessage(method, popup.transform.Find(button).gameObject);
		Player.Seconds(2);
	}

	[Fact]
	public void Not_enough_coins_in_play_opens_the_coins_shop()
	{
		Menu();
		GameObject alert = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/alertPopup"));
		s_notEnoughNote note = alert.AddComponent<s_notEnoughNote>();
		note.unit = "Coins";
		note.location = "GamePlay";
		Player.Seconds(1);
		Assert.Equal("You Don't Have Enough Coins!\nDo You Want To Buy More Coins\nFrom Our Shop?", Text(alert, "message_text"));

		Tap(alert, "touch_handler", "btn_yes");
		Assert.Equal(new[] { "LoadCoinData 1" }, shop.got);
		Assert.Equal("GamePlay Powers", PlayerPrefs.GetString("coinIAPLocation"));
		Assert.False(alert);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Not_enough_gems_on_the_boost_screen_opens_the_gems_shop()
	{
		Menu();
		new GameObject("power_screen").transform.parent = GameObject.Find("menu").transform;
		GameObject alert = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/alertPopup"));
		alert.AddComponent<s_notEnoughNote>().unit = "Gems";
		Player.Seconds(1);
		Assert.Equal("Note!", Text(alert, "title_text"));

		Tap(alert, "touch_handler", "btn_yes");
		Assert.Equal(new[] { "LoadCoinData 4" }, shop.got);
		Assert.Equal("power_screen", ShopDetails_Weapon.last_Screen);
		Assert.False(alert);
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData("FBbtn_askFriends", "Connection Error!", "There Is A Problem Connectiong\n To The Internet.")]
	[InlineData("vedioBtn", "Error!", "There Is A Problem Loading\n The Video.")]
	public void Offline_energy_popup_alert_goes_back_to_the_energy_popup(string button, string title, string message)
	{
		Menu();
		EnergyPopupTests.EnergyPrefabs();
		PlayerPrefs.SetInt("fb_once_showed_Done", 1);
		s_mainCamera.energy = 0;
		s_energy_pop_up.lastScreen = "MainScreen";
		GameObject energy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/energy_pop_up"));
		Player.Frame();

		Tap(energy, "touch_handler", button);
		Assert.False(energy);
		GameObject alert = GameObject.Find("alertPopup(Clone)");
		Assert.Equal(title, Text(alert, "title_text"));
		Assert.Equal(message, Text(alert, "message_text"));

		Tap(alert, "touch_handler", "btn_ok");
		Assert.False(alert);
		Assert.NotNull(GameObject.Find("energy_pop_up(Clone)"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Facebook_connection_error_tells_the_facebook_screen()
	{
		Menu();
		Receiver facebook = GameObject.Find("menu").AddComponent<Receiver>();
		EnergyPopupTests.Prefab("prefab/FBConnectionError", "title_text=T", "message_text=T", "btn_ok=S", "btn_ok/text=T").AddComponent<s_FBconnectionPopup>();
		GameObject alert = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/FBConnectionError"));
		Player.Seconds(1);
		Assert.Equal("Connection Error!", Text(alert, "title_text"));

		Tap(alert, "touch_handler", "btn_ok");
		Assert.Equal(new[] { "OnConnectionError" }, facebook.got);
		Assert.False(alert);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Halloween_connection_error_goes_back_to_the_halloween_note()
	{
		Menu();
		EnergyPopupTests.Prefab("prefab/halloweenConnectionError", "title_text=T", "message_text=T", "btn_ok=S", "btn_ok/text=T").AddComponent<s_halloweenConnectionError>();
		GameObject done = Alert<s_halloweenCompleted>();
		Tap(done, "touch_handler", "btn_rate");
		Assert.False(done);
		GameObject alert = GameObject.Find("halloweenConnectionError(Clone)");
		Assert.Equal("There Is A Problem Connecting\n To The Internet.", Text(alert, "message_text"));

		Tap(alert, "touch_handler", "btn_ok");
		Assert.False(alert);
		Assert.NotNull(GameObject.Find("halloweenCompleted").GetComponent<s_halloweenCompleted>());
		Assert.Empty(Errors);
	}

	[Fact]
	public void Facebook_login_failed_note_closes()
	{
		Menu();
		GameObject alert = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/alertPopup"));
		Camera.main.SendMessage("OpenFbPopUp", alert);
		alert.AddComponent<s_loginFailed>();
		Player.Seconds(1);
		Assert.Equal("Unable to login to Facebook,\nplease try again in a few minutes!", Text(alert, "message_text"));

		Tap(alert, "OnOkClick", "btn_ok");
		Assert.False(alert);
		Assert.False(h_FBLoadData.isLoginFailedCalled);
		Assert.False(s_menu_scroll.pop_up_Flag);
		Assert.True(s_touch_handler.allow_backPress);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Google_login_failed_note_closes()
	{
		Menu();
		GameObject alert = Alert<scr_GPGSLogInFail>();
		Assert.Equal("Facebook Login Has been Canceled", Text(alert, "message_text"));

		Tap(alert, "OnOkClick", "btn_ok");
		Assert.False(alert);
		Assert.False(s_menu_scroll.pop_up_Flag);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Purchase_failed_note_goes_back_to_the_shop()
	{
		Menu();
		ShopDetails_Weapon.last_Screen = string.Empty;
		GameObject alert = Alert<s_purchaseFailed>();
		Assert.Equal("Purchase Failed!", Text(alert, "title_text"));
		Assert.Equal("Please Try Again Later.", Text(alert, "textBg/message_text"));

		Tap(alert, "touch_handler", "btn_ok");
		Assert.Equal(new[] { "OnBackPress" }, shop.got);
		Assert.Empty(Errors);
	}
}
