using System;
using System.Linq;
using UnityEngine;
using Xunit;

// the named objects of the lab map and the level select that the scripts under test look up
static class MenuScreens
{
	public static GameObject Menu(string path, params Type[] components) { return GameTest.Child(GameObject.Find("menu"), path, components); }

	// the level screen under the menu, closed, with its 20 level buttons (child 1 of a button is its background/lock)
	public static GameObject LevelScreen()
	{
		GameObject screen = Menu("level_screen");
		screen.SetActive(false);
		foreach (string p in new[] { "paging_1", "paging_2", "title_image", "active_level", "active_level/glow" })
			GameTest.Child(screen, p, typeof(tk2dSprite));
		GameTest.Child(screen, "main_bg");
		GameTest.Child(screen, "star/text", typeof(tk2dTextMesh));
		GameTest.Child(screen, "level_select/btn_next_bottomRight/hint");
		GameTest.Child(screen, "level_select/btn_next_bottomLeft/hint");
		for (int i = 1; i <= 20; i++)
		{
			GameObject level = GameTest.Child(screen, "level_select/level_container/level_" + i);
			GameTest.Child(level, "shadow");
			GameTest.Child(level, "bg", typeof(tk2dSprite));
			for (int s = 1; s <= 3; s++)
				GameTest.Child(level, "2_star/star_" + s, typeof(tk2dSprite));
			GameTest.Child(level, "text_" + i, typeof(tk2dTextMesh));
		}
		GameTest.Child(screen, "level_select", typeof(s_level)).GetComponent<s_level>().enabled = false;
		GameTest.Child(screen, "level_select/level_container", typeof(s_level_lock)).GetComponent<s_level_lock>().enabled = false;
		return screen;
	}

	public static Transform Level(int i) { return GameObject.Find("level_container").transform.FindChild("level_" + i); }

	// the name of the sprite a tk2dSprite shows, out of the ones these screens use (ids are stable per name)
	public static string Sprite(Transform t)
	{
		tk2dSprite s = t.GetComponent<tk2dSprite>();
		return new[] { "level-bg-1", "lock-level", "activelevel-star", "inactivelevel-star" }.FirstOrDefault(n => s.GetSpriteIdByName(n) == s.spriteId);
	}

	// an alert prefab (prefab/alertPopup, prefab/authorizePopUp): title, message and an OK button with its text
	public static void Alert(string path)
	{
		GameObject pop = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Player.Register(path, pop);
		pop.AddComponent<AudioSource>();
		GameTest.Child(pop, "title_text", typeof(tk2dTextMesh));
		GameTest.Child(pop, "message_text", typeof(tk2dTextMesh));
		GameTest.Child(pop, "btn_ok", typeof(tk2dSprite));
		GameTest.Child(pop, "btn_ok/text", typeof(tk2dTextMesh));
	}
}

// stands for the boost screen's script: records the message the level select sends it
class PowerScreen : MonoBehaviour
{
	public static int checks;
	void checkForPowerUnlock() { checks++; }
}

// a test of the menu screens: boots with the level screen and the alert built
public abstract class MenuTest : GameTest
{
	protected static void Boot()
	{
		Scene.Boot();
		MenuScreens.LevelScreen();
		MenuScreens.Alert("prefab/alertPopup");
	}
}

// the level select of a lab: stars and locks from the database and PlayerPrefs, tap a level
public class LevelSelectTests : MenuTest
{
	// opens lab n the way the lab map does (s_touch_handler.Btn_Clicked on an unlocked lab)
	static void OpenLab(int n)
	{
		Camera.main.SendMessage("Btn_Clicked", GameObject.Find("episod_" + n));
		Player.Seconds(1);
	}

	[Fact]
	public void A_lab_shows_its_levels_with_stars_and_locks()
	{
		Boot();
		Query("update levelInfo set status = 1, totalStar = 3 where id = 1");
		Query("update levelInfo set status = 1, totalStar = 1 where id = 2");
		Query("update levelInfo set status = 1 where id = 3");
		PlayerPrefs.SetInt("last_unlocked_level", 3);

		OpenLab(1);

		Assert.Equal("1", MenuScreens.Level(1).FindChild("text_1").GetComponent<tk2dTextMesh>().committedText);
		Assert.Equal("activelevel-star", MenuScreens.Sprite(MenuScreens.Level(1).FindChild("2_star/star_3")));
		Assert.Equal("activelevel-star", MenuScreens.Sprite(MenuScreens.Level(2).FindChild("2_star/star_1")));
		Assert.Equal("inactivelevel-star", MenuScreens.Sprite(MenuScreens.Level(2).FindChild("2_star/star_2")));
		Assert.Equal("lock-level", MenuScreens.Sprite(MenuScreens.Level(4).FindChild("bg")));
		Assert.False(MenuScreens.Level(4).FindChild("2_star").gameObject.activeSelf);
		// the last unlocked level is the active one
		Assert.NotNull(MenuScreens.Level(3).FindChild("active_level"));
		Assert.Equal("4/60", GameObject.Find("menu").transform.FindChild("level_screen/star/text").GetComponent<tk2dTextMesh>().committedText);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Tapping_an_unlocked_level_opens_the_boost_screen_and_a_locked_one_does_not()
	{
		Boot();
		GameObject power = new GameObject("power_screen");
		Player.Register("power_screen", power);
		power.AddComponent<PowerScreen>();
		PowerScreen.checks = 0;
		OpenLab(1);

		Camera.main.SendMessage("Btn_Clicked", MenuScreens.Level(2).gameObject);
		Player.Seconds(1);
		Assert.Null(GameObject.Find("menu").transform.FindChild("power_screen"));
		Assert.NotNull(GameObject.Find("alertPopup(Clone)"));

		Camera.main.SendMessage("Btn_Clicked", MenuScreens.Level(1).gameObject);
		Player.Seconds(1);
		Assert.Equal("1", LevelEditor.EditLevel_ID);
		Assert.True(GameObject.Find("menu").transform.FindChild("power_screen").gameObject.activeSelf);
		Assert.Equal(1, PowerScreen.checks);
		Assert.True(s_levelPower.levelPower_Active);
		Assert.Empty(Errors);
	}

	[Fact]
	public void The_level_select_brings_back_the_menu_music_after_a_level()
	{
		Boot();
		AudioSource music = GameObject.Find("menu").audio;
		music.clip = (AudioClip)Resources.Load("GameplayBG-ZR");

		OpenLab(1);

		Assert.Equal("MainScreenBG", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.Empty(Errors);
	}
}
