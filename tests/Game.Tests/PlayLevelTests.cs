using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnityEngine;
using Xunit;

// the gameplay screen (the "main" prefab's gameplay_top) and the prefabs a level loads, as the scripts under test look
// them up; prefabs are registered first, then filled, so nothing in them runs until the game instantiates them
public static class PlayScene
{
	public static GameObject Prefab(string path, params Type[] components)
	{
		GameObject g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Player.Register(path, g);
		foreach (Type t in components)
			g.AddComponent(t);
		return g;
	}

	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		foreach (Type t in components)
			g.AddComponent(t);
		return g;
	}

	// boots to the menu, builds level `id` and starts it as the boost screen's Play does; a level whose file doesn't
	// ship is given level 1's layout
	public static void Start(string id = "1")
	{
		Scene.Boot();
		// the game's statics as a fresh launch has them (the player is reset between tests, the game's classes are not)
		scr_MC_Play.zombiTarget = scr_MC_Play.newScore = scr_MC_Play.maxScore = scr_MC_Play.level_complete_called = scr_MC_Play.Pause_active = 0;
		scr_CannonMove.ZPUSED = -1;
		scr_CannonMove.allowTouch = 0;
		scr_CannonMove.allowCannonMove = 1;
		scr_CannonMove.magnet_power = scr_CannonMove.sticky_power = scr_CannonMove.trj_power = scr_CannonMove.ghost_power = scr_CannonMove.skip_power = scr_CannonMove.ttr_power = scr_CannonMove.powerCut = 0;
		s_levelPower.mlist_power = null;
		LevelEditor.EditLevel_ID = id;
		if (Resources.Load("Level-" + id) == null)
			Player.Register("Level-" + id, Resources.Load("Level-1"));

		Camera.main.gameObject.AddComponent<PixelManager>();
		string top = "main/gameplay_top/";
		Scene.Make(top + "Score", typeof(tk2dTextMesh));
		Scene.Make(top + "target_text/Targets", typeof(tk2dTextMesh));
		Scene.Make(top + "zombieCount", typeof(tk2dTextMesh));
		Scene.Make(top + "zombieCount/Circle");
		Scene.Make(top + "p_aim", typeof(Renderer), typeof(tk2dSprite));
		Scene.Make(top + "back", typeof(Renderer));
		Scene.Make(top + "top", typeof(Renderer));
		foreach (string b in new[] { "btnPowTRJ", "btnPowMgt", "btnPowSKIP", "btnPowGZ", "btnPowTTR" })
		{
			Scene.Make(top + "BtnPowers/" + b, typeof(tk2dSprite));
			Scene.Make(top + "BtnPowers/" + b + "/label", typeof(tk2dSprite));
			Scene.Make(top + "BtnPowers/" + b + "/label/qty_text", typeof(tk2dTextMesh));
			Scene.Make(top + "BtnPowers/" + b + "/qty_text", typeof(tk2dTextMesh));
		}
		Scene.Make(top + "btnzombiePack", typeof(tk2dSprite));
		Scene.Make(top + "btnzombiePack/txtZPZombies", typeof(tk2dTextMesh));
		Scene.Load();

		GameObject cannon = Prefab("p_Cannon", typeof(tk2dAnimatedSprite), typeof(AudioSource), typeof(scr_CannonMove));
		Child(cannon, "mouth");
		Prefab("p_Rotating_Wheel", typeof(Rigidbody));
		GameObject saw = Prefab("p_Saw", typeof(Animation));
		GameObject blade = Child(saw, "saw", typeof(AudioSource), typeof(tk2dSprite), typeof(scr_Saw));
		blade.tag = "p_Saw";
		Child(blade, "ttrGO", typeof(BoxCollider), typeof(scr_KillingWeapons));
		for (int type = 1; type <= 2; type++)
		{
			GameObject zombie = Prefab("Zombie_" + type, typeof(Rigidbody), typeof(AudioSource), typeof(scr_Zombi));
			zombie.rigidbody.isKinematic = true;
			zombie.tag = "Zombie";
			foreach (string part in new[] { "Head", "Body" })
				Child(zombie, part, typeof(Rigidbody), typeof(tk2dAnimatedSprite), typeof(BoxCollider)).tag = "Zombie";
		}
		Prefab("p_HeadAlone", typeof(Renderer), typeof(tk2dSprite));
		GameObject blacks = Prefab("LC_Objects/0_Tutorials/p_TutorialBlacks", typeof(scr_TutorialsBlacks));
		foreach (string b in new[] { "TopLeft_Black", "TopRight_Black", "TopCenter" })
			Child(blacks, b);
		Prefab("LC_Objects/Others/p_zombie_inst_hand", typeof(Renderer));
		GameObject instructions = Prefab("LC_Objects/Others/p_Instructions", typeof(scr_Instructions));
		Child(Child(instructions, "box", typeof(tk2dTextMesh)), "redArrow");
		foreach (string p in new[] { "CFXM_Virus", "p_AnimScore", "blood-saw-gilli-wheel-mine", "blood-saw", "LC_Objects/0_Tutorials/p_Tutorial_Arrow_1", "LC_Objects/0_Tutorials/p_Tutorial_Arrow_2" })
			Prefab(p);
		Prefab("level_completed", typeof(LevelCompleted));

		Camera.main.SendMessage("SetupLevel");
		Camera.main.SendMessage("init_gameplay");
		Camera.main.SendMessage("setBackGrounds");
		Player.Seconds(0.2f);	// the boost screen's Play sets Pause_active 0.2 s after the setup
		scr_MC_Play.Pause_active = 0;
		Camera.main.SendMessage("scoreTimer");
		Player.Seconds(0.8f);
	}

	// the bonus weapons the cannon brings out at a level's end (the skip boost's saw is the bonus saw with its script
	// swapped) and the bonus prefabs around them
	public static void BonusWeapons()
	{
		GameObject skip = Prefab("Powers/p_LevelSkip_Update", typeof(AudioSource));
		Child(skip, "shine");
		GameObject saw = Child(skip, "saw", typeof(AudioSource), typeof(tk2dSprite), typeof(BoxCollider), typeof(scr_BonusSaw_Update));
		Child(saw, "Msg");
		Child(saw, "sawDownBlood", typeof(tk2dSprite)).SetActive(false);
		Child(saw, "sawUpBlood", typeof(tk2dSprite)).SetActive(false);
		GameObject spike = Prefab("Powers/p_BonousSpike", typeof(AudioSource), typeof(Rigidbody), typeof(BoxCollider), typeof(scr_BonousSpike));
		Child(spike, "Msg");
		for (int i = 1; i <= 4; i++)
			Child(spike, i.ToString(), typeof(tk2dSprite)).SetActive(false);
		GameObject rays = Prefab("Powers/p_BonusEleRays", typeof(AudioSource), typeof(scr_BonusElectricRays));
		Child(rays, "Msg");
		Child(rays, "ray", typeof(tk2dAnimatedSprite), typeof(BoxCollider));
		foreach (string p in new[] { "LC_Objects/Others/p_BonusTTC", "LC_Objects/Others/p_BonusRays", "zombie-blood", "CFXM_ElectricityBall_Alt" })
			Prefab(p);
	}

	// a tap on the screen at a pixel: the cannon aims there while the touch is down and fires when it ends
	public static void Tap(float x, float y)
	{
		Input.SetTouches(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began });
		Player.Frame();
		Input.SetTouches(new Touch { position = new Vector2(x, y), phase = TouchPhase.Ended });
		Player.Frame();
	}

	// the zombie loaded in the cannon
	public static GameObject Loaded()
	{
		return UnityEngine.Object.FindObjectsOfType<scr_Zombi>().Single(z => z.rigidbody && z.rigidbody.isKinematic).gameObject;
	}

	// the engine's call when a part of a zombie hits a weapon's collider
	public static void Hit(Component weapon, GameObject zombie)
	{
		Transform head = zombie.transform.FindChild("Head");
		weapon.SendMessage("OnCollisionEnter", new Collision { transform = head, gameObject = head.gameObject, collider = head.collider, rigidbody = head.rigidbody, contacts = new[] { new ContactPoint { point = head.position } } });
	}

	// runs a call inside the next frame, where the game's own calls happen (a Destroy then takes effect at that frame's end)
	public static void InFrame(Action call)
	{
		new GameObject("InFrame").AddComponent<Caller>().call = call;
		Player.Frame();
	}
	class Caller : MonoBehaviour { public Action call; void Update() { if (call != null) call(); call = null; Destroy(gameObject); } }

	// the boosts of the level as the boost screen (s_levelPower) loads them before Play
	public static void LoadPowers(string id)
	{
		s_levelPower.mlist_power = new List<Power>();
		IDbCommand cmd = s_mainCamera.dbcon.CreateCommand();
		cmd.CommandText = "select * from levelPowers where leveId = " + id + " ORDER BY powerId";
		using (IDataReader r = cmd.ExecuteReader())
			while (r.Read())
				s_levelPower.mlist_power.Add(new Power(r.GetInt32(2), r.GetInt32(3), r.GetFloat(4), r.GetInt32(5), r.GetInt32(6), r.GetInt32(7)));
	}
}

