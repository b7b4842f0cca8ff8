using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

// the boost screen (power_screen, s_levelPower) that a tap on a level opens, and what Play builds
public abstract class BoostGameTest : MenuGameTest
{
	// power[powerId - 1]: each with its add button, background and price (currency, text)
	static readonly string[] boosts = { "btn_trejectory", "btn_magnet", "btn_sticky", "btn_ghost", "btn_ttr" };

	protected static void BoostPrefabs(int level)
	{
		Prefab("power_screen", go =>
		{
			go.AddComponent<AudioSource>();
			Child(go, "level_text", typeof(tk2dTextMesh));
			Child(go, "mainContainer/arrowOnPlay", typeof(tk2dSprite));
			Child(go, "mainContainer/fb_open");
			Child(go, "mainContainer/btn_play/energy_image");
			Child(go, "mainContainer/btn_play", typeof(tk2dSlicedSprite), typeof(BoxCollider));
			Child(go, "mainContainer/btn_help", typeof(tk2dSprite));
			Child(go, "mainContainer/btn_back_power");
			Child(go, "mainContainer/btn_fbmail_power/txt_back");
			Child(go, "mainContainer/btn_fbmail_power/text_social_media", typeof(tk2dTextMesh));
			for (int i = 1; i <= 5; i++)
				Child(go, "mainContainer/power_" + i + "/btn_Locked");
			Child(go, "facebook_panel");
			Child(go, "buttons/btn_energy", typeof(tk2dSprite));
			Child(go, "buttons/btn_energy/text_energy", typeof(tk2dTextMesh));
			Child(go, "buttons/btn_energy/plus_energy", typeof(tk2dSprite));
			Child(go, "buttons/btn_energy/text_energy_time", typeof(tk2dTextMesh));
			Child(go, "buttons/btn_coins/text_coins", typeof(tk2dTextMesh));
			Child(go, "buttons/btn_gems/text_gems", typeof(tk2dTextMesh));
			Child(go, "btn_goal_power/btn_achievements", typeof(tk2dSprite));
			Child(go, "btn_goal_power/btn_leaderBoard", typeof(tk2dSprite));
			Child(go, "btn_goal_power", typeof(tk2dSprite));
			GameObject[] power = boosts.Select(b =>
			{
				Child(go, b + "/btn_plus", typeof(tk2dSprite));
				Child(go, b + "/power_bg", typeof(tk2dSprite));
				Child(go, b + "/price/currency", typeof(tk2dSprite));
				Child(go, b + "/price/price_text", typeof(tk2dTextMesh));
				return Child(go, b);
			}).ToArray();
			go.AddComponent<s_doNotDestroy>();
			go.AddComponent<s_levelPower>().power = power;
		});
		Prefab("FB_Prefeb/FB_FR_Ranking", go =>
		{
			Child(go, "fb_imageContainer/Cube", typeof(Renderer));
			Child(go, "fb_imageContainer/fb_level_no", typeof(tk2dTextMesh));
			Child(go, "fb_message_text", typeof(tk2dTextMesh));
			Child(go, "fb_btn/button_text", typeof(tk2dTextMesh));
		});
		Prefab("0_energy_popup", go =>
		{
			Child(go, "sprite/message_text", typeof(tk2dTextMesh));
			Child(go, "sprite/redArrow", typeof(tk2dSprite));
			Child(go, "taptoconti");
		});
		// the gameplay screen and the level's file (in the level editor's format) with its one object
		Prefab("main", go =>
		{
			foreach (string part in new[] { "back", "top" })
				Child(go, "gameplay_top/" + part, typeof(Renderer));
			foreach (string part in new[] { "Score", "Targets" })
				Child(go, "gameplay_top/" + part, typeof(tk2dTextMesh));
			foreach (string part in new[] { "pause", "BtnPowers", "p_Lables" })
				Child(go, "gameplay_top/" + part);
		});
		// the level's one weapon, a saw, which counts itself a target
		Prefab("p_Saw", saw => Child(saw, "saw", typeof(tk2dSprite), typeof(AudioSource), typeof(scr_Saw)).tag = "p_Saw").AddComponent<Animation>();
		Player.Register("Zombie Kill/ZombieCut-Gore", new AudioClip { name = "ZombieCut-Gore" });
		Player.Register("Level-" + level, new TextAsset("<Resources><Level><Object name=\"p_Saw\"><Position x=\"5\" y=\"-1\" z=\"-1\" />"
			+ "<Rotation x=\"0\" y=\"0\" z=\"0\" /><Scale x=\"1\" y=\"1\" z=\"1\" /></Object></Level></Resources>"));
	}

