using System;
using UnityEngine;
using Xunit;

public class PauseTests : BoostGameTest
{
	[Fact]
	public void Resume_closes_the_pause_and_gives_the_cannon_back()
	{
		GameObject pause = PauseInLevel(15);
		Assert.Equal(1, scr_MC_Play.Pause_active);
		Assert.Equal(0f, pause.transform.position.x);

		TapPause(pause, "btn_resume");

		Assert.False(pause);
		Assert.Equal(0, scr_MC_Play.Pause_active);
		Assert.Equal(1, scr_CannonMove.allowTouch);
		Assert.Equal(50f, s_mainCamera.Coins);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Replay_before_firing_refunds_the_boost_and_the_energy_and_opens_the_boost_screen()
	{
		GameObject pause = PauseInLevel(15);

		TapPause(pause, "btn_replay");

		Assert.Equal(300f, s_mainCamera.Coins);
		Assert.Equal(10, s_mainCamera.energy);
		Assert.Equal(0, PlayerPrefs.GetInt("coinsSpend"));
		GameObject screen = GameObject.Find("menu/power_screen");
		Assert.Equal(0f, screen.transform.position.x);
		Assert.False(Selected(screen, "btn_trejectory"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Quit_before_firing_refunds_the_boost_and_the_energy_and_goes_back_to_the_levels()
	{
		GameObject pause = PauseInLevel(15);

		TapPause(pause, "btn_levels");

		Assert.Equal(300f, PlayerPrefs.GetFloat("TotalCoins"));
		Assert.Equal(10, PlayerPrefs.GetInt("TotalEnergy"));
		Assert.Equal(0, scr_MC_Play.game_mode);
		Assert.True(GameObject.Find("menu/level_screen/level_select/level_container/level_15"));
		Assert.False(GameObject.Find("main/gameplay_top/Score"));
		Assert.False(GameObject.Find("p_Saw(Clone)"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Quit_after_firing_asks_first_and_keeps_the_cost()
	{
		GameObject pause = PauseInLevel(15);
		scr_CannonMove.TotalZombies = scr_MC_Play.ALLOWED_ZOMBIE - 1;

		TapPause(pause, "btn_levels");
		GameObject confirm = GameObject.Find("p_quit_confirm(Clone)");
		TapPause(confirm, "btn_no");
		Assert.False(confirm);
		Assert.Equal(0, scr_MC_Play.Pause_active);
		Assert.Equal(1, scr_CannonMove.allowTouch);

		Camera.main.SendMessage("OnApplicationPause", true);
		Player.Seconds(1.5f);
		TapPause(GameObject.Find("pause(Clone)"), "btn_levels");
		TapPause(GameObject.Find("p_quit_confirm(Clone)"), "btn_yes");

		Assert.Equal(50f, s_mainCamera.Coins);
		Assert.Equal(9, s_mainCamera.energy);
		Assert.Equal(0, scr_MC_Play.game_mode);
		Assert.True(GameObject.Find("menu/level_screen/level_select/level_container/level_15"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Sound_music_and_less_gore_switch_from_the_pause()
	{
		GameObject pause = PauseInLevel(15);
		AudioSource saw = GameObject.Find("p_Saw(Clone)/saw").audio;
		Assert.Equal(1, PlayerPrefs.GetInt("BloodStatus"));
		Assert.Equal("ON", Text(pause, "btn_lessGore/status_text"));
		Assert.Equal("ZombieCut-Gore", saw.clip.name);

		TapPause(pause, "btn_sound_on");
		TapPause(pause, "btn_music_on");
		TapPause(pause, "btn_lessGore");

		Assert.Equal(0, PlayerPrefs.GetInt("setSoundStatus", 1));
		Assert.False(Camera.main.audio.enabled);
		Assert.Equal(0, s_SettingScreen.music_status);
		Assert.Equal(0f, PlayerPrefs.GetFloat("setVolume", 1f));
		Assert.Equal(0, PlayerPrefs.GetInt("BloodStatus"));
		Assert.Equal("OFF", Text(pause, "btn_lessGore/status_text"));
		Assert.Null(saw.clip);

		TapPause(pause, "btn_sound_on");
		TapPause(pause, "btn_music_on");
		Assert.Equal(1, PlayerPrefs.GetInt("setSoundStatus"));
		Assert.Equal(1, s_SettingScreen.music_status);
		Assert.Equal(1f, PlayerPrefs.GetFloat("setVolume"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Less_gore_note_before_level_13_opens_its_boost_screen()
	{
		Prefab("prefab/alertPopup", Alert);
		GameObject screen = OpenBoostScreen(12);
		Play(screen);
		// level 12 complete, with less gore on (as a fresh install has it): its next shows the note, as s_level_complete does
		LevelEditor.EditLevel_ID = "13";
		GameObject note = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/alertPopup"));
		note.AddComponent<s_lessgorePopup>();
		Camera.main.SendMessage("OpenPopUps", note);
		Player.Seconds(1f);
		Assert.Equal("Want More Blood & Gore?", Text(note, "title_text"));

		note.SendMessage("OnOkClick");
		Player.Seconds(1.5f);

		Assert.False(note);
		Assert.True(screen.activeSelf);
		Assert.Equal(0f, screen.transform.position.x);
		Assert.Equal("Level 13", Text(screen, "level_text"));
		Assert.Empty(Errors);
	}
}
