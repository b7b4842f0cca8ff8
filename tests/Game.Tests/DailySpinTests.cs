using System;
using UnityEngine;
using Xunit;

public class DailySpinTests : GameTest
{
	// the menu, the wheel and the reward prefabs
	static void Menu()
	{
		Scene.Boot();
		GameObject root = EnergyPopupTests.Prefab("prefab/DailySpin_Root", "spin_text=T", "btn_spin", "btn_Close=R", "wheel",
			"0_spin_popup/sprite=S", "0_spin_popup/sprite/message_text=T", "0_spin_popup/sprite/redArrow");
		root.AddComponent<DailySpinHandler>();
		root.transform.FindChild("0_spin_popup").gameObject.AddComponent<s_0_spin_popup>();
		EnergyPopupTests.Prefab("prefab/dailySpinReward", "bg/btn_Buy/price_text=T", "bg/btn_Buy/qty_text=T", "bg/btn_spin", "bg/btn_close", "bg/title=T",
			"reward/reward_image=S", "reward/reward_text=T", "reward/rays=R", "got_spin");
	}

	// opens the wheel as the shop does when it closes
	static GameObject Wheel()
	{
		GameObject wheel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/DailySpin_Root"));
		Camera.main.SendMessage("OpenPopUps", wheel);
		Player.Seconds(1);
		return wheel;
	}

	static string Text(GameObject popup, string path) { return popup.transform.Find(path).GetComponent<tk2dTextMesh>().committedText; }

	// the message the popup's touch code sends after a hit on the button
	static void Tap(GameObject popup, string button)
	{
		popup.SendMessage("touch_handler", popup.transform.Find(button).gameObject);
		Player.Seconds(6);
	}

	[Fact]
	public void A_spin_a_day_gives_its_prize_and_more_spins_are_bought_with_gems()
	{
		Menu();
		s_mainCamera.Gems = 20;
		s_mainCamera.energy = 5;
		GameObject wheel = Wheel();
		Assert.Equal("1", Text(wheel, "spin_text"));

		wheel.SendMessage("touch_handler", wheel.transform.Find("btn_spin").gameObject);
		string prize = DailySpinHandler.CurrentObject;
		Player.Seconds(6);
		Assert.Equal(0, PlayerPrefs.GetInt("totalSpin"));
		Assert.Equal(prize == "Power_1" ? 10f : 0f, s_mainCamera.Coins);
		Assert.Equal(prize == "Power_3" ? 22f : 20f, s_mainCamera.Gems);
		Assert.Equal(prize == "Power_2" ? 6 : 5, s_mainCamera.energy);
		GameObject reward = GameObject.Find("dailySpinReward(Clone)");
		Tap(reward, "bg/btn_spin");
		Assert.False(reward);
		Assert.True(wheel.transform.FindChild("0_spin_popup").gameObject.activeSelf);
		Assert.Equal("5 Spins For 10 Gems", Text(wheel, "0_spin_popup/sprite/message_text"));
		Tap(wheel, "btn_spin");
		Assert.Null(GameObject.Find("dailySpinReward(Clone)"));
		Tap(wheel, "btn_Close");
		Assert.False(wheel);

		// the next day: one spin again; its reward sells 5 more for 10 gems
		PlayerPrefs.SetString("dailySpinDay", DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
		wheel = Wheel();
		Assert.Equal("1", Text(wheel, "spin_text"));
		Tap(wheel, "btn_spin");
		float gems = s_mainCamera.Gems;
		Tap(GameObject.Find("dailySpinReward(Clone)"), "bg/btn_Buy");
		Assert.Equal(gems - 10, s_mainCamera.Gems);
		Assert.Equal(5, PlayerPrefs.GetInt("totalSpin"));
		GameObject bought = GameObject.Find("dailySpinReward(Clone)");
		Assert.Equal("You Have Successfully Purchased 5 Spins", Text(bought, "reward/reward_text"));
		Tap(bought, "got_spin");
		Assert.False(bought);
		Assert.Equal("5", Text(wheel, "spin_text"));
		Assert.False(wheel.transform.FindChild("0_spin_popup").gameObject.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void The_10_coin_prize_counts_10_coins_toward_the_coin_goals()
	{
		Menu();
		Query("update goalInfo set priority = 0 where shortName in ('coinsCollect5000', 'dailySpinCoin500')");
		Camera.main.SendMessage("getNotCompletedCount");
		GameObject wheel = Wheel();
		wheel.SendMessage("touch_handler", wheel.transform.Find("btn_spin").gameObject);
		DailySpinHandler.CurrentObject = "Power_1";
		Player.Seconds(7);

		Assert.Equal("You Have Won 10 Coins.", Text(GameObject.Find("dailySpinReward(Clone)"), "reward/reward_text"));
		Assert.Equal(10f, PlayerPrefs.GetFloat("TotalCoins"));
		Assert.Equal(10, s_mainCamera.mlist_notCompletedGoals.Find(g => g.shortName == "coinsCollect5000").currentValue);
		Assert.Equal(10, s_mainCamera.mlist_notCompletedGoals.Find(g => g.shortName == "dailySpinCoin500").currentValue);
		Assert.Empty(Errors);
	}
}
