using UnityEngine;
using Xunit;

// the settings screen (prefab/SettingScreen with s_SettingScreen), opened from the main menu's btn_settings
public class SettingScreenTests : MenuGameTest
{
	GameObject OpenSettings()
	{
		Scene.Boot();
		Prefab("prefab/SettingScreen", go =>
		{
			go.AddComponent<AudioSource>();
			Child(go, "btn_sound_on", typeof(tk2dSprite));
			Child(go, "btn_music_on", typeof(tk2dSprite));
			go.AddComponent<s_SettingScreen>();
		});
		Prefab("prefab/alertPopup", Alert);
		Tap("menu/main_screen", "btn_settings");
		Player.Seconds(1.5f);
		return GameObject.Find("SettingScreen(Clone)");
	}

	// a tap on a button of a pop-up, as its own raycast sends it
	static void Press(GameObject popup, string button)
	{
		popup.SendMessage("touch_handler", Child(popup, button));
		Player.Seconds(1.5f);
	}

	[Fact]
	public void Sound_off_restore_answered_by_its_timeout_and_reset_to_a_first_run()
	{
		GameObject screen = OpenSettings();
		Query("update levelInfo set status = 1, totalStar = 3 where id <= 5");
		Query("update goalInfo set status = 1 where id = 2");

		Press(screen, "btn_sound_on");
		Assert.Equal(0, PlayerPrefs.GetInt("setSoundStatus", 1));
		Assert.False(Camera.main.audio.enabled);
		Press(screen, "btn_music_on");
		Assert.False(GameObject.Find("menu").audio.enabled);
		Press(screen, "btn_music_on");
		Assert.Equal(1, PlayerPrefs.GetInt("setMusicStatus"));
		Assert.True(GameObject.Find("menu").audio.enabled);

		Press(screen, "btn_restore");
		Assert.Equal("Clicked", PlayerPrefs.GetString("GotInappResponce"));
		Player.Seconds(10f);
		Assert.Equal("inappTimeOut", PlayerPrefs.GetString("GotInappResponce"));

		Press(screen, "btn_reset");
		GameObject popup = GameObject.Find("alertPopup(Clone)");
		Assert.Equal("Reset Game", Text(popup, "title_text"));
		Press(popup, "btn_yes");

		Assert.Equal(1L, QueryInt("select count(*) from levelInfo where status = 1 and id = 1"));
		Assert.Equal(1L, QueryInt("select count(*) from levelInfo where status = 1"));
		Assert.Equal(0L, QueryInt("select sum(totalStar) from levelInfo"));
		Assert.Equal(0L, QueryInt("select count(*) from goalInfo where status = 1"));
		Assert.Equal(0, PlayerPrefs.GetInt("gameLoadCount", 0));
		Assert.Equal("0", Player.LoadedLevel);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Reset_answered_no_keeps_the_progress_and_back_returns_to_the_menu()
	{
		GameObject screen = OpenSettings();
		Query("update levelInfo set status = 1, totalStar = 3 where id <= 5");

		Press(screen, "btn_reset");
		GameObject popup = GameObject.Find("alertPopup(Clone)");
		Press(popup, "btn_no");
		Assert.False(popup);
		Assert.Equal(15L, QueryInt("select sum(totalStar) from levelInfo"));
		Assert.Equal(2, PlayerPrefs.GetInt("gameLoadCount"));

		Press(screen, "btn_back");
		Assert.False(screen);
		Assert.False(s_menu_scroll.pop_up_Flag);
		Assert.Equal(0, s_menu_scroll.do_click);
		Assert.Empty(Errors);
	}
}