// the level complete screen stands here only as the screen the level's end opens and starts
public class LevelCompleted : s_level_completed
{
	public int started;
	void init_levelComplete() { started++; }
}

public class PlayLevelTests : GameTest
{
	[Fact]
	public void Level_one_is_built_from_its_file_and_a_zombie_fired_into_the_saw_completes_it()
	{
		PlayScene.Start();

		Assert.Equal(new Vector3(5.2f, -1.5f, -1), GameObject.Find("p_Saw(Clone)").transform.position);
		Assert.NotNull(GameObject.Find("p_Rotating_Wheel(Clone)").GetComponent<GamePlayObject>());
		GameObject cannon = GameObject.Find("p_Cannon(Clone)");
		Assert.Equal(-6.5f, cannon.transform.position.x);
		Assert.Equal(1, scr_MC_Play.TOTALTARGETS);
		Assert.Equal(1, scr_MC_Play.zombiTarget);
		Assert.Equal("12", GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>().committedText);

		Player.Seconds(4);	// the tutorial's hand has shown the aim
		GameObject zombie = PlayScene.Loaded();
		PlayScene.Tap(900, 400);
		Vector3 aim = GameObject.Find("p_aim").transform.position;
		Assert.Equal(3.72f, aim.x, 2);
		Assert.Equal(1.72f, aim.y, 2);
		Assert.NotEqual(0f, cannon.transform.eulerAngles.z);
		Player.Seconds(1);
		Assert.False(zombie.rigidbody.isKinematic);
		Assert.True(zombie.rigidbody.velocity.x > 0);
		Assert.Equal(11, scr_CannonMove.TotalZombies);
		Assert.Equal("11", GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>().committedText);

		PlayScene.Hit(GameObject.Find("saw").GetComponent<scr_Saw>(), zombie);
		Player.Seconds(2);

		Assert.Equal("0", scr_MC_Play.txtMTarget.committedText);
		Assert.Equal(1500 + 11 * (3000 + 11 * 100), scr_MC_Play.newScore);
		Assert.Equal(1500 + 11 * 3000, scr_MC_Play.maxScore);
		Assert.Equal(1, GameObject.Find("menu").transform.FindChild("level_completed").GetComponent<LevelCompleted>().started);
		Assert.Empty(Errors);
	}

