using System;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	static GameObject Aim { get { return GameObject.Find("p_aim"); } }
	static GameObject Cannon { get { return GameObject.Find("p_Cannon(Clone)"); } }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual); }

	// levels 1 and 2 open on a tutorial: the blacks frame the counts, a hand goes from the cannon to where to aim (the
	// aim with it) and the cannon turns that way
	[Theory]
	[InlineData("1", -1.8f, 1f, 65f)]
	[InlineData("2", 4.8f, 1.6f, 60f)]
	public void The_first_levels_show_a_hand_aiming_the_cannon(string level, float x, float y, float angle)
	{
		PlayScene.Start(level);
		GameObject blacks = GameObject.Find("p_TutorialBlacks(Clone)");
		Assert.NotNull(GameObject.Find("p_Tutorial_Arrow_" + level + "(Clone)"));
		Player.Seconds(4);

		GameObject hand = GameObject.Find("p_zombie_inst_hand(Clone)");
		Near(new Vector3(x, y, -3), hand.transform.position);
		Assert.Equal(angle, Cannon.transform.eulerAngles.z, 3);
		Assert.Equal(6.33f, blacks.transform.FindChild("TopRight_Black").position.x, 3);
		if (level == "1")
			Near(new Vector3(x, 2, -3), Aim.transform.position);
		else
			Assert.True(blacks.transform.FindChild("TopCenter").gameObject.activeSelf);
		Assert.Empty(Errors);
	}

	// level 3's file holds an instruction: the level's setup places it and sends it its data (getDataList), which sets
	// the text and the arrow, shows the throw with the hand and turns the cannon; the first tap takes it away without
	// firing and gives the cannon back, the next one fires (and removes the hand)
	[Fact]
	public void A_level_instruction_shows_its_text_and_arrow_and_holds_the_cannon_for_one_tap()
	{
		PlayScene.Start("3");
		GameObject instructions = GameObject.Find("p_Instructions(Clone)");
		Transform box = instructions.transform.FindChild("box");
		Assert.NotNull(instructions.GetComponent<GamePlayObject>());	// it goes with the level's objects when the level is left (GC_Collect)
		Assert.Equal(0, scr_CannonMove.allowCannonMove);
		Assert.Equal("Throw A Zombie Over\nThe Wheel Into The Saw", box.GetComponent<tk2dTextMesh>().committedText);
		Assert.Equal(new Vector3(0, 1, -5), instructions.transform.position);
		Assert.Equal(3.5f, box.FindChild("redArrow").localPosition.x);	// it bobs up and down from y 0.5
		Assert.Equal(270f, box.FindChild("redArrow").localEulerAngles.z, 3);
		Player.Seconds(2);
		GameObject hand = GameObject.Find("p_zombie_inst_hand(Clone)");
		Near(new Vector3(3, 0, 0), hand.transform.localPosition);
		Near(new Vector3(3, 2, -3), Aim.transform.position);
		Assert.Equal(40.8f, Cannon.transform.eulerAngles.z, 1);

		GameObject zombie = PlayScene.Loaded();
		PlayScene.Tap(900, 400);
		Player.Seconds(1);
		Assert.False(instructions);
		Assert.True(zombie.rigidbody.isKinematic);
		Assert.Equal(12, scr_CannonMove.TotalZombies);
		Assert.Equal(1, scr_CannonMove.allowCannonMove);
		Assert.Equal(0, scr_MC_Play.Pause_active);
		PlayScene.Tap(900, 400);
		Player.Seconds(1);
		Assert.False(zombie.rigidbody.isKinematic);
		Assert.Equal(11, scr_CannonMove.TotalZombies);
		Assert.False(hand);
		Assert.Empty(Errors);
	}

	// a boost's hint in play (level 8: trajectory) types its text; a tap puts it away, the next one is the shot it
	// teaches and leaves a guide aim where the hand showed
	[Fact]
	public void A_boost_hint_types_its_text_and_its_second_tap_is_the_shot()
	{
		PlayScene.Start("8");
		GameObject prefab = PlayScene.Prefab("LC_Objects/Others/p_GPPowerInst", typeof(AudioSource), typeof(scr_GPPowerInst));
		PlayScene.Child(prefab, "hand", typeof(tk2dAnimatedSprite));
		PlayScene.Child(prefab, "zombie", typeof(tk2dAnimatedSprite));
		GameObject text = PlayScene.Child(prefab, "instruction");
		PlayScene.Child(text, "instText", typeof(tk2dTextMesh));
		PlayScene.Child(text, "TTC").SetActive(false);
		scr_CannonMove.allowTouch = 0;
		GameObject hint = (GameObject)UnityEngine.Object.Instantiate(prefab);
		Player.Seconds(7);

		Assert.Equal("Adjust Trajectory Towards\nWeapon To Kill Zombies\nEasily.", hint.transform.FindChild("instruction/instText").GetComponent<tk2dTextMesh>().committedText);
		Assert.True(hint.transform.FindChild("instruction/TTC").gameObject.activeSelf);
		PlayScene.Tap(900, 400);
		Assert.False(hint.transform.FindChild("instruction").gameObject.activeSelf);
		Assert.Equal(12, scr_CannonMove.TotalZombies);
		PlayScene.Tap(900, 400);
		Player.Seconds(1);

		Assert.False(hint);
		Assert.Equal(11, scr_CannonMove.TotalZombies);
		Assert.Equal(1, scr_CannonMove.allowCannonMove);
		GameObject guide = GameObject.Find("GuideAim");
		Assert.Equal(new Vector2(1.1f, 0.5f), (Vector2)guide.transform.position);
		Assert.Equal(0.5f, guide.GetComponent<tk2dSprite>().color.a);
		Assert.Empty(Errors);
	}

	// a hint shown when a level is lost on a trap or a beaker dims the screen; a tap takes it to the level failed screen
	[Theory]
	[InlineData("LC_Objects/Others/p_LevalFailInst", typeof(scr_LevalFailInst))]
	[InlineData("LC_Objects/Others/p_BeakerFailInst", typeof(scr_BeakerFailInst))]
	public void A_fail_hint_leads_to_the_level_failed_screen_on_a_tap(string path, Type script)
	{
		PlayScene.Start();
		PlayScene.Prefab("prefab/level_failed");
		GameObject prefab = PlayScene.Prefab(path, script);
		if (script == typeof(scr_BeakerFailInst))
			foreach (string c in new[] { "arrow", "ttc" })
				PlayScene.Child(prefab, c);
		GameObject hint = (GameObject)UnityEngine.Object.Instantiate(prefab);
		Player.Seconds(1);

		GameObject black = GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject;
		Assert.True(black.activeSelf);
		Assert.Equal(0.8f, black.renderer.material.color.a, 3);
		Input.SetTouches(new Touch { phase = TouchPhase.Began });
		Player.Frame();
		Assert.False(hint);
		Assert.NotNull(GameObject.Find("level_failed(Clone)"));
		Assert.Empty(Errors);
	}
}
