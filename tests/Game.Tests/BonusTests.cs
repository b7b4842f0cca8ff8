using System.Linq;
using UnityEngine;
using Xunit;

public class BonusTests : GameTest
{
	static string Score(int score) { return score.ToString("#,###0"); }

	// a level past the fifth ends with a bonus round for the zombies left: more than five are fired at a bonus weapon
	// (spike, saw or electric rays, at random), up to five straight up through rays; each adds 3000 + 100 a zombie left
	[Theory]
	[InlineData(1, 11, new[] { "p_BonousSpike(Clone)", "p_LevelSkip_Update(Clone)", "p_BonusEleRays(Clone)" })]
	[InlineData(8, 4, new[] { "p_BonusRays(Clone)" })]
	public void A_completed_level_fires_the_zombies_left_in_a_bonus_round(int shots, int left, string[] bonus)
	{
		PlayScene.Start("6");
		PlayScene.BonusWeapons();
		for (int i = 1; i < shots; i++)
		{
			PlayScene.Tap(900, 400);
			Player.Seconds(1);
		}
		GameObject zombie = PlayScene.Loaded();
		PlayScene.Tap(900, 400);
		Player.Seconds(1);
		PlayScene.Hit(GameObject.Find("saw").GetComponent<scr_Saw>(), zombie);
		Player.Seconds(2);

		Assert.NotNull(GameObject.Find("p_BonusTTC(Clone)"));
		Assert.Single(bonus, b => GameObject.Find(b));
		Player.Seconds(12);

		int score = 1500 + left * (3000 + left * 100);
		Assert.Equal(score, scr_MC_Play.newScore);
		if (left <= 5)
			Assert.Equal(Score(score), scr_MC_Play.txtMScore.committedText);
		Assert.Equal("0", GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>().committedText);
		Assert.Equal(1, PlayerPrefs.GetInt("BtnTTCCount"));
		Assert.Equal(1, GameObject.Find("menu").transform.FindChild("level_completed").GetComponent<LevelCompleted>().started);
		Assert.Empty(Errors);
	}

	// a bonus zombie on the weapon the cannon brought out adds its bonus to the score shown; the spike keeps it
	[Theory]
	[InlineData("Powers/p_BonousSpike", typeof(scr_BonousSpike))]
	[InlineData("Powers/p_LevelSkip_Update", typeof(scr_BonusSaw_Update))]
	[InlineData("Powers/p_BonusEleRays", typeof(scr_BonusElectricRays))]
	public void A_bonus_zombie_on_a_bonus_weapon_adds_its_bonus(string weapon, System.Type script)
	{
		PlayScene.Start();
		PlayScene.BonusWeapons();
		GameObject bonus = (GameObject)Object.Instantiate(Resources.Load(weapon));
		Player.Seconds(4);
		GameObject zombie = PoolManager.Spawn("Zombie_1");
		Component hit = bonus.GetComponentInChildren(script);
		if (script == typeof(scr_BonusElectricRays))
			hit.SendMessage("OnTriggerEnter", zombie.transform.FindChild("Head").collider);
		else
			PlayScene.Hit(hit, zombie);
		Player.Frame();

		Assert.Equal(Score(3000 + 12 * 100), scr_MC_Play.txtMScore.committedText);
		Player.Seconds(2);
		Assert.Equal(script == typeof(scr_BonousSpike), (bool)zombie);
		Assert.Empty(Errors);
	}

	// the skip boost bought in play: its saw comes down, the cannon fires zombies into it until the targets are met,
	// then the saw goes, the cannon is given back and the level completes
	[Fact]
	public void The_skip_boost_saws_the_cannons_zombies_until_the_level_completes()
	{
		PlayScene.Start("21");
		PlayScene.LoadPowers("21");
		PlayScene.BonusWeapons();
		s_mainCamera.Gems = 25;
		scr_CannonMove.skip_power = -5;
		Camera.main.SendMessage("gpBuyPower", GameObject.Find("btnPowSKIP"));
		Player.Seconds(1);
		GameObject zombie = PlayScene.Loaded();
		PlayScene.InFrame(() => Camera.main.SendMessage("checkForInappPower"));
		GameObject skip = GameObject.Find("p_LevelSkip_Update(Clone)");
		Assert.Null(skip.GetComponentInChildren<scr_BonusSaw_Update>());
		Player.Seconds(1.5f);

		Assert.Equal(1, scr_MC_Play.Pause_active);
		Assert.False(zombie.rigidbody.isKinematic);
		PlayScene.Hit(skip.GetComponentInChildren<scr_LevelSkipSaw>(), zombie);
		Player.Frame();
		Assert.Equal("0", scr_MC_Play.txtMTarget.committedText);
		Assert.Equal(Score(1000), scr_MC_Play.txtMScore.committedText);
		Assert.True(skip.transform.FindChild("saw/sawDownBlood").gameObject.activeSelf);
		Player.Seconds(3);

		Assert.False(skip);
		Assert.Equal(-1f, GameObject.Find("p_Cannon(Clone)").transform.position.z);
		Assert.Equal(1, scr_CannonMove.allowCannonMove);
		Assert.Equal(0, scr_MC_Play.Pause_active);
		Assert.Equal(1, GameObject.Find("menu").transform.FindChild("level_completed").GetComponent<LevelCompleted>().started);
		Assert.Empty(Errors);
	}

	// the level skip screen: after its run it clears the level, saves it with one star and the score made, unlocks the
	// next level and opens that level's boost screen
	[Fact]
	public void The_level_skip_screen_saves_the_level_and_opens_the_next_levels_boosts()
	{
		PlayScene.Start();
		GameObject powers = new GameObject("power_screen");
		powers.transform.parent = GameObject.Find("menu").transform;
		powers.SetActive(false);
		GameObject screen = PlayScene.Prefab("Powers/p_Power_LevelSkip", typeof(scr_Power_LevelSkip));
		foreach (string c in new[] { "skipback1", "skipback2", "levelSkip" })
			PlayScene.Child(screen, c);
		scr_MC_Play.newScore = 1500;
		Object.Instantiate(screen);
		Player.Seconds(3.5f);

		Assert.False(GameObject.Find("p_Power_LevelSkip(Clone)"));
		Assert.False(GameObject.Find("p_Cannon(Clone)"));
		Assert.Equal(0, scr_MC_Play.zombiTarget);
		Assert.Equal(1500L, QueryInt("select levelScore from levelInfo where id = 1"));
		Assert.Equal(1L, QueryInt("select totalStar from levelInfo where id = 1"));
		Assert.Equal(1L, QueryInt("select status from levelInfo where id = 2"));
		Assert.Equal("2", LevelEditor.EditLevel_ID);
		Assert.True(powers.activeSelf);
		Assert.Empty(Errors);
	}
}
