using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelFailedTests : GameTest
{
	// prefab/level_failed with the children s_level_failed looks up
	static void RegisterLevelFailed()
	{
		GameObject failed = new GameObject("level_failed");
		Player.Register("prefab/level_failed", failed);
		Child(failed, "reward_image/coin_image/coin_text", typeof(tk2dTextMesh));
		Child(failed, "reward_image/energy_image");
		foreach (string text in new[] { "score_image/score", "title_text" })
			Child(failed, text, typeof(tk2dTextMesh));
		for (int i = 1; i <= 3; i++)
			Child(failed, "ZombieAnimation" + i, typeof(Renderer), typeof(tk2dAnimatedSprite));
		foreach (string button in new[] { "btn_shop", "btn_next", "btn_FB_Friend", "WatchVideo", "banner1" })
			Child(failed, button);
		Child(failed, "btn_retry", typeof(Animation));
		failed.AddComponent<AudioSource>();
		failed.AddComponent<s_level_failed>();
	}

	// a level being played: its number, the score so far and the targets left
	static void Playing(int level, int score, int targets)
	{
		LevelEditor.EditLevel_ID = level.ToString();
		scr_MC_Play.newScore = score;
		scr_MC_Play.zombiTarget = targets;
		scr_MC_Play.Pause_active = 0;
		scr_MC_Play.game_mode = 1;
		scr_CannonMove.ZPUSED = -1;
	}

	// the cannon of a level being played, as the level builds it, with the gameplay bar it looks up; started
	static void Cannon()
	{
		Player.Register("Zombie_1", new GameObject("Zombie_1"));
		Player.Register("Zombie_2", new GameObject("Zombie_2"));
		GameObject head = new GameObject("p_HeadAlone");
		Player.Register("p_HeadAlone", head);
		head.AddComponent<tk2dSprite>();
		GameObject video = new GameObject("NewVideoAnimation");
		Player.Register("UIPrefabs/NewVideoAnimation", video);
		video.AddComponent<s_NewVideoAnimation>();
		new GameObject("p_aim", typeof(Renderer), typeof(tk2dSprite));
		Child(new GameObject("zombieCount", typeof(tk2dTextMesh)), "Circle");
		GameObject bar = Child(new GameObject("main"), "gameplay_top");
		foreach (string power in new[] { "btnPowTRJ", "btnPowMgt", "btnPowSKIP", "btnPowGZ", "btnPowTTR" })
		{
			Child(bar, "BtnPowers/" + power, typeof(tk2dSprite));
			Child(bar, "BtnPowers/" + power + "/label", typeof(tk2dSprite));
			Child(bar, "BtnPowers/" + power + "/label/qty_text", typeof(tk2dTextMesh));
			Child(bar, "BtnPowers/" + power + "/qty_text", typeof(tk2dTextMesh));
		}
		Child(bar, "btnzombiePack", typeof(tk2dSprite));
		Child(bar, "btnzombiePack/txtZPZombies", typeof(tk2dTextMesh));
		scr_CannonMove.magnet_power = scr_CannonMove.sticky_power = scr_CannonMove.trj_power = 0;
		scr_CannonMove.ghost_power = scr_CannonMove.skip_power = scr_CannonMove.ttr_power = 0;
		new GameObject("p_Cannon(Clone)", typeof(tk2dAnimatedSprite), typeof(AudioSource), typeof(scr_CannonMove));
		Player.Frame();
	}

	// prefab/zombieRescue: the second-chance popup that offers three more zombies for a video or for gems
	static void RegisterZombieRescue()
	{
		GameObject rescue = new GameObject("zombieRescue");
		Player.Register("prefab/zombieRescue", rescue);
		Child(rescue, "coin-value/watchVideoText", typeof(tk2dTextMesh));
		Child(rescue, "btn_yes");
		Child(rescue, "btn_shopyes");
		rescue.AddComponent<AudioSource>();
		rescue.AddComponent<s_secondChanceVideo_0>();
	}

	[Fact]
	public void Failing_a_level_opens_the_failed_screen_and_retry_opens_the_boost_screen()
	{
		Scene.Boot();
		GameObject powerScreen = Child(GameObject.Find("menu"), "power_screen");
		Child(new GameObject("main"), "gameplay_top");
		RegisterLevelFailed();
		Query("update levelInfo set status = 1 where id <= 12");
		Playing(12, 4200, 1);
		s_mainCamera.energy = 5;

		UnityEngine.Object.Instantiate(Resources.Load("prefab/level_failed"));
		Player.Seconds(2);

		GameObject panel = GameObject.Find("level_failed(Clone)");
		Assert.Equal("Level 12 Failed!", panel.transform.FindChild("title_text").GetComponent<tk2dTextMesh>().committedText);
		Assert.Equal(0f, panel.transform.position.x);
		Assert.False(panel.transform.FindChild("btn_next").gameObject.activeSelf);
		Assert.Equal(1, scr_MC_Play.Pause_active);
		Assert.StartsWith("12|1|0|0|", File.ReadAllText(folder + "/cloud/level_12"));

		panel.SendMessage("touch_handler", panel.transform.FindChild("btn_retry").gameObject);
		Player.Seconds(2);

		Assert.False(panel);
		Assert.True(powerScreen.activeSelf);
		Assert.Equal(0f, powerScreen.transform.position.x);
		Assert.Equal("12", LevelEditor.EditLevel_ID);
		Assert.Equal(0, scr_MC_Play.newScore);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Failing_a_level_reached_by_next_from_the_last_lab_saves_its_own_labs_stars()
	{
		Scene.Boot();
		RegisterLevelFailed();
		Query("update levelInfo set status = 1, totalStar = 3 where id between 21 and 40");
		Query("update levelInfo set status = 1, totalStar = 2 where id = 41");
		Query("update levelInfo set status = 1 where id = 42");
		s_menu.episod_no = 2;
		Playing(42, 1500, 2);

		UnityEngine.Object.Instantiate(Resources.Load("prefab/level_failed"));
		Player.Seconds(1);

		Assert.Equal(2, PlayerPrefs.GetInt("episod_3_star"));
		Assert.Equal(3, s_menu.episod_no);
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_rescue_by_video_or_by_gems_gives_three_more_zombies()
	{
		Scene.Boot();
		RegisterZombieRescue();
		Playing(12, 3000, 1);
		Cannon();
		s_mainCamera.Gems = 7;

		scr_CannonMove.TotalZombies = 0;
		GameObject rescue = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/zombieRescue"));
		Player.Frame();
		rescue.SendMessage("touch_handler", rescue.transform.FindChild("btn_yes").gameObject);
		Player.Seconds(7);

		Assert.Equal(3, scr_CannonMove.TotalZombies);
		Assert.Equal("3", GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>().committedText);
		Assert.Equal(1, scr_CannonMove.allowTouch);
		Assert.False(rescue);

		scr_CannonMove.TotalZombies = 0;
		rescue = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/zombieRescue"));
		Player.Frame();
		rescue.SendMessage("touch_handler", rescue.transform.FindChild("btn_shopyes").gameObject);
		Player.Seconds(7);

		Assert.Equal(3, scr_CannonMove.TotalZombies);
		Assert.Equal(2f, s_mainCamera.Gems);
		Assert.Equal(2f, PlayerPrefs.GetFloat("TotalGems"));
		Assert.False(rescue);
		Assert.Empty(Errors);
	}
}
