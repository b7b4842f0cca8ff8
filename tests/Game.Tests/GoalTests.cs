using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GoalTests : BoostGameTest
{
	// the goal screen (prefab/goalScreen, s_goal at its root): its scroll list (Scroller) of the goals not completed, each item
	// (notcompleted<N>, s_goalContainers) with its box, text and icon; opened as the game's screens open it
	static GameObject OpenGoalScreen()
	{
		Prefab("prefab/goalScreen", go =>
		{
			for (int i = 1; i <= 4; i++)
			{
				GameObject item = Child(go, "list/notcompleted" + i, typeof(Renderer), typeof(s_goalContainers));
				Child(item, "box/mainBox");
				Child(item, "goal_text", typeof(tk2dTextMesh));
				Child(item, "reward_image", typeof(tk2dSprite));
			}
			Child(go, "list", typeof(AudioSource), typeof(Scroller));
			go.AddComponent<s_goal>();
		});
		Prefab("prefab/goal_notIntroduced");
		GameObject screen = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/goalScreen"));
		Camera.main.SendMessage("OpenPopUps", screen);
		Player.Seconds(1f);
		return screen;
	}

	static int[] GoalIds() { return s_mainCamera.mlist_notCompletedGoals.Select(g => g.id).ToArray(); }

	[Fact]
	public void The_fifteenth_launch_completes_its_goal_rewards_and_records_it_and_the_next_goal_comes_in()
	{
		PlayerPrefs.SetInt("goalPrefs_4", 14);

		Scene.Boot();
		Assert.Equal(new[] { 1, 2, 3, 4 }, GoalIds());
		Assert.True(Other("goal_achieved").activeSelf);
		Player.Seconds(5f);

		Assert.Equal(2f, s_mainCamera.Gems);
		Assert.Equal(2, PlayerPrefs.GetInt("gamesEarned"));
		Assert.Equal(1L, QueryInt("select status from goalInfo where id = 4"));
		Assert.Equal(DateTime.Today.ToString("ddMMyyyy"), Query("select dateCompleted from goalInfo where id = 4").ToString().PadLeft(8, '0'));
		Assert.Equal("4|gameLoad15|" + DateTime.Today.ToString("ddMMyyyy") + "|1", CloudServer.Load("goal_4"));
		Assert.Equal(new[] { 1, 2, 3, 5 }, GoalIds());
		Assert.Equal(0, PlayerPrefs.GetInt("goalPrefs_4", -1));
		Assert.False(Other("goal_achieved").activeSelf);
		Assert.Equal("2", GameObject.Find("menu/buttons/btn_gems/text_gems").GetComponent<tk2dTextMesh>().committedText);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Goals_reached_on_one_play_are_each_rewarded_once_and_the_goals_left_stay_listed()
	{
		BoostPrefabs(15);
		Scene.Boot();
		Query("update goalInfo set status = 1 where id not in (12, 20, 21, 22)");
		Relaunch(() =>
		{
			BoostPrefabs(15);
			PlayerPrefs.SetInt("goalPrefs_1", 1800);
		});
		Assert.Equal(new[] { 12, 20, 21, 22 }, GoalIds());
		GameObject screen = TapLevel(15);
		s_mainCamera.Coins = 300;
		s_mainCamera.Gems = 5;

		TapBoost(screen, "mainContainer/power_1/btn_trejectory/btn_plus");
		TapBoost(screen, "mainContainer/power_2/btn_magnet/btn_plus");
		Play(screen);
		Player.Seconds(10f);

		Assert.Equal(50f + 300 + 500, s_mainCamera.Coins);
		Assert.Equal(0f, s_mainCamera.Gems);
		Assert.Equal(2L, QueryInt("select count(*) from goalInfo where status = 1 and id in (12, 20)"));
		Assert.Equal(new[] { 21, 22 }, GoalIds());
		Assert.False(Other("goal_achieved").activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void The_goal_screen_lists_the_goals_not_completed_and_the_back_key_closes_it_to_the_menu()
	{
		Scene.Boot();
		GameObject screen = OpenGoalScreen();

		Assert.True(s_goal.goal_active);
		Assert.Equal(new[] { "Zombie Slayer\nKill 25 Zombies\n250", "Explorer\nScroll Through The Labs\n100",
			"Sharp Shooter\nGet 10 Headshots\n300", "Regular\nLaunch The Game 15 Times\n2" },
			Enumerable.Range(1, 4).Select(i => Text(screen, "list/notcompleted" + i + "/goal_text")));
		tk2dSprite reward = screen.transform.Find("list/notcompleted4/reward_image").GetComponent<tk2dSprite>();
		Assert.Equal(reward.GetSpriteIdByName("gems"), reward.spriteId);

		Input.PressKey(KeyCode.Escape);
		Player.Seconds(1.5f);

		Assert.False(screen);
		Assert.False(s_goal.goal_active);
		Assert.False(s_menu_scroll.pop_up_Flag);
		GameObject main = GameObject.Find("menu").transform.FindChild("main_screen").gameObject;
		Assert.True(main.activeInHierarchy && main.GetComponent<s_menu>().enabled);
		Assert.True(main.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled);
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_goal_item_scrolled_off_shows_its_text_again_when_scrolled_back()
	{
		Scene.Boot();
		GameObject item = OpenGoalScreen().transform.Find("list/notcompleted2").gameObject;

		item.SendMessage("OnBecameInvisible");
		Assert.False(item.transform.FindChild("goal_text").gameObject.activeInHierarchy);
		// the engine tells a renderer's scripts when it comes into view again (an inactive one never does)
		item.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);

		Assert.True(item.transform.FindChild("goal_text").gameObject.activeInHierarchy);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Tapping_the_lab_stars_goal_with_all_stars_completes_it_and_opens_the_boost_screen()
	{
		BoostPrefabs(15);
		Scene.Boot();
		Query("update goalInfo set status = 1 where id < 40 or id > 42");
		Relaunch(() =>
		{
			BoostPrefabs(15);
			PlayerPrefs.SetInt("episod_1_star", 60);
			PlayerPrefs.SetInt("last_played_level", 15);
		});
		Assert.Equal(new[] { 40, 41, 42 }, GoalIds());
		GameObject power = TapLevel(15);
		TapBoost(power, "mainContainer/btn_back_power");
		Player.Seconds(1.5f);
		Assert.False(power.activeSelf);
		GameObject screen = OpenGoalScreen();
		// three goals left: the fourth place is hidden, nothing there to tap
		Assert.False(screen.transform.Find("list/notcompleted4").gameObject.activeSelf);

		GameObject list = screen.transform.Find("list").gameObject;
		list.SendMessage("onGo_click", list.transform.Find("notcompleted1/box/mainBox").gameObject);
		Player.Seconds(2f);

		Assert.Equal(5f, s_mainCamera.Gems);
		Assert.Equal(1L, QueryInt("select status from goalInfo where id = 40"));
		Assert.Equal("40|episodStar1|" + DateTime.Today.ToString("ddMMyyyy") + "|1", CloudServer.Load("goal_40"));
		Assert.False(screen);
		Assert.True(power.activeSelf);
		Assert.Equal(0f, power.transform.position.x);
		Assert.Equal("Level 15", Text(power, "level_text"));
		Assert.Empty(Errors);
	}
}
