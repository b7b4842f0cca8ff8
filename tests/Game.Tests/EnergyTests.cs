using System;
using System.Linq;
using UnityEngine;
using Xunit;

// energy refills over time, pause/quit schedule the notifications, a launch from a notification rewards
public class EnergyTests : GameTest
{
	static string Committed(string path) { return GameObject.Find("menu").transform.FindChild(path).GetComponent<tk2dTextMesh>().committedText; }

	// the notifications sent to the device: tag and the time they run in
	static (string tag, float time)[] Scheduled()
	{
		return AndroidJavaObject.calls.Where(c => c.Key == "SetLocalNotification").Select(c => ((string)c.Value[3], (float)c.Value[0])).ToArray();
	}

	// the popup s_mainCamera instantiates on a launch from a notification
	static void NotifyPopUp()
	{
		GameObject pop = new GameObject("notify_pop_up");
		Player.Register("prefab/notify_pop_up", pop);
		new GameObject("goal_text").AddComponent<tk2dTextMesh>().transform.parent = pop.transform;
		new GameObject("star").AddComponent<tk2dSprite>().transform.parent = pop.transform;
		pop.AddComponent<s_notification_Popup>();
	}

	// long waits in one-second frames
	static void Wait(int seconds) { Player.Frames(seconds, 1f); }

	[Fact]
	public void Energy_refills_one_unit_each_720_seconds_up_to_ten()
	{
		Scene.Boot();
		s_mainCamera.energy = 8;
		s_mainCamera.StartTime = 720;

		Wait(719);
		Assert.Equal(8, s_mainCamera.energy);
		Wait(1);
		Assert.Equal(9, s_mainCamera.energy);
		Assert.Equal(9, PlayerPrefs.GetInt("TotalEnergy"));
		Assert.Equal("9", Committed("btn_energy/text_energy"));
		Wait(720 * 2);
		Assert.Equal(10, s_mainCamera.energy);
		Assert.Equal("10", Committed("btn_energy/text_energy"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_launch_adds_the_units_earned_while_away()
	{
		Scene.Boot();
		s_mainCamera.energy = 4;
		PlayerPrefs.SetString("LocalTime", DateTime.Now.AddSeconds(-(3 * 720 + 100)).ToBinary().ToString());
		Relaunch();

		Assert.Equal(7, s_mainCamera.energy);
		Assert.InRange(PlayerPrefs.GetFloat("TimerStartTime"), 610, 620);

		PlayerPrefs.SetString("LocalTime", DateTime.Now.AddHours(-5).ToBinary().ToString());
		Relaunch();
		Assert.Equal(10, s_mainCamera.energy);
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Pause_and_quit_save_the_player_and_schedule_the_notifications(bool quit)
	{
		Scene.Boot();
		s_mainCamera.energy = 7;
		s_mainCamera.Coins = 120;
		s_mainCamera.StartTime = 300;

		if (quit)
			Camera.main.SendMessage("OnApplicationQuit");
		else
			Camera.main.SendMessage("OnApplicationPause", true);

		Assert.Equal(7, PlayerPrefs.GetInt("TotalEnergy"));
		Assert.Equal(120f, PlayerPrefs.GetFloat("TotalCoins"));
		var scheduled = Scheduled();
		Assert.Equal(new[] { "GENERAL", "COMMON", "COMMON", "COMMON", "COMMON", "ENERGY" }, scheduled.Select(s => s.tag));
		// energy is full after the running unit and two more; NotificationController moves a night-time one to 7 AM
		float energy = scheduled.Last().time;
		Assert.True(energy >= 300 + 2 * 720 && (energy - (300 + 2 * 720)) % 3600 == 0, energy.ToString());
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData("GENERAL|Coins|50", 50, 0, "Here's 50 Free Coins.")]
	[InlineData("COMMON|Gems|3", 0, 3, "Here's 3 Free Gems.")]
	[InlineData("ENERGY|ENERGY|1", 0, 0, "Your Energy Has Been Refilled.")]
	public void A_launch_from_a_notification_rewards_and_says_so(string reward, float coins, float gems, string message)
	{
		AndroidJavaObject.answers["onStart"] = true;
		AndroidJavaObject.answers["getRewardData"] = reward;
		NotifyPopUp();
		Scene.Boot();
		Player.Seconds(1);

		Assert.Equal(coins, s_mainCamera.Coins);
		Assert.Equal(gems, s_mainCamera.Gems);
		Assert.Equal(coins, PlayerPrefs.GetFloat("TotalCoins"));
		GameObject pop = GameObject.Find("notify_pop_up(Clone)");
		Assert.NotNull(pop);
		Assert.Contains(message, pop.transform.FindChild("goal_text").GetComponent<tk2dTextMesh>().committedText);
		Player.Seconds(6);
		Assert.Null(GameObject.Find("notify_pop_up(Clone)"));
		Assert.Empty(Errors);
	}
}