	// the zombies run out with the target not met: the first time the zombie pack is given, then a rescue is offered
	// while the pack has zombies, and with the pack empty the level fails
	[Theory]
	[InlineData(0, 10, "zombieReloaded", 1)]
	[InlineData(1, 4, "zombieRescue", 1)]
	[InlineData(1, 0, "level_failed", -1)]
	public void Running_out_of_zombies_gives_the_pack_offers_a_rescue_or_fails_the_level(int reload, int pack, string opened, int target)
	{
		PlayScene.Start();
		PlayerPrefs.SetInt("ZPReload", reload);
		PlayerPrefs.SetInt("ZombiePack", pack);
		string[] screens = { "prefab/zombieReloaded", "prefab/zombieRescue", "prefab/level_failed" };
		foreach (string p in screens)
			PlayScene.Prefab(p, typeof(AudioSource));

		for (int i = 0; i < 12; i++)
		{
			PlayScene.Tap(900, 400);
			Player.Seconds(1);
		}
		Player.Seconds(10);

		Assert.Equal(0, scr_CannonMove.TotalZombies);
		Assert.Equal(new[] { opened + "(Clone)" }, screens.Select(p => p.Substring(7) + "(Clone)").Where(n => GameObject.Find(n)));
		Assert.Equal(target, scr_MC_Play.zombiTarget);
		Assert.Equal(1, PlayerPrefs.GetInt("ZPReload"));
		Assert.Equal(reload == 0 ? 10 : pack, PlayerPrefs.GetInt("ZombiePack"));
		Assert.Empty(Errors);
	}

	// a boost tapped in play with too few gems opens the shop; back from a purchase, the boost is bought at the level's
	// price if the gems now reach it, and only then do the gems count as spent
	[Theory]
	[InlineData(5, 0)]
	[InlineData(25, 10)]
	public void Back_from_the_shop_a_boost_is_bought_and_counts_as_gems_spent_only_if_the_gems_reach_its_price(int bought, int spent)
	{
		PlayScene.Start("21");
		PlayScene.LoadPowers("21");
		PlayScene.BonusWeapons();
		goals spend = s_mainCamera.mlist_notCompletedGoals[0] = new goals(39, "Spend 15 Gems", "gemsSpend15", 1, 800, 0, "", 39, 15, 0, "Big Spender", "");
		scr_CannonMove.skip_power = -5;
		Camera.main.SendMessage("gpBuyPower", GameObject.Find("btnPowSKIP"));
		Player.Seconds(1);
		s_mainCamera.Gems += bought;
		PlayScene.InFrame(() => Camera.main.SendMessage("checkForInappPower"));

		Assert.Equal(spent > 0 ? -2 : 0, scr_CannonMove.skip_power);
		Assert.Equal(bought - spent, s_mainCamera.Gems);
		Assert.Equal(spent > 0, GameObject.Find("p_LevelSkip_Update(Clone)"));
		Assert.Equal(spent, spend.currentValue);
		Assert.Empty(Errors);
	}
}
