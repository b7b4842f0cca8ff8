using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// stands for the coin and gem shop's script on otherScreen/inapp: records the shop page it is asked to load
class ShopPage : MonoBehaviour
{
	public static int page;
	void LoadCoinData(int value) { page = value; }
}

// the lab map: labs with their stars, scroll, open a lab, a locked lab's Lab Pass and the Halloween lab
public class LabMapTests : MenuTest
{

	static Transform Lab(string path) { return GameObject.Find("main_design").transform.FindChild(path); }

	// a tap on a lab of the map (the Halloween lab, episod_0, is made here: the host's scene has labs 1-8)
	static void Tap(string lab)
	{
		Camera.main.SendMessage("Btn_Clicked", GameObject.Find(lab) ?? MenuScreens.Menu("main_screen/main_design/" + lab, typeof(Renderer)));
		Player.Seconds(1);
	}

	// a tap on a popup's button, as its input code starts it after a hit
	static void TapOn(GameObject popup, string button)
	{
		popup.SendMessage("touch_handler", popup.transform.FindChild(button).gameObject);
		Player.Seconds(2);
	}

	[Fact]
	public void Labs_show_the_stars_of_their_levels_and_stay_locked_until_opened()
	{
		Scene.Boot();
		Query("update levelInfo set status = 1, totalStar = 3 where id <= 5");
		Query("update levelInfo set status = 1, totalStar = 2 where id in (21, 22)");
		PlayerPrefs.SetInt("episod_2_status", 1);
		Relaunch();

		Assert.Equal("15/60", Lab("episod_1/btn_star_1/text_star_1").GetComponent<tk2dTextMesh>().committedText);
		Assert.Equal("4/60", Lab("episod_2/btn_star_2/text_star_2").GetComponent<tk2dTextMesh>().committedText);
		Assert.False(Lab("episod_2/lock_image").gameObject.activeSelf);
		Assert.True(Lab("episod_3/lock_image").gameObject.activeSelf);
		Assert.False(Lab("episod_3/btn_star_3").gameObject.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_swipe_scrolls_the_map_to_the_next_labs_and_back()
	{
		Scene.Boot();
		Transform design = GameObject.Find("main_design").transform;

		Swipe(600, 200);
		Assert.Equal(-10.67f, design.position.x, 2);
		Swipe(200, 600);
		Assert.Equal(-1.45f, design.position.x, 2);
		Assert.Empty(Errors);
	}

	static void Swipe(float from, float to)
	{
		foreach (var t in new[] { (TouchPhase.Began, from), (TouchPhase.Moved, to), (TouchPhase.Ended, to) })
		{
			Input.SetTouches(new Touch { phase = t.Item1, position = new Vector2(t.Item2, 300) });
			Player.Frame();
		}
		Player.Seconds(1);
	}

	[Fact]
	public void Tapping_an_unlocked_lab_opens_its_level_select()
	{
		Boot();
		PlayerPrefs.SetInt("episod_2_status", 1);
		Query("update levelInfo set status = 1 where id = 21");

		Tap("episod_2");

		Assert.False(GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf);
		Assert.True(GameObject.Find("level_screen").activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("active_episod"));
		Assert.Equal(40, s_level_lock.level_end);
		Assert.Equal("21", MenuScreens.Level(1).FindChild("text_1").GetComponent<tk2dTextMesh>().committedText);
		Assert.False(s_menu_scroll.pop_up_Flag);
		Assert.Empty(Errors);
	}

	// the Lab Pass popup (prefab/labPass_pop_up_New) and what it looks up
	static void LabPass()
	{
		GameObject pop = new GameObject("labPass_pop_up_New");
		Player.Register("prefab/labPass_pop_up_New", pop);
		pop.AddComponent<AudioSource>();
		foreach (string b in new[] { "btn_unlockwithgems", "btn_fbgems", "btn_FreeGems", "btn_close" })
			Child(pop, b + "/refill_text", typeof(tk2dTextMesh));
		pop.AddComponent<LabUnlock_popup>();
		Player.Register("prefab/episodUnlocked", new GameObject("episodUnlocked"));
		MenuScreens.Menu("main_screen/btn_G+");
	}

	[Theory]
	[InlineData(20, "alertPopup(Clone)")]
	[InlineData(40, "labPass_pop_up_New(Clone)")]
	public void A_locked_lab_offers_the_Lab_Pass_once_the_lab_before_it_is_done(int reached, string popup)
	{
		Boot();
		LabPass();
		PlayerPrefs.SetInt("last_level_reached", reached);

		Tap("episod_3");

		Assert.NotNull(GameObject.Find(popup));
		Assert.True(GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void The_Lab_Pass_unlocks_the_lab_for_20_gems()
	{
		Boot();
		LabPass();
		PlayerPrefs.SetInt("last_level_reached", 40);
		s_mainCamera.Gems = 25;
		Tap("episod_3");
		GameObject pass = GameObject.Find("labPass_pop_up_New(Clone)");
		Assert.Equal("20", pass.transform.FindChild("btn_unlockwithgems/refill_text").GetComponent<tk2dTextMesh>().committedText);

		TapOn(pass, "btn_unlockwithgems");

		Assert.Equal(5f, s_mainCamera.Gems);
		Assert.Null(GameObject.Find("labPass_pop_up_New(Clone)"));
		Assert.NotNull(GameObject.Find("episodUnlocked(Clone)"));
		Assert.Equal(3, fbModule.currentLockedLab);
		Assert.Empty(Errors);
	}

	[Fact]
	public void The_Lab_Pass_leads_to_free_gems_and_back()
	{
		Boot();
		LabPass();
		GameObject free = new GameObject("labPass_pop_up_free_gems");
		Player.Register("prefab/labPass_pop_up_free_gems", free);
		free.AddComponent<AudioSource>();
		foreach (string p in new[] { "btn_fbgems/LoginOnFB", "btn_fbgems/refill_text", "btn_fbinvite/refill_text", "btn_FreeGems", "btn_close", "message_text", "message_text_2" })
			Child(free, p, typeof(tk2dTextMesh));
		free.AddComponent<LabUnlock_getFreeGems>();
		PlayerPrefs.SetInt("last_level_reached", 40);
		Tap("episod_3");
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		TapOn(GameObject.Find("labPass_pop_up_New(Clone)"), "btn_FreeGems");

		Assert.Null(GameObject.Find("labPass_pop_up_New(Clone)"));
		GameObject gems = GameObject.Find("labPass_pop_up_free_gems(Clone)");
		Assert.Equal("Connect", gems.transform.FindChild("btn_fbgems/LoginOnFB").GetComponent<tk2dTextMesh>().committedText);
		Assert.Equal("25", gems.transform.FindChild("btn_fbgems/refill_text").GetComponent<tk2dTextMesh>().committedText);
		Assert.False(gems.transform.FindChild("btn_fbinvite").gameObject.activeSelf);

		TapOn(gems, "btn_close");

		Assert.Null(GameObject.Find("labPass_pop_up_free_gems(Clone)"));
		Assert.NotNull(GameObject.Find("labPass_pop_up_New(Clone)"));
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData(2500f)]
	[InlineData(2499f)]
	public void The_Halloween_lab_unlocks_for_2500_coins(float coins)
	{
		Boot();
		MenuScreens.Alert("prefab/authorizePopUp");
		Child(GameObject.Find("otherScreen"), "inapp", typeof(ShopPage));
		ShopPage.page = 0;
		s_mainCamera.Coins = coins;
		Tap("episod_0");
		GameObject popup = GameObject.Find("authorizePopUp(Clone)");
		Assert.Contains("2500 Coins", popup.transform.FindChild("message_text").GetComponent<tk2dTextMesh>().committedText);

		TapOn(popup, "btn_yes");

		bool enough = coins >= 2500;
		Assert.Equal(enough ? 0f : coins, s_mainCamera.Coins);
		Assert.Equal(enough ? 1 : 0, PlayerPrefs.GetInt("episod_0_status"));
		Assert.Null(GameObject.Find("authorizePopUp(Clone)"));
		Assert.Equal(enough, GameObject.Find("level_screen") != null);
		if (enough)
		{
			Assert.Equal("halloween", SocialHandler.specialMode);
			Assert.Equal("1", MenuScreens.Level(1).FindChild("text_1").GetComponent<tk2dTextMesh>().committedText);
		}
		else
			Assert.Equal(3, ShopPage.page);
		Assert.Empty(Errors);
	}
}
