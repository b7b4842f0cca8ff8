using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelCompleteTests : GameTest
{
	// the star bursts and the best-score burst that PoolManager spawns from Resources
	static void RegisterBursts()
	{
		foreach (string name in new[] { "CFXM_Firework_1", "CFXM_Firework_2", "CFXM_Firework_3", "LevelComplete-new Best" })
			Player.Register(name, new GameObject(name));
	}

	// the stars and the share-score badge both result panels have
	static void StarsAndBadge(GameObject panel)
	{
		for (int i = 1; i <= 3; i++)
		{
			Child(panel, "star_" + i + "/star_active", typeof(tk2dSprite));
			Child(panel, "star_" + i + "/star_inactive");
			Child(panel, "star_" + i + "/jyot/ray");
		}
		Child(panel, "FB_Share_Score", typeof(BoxCollider), typeof(Renderer));
		Child(panel, "FB_Share_Score/innerarrow", typeof(Renderer), typeof(tk2dSprite));
	}

	// the level-complete panel under "menu" with the children s_level_completed and s_CBlevelCompleted look up
	static GameObject LevelCompleted()
	{
		GameObject panel = Child(GameObject.Find("menu"), "level_completed");
		StarsAndBadge(panel);
		foreach (string text in new[] { "reward_image/coin_image/coin_text", "reward_image/gems_image/gems_text", "reward_image/energy_image/energy_text", "score_image/score", "high_score_image/high_score", "message2", "complete_text" })
			Child(panel, text, typeof(tk2dTextMesh));
		Child(panel, "audio_object", typeof(AudioSource));
		Child(panel, "btn_next", typeof(Animation));
		Child(panel, "btn_shop");
		panel.AddComponent<AudioSource>();
		panel.AddComponent<s_level_completed>();
		panel.AddComponent<s_CBlevelCompleted>();
		return panel;
	}

	// a level played and won: its number, score out of the best possible, zombies left and time played
	static void Won(int level, int score, int maxScore, int zombiesLeft, float seconds)
	{
		LevelEditor.EditLevel_ID = level.ToString();
		s_menu.episod_no = Mathf.CeilToInt(level / 20f);
		scr_MC_Play.newScore = score;
		scr_MC_Play.maxScore = maxScore;
		scr_MC_Play.ALLOWED_ZOMBIE = 12;
		scr_CannonMove.TotalZombies = zombiesLeft;
		scr_CannonMove.levelStartTime = Time.time - seconds;
	}

	[Fact]
	public void Completing_a_level_saves_score_and_stars_credits_coins_unlocks_the_next_and_asks_for_a_review()
	{
		Scene.Boot();
		RegisterBursts();
		Player.Register("prefab/review_Game", new GameObject("review_Game"));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		GameObject panel = LevelCompleted();
		Won(7, 7000, 10000, 3, 40f);

		panel.SendMessage("init_levelComplete");
		Player.Seconds(3);

		Assert.Equal(7000L, QueryInt("select levelScore from levelInfo where id = 7"));
		Assert.Equal(2L, QueryInt("select totalStar from levelInfo where id = 7"));
		Assert.InRange(Convert.ToDouble(Query("select levelBestTime from levelInfo where id = 7")), 39.0, 41.0);
		Assert.Equal(1L, QueryInt("select status from levelInfo where id = 8"));
		Assert.Equal(8, PlayerPrefs.GetInt("last_unlocked_level"));
		Assert.InRange(s_mainCamera.Coins, 15f, 25f);
		Assert.Equal(s_mainCamera.Coins, PlayerPrefs.GetFloat("TotalCoins"));
		Assert.Equal(s_mainCamera.Coins.ToString(), panel.transform.FindChild("reward_image/coin_image/coin_text").GetComponent<tk2dTextMesh>().committedText);
		Assert.StartsWith("7|1|2|7000|", File.ReadAllText(folder + "/cloud/level_7"));

		panel.SendMessage("touch_handler", panel.transform.FindChild("btn_next").gameObject);
		Player.Seconds(2);

		Assert.Equal("8", LevelEditor.EditLevel_ID);
		Assert.NotNull(GameObject.Find("review_Game(Clone)"));
		Assert.False(panel);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Completing_a_labs_last_level_opens_the_next_lab()
	{
		Scene.Boot();
		RegisterBursts();
		Player.Register("prefab/episodUnlocked", new GameObject("episodUnlocked"));
		Child(new GameObject("main"), "gameplay_top");
		GameObject panel = LevelCompleted();
		Won(20, 9500, 10000, 4, 30f);

		panel.SendMessage("init_levelComplete");
		Player.Seconds(3);
		panel.SendMessage("touch_handler", panel.transform.FindChild("btn_next").gameObject);
		Player.Seconds(2);

		Assert.Equal(0L, QueryInt("select status from levelInfo where id = 21"));
		Assert.Equal(20, PlayerPrefs.GetInt("last_unlocked_level"));
		Assert.Equal(2, PlayerPrefs.GetInt("episodToUnlock"));
		Assert.True(s_menu.episod_unlocked);
		Assert.Equal(2, s_menu.episod_no);
		Assert.NotNull(GameObject.Find("episodUnlocked(Clone)"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Completing_the_last_level_saves_the_best_time_and_credits_replay_coins()
	{
		Scene.Boot();
		RegisterBursts();
		PlayerPrefs.SetInt("episod_0_status", 1);
		GameObject all = new GameObject("allLevelComplete");
		Player.Register("prefab/allLevelComplete", all);
		StarsAndBadge(all);
		foreach (string text in new[] { "reward/coin_text", "reward/gems_text", "reward/energy_text", "score/score_text", "highScore/highscore_text" })
			Child(all, text, typeof(tk2dTextMesh));
		all.AddComponent<AudioSource>();
		all.AddComponent<s_allLevelComplete>();
		GameObject panel = LevelCompleted();
		Query("update levelInfo set levelScore = 5000, totalStar = 1 where id = 160");
		Won(160, 9500, 10000, 4, 50f);

		panel.SendMessage("init_levelComplete");
		Player.Seconds(5);

		Assert.False(panel.activeSelf);
		Assert.Equal(9500L, QueryInt("select levelScore from levelInfo where id = 160"));
		Assert.Equal(3L, QueryInt("select totalStar from levelInfo where id = 160"));
		Assert.InRange(Convert.ToDouble(Query("select levelBestTime from levelInfo where id = 160")), 50.0, 53.0);
		string shown = GameObject.Find("allLevelComplete(Clone)").transform.FindChild("reward/coin_text").GetComponent<tk2dTextMesh>().committedText;
		Assert.InRange(int.Parse(shown), 10, 50);
		Assert.Equal(float.Parse(shown), s_mainCamera.Coins);
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_save_zombies_goal_does_not_stop_the_goals_after_it_from_counting()
	{
		Scene.Boot();
		Query("update goalInfo set status = 1 where priority < 45");
		Relaunch();
		RegisterBursts();
		GameObject panel = LevelCompleted();
		Won(5, 9000, 10000, 0, 20f);

		panel.SendMessage("init_levelComplete");
		Player.Seconds(3);

		Assert.Equal("GP_SaveZ_Weapons_75", s_mainCamera.mlist_notCompletedGoals[0].shortName);
		Assert.Equal("GP_LC12Z_10", s_mainCamera.mlist_notCompletedGoals[1].shortName);
		Assert.Equal("0,5", PlayerPrefs.GetString("LC12Zombies_10"));
		Assert.Equal(1, s_mainCamera.mlist_notCompletedGoals[1].currentValue);
		Assert.Empty(Errors);
	}
}
