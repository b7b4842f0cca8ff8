using UnityEngine;
using Xunit;

public class EnergyPopupTests : GameTest
{
	// a prefab registered under its path, with an AudioSource and children "a/b=T|S|L|R" (text mesh, sprite, sliced sprite, renderer)
	internal static GameObject Prefab(string path, params string[] children)
	{
		GameObject root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Player.Register(path, root);
		root.AddComponent<AudioSource>();
		foreach (string spec in children)
		{
			string[] p = spec.Split('=');
			GameObject go = Child(root, p[0]);
			if (p.Length > 1)
				go.AddComponent(p[1] == "T" ? typeof(tk2dTextMesh) : p[1] == "S" ? typeof(tk2dSprite) : p[1] == "L" ? typeof(tk2dSlicedSprite) : typeof(Renderer));
		}
		return root;
	}

	static void ReloadPrefab()
	{
		Prefab("prefab/ReloadFreeEnergy", "imgTextBackground=L", "imgTextBackground/messageText=T", "txtLine1=T", "reloadEnergyText=T", "txtHeading=T",
			"btn_ok=L", "btn_ok/txtReloadEnergy=T").AddComponent<k_ReloadFreeEnergyScript>();
	}

	internal static void EnergyPrefabs()
	{
		Prefab("prefab/energy_pop_up", "btn_refill/refill_qty=T", "btn_refill/refill_text=T", "FBbtn_askFriends/refill_text=T", "message=T", "btn_back", "vedioBtn")
			.AddComponent<s_energy_pop_up>();
		Prefab("prefab/fb_energy_popup", "title_aniamtion_gpgs", "title_aniamtion_fb", "btn_login=S", "btn_login/text=T", "messge_text=T", "btn_back", "btn_purchase")
			.AddComponent<s_fb_energy_popup>();
	}

	// the message the popup's touch code sends after a hit on the button
	static GameObject Tap(string popup, string button)
	{
		GameObject p = GameObject.Find(popup);
		p.SendMessage("touch_handler", p.transform.Find(button).gameObject);
		Player.Seconds(2);
		return p;
	}

	[Fact]
	public void Out_of_energy_the_first_reload_is_free_then_gems_refill_it_and_the_popups_close_back_to_the_map()
	{
		Scene.Boot();
		ReloadPrefab();
		EnergyPrefabs();
		Receiver shop = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.AddComponent<Receiver>();
		GameObject energy = GameObject.Find("menu/btn_energy");
		s_mainCamera.energy = 0;
		s_mainCamera.Gems = 5;

		Camera.main.SendMessage("Btn_Clicked", energy);
		Player.Seconds(2);
		Assert.Equal("true", PlayerPrefs.GetString("ReloadEnergy"));
		GameObject reload = GameObject.Find("ReloadFreeEnergy(Clone)");
		reload.SendMessage("touch_handler");
		Player.Seconds(2);
		Assert.Equal(10, s_mainCamera.energy);
		Assert.Equal("reloaded", PlayerPrefs.GetString("ReloadEnergy"));
		Assert.False(reload);
		GameObject excellent = Tap("excellentpopup", "btn_ok");
		Assert.False(excellent);
		Assert.False(s_menu_scroll.pop_up_Flag);

		// the next time: the Facebook energy popup once, too few gems for a refill: the gems shop
		s_mainCamera.energy = 0;
		Camera.main.SendMessage("Btn_Clicked", energy);
		Player.Seconds(2);
		GameObject fb = Tap("fb_energy_popup(Clone)", "btn_purchase");
		Assert.False(fb);
		Assert.Equal(new[] { "LoadCoinData 4" }, shop.got);
		Assert.Equal("MainScreen", ShopDetails_Weapon.last_Screen);
		Assert.Equal(0, s_mainCamera.energy);

		// with gems: the energy popup refills, and its "Excellent" note closes back to the map
		s_mainCamera.Gems = 20;
		Camera.main.SendMessage("Btn_Clicked", energy);
		Player.Seconds(2);
		Tap("energy_pop_up(Clone)", "btn_refill");
		Assert.Equal(10, s_mainCamera.energy);
		Assert.Equal(11f, PlayerPrefs.GetFloat("TotalGems"));
		excellent = GameObject.Find("ReloadFreeEnergy(Clone)");
		Assert.NotNull(excellent.GetComponent<k_ExcellentScript>());
		Tap("ReloadFreeEnergy(Clone)", "btn_ok");
		Assert.False(excellent);
		Assert.False(s_menu_scroll.pop_up_Flag);
		Assert.Empty(Errors);
	}
}
