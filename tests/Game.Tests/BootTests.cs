using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void Boot_copies_the_base_database_and_loads_the_main_level()
	{
		GameObject load = Scene.Boot();

		Assert.False(load);
		Assert.True(File.Exists(folder + "/newData.db"));
		Assert.Equal("LevelPlayMode", Player.LoadedLevel);
		Assert.Equal(string.Empty, ReadFullLevel.CC);
		Assert.Equal(160L, QueryInt("select count(*) from levelInfo"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Boot_in_India_localizes_the_levels()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("en-IN");
		CultureInfo.CurrentCulture.ClearCachedData();
		try
		{
			Scene.Boot();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
			culture.ClearCachedData();
		}

		Assert.Equal("IND_", ReadFullLevel.CC);
		Assert.True(SocialHandler.isLocalized);
	}

	[Fact]
	public void First_run_sets_up_the_player_and_a_returning_player_keeps_it()
	{
		Scene.Boot();

		Assert.Equal(0f, s_mainCamera.Coins);
		Assert.Equal(10, s_mainCamera.energy);
		Assert.NotNull(Camera.main.GetComponent<ReadFullLevel>());
		Assert.NotNull(Camera.main.GetComponent<scr_MC_Play>());
		Assert.NotNull(Camera.main.GetComponent<s_touch_handler>());
		Assert.Equal(1L, QueryInt("select count(*) from user_Category"));
		Assert.Equal(0L, QueryInt("select count(*) from inapp_history"));
		Assert.NotEmpty(s_mainCamera.mlist_inappPricesCoins);
		Assert.Equal(1, PlayerPrefs.GetInt("ExistingUser"));
		int loads = PlayerPrefs.GetInt("gameLoadCount");

		s_mainCamera.Coins = 700;
		PlayerPrefs.SetFloat("TotalCoins", 700);
		s_mainCamera.energy = 4;
		Relaunch();

		Assert.Equal(700f, s_mainCamera.Coins);
		Assert.Equal(4, s_mainCamera.energy);
		Assert.Equal(loads + 1, PlayerPrefs.GetInt("gameLoadCount"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void An_upgrading_player_s_old_purchases_get_their_prices()
	{
		Scene.Boot();
		// the tables as the version before inapp_Price had them, with a purchase made then
		foreach (string column in new[] { "offerShop_Count", "CoinsShop_Count", "GemsShop_Count", "ZombiesShop_Count" })
			Query("alter table user_Category drop column " + column);
		Query("alter table inapp_history drop column inapp_Price");
		Query("insert into inapp_history (inapp_Id, inapp_Type, inapp_Result) values ('com.lannolin.zr.coins3', 'Coins', 'Success')");
		PlayerPrefs.SetInt("tableCreated", 1);
		// a new launch starts with no prices read
		s_mainCamera.mlist_inappPricesCoins = s_mainCamera.mlist_inappPricesGems = s_mainCamera.mlist_inappPricesZombies = null;
		Relaunch();

		Assert.Equal(3.99, (double)Query("select inapp_Price from inapp_history"), 3);
		Assert.Equal(0L, QueryInt("select offerShop_Count from user_Category"));
		Assert.Empty(Errors);
	}
}