	// the pop-up that shows a boost unlocked (prefab/powerUnlocked) and the bonus power one made from it
	protected static void PowerUnlockedPrefab()
	{
		Prefab("prefab/powerUnlocked", go =>
		{
			go.AddComponent<AudioSource>();
			Child(go, "BG", typeof(tk2dSprite));
			Child(go, "title_text", typeof(tk2dTextMesh));
			Child(go, "msg_text", typeof(tk2dTextMesh));
			Child(go, "btn_continue", typeof(tk2dSprite));
			Child(go, "btn_continue/btn_text", typeof(tk2dTextMesh));
			Child(go, "activePower", typeof(tk2dSprite));
			Child(go, "activePower/rays/ray", typeof(tk2dSprite));
			Child(go, "inactivePower/power-left", typeof(tk2dSprite));
			Child(go, "inactivePower/power-right", typeof(tk2dSprite));
			Child(go, "unlocked_power");
			go.AddComponent<s_newPowerUnlocked>();
		});
	}

	// the level screen (menu/level_screen, s_level and s_level_lock) that a level is tapped on and that quitting a
	// level goes back to; built hidden, as the boost screen is opened over it
	protected static GameObject LevelScreen()
	{
		GameObject screen = Child(GameObject.Find("menu"), "level_screen");
		screen.SetActive(false);
		Child(screen, "main_bg");
		Child(screen, "active_level", typeof(tk2dSprite));
		Child(screen, "active_level/glow", typeof(tk2dSprite));
		Child(screen, "paging_1", typeof(tk2dSprite));
		Child(screen, "paging_2", typeof(tk2dSprite));
		Child(screen, "star/text", typeof(tk2dTextMesh));
		Child(screen, "title_image", typeof(tk2dSprite));
		foreach (string side in new[] { "btn_next_bottomRight", "btn_next_bottomLeft" })
			Child(screen, "level_select/" + side + "/arrow");
		for (int i = 1; i <= 20; i++)
		{
			string level = "level_select/level_container/level_" + i;
			Child(screen, level + "/text_" + i, typeof(tk2dTextMesh));
			Child(screen, level + "/bg", typeof(tk2dSprite));
			for (int star = 1; star <= 3; star++)
				Child(screen, level + "/2_star/star_" + star, typeof(tk2dSprite));
		}
		Child(screen, "level_select", typeof(s_level));
		Child(screen, "level_select/level_container", typeof(s_level_lock));
		return screen;
	}

	// boots, and taps the level on its lab's level screen as s_touch_handler's input code does; returns power_screen
	protected static GameObject OpenBoostScreen(int level)
	{
		BoostPrefabs(level);
		Scene.Boot();
		return TapLevel(level);
	}

	protected static GameObject TapLevel(int level)
	{
		s_menu.episod_no = (level + 19) / 20;
		s_level_lock.level_end = s_menu.episod_no * 20;
		GameObject screen = LevelScreen();
		Camera.main.SendMessage("Btn_Clicked", screen.transform.Find("level_select/level_container/level_" + (level + 20 - s_level_lock.level_end)).gameObject);
		Player.Seconds(2f);
		return GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
	}

	// a tap on the boost screen, as s_levelPower's input code sends it after a hit
	protected static void TapBoost(GameObject screen, string button)
	{
		screen.SendMessage("touch_handler", screen.transform.Find(button).gameObject);
		Player.Seconds(0.5f);
	}

	protected static bool Selected(GameObject screen, string boost)
	{
		tk2dSprite plus = GameObject.Find(boost + "/btn_plus").GetComponent<tk2dSprite>();
		return plus.spriteId == plus.GetSpriteIdByName("done-img");
	}

	protected static void Play(GameObject screen)
	{
		TapBoost(screen, "mainContainer/btn_play");
		Player.Seconds(2.5f);
	}

