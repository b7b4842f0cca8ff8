using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieShopTests : GameTest
{
	// the zombie shop as s_getmoreZombies opens it, and a tap on a pack's buy button (the touch code's hit)
	static GameObject OpenAndBuy(string pack)
	{
		Shops.Boot(typeof(ShopDetails_Weapon));
		Shops.Register("prefab/zombie_shop", "btnCoinsId_", 4, typeof(s_zombieShop));
		GameObject shop = (GameObject)Object.Instantiate(Resources.Load("prefab/zombie_shop"));
		shop.SendMessage("offerCheck");
		Camera.main.SendMessage("OpenPopUps", shop);
		Player.Seconds(2);
		shop.SendMessage("touch_handler", shop.transform.Find("mainContainer/btnCoinsId_" + pack + "/btn_buy_" + pack).gameObject);
		return shop;
	}

	[Fact]
	public void Zombie_packs_are_listed_and_an_unpaid_purchase_fails_without_credit()
	{
		GameObject shop = OpenAndBuy("02");

		Assert.Equal(new[] { "5\n Zombies $0.99", "12\n Zombies $1.99", "30\n Zombies $3.99", "70\n Zombies $7.99" },
			Enumerable.Range(1, 4).Select(i => Shops.Text(shop, "mainContainer/btnCoinsId_0" + i + "/details_0" + i) + " " + Shops.Text(shop, "mainContainer/btnCoinsId_0" + i + "/coin_id_0" + i)));
		Assert.Equal("Total : 0", Shops.Text(shop, "mainContainer/text_bg/total_text"));
		Assert.False(GameObject.Find("otherScreen").transform.Find("inapp").gameObject.activeSelf);
		Player.Seconds(3);

		Assert.False(shop);
		Assert.Equal(0, PlayerPrefs.GetInt("ZombiePack"));
		Assert.Equal("com.lannolin.zr.zp2 Zombie_Pack 1.99", Query("select inapp_Id||' '||inapp_Type||' '||inapp_Price from inapp_history"));
		Assert.NotNull(GameObject.Find("alertpopup(Clone)").GetComponent<s_closeZombieShop>());
		Assert.Equal("Purchase Failed!", Shops.Text(GameObject.Find("alertpopup(Clone)"), "title_text"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_paid_zombie_pack_adds_its_zombies_once_and_records_it()
	{
		Prime31.Billing.testPaid = true;
		OpenAndBuy("03");
		Player.Seconds(5);

		Assert.Equal(30, PlayerPrefs.GetInt("ZombiePack"));
		Assert.Equal("com.lannolin.zr.zp3 Zombie_Pack 3.99 Success", Query("select group_concat(inapp_Id||' '||inapp_Type||' '||inapp_Price||' '||inapp_Result) from inapp_history"));
		Assert.Equal("You Have successfully Purchased\n30 Zombies.", Shops.Text(GameObject.Find("alertpopup(Clone)"), "message_text"));
		Assert.Equal(2, s_userCategory.mlist_userCategory[0].userType);
		Assert.Empty(Errors);
	}

	// prefab/newZombieUnlock, which s_levelPower instantiates at levels 10, 22, 36, 49, 62, 75
	[Fact]
	public void A_new_zombie_is_unlocked_at_its_level_and_a_tap_goes_on_to_the_boost_screen()
	{
		Shops.Boot(typeof(ShopDetails_Weapon));
		GameObject power = new GameObject("power_screen");
		power.transform.parent = GameObject.Find("menu").transform;
		power.SetActive(false);
		GameObject prefab = new GameObject("newZombieUnlock");
		Player.Register("prefab/newZombieUnlock", prefab);
		prefab.AddComponent<AudioSource>();
		GameObject circle = new GameObject("circle");
		circle.transform.parent = prefab.transform;
		foreach (string name in new[] { "glow", "ring" })
		{
			GameObject c = new GameObject(name);
			c.transform.parent = circle.transform;
			c.AddComponent<tk2dSprite>();
			c.AddComponent<Renderer>();
		}
		GameObject rays = new GameObject("rays");
		rays.transform.parent = prefab.transform;
		new GameObject("ray").transform.parent = rays.transform;
		rays.transform.GetChild(0).gameObject.AddComponent<tk2dSprite>();
		foreach (string name in new[] { "zombie", "zombie_text", "tapToContinue" })
		{
			GameObject c = new GameObject(name);
			c.transform.parent = prefab.transform;
			c.AddComponent<tk2dSprite>();
		}
		prefab.AddComponent<s_newZombieUnlock>();
		LevelEditor.EditLevel_ID = "22";

		GameObject unlock = (GameObject)Object.Instantiate(Resources.Load("prefab/newZombieUnlock"));
		Camera.main.SendMessage("OpenPopUps", unlock);
		Player.Seconds(3);

		Assert.Equal(2, PlayerPrefs.GetInt("zombie_unlocked"));
		tk2dSprite zombie = unlock.transform.Find("zombie").GetComponent<tk2dSprite>();
		Assert.Equal(zombie.GetSpriteIdByName("zombie-3" + SocialHandler.CountryCode), zombie.spriteId);
		Assert.True(unlock.transform.Find("tapToContinue").gameObject.activeSelf);

		Input.SetTouches(new Touch { phase = TouchPhase.Ended });
		Player.Seconds(2);

		Assert.False(unlock);
		Assert.True(power.activeSelf);
		Assert.Empty(Errors);
	}
}
