using System;
using System.Linq;
using UnityEngine;
using Xunit;

// a zombie hits a trap (the engine calls the trap's OnCollisionEnter / OnTriggerEnter), the trap kills or scores
public class TrapTests : GameTest
{
	// level 30 being played, with full gore: the game booted, the texts init_gameplay finds, one zombie still to kill,
	// these goals open
	void Play(params string[] goals)
	{
		Scene.Boot();
		PlayerPrefs.SetInt("BloodStatus", 0);
		LevelEditor.EditLevel_ID = "30";
		Scene.Make("Score", typeof(tk2dTextMesh));
		Scene.Make("Targets", typeof(tk2dTextMesh));
		Scene.Load();
		Camera.main.SendMessage("init_gameplay");
		scr_MC_Play.newScore = scr_MC_Play.level_complete_called = scr_MC_Play.TOTALOBSTACLES = scr_MC_Play.Pause_active = 0;
		scr_MC_Play.zombiTarget = 1;
		scr_MC_Play.zombieTypes = null;
		scr_CannonMove.TotalZombies = 5;
		scr_CannonMove.ZPUSED = scr_CannonMove.magnet_power = scr_CannonMove.skip_power = scr_CannonMove.TOTALKILLEDZOMBIE = 0;
		foreach (string p in new[] { "blood-saw-gilli-wheel-mine", "blood-saw", "zombiepices-blood", "zombie-blood-gearwheel", "CFXM_Explosion", "CFXM_ElectricityBall_Alt", "CFXM_SoftStar", "CFXM_Virus", "beaker-fog" })
			Prefab(p);
		Prefab("zombie-blood", typeof(ParticleEmitter));
		Prefab("p_AnimScore", typeof(tk2dTextMesh), typeof(scr_ScoreAnimation));
		// the goals open are the first four not done, as s_mainCamera reads them
		Query("update goalInfo set status = 1 where shortName not in ('" + string.Join("','", goals) + "')");
		Camera.main.SendMessage("getNotCompletedCount");
	}

	// a prefab the game loads by name: registered first, then built
	static GameObject Prefab(string path, params Type[] components)
	{
		GameObject g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Player.Register(path, g);
		foreach (Type t in components)
			g.AddComponent(t);
		return g;
	}

	// a zombie as the cannon fires it: "Zombie<type>" with its six parts, each a tagged body with a joint and a sprite
	static GameObject Zombie(int type, string name = "Zombie")
	{
		GameObject z = Scene.Make(name + type, typeof(Rigidbody), typeof(AudioSource), typeof(scr_Zombi));
		z.tag = "Zombie";
		foreach (string part in new[] { "Head", "Body", "Hand1", "Hand2", "Leg1", "Leg2" })
		{
			GameObject p = Scene.Make(name + type + "/" + part, typeof(Rigidbody), typeof(BoxCollider), typeof(CharacterJoint), typeof(tk2dSprite));
			p.tag = "Zombie";
			p.GetComponent<tk2dSprite>().spriteId = p.GetComponent<tk2dSprite>().GetSpriteIdByName("zombie-" + part);
		}
		Scene.Load();
		return z;
	}

	static GameObject Part(GameObject zombie, string part) { return zombie.transform.FindChild(part).gameObject; }

	// what the engine passes to the trap's collider when the part hits it (the body hit is the part's own rigidbody)
	static Collision Hit(GameObject part, GameObject trap)
	{
		Collision c = new Collision();
		c.gameObject = part;
		c.transform = part.transform;
		c.collider = part.collider;
		c.rigidbody = part.rigidbody;
		c.contacts = new[] { new ContactPoint { point = part.transform.position, thisCollider = trap.collider, otherCollider = part.collider } };
		return c;
	}