	// a level started from its boost screen with the trajectory boost bought (250 coins), nothing fired yet;
	// the app then goes to the background, which opens the pause pop-up during a level
	protected static GameObject PauseInLevel(int level)
	{
		Prefab("prefab/pause", go =>
		{
			go.AddComponent<AudioSource>();
			Child(go, "btn_lessGore", typeof(tk2dSprite));
			Child(go, "btn_lessGore/status_text", typeof(tk2dTextMesh));
			foreach (string b in new[] { "btn_music_on", "btn_sound_on" })
				Child(go, b, typeof(tk2dSprite));
			foreach (string b in new[] { "btn_resume", "btn_replay", "btn_levels", "btn_settings" })
				Child(go, b);
			go.AddComponent<s_pause>();
		});
		Prefab("prefab/p_quit_confirm", go =>
		{
			go.AddComponent<AudioSource>();
			Child(go, "message_text", typeof(tk2dTextMesh));
			Child(go, "btn_yes");
			Child(go, "btn_no");
			go.AddComponent<s_Quit_Confirm>();
		});
		GameObject screen = OpenBoostScreen(level);
		s_mainCamera.Coins = 300;
		TapBoost(screen, "mainContainer/power_1/btn_trejectory/btn_plus");
		Play(screen);
		// the cannon (not on this level's layout) loads its zombies as the level starts
		scr_CannonMove.TotalZombies = scr_MC_Play.ALLOWED_ZOMBIE;
		Assert.Equal(1, scr_MC_Play.zombiTarget);
		Assert.Equal(9, s_mainCamera.energy);

		Camera.main.SendMessage("OnApplicationPause", true);
		Camera.main.SendMessage("OnApplicationPause", false);
		Player.Seconds(1.5f);
		return GameObject.Find("pause(Clone)");
	}

	protected static void TapPause(GameObject popup, string button)
	{
		popup.SendMessage("touch_handler", popup.transform.FindChild(button).gameObject);
		Player.Seconds(2f);
	}
}