	static void Near(Vector3 expected, Vector3 actual) { Assert.True(expected == actual, expected + " != " + actual); }
	static int Goal(string shortName) { return s_mainCamera.mlist_notCompletedGoals.Single(g => g.shortName == shortName).currentValue; }
	static string Sprite(GameObject g) { return g.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name; }
	static int Count(string name) { return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	[Fact]
	public void Saw_cuts_the_zombie_to_pieces_and_scores_a_headshot()
	{
		Play("GP_Kill_25", "GP_HS_10", "GP_Saw_20", "GP_KT2");
		Scene.Make("p_SawRoot", typeof(Animation));
		Scene.Make("p_SawRoot/p_Saw/ttrGO");
		GameObject saw = Scene.Make("p_SawRoot/p_Saw", typeof(BoxCollider), typeof(AudioSource), typeof(tk2dSprite), typeof(scr_Saw));
		saw.tag = "p_Saw";
		Scene.Load();
		Player.Seconds(1.1f);
		Assert.True(saw.transform.parent.animation.isPlaying);
		GameObject zombie = Zombie(2);

		saw.SendMessage("OnCollisionEnter", Hit(Part(zombie, "Head"), saw));
		Player.Frame();

		Assert.Equal("ZombiePices", zombie.tag);
		Assert.All(zombie.transform.Cast<Transform>(), t => Assert.Null(t.GetComponent<CharacterJoint>()));
		Assert.Null(zombie.GetComponent<scr_Zombi>());
		Assert.Equal("zombie-bodypart-1", Sprite(Part(zombie, "Head")));
		Assert.Equal("5-6-saw-blood", Sprite(saw));
		Assert.Null(saw.transform.FindChild("ttrGO"));
		Assert.Equal(1, scr_MC_Play.zombiTarget);
		Assert.Equal("1", scr_MC_Play.txtMTarget.committedText);
		Assert.Equal(1, Count("blood-saw(Clone)"));
		Assert.Equal(0, scr_MC_Play.newScore);

		Player.Seconds(1);
		Assert.Equal(1500, scr_MC_Play.newScore);
		Assert.Equal("1,500", scr_MC_Play.txtMScore.committedText);
		Assert.Equal(1, Goal("GP_Kill_25"));
		Assert.Equal(1, Goal("GP_HS_10"));
		Assert.Equal(1, Goal("GP_Saw_20"));
		Assert.Equal(1, Goal("GP_KT2"));
		Assert.Equal(1, scr_CannonMove.TOTALKILLEDZOMBIE);

		GameObject second = Zombie(3, "ZombieB");
		saw.SendMessage("OnCollisionEnter", Hit(Part(second, "Body"), saw));
		Assert.InRange(scr_MC_Play.newScore, 1550, 1599);
		Assert.Equal(1, Goal("GP_Kill_25"));
		Player.Seconds(3);
		Assert.False(zombie);
		Assert.False(second);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Axe_sticks_the_zombie_and_counts_the_axe_goal_but_not_another_type()
	{
		Play("GP_Kill_25", "GP_AXE_30", "GP_KT2");
		GameObject axe = Scene.Make("p_axe", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(tk2dSprite), typeof(scr_Stick));
		axe.tag = "p_axe";
		Scene.Make("p_axe/ttrGO");
		Scene.Load();
		Player.Frames(2);
		GameObject zombie = Zombie(3);

		axe.SendMessage("OnCollisionEnter", Hit(Part(zombie, "Body"), axe));
		Player.Frame();

		Assert.Same(axe.rigidbody, Part(zombie, "Body").GetComponent<FixedJoint>().connectedBody);
		Assert.Equal("zombie-Leg2-blood-0", Sprite(Part(zombie, "Leg2")));
		Assert.Null(zombie.GetComponent<scr_Zombi>());
		Assert.Equal("Untagged", Part(zombie, "Head").tag);
		Assert.Equal("14-axe-blood", Sprite(axe));
		Assert.Null(axe.transform.FindChild("ttrGO"));
		Assert.Equal(750, scr_MC_Play.newScore);
		Assert.Equal(1, scr_MC_Play.zombiTarget);
		Assert.Equal(1, Goal("GP_Kill_25"));
		Assert.Equal(1, Goal("GP_AXE_30"));
		Assert.Equal(0, Goal("GP_KT2"));

		GameObject second = Zombie(2, "ZombieB");
		axe.SendMessage("OnCollisionEnter", Hit(Part(second, "Head"), axe));
		Assert.InRange(scr_MC_Play.newScore, 800, 849);
		Player.Seconds(3.1f);
		Assert.False(second);
		Assert.True(zombie);
		Assert.Equal(2, scr_CannonMove.TOTALKILLEDZOMBIE);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Spark_electrocutes_the_zombie_once_and_blinks_each_second()
	{
		Play("GP_ES_75", "GP_ZParts_500");
		GameObject spark = Scene.Make("p_Spark", typeof(Renderer), typeof(BoxCollider), typeof(AudioSource), typeof(tk2dAnimatedSprite), typeof(scr_Spark));
		Scene.Load();
		Player.Frame();
		Assert.True(spark.renderer.enabled && spark.collider.enabled);
		Player.Seconds(1);
		Assert.False(spark.renderer.enabled || spark.collider.enabled);
		GameObject zombie = Zombie(3);

		spark.SendMessage("OnTriggerEnter", Part(zombie, "Body").collider);
		spark.SendMessage("OnTriggerEnter", Part(zombie, "Head").collider);
		Player.Frame();

		Assert.Equal("ZombiePices", zombie.tag);
		Assert.All(zombie.transform.Cast<Transform>(), t => Assert.False(t.collider.enabled));
		Assert.Equal(new Vector3(0, 1.5f, 0), Part(zombie, "Leg1").rigidbody.velocity);
		Assert.Null(Part(zombie, "Leg1").GetComponent<CharacterJoint>());
		Assert.Equal(1, Count("CFXM_ElectricityBall_Alt(Clone)"));
		Assert.Equal(25, scr_MC_Play.newScore);
		Assert.Equal(1, Goal("GP_ES_75"));
		Assert.Equal(6, Goal("GP_ZParts_500"));
		Player.Seconds(1.5f);
		Assert.False(zombie);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Spring_bounces_the_zombie_and_completes_the_spring_goal()
	{
		Play("GP_Spring_80");
		s_mainCamera.mlist_notCompletedGoals[0].currentValue = 79;
		GameObject achieved = new GameObject("goal_achieved");
		achieved.transform.parent = GameObject.Find("otherScreen").transform;
		achieved.SetActive(false);
		GameObject root = Scene.Make("p_Spring", typeof(tk2dAnimatedSprite));
		root.transform.localEulerAngles = new Vector3(0, 0, 90);
		GameObject spring = Scene.Make("p_Spring/spring", typeof(BoxCollider), typeof(AudioSource), typeof(scr_Spring));
		Scene.Load();
		Player.Frame();
		GameObject zombie = Zombie(3);
		zombie.rigidbody.velocity = new Vector3(3, -8, 0);

		spring.SendMessage("OnCollisionEnter", Hit(Part(zombie, "Leg1"), spring));

		Assert.True(root.GetComponent<tk2dAnimatedSprite>().isPlaying);
		Assert.False(spring.collider.enabled);
		Assert.Equal(90f, zombie.transform.eulerAngles.z, 3);
		Assert.Equal(-40f, zombie.rigidbody.velocity.x, 3);
		Assert.Equal(0f, zombie.rigidbody.velocity.y, 3);
		Assert.Equal(25, scr_MC_Play.newScore);
		Assert.Equal(1, scr_MC_Play.TOTALOBSTACLES);
		Assert.Equal(80, Goal("GP_Spring_80"));
		Player.Seconds(0.7f);
		Assert.True(spring.collider.enabled);
		Player.Seconds(4);
		Assert.Equal(1L, QueryInt("select status from goalInfo where shortName = 'GP_Spring_80'"));
		Assert.Equal(500f, s_mainCamera.Coins);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Gear_crushes_the_zombie_and_bloodies_both_wheels()
	{
		Play("GP_Kill_25", "GP_HS_10", "GP_GW_35");
		GameObject wheel = Scene.Make("p_GearWheel");
		wheel.tag = "GearWheel";
		wheel.transform.position = new Vector3(0, 2, 0);
		Scene.Make("p_GearWheel/Wheel", typeof(tk2dSprite));
		Scene.Make("p_GearWheel/ttrGO");
		GameObject root = Scene.Make("p_Gear");
		root.tag = "Gear";
		Scene.Make("p_Gear/Wheel", typeof(tk2dSprite));
		GameObject gear = Scene.Make("p_Gear/gearCollider", typeof(BoxCollider), typeof(AudioSource), typeof(scr_GearCollider));
		Scene.Make("p_Gear/gearCollider/ttrGO");
		Scene.Load();
		Player.Frame();
		Assert.Equal("Untagged", root.tag);
		Assert.Equal(1.15f, gear.transform.localPosition.y, 3);
		GameObject zombie = Zombie(3);
		GameObject head = Part(zombie, "Head");
		head.rigidbody.useGravity = false;

		gear.SendMessage("OnCollisionEnter", Hit(head, gear));
		Player.Frame();

		Assert.Equal("Untagged", head.tag);
		Assert.False(head.collider.enabled);
		Assert.True(head.rigidbody.useGravity);
		Assert.Null(head.GetComponent<CharacterJoint>());
		Assert.Null(zombie.GetComponent<scr_Zombi>());
		Assert.Equal("Untagged", zombie.tag);
		Assert.Equal(1, Count("zombie-blood-gearwheel(Clone)"));
		Assert.Equal("14-wheel-blood", Sprite(root.transform.FindChild("Wheel").gameObject));
		Assert.Equal("14-wheel-blood", Sprite(wheel.transform.FindChild("Wheel").gameObject));
		Assert.Null(gear.transform.FindChild("ttrGO"));
		Assert.Null(wheel.transform.FindChild("ttrGO"));
		Assert.Equal(1, scr_MC_Play.zombiTarget);
		Assert.Equal(1500, scr_MC_Play.newScore);
		Assert.Equal(1, scr_CannonMove.TOTALKILLEDZOMBIE);
		Assert.Equal(1, Goal("GP_Kill_25"));
		Assert.Equal(1, Goal("GP_HS_10"));
		Assert.Equal(1, Goal("GP_GW_35"));
		Player.Seconds(3);
		Assert.False(zombie);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Landmine_blows_the_zombie_up_and_disables_itself()
	{
		Play("GP_Kill_25", "GP_LM_30", "GP_ZParts_500");
		GameObject root = Scene.Make("p_Landmine");
		root.transform.localEulerAngles = new Vector3(0, 0, 20);
		Scene.Make("p_Landmine/ttrGO");
		GameObject body = Scene.Make("p_Landmine/mine", typeof(tk2dSprite));
		GameObject mine = Scene.Make("p_Landmine/mine/mineCollider", typeof(BoxCollider), typeof(AudioSource), typeof(scr_landmine));
		Scene.Load();
		Player.Frame();
		GameObject zombie = Zombie(3);

		mine.SendMessage("OnCollisionEnter", Hit(Part(zombie, "Body"), mine));
		Player.Frame();

		Assert.Equal(20f, zombie.transform.eulerAngles.z, 3);
		Assert.Equal(1, Count("CFXM_Explosion(Clone)"));
		Assert.Null(zombie.GetComponent<Rigidbody>());
		Assert.Equal("Untagged", zombie.tag);
		Assert.Equal("ZombiePices", Part(zombie, "Head").tag);
		Assert.Equal(14, Part(zombie, "Head").layer);
		Assert.Equal(12, mine.layer);
		Assert.Equal("9-land-mine-disable", Sprite(body));
		Assert.Null(root.transform.FindChild("ttrGO"));
		Assert.Equal(1, scr_MC_Play.zombiTarget);
		Assert.Equal(0, scr_MC_Play.newScore);
		Player.Seconds(1);
		Assert.Equal(750, scr_MC_Play.newScore);
		Assert.Equal(1, Goal("GP_Kill_25"));
		Assert.Equal(1, Goal("GP_LM_30"));
		Assert.Equal(6, Goal("GP_ZParts_500"));
		Player.Seconds(3);
		Assert.False(zombie);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Glass_scores_a_touch_and_breaks_on_a_hard_hit()
	{
		Play("GP_Glass_25");
		GameObject glass = Scene.Make("p_Glass", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(tk2dAnimatedSprite), typeof(scr_Glass));
		glass.rigidbody.isKinematic = true;
		glass.rigidbody.useGravity = false;
		Scene.Load();
		Player.Seconds(0.4f);
		Assert.Equal(1f, glass.rigidbody.drag);
		Assert.Equal(1, scr_MC_Play.TOTALOBSTACLES);
		GameObject zombie = Zombie(3);
		Collision touch = Hit(Part(zombie, "Head"), glass);
		touch.impactForceSum = new Vector3(0.5f, 0.2f, 0);

		glass.SendMessage("OnCollisionEnter", touch);
		Player.Seconds(1);
		Assert.Equal(25, scr_MC_Play.newScore);
		Assert.True(glass.collider);

		Collision blow = Hit(Part(zombie, "Body"), glass);
		blow.impactForceSum = new Vector3(3, 1, 0);
		glass.SendMessage("OnCollisionEnter", blow);
		Player.Frame();
		Assert.Equal(25, scr_MC_Play.newScore);
		Assert.True(glass.rigidbody.useGravity && !glass.rigidbody.isKinematic);
		Assert.False(glass.collider);
		Assert.True(glass.GetComponent<tk2dAnimatedSprite>().isPlaying);
		Player.Seconds(0.9f);
		Assert.False(glass);
		Assert.Equal(1, Goal("GP_Glass_25"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Gravity_hole_swallows_the_zombie()
	{
		Play("GP_RH_25");
		LevelEditor.EditLevel_ID = "45";
		GameObject particle = Scene.Make("p_GravityHole/Gravity-particle", typeof(Renderer));
		GameObject hole = Scene.Make("p_GravityHole/gravity", typeof(SphereCollider), typeof(AudioSource), typeof(scr_Grevity));
		hole.transform.position = new Vector3(3, 1, 0);
		Scene.Load();
		Player.Frame();
		Assert.Equal(new Color(1, 0.36f, 0, 0.58f), particle.renderer.material.GetColor("_TintColor"));
		GameObject zombie = Zombie(3);

		hole.SendMessage("OnTriggerEnter", Part(zombie, "Head").collider);

		Assert.False(hole.collider.enabled);
		Assert.True(zombie.rigidbody.isKinematic);
		Assert.All(zombie.transform.Cast<Transform>(), t => Assert.True(t.rigidbody.isKinematic && !t.collider.enabled));
		Assert.Equal(25, scr_MC_Play.newScore);
		Assert.Equal(1, Goal("GP_RH_25"));
		Player.Seconds(0.4f);
		Assert.Equal(new Vector3(3, 1, -3.5f), GameObject.Find("CFXM_SoftStar(Clone)").transform.position);
		Player.Seconds(0.3f);
		Assert.True(hole.collider.enabled);
		Assert.False(zombie);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Acid_fumes_once_every_three_seconds()
	{
		Play();
		GameObject acid = Scene.Make("p_Beaker/acid", typeof(BoxCollider), typeof(scr_acid_collider));
		acid.transform.position = new Vector3(2, -3, 0);
		Scene.Load();
		Player.Frame();
		GameObject zombie = Zombie(3);

		acid.SendMessage("OnTriggerEnter", Part(zombie, "Head").collider);
		acid.SendMessage("OnTriggerEnter", Part(zombie, "Body").collider);

		GameObject fog = acid.transform.FindChild("beaker-fog(Clone)").gameObject;
		Assert.Equal(new Vector3(2, -3, 0), fog.transform.position);
		Assert.Equal(1, Count("beaker-fog(Clone)"));
		Player.Seconds(3);
		Assert.False(fog);
		acid.SendMessage("OnTriggerEnter", Part(zombie, "Body").collider);
		Assert.Equal(1, Count("beaker-fog(Clone)"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Barrel_top_fails_the_level_when_an_object_stays_on_it()
	{
		Play();
		Prefab("LC_Objects/Others/p_BeakerFailInst");
		GameObject barrel = Scene.Make("p_Barrel");
		barrel.transform.position = new Vector3(1, -2, 0);
		GameObject top = Scene.Make("p_Barrel/barrel_top", typeof(BoxCollider), typeof(scr_barrel_top_collider));
		GameObject box = Scene.Make("p_WoodenBox", typeof(Rigidbody), typeof(BoxCollider));
		box.tag = "Objects_Wooden1";
		Scene.Load();
		Player.Frame();
		GameObject zombie = Zombie(3);

		top.SendMessage("OnTriggerStay", Part(zombie, "Body").collider);
		Assert.Equal(0, scr_MC_Play.Pause_active);
		top.SendMessage("OnTriggerStay", box.collider);
		Assert.Equal(1, scr_MC_Play.Pause_active);
		Player.Seconds(2);

		Assert.Equal(0, scr_MC_Play.Pause_active);
		Assert.Equal(-1, scr_MC_Play.zombiTarget);
		Assert.False(top);
		Assert.Same(barrel.transform, box.transform.parent);
		Assert.Equal(-6f, box.transform.position.z);
		Assert.Equal(1, PlayerPrefs.GetInt("BeakerFailInst"));
		Near(new Vector3(1, 2.2f, -6.2f), GameObject.Find("p_BeakerFailInst(Clone)").transform.position);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Barrel_top_after_fails_the_level_when_a_target_stays_in_it()
	{
		Play();
		Prefab("prefab/level_failed");
		GameObject after = Scene.Make("p_Barrel/barrel_top_after", typeof(BoxCollider), typeof(scr_barrel_top_after));
		GameObject spike = Scene.Make("p_Spike/spike", typeof(BoxCollider));
		Scene.Make("p_Spike/ttrGO");
		Scene.Load();
		Player.Frame();

		after.SendMessage("OnTriggerStay", spike.collider);
		Player.Seconds(1);
		after.SendMessage("OnTriggerExit", spike.collider);
		Player.Seconds(1);
		Assert.Null(GameObject.Find("level_failed(Clone)"));

		// the engine calls it at each physics step: two in one frame
		after.SendMessage("OnTriggerStay", spike.collider);
		after.SendMessage("OnTriggerStay", spike.collider);
		Player.Seconds(2);
		Assert.Equal(-1, scr_MC_Play.zombiTarget);
		Assert.Equal(1, Count("level_failed(Clone)"));
		Assert.False(after);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Sickle_swings_about_its_blade()
	{
		Play();
		GameObject sickle = Scene.Make("p_Sickle", typeof(Rigidbody), typeof(scr_sickle));
		Scene.Load();
		Player.Frame();
		Assert.Equal(new Vector3(-0.3f, 0, 0), sickle.rigidbody.centerOfMass);
		Assert.Empty(Errors);
	}

	// an arrow machine aimed by the x angle of its rotation (the force) and the arrow prefab it fires
	GameObject ArrowMachine()
	{
		GameObject arrow = Prefab("LC_Objects/p_ArrowCheck", typeof(Rigidbody), typeof(BoxCollider), typeof(scr_ArrowParent));
		foreach (string part in new[] { "Collider1", "PinCollider" })
		{
			GameObject p = new GameObject(part, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
			p.tag = "Arrow";
			p.transform.parent = arrow.transform;
		}
		arrow.transform.FindChild("Collider1").gameObject.AddComponent<scr_Arrow>();
		arrow.transform.FindChild("Collider1").audio.clip = new AudioClip { name = "KillwithSpike" };
		GameObject machine = Scene.Make("p_ArrowMachine/machine", typeof(tk2dAnimatedSprite), typeof(scr_ArrowGenerator));
		machine.transform.localEulerAngles = new Vector3(5, 0, 180);
		Scene.Make("p_ArrowMachine/ttrGO");
		Scene.Load();
		return machine;
	}

	[Fact]
	public void Arrow_machine_fires_an_arrow_every_four_seconds()
	{
		Play();
		GameObject machine = ArrowMachine();
		Player.Frame();
		Assert.Equal(2, scr_MC_Play.zombiTarget);
		Assert.Equal(0f, machine.transform.localEulerAngles.x, 3);
		GameObject first = machine.transform.FindChild("p_ArrowCheck(Clone)").gameObject;
		Assert.True(first.rigidbody.isKinematic);

		Player.Seconds(1);
		Assert.False(first.rigidbody.isKinematic);
		Assert.Equal(-50f, first.rigidbody.velocity.x, 1);
		Assert.True(machine.GetComponent<tk2dAnimatedSprite>().isPlaying);
		Player.Seconds(3.1f);
		Assert.False(first);
		Assert.Single(machine.transform.Cast<Transform>());
		Assert.Empty(Errors);
	}

	[Fact]
	public void Arrow_sticks_the_zombie_and_stops_the_machine()
	{
		Play("GP_Kill_25", "GP_KT2");
		GameObject machine = ArrowMachine();
		Player.Seconds(1.1f);
		GameObject arrow = machine.transform.FindChild("p_ArrowCheck(Clone)").gameObject;
		GameObject pin = arrow.transform.FindChild("Collider1").gameObject;
		GameObject zombie = Zombie(3);
		Assert.Equal("KillwithSpike", pin.audio.clip.name);

		pin.SendMessage("OnCollisionEnter", Hit(Part(zombie, "Body"), pin));
		Player.Frame();

		Assert.Same(arrow.rigidbody, Part(zombie, "Body").GetComponent<FixedJoint>().connectedBody);
		Assert.Null(arrow.GetComponent<scr_ArrowParent>());
		Assert.Null(pin.rigidbody);
		Assert.Null(zombie.GetComponent<scr_Zombi>());
		Assert.Equal(1, machine.GetComponent<scr_ArrowGenerator>().zombiCount);
		Assert.Null(machine.transform.parent.FindChild("ttrGO"));
		Assert.Equal(1, scr_MC_Play.zombiTarget);
		Assert.Equal(750, scr_MC_Play.newScore);
		Assert.Equal(1, Goal("GP_Kill_25"));
		Assert.Equal(0, Goal("GP_KT2"));
		Player.Seconds(8);
		Assert.True(arrow);
		Assert.Single(machine.transform.Cast<Transform>());
		Assert.Empty(Errors);
	}

	[Fact]
	public void Arrow_that_hits_a_body_falls_and_goes()
	{
		Play();
		GameObject arrow = Scene.Make("p_Arrow", typeof(Rigidbody), typeof(BoxCollider), typeof(scr_ArrowParent));
		arrow.rigidbody.isKinematic = true;
		arrow.rigidbody.useGravity = false;
		GameObject pin = Scene.Make("p_Arrow/PinCollider", typeof(Rigidbody), typeof(BoxCollider));
		pin.tag = "Arrow";
		GameObject box = Scene.Make("p_WoodenBox", typeof(Rigidbody), typeof(BoxCollider));
		Scene.Load();
		Player.Frame();

		arrow.SendMessage("OnTriggerEnter", pin.collider);
		Assert.True(arrow.rigidbody.isKinematic);
		arrow.SendMessage("OnTriggerEnter", box.collider);
		Player.Frame();
		Assert.True(!arrow.rigidbody.isKinematic && arrow.rigidbody.useGravity);
		Assert.Null(pin.rigidbody);
		Assert.Null(arrow.GetComponent<BoxCollider>());
		Player.Seconds(2);
		Assert.False(arrow);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Black_hole_sends_the_zombie_out_of_the_other_gate()
	{
		Play("GP_BH_60");
		GameObject[] gates = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject root = Scene.Make("p_BlackHole" + i);
			gates[i] = Scene.Make("p_BlackHole" + i + "/BlackWhole", typeof(SphereCollider), typeof(AudioSource), typeof(scr_BlackWhole));
			Scene.Make("p_BlackHole" + i + "/BlackWhole/ZR_BlackHole");
			Scene.Make("p_BlackHole" + i + "/BlackWhole/ZR_BlackHole_Back");
			root.transform.position = new Vector3(5 * i, 3 * i, 0);
			root.transform.localEulerAngles = new Vector3(10 * i, 0, 30 * i);
		}
		Scene.Load();
		Player.Frame();
		Assert.Equal("BlackWholeGate_0", gates[0].tag);
		Assert.Equal("BlackWholeGate_1", gates[1].tag);
		Assert.Null(gates[0].transform.FindChild("ZR_BlackHole"));
		Assert.Null(gates[1].transform.FindChild("ZR_BlackHole_Back"));
		Assert.Null(gates[1].GetComponent<scr_BlackWhole>());
		Player.Seconds(1);
		Assert.Null(gates[1].collider);
		GameObject zombie = Zombie(3);

		gates[0].SendMessage("OnTriggerEnter", Part(zombie, "Head").collider);

		Near(new Vector3(5, 3, 0), zombie.transform.position);
		Assert.Equal(130f, zombie.transform.localEulerAngles.z, 2);
		Assert.Equal(2, Count("CFXM_SoftStar(Clone)"));
		Assert.False(gates[0].collider.enabled);
		Assert.Equal(0, scr_MC_Play.newScore);
		Player.Seconds(0.6f);
		Assert.True(gates[0].collider.enabled);
		Assert.Equal(25, scr_MC_Play.newScore);
		Assert.Equal(1, Goal("GP_BH_60"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Pumpkin_bites_the_zombie_and_shuts()
	{
		Play("GP_Kill_25", "GP_HS_10");
		Scene.Make("p_Pumpkin/ttrGO");
		GameObject top = Scene.Make("p_Pumpkin/TopPump", typeof(tk2dAnimatedSprite));
		Scene.Make("p_Pumpkin/TopPump/eyes");
		GameObject pumpkin = Scene.Make("p_Pumpkin/pumpkin", typeof(BoxCollider), typeof(AudioSource), typeof(scr_Pumpkin));
		pumpkin.audio.clip = new AudioClip { name = "ZombieCut" };
		Scene.Load();
		top.GetComponent<tk2dAnimatedSprite>().Play();
		Player.Seconds(2);
		Assert.Equal("ZombieCut", pumpkin.audio.clip.name);
		Assert.Equal(2, scr_MC_Play.zombiTarget);
		Assert.NotNull(top.GetComponent<iTween>());
		GameObject zombie = Zombie(3);

		pumpkin.SendMessage("OnCollisionEnter", Hit(Part(zombie, "Head"), pumpkin));
		Player.Frame();

		Assert.Null(top.GetComponent<iTween>());
		Assert.False(top.GetComponent<tk2dAnimatedSprite>().isPlaying);
		Assert.Equal(Vector3.zero, top.transform.localEulerAngles);
		Assert.Null(pumpkin.transform.parent.FindChild("ttrGO"));
		Assert.Equal("ZombiePices", Part(zombie, "Head").tag);
		Assert.Equal(1, scr_MC_Play.zombiTarget);
		Player.Seconds(1);
		Assert.Equal(1500, scr_MC_Play.newScore);
		Assert.Equal(1, Goal("GP_Kill_25"));
		Assert.Equal(1, Goal("GP_HS_10"));
		Player.Seconds(3);
		Assert.False(zombie);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Fan_blows_the_zombie_along_its_axis()
	{
		Play("GP_Fan_75");
		GameObject root = Scene.Make("p_Fan");
		root.transform.localEulerAngles = new Vector3(0, 0, 90);
		GameObject fan = Scene.Make("p_Fan/fan", typeof(BoxCollider), typeof(AudioSource), typeof(scr_Fan));
		Scene.Load();
		Player.Frame();
		GameObject zombie = Zombie(3);

		fan.SendMessage("OnTriggerEnter", Part(zombie, "Body").collider);
		fan.SendMessage("OnTriggerStay", Part(zombie, "Body").collider);

		Assert.Equal(90f, zombie.transform.eulerAngles.z, 3);
		Near(new Vector3(-9.3f, 0, 0), zombie.rigidbody.velocity);
		Assert.True(fan.audio.isPlaying);
		Assert.Equal(25, scr_MC_Play.newScore);
		Assert.Equal(1, scr_MC_Play.TOTALOBSTACLES);
		Assert.Equal(1, Goal("GP_Fan_75"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void Box_pump_drops_a_box_each_second_and_a_half()
	{
		Play();
		Prefab("p_PumpBox1", typeof(Renderer), typeof(Rigidbody), typeof(BoxCollider), typeof(tk2dSprite));
		GameObject pump = Scene.Make("p_BoxPump", typeof(tk2dAnimatedSprite), typeof(scr_BoxPump));
		pump.transform.position = new Vector3(2, 5, 0);
		Scene.Load();
		Player.Frame();
		GameObject box = GameObject.Find("p_PumpBox");
		Assert.Equal(-2.4f, pump.transform.position.z);
		Assert.False(box.renderer.enabled);
		Assert.NotNull(box.GetComponent<scr_PumpBox>());

		Player.Seconds(1.1f);
		Assert.True(box.rigidbody.isKinematic && !box.collider.enabled);
		Assert.True(pump.GetComponent<tk2dAnimatedSprite>().isPlaying);
		Assert.StartsWith("box-", Sprite(box));
		Player.Seconds(0.3f);
		Near(new Vector3(2, 5, -2), box.transform.position);
		Assert.True(box.renderer.enabled && box.collider.enabled && box.rigidbody.useGravity);
		Assert.Equal(new Vector3(0, -70, 0), box.rigidbody.velocity);
		Player.Seconds(1);
		Assert.False(box.renderer.enabled);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Pump_box_scores_the_first_zombie_it_hits()
	{
		Play("GP_PBZ_30");
		GameObject box = Scene.Make("p_PumpBox", typeof(Rigidbody), typeof(BoxCollider), typeof(scr_PumpBox));
		Scene.Load();
		Player.Frame();
		GameObject zombie = Zombie(3);
		Collision hit = Hit(Part(zombie, "Head"), box);
		hit.impactForceSum = new Vector3(3, 1, 0);

		box.SendMessage("OnCollisionEnter", hit);
		box.SendMessage("OnCollisionEnter", Hit(Part(zombie, "Body"), box));

		Assert.Equal(25, scr_MC_Play.newScore);
		Assert.Equal(1, scr_MC_Play.TOTALOBSTACLES);
		Assert.Equal(1, Goal("GP_PBZ_30"));
		Assert.Equal(0.4f, Camera.main.audio.volume, 3);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Windmill_takes_a_magnet_collider()
	{
		Play();
		Prefab("p_mgtCollider", typeof(SphereCollider));
		GameObject mill = Scene.Make("p_windMill", typeof(AudioSource), typeof(scr_RotateWindMill));
		Scene.Load();
		Player.Frame();

		mill.SendMessage("setMegnetCollider");
		mill.SendMessage("playZombieCut");

		Transform magnet = mill.transform.FindChild("p_mgtCollider(Clone)");
		Assert.Equal(new Vector3(0, 0, 0.5f), magnet.localPosition);
		Assert.Equal(new Vector3(3, 3, 1), magnet.localScale);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Wheel_turns_once_in_three_seconds_against_its_root()
	{
		Play();
		GameObject left = Scene.Make("p_Wheel0/wheel", typeof(scr_rotatedWheel));
		GameObject right = Scene.Make("p_Wheel1/wheel", typeof(scr_rotatedWheel));
		Scene.Make("p_Wheel1").transform.localEulerAngles = new Vector3(0, 0, 300);
		Scene.Load();
		Player.Frame();

		Player.Seconds(0.75f);
		Assert.Equal(270f, left.transform.localEulerAngles.z, 3f);
		Assert.Equal(90f, right.transform.localEulerAngles.z, 3f);
		Player.Seconds(1.5f);
		Assert.Equal(90f, left.transform.localEulerAngles.z, 3f);
		Assert.Equal(270f, right.transform.localEulerAngles.z, 3f);
		Assert.Empty(Errors);
	}

	[Fact]
	public void Magnet_pulls_the_zombie_to_its_trap_and_goes_with_the_kill()
	{
		Play("GP_Kill_25", "GP_Mgt_7");
		Prefab("MagnetParticle", typeof(SphereCollider), typeof(ParticleEmitter), typeof(scr_PowMegnet));
		Prefab("p_MgtSound", typeof(AudioSource));
		GameObject saw = Scene.Make("p_SawRoot/p_Saw", typeof(BoxCollider), typeof(AudioSource), typeof(tk2dSprite), typeof(scr_Saw));
		saw.transform.position = new Vector3(4, 2, 0);
		Scene.Make("p_SawRoot/p_Saw/ttrGO");
		Scene.Disabled("p_Cannon", typeof(scr_CannonMove));
		GameObject cannon = Scene.Make("p_Cannon");
		Scene.Load();
		Player.Frame();

		// the cannon's start with the magnet boost on
		scr_CannonMove.magnet_power = -2;
		cannon.SendMessage("addMegnetCollider");
		Player.Seconds(0.4f);
		GameObject magnet = saw.transform.FindChild("p_mgtCollider").gameObject;
		Assert.Equal(1, Goal("GP_Mgt_7"));
		GameObject zombie = Zombie(3);
		zombie.rigidbody.velocity = new Vector3(5, 5, 0);

		magnet.SendMessage("OnTriggerEnter", Part(zombie, "Body").collider);
		Assert.Equal(Vector3.zero, zombie.rigidbody.velocity);
		Near(new Vector3(4, 2, 0), zombie.transform.position);
		Player.Seconds(2.1f);
		Assert.False(magnet.collider.enabled);
		Player.Seconds(0.2f);
		Assert.True(magnet.collider.enabled);

		saw.SendMessage("OnCollisionEnter", Hit(Part(zombie, "Body"), saw));
		Player.Seconds(1.1f);
		Assert.Equal(750, scr_MC_Play.newScore);
		Assert.False(magnet);
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_trap_without_the_magnet_still_counts_its_kill_while_the_magnet_is_on()
	{
		Play("GP_Kill_25");
		GameObject saw = Scene.Make("p_SawRoot/p_Saw", typeof(BoxCollider), typeof(AudioSource), typeof(tk2dSprite), typeof(scr_Saw));
		Scene.Make("p_SawRoot/p_Saw/ttrGO");
		Scene.Load();
		Player.Frame();
		scr_CannonMove.magnet_power = -2;
		GameObject zombie = Zombie(3);

		saw.SendMessage("OnCollisionEnter", Hit(Part(zombie, "Body"), saw));
		Player.Seconds(4.1f);
		Assert.Equal(1, Goal("GP_Kill_25"));
		Assert.False(zombie);
		Assert.Empty(Errors);
	}
}