public class BoostScreenTests : BoostGameTest
{
	[Fact]
	public void Boosts_bought_with_coins_and_gems_are_spent_on_play_with_one_energy()
	{
		GameObject screen = OpenBoostScreen(15);
		s_mainCamera.Coins = 300;
		s_mainCamera.Gems = 5;

		TapBoost(screen, "mainContainer/power_1/btn_trejectory/btn_plus");
		TapBoost(screen, "mainContainer/power_2/btn_magnet/btn_plus");
		Assert.True(Selected(screen, "btn_trejectory") && Selected(screen, "btn_magnet"));
		Assert.Equal("50", Text(screen, "buttons/btn_coins/text_coins"));
		Assert.Equal("0", Text(screen, "buttons/btn_gems/text_gems"));

		Play(screen);

		Assert.Equal(50f, PlayerPrefs.GetFloat("TotalCoins"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("TotalGems"));
		Assert.Equal(9, s_mainCamera.energy);
		Assert.Equal(1, PlayerPrefs.GetInt("CoinSpent_Count"));
		Assert.Equal(-2, scr_CannonMove.trj_power);
		Assert.Equal(-2, scr_CannonMove.magnet_power);
		Assert.Single(FlurryAnalytics.events, e => e.parameters.ContainsKey("01_Boost_Selected_Boost_Screen") && e.parameters["01_Boost_Selected_Boost_Screen"] == "Magnet");
		Assert.NotNull(GameObject.Find("p_Saw(Clone)"));
		Assert.True(GameObject.Find("main/gameplay_top/Score").activeInHierarchy);
		Assert.Equal(1L, QueryInt("select totalRetry from levelInfo where id = 15"));
		Assert.False(screen.activeSelf);
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData("mainContainer/power_1/btn_trejectory/btn_plus", 3, 150)]
	[InlineData("mainContainer/power_2/btn_magnet/btn_plus", 4, 1)]
	public void A_boost_not_affordable_sends_to_the_shop_unbought(string boost, int page, float missing)
	{
		GameObject screen = OpenBoostScreen(15);
		ShopPages shop = Other("inapp").AddComponent<ShopPages>();
		ShopDetails_Weapon.RemainingCoins = ShopDetails_Weapon.RemainingGems = 0;
		s_mainCamera.Coins = 100;
		s_mainCamera.Gems = 4;

		TapBoost(screen, boost);
		Player.Seconds(1f);

		Assert.Equal(new[] { page }, shop.pages);
		Assert.False(Selected(screen, "btn_trejectory") || Selected(screen, "btn_magnet"));
		Assert.Equal(missing, ShopDetails_Weapon.RemainingCoins + ShopDetails_Weapon.RemainingGems);
		Assert.Equal(0f, s_levelPower.totalCoins + s_levelPower.totalGems);
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_new_boost_unlocks_at_its_level_and_is_free_there()
	{
		PowerUnlockedPrefab();
		GameObject screen = OpenBoostScreen(40);
		GameObject unlocked = GameObject.Find("powerUnlocked(Clone)");
		Assert.False(screen.activeSelf);
		Player.Seconds(3f);
		Assert.Equal(1, PlayerPrefs.GetInt("power_5_unlocked"));
		Assert.Equal("Tap On Any Hard To Shoot Weapon\nTo Remove It.", Text(unlocked, "msg_text"));
		Assert.Equal(39L, QueryInt("select count(*) from levelPowers where powerId = 5 and leveId < 40"));

		unlocked.SendMessage("touch_handler", unlocked.transform.FindChild("btn_continue").gameObject);
		Player.Seconds(2f);
		Assert.False(unlocked);
		Assert.Equal("Free", Text(screen, "mainContainer/power_4/btn_ttr/price/price_text"));
		Assert.Equal("Free power to help beat level.", Text(GameObject.Find("0_energy_popup(Clone)"), "sprite/message_text"));

		TapBoost(screen, "mainContainer/power_4/btn_ttr/btn_plus");
		Assert.True(screen.transform.Find("mainContainer/btn_play").GetComponent<BoxCollider>().enabled);
		Play(screen);

		Assert.Equal(1, scr_CannonMove.ttr_power);
		Assert.Equal(2, PlayerPrefs.GetInt("power_5_unlocked"));
		Assert.Equal(0f, s_mainCamera.Coins);
		Assert.Equal(9, s_mainCamera.energy);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Help_shows_the_boosts_unlocked_so_far_and_closes_back_to_the_boost_screen()
	{
		Prefab("prefab/powerBoost_Help", go =>
		{
			go.AddComponent<AudioSource>();
			for (int i = 1; i <= 5; i++)
				Child(go, "powerInfo_" + i);
			Child(go, "btn_close");
			go.AddComponent<s_powerBoostHelp>();
		});
		GameObject screen = OpenBoostScreen(15);
		PlayerPrefs.SetInt("power_1_unlocked", 1);
		PlayerPrefs.SetInt("power_2_unlocked", 1);

		TapBoost(screen, "mainContainer/btn_help");
		Player.Seconds(1f);
		GameObject help = GameObject.Find("powerBoost_Help(Clone)");
		Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(1, 5).Select(i => help.transform.FindChild("powerInfo_" + i).gameObject.activeSelf));
		Assert.Equal(-20f, screen.transform.position.x);

		help.SendMessage("touch_handler", help.transform.FindChild("btn_close").gameObject);
		Player.Seconds(1.5f);
		Assert.False(help);
		Assert.Equal(0f, screen.transform.position.x);
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_free_power_for_a_replay_shows_as_a_bonus_and_the_level_starts_again_with_it()
	{
		PowerUnlockedPrefab();
		GameObject pause = PauseInLevel(12);
		// the failed level gives a free power after five retries
		PlayerPrefs.SetInt("gotFreePower", 1);

		TapPause(pause, "btn_replay");
		Play(GameObject.Find("menu/power_screen"));
		GameObject bonus = GameObject.Find("powerUnlocked(Clone)");
		Player.Seconds(2.5f);
		Assert.Null(bonus.GetComponent<s_newPowerUnlocked>());
		Assert.Equal("Bonus Power", Text(bonus, "title_text"));
		Assert.Equal(-3, scr_CannonMove.trj_power);
		Assert.Equal(0, PlayerPrefs.GetInt("gotFreePower"));
		Assert.True(Flurry("Extra Power", "01_Extra_Power", "Trejectory"));

		bonus.SendMessage("touch_handler", bonus.transform.FindChild("btn_continue").gameObject);
		Player.Seconds(1.5f);
		Assert.False(bonus);
		Assert.Equal(12, PlayerPrefs.GetInt("last_played_level"));
		Assert.NotNull(GameObject.Find("p_Saw(Clone)"));
		Assert.Equal(9, s_mainCamera.energy);
		Assert.Empty(Errors);
	}
}
