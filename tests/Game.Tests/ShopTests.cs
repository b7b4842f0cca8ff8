using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// the shops' prefabs (engine assets, not written): only the named children the shop scripts look up
static class Shops
{
	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		foreach (Type t in components)
			g.AddComponent(t);
		return g;
	}

	// prefab/coins_inApp, prefab/gems_inApp ("btnCoinsId_"/"btnGemsId_") and prefab/zombie_shop ("btnCoinsId_", with s_zombieShop)
	public static void Register(string path, string button, int packs, Type script = null)
	{
		GameObject root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Player.Register(path, root);
		root.AddComponent<AudioSource>();
		GameObject load = Child(root, "FB_Load");
		Child(load, "FB_Load_1");
		Child(load, "FB_Load_2");
		GameObject main = Child(root, "mainContainer");
		GameObject container = Child(main, "container");
		Child(Child(main, "text_bg"), "total_text", typeof(tk2dTextMesh));
		for (int i = 1; i <= packs; i++)
		{
			GameObject btn = Child(main, button + "0" + i);
			Child(btn, "coin_id_0" + i, typeof(tk2dTextMesh));
			Child(btn, "details_0" + i, typeof(tk2dTextMesh));
			Child(btn, "promo_text_0" + i, typeof(tk2dTextMesh));
			Child(Child(btn, "RedCross-Image"), "text", typeof(tk2dTextMesh));
			Child(btn, "btn_buy_0" + i);
			GameObject box = Child(container, "box_" + i);
			Child(box, "box_text", typeof(tk2dTextMesh));
			Child(box, "box");
			Child(box, "promo_back", typeof(Renderer));
		}
		if (script != null)
			root.AddComponent(script);
	}

	// prefab/alertpopup: the alert that s_connectionError, s_congratulations and s_closeZombieShop fill
	public static void RegisterAlert()
	{
		GameObject root = new GameObject("alertpopup");
		Player.Register("prefab/alertpopup", root);
		root.AddComponent<AudioSource>();
		Child(root, "title_text", typeof(tk2dTextMesh));
		Child(root, "message_text", typeof(tk2dTextMesh));
		Child(Child(root, "btn_ok", typeof(tk2dSprite)), "text", typeof(tk2dTextMesh));
	}

	// the main menu with the shop component on otherScreen/inapp, online
	public static GameObject Boot(Type shop)
	{
		Scene.Boot();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		RegisterAlert();
		Register("prefab/coins_inApp", "btnCoinsId_", 6);
		Register("prefab/gems_inApp", "btnGemsId_", 6);
		GameObject inapp = GameObject.Find("otherScreen").transform.Find("inapp").gameObject;
		inapp.AddComponent<AudioSource>();
		inapp.AddComponent(shop);
		return inapp;
	}

	public static string Text(GameObject root, string path) { return root.transform.Find(path).GetComponent<tk2dTextMesh>().committedText; }
}

public class ShopTests : GameTest
{
	static GameObject Open(GameObject inapp, string button)
	{
		Camera.main.SendMessage("Btn_Clicked", GameObject.Find("menu/buttons/" + button));
		Player.Seconds(3);
		return inapp.transform.GetChild(0).gameObject;
	}

	// the tap that the shop's touch code hands to its touch_handler after a hit on a pack
	static void Tap(GameObject inapp, GameObject shop, string pack)
	{
		inapp.SendMessage("touch_handler", shop.transform.Find("mainContainer/" + pack + "/btn_buy_" + pack.Substring(pack.Length - 2)).gameObject);
		Player.Seconds(3);
	}

	[Fact]
	public void Coins_shop_lists_the_products_and_an_unpaid_purchase_fails_without_credit()
	{
		GameObject inapp = Shops.Boot(typeof(ShopDetails_Weapon));
		GameObject shop = Open(inapp, "btn_coins");

		Assert.Equal(new[] { "5,000 $0.99", "12,000 $1.99", "30,000 $3.99", "65,000 $7.99", "140,000 $14.99", "300,000 $29.99" },
			Enumerable.Range(1, 6).Select(i => Shops.Text(shop, "mainContainer/btnCoinsId_0" + i + "/details_0" + i) + " " + Shops.Text(shop, "mainContainer/btnCoinsId_0" + i + "/coin_id_0" + i)));
		Assert.Equal("Most\nPopular", Shops.Text(shop, "mainContainer/btnCoinsId_03/promo_text_03"));
		Assert.Equal("Best\nValue", Shops.Text(shop, "mainContainer/btnCoinsId_06/promo_text_06"));

		Tap(inapp, shop, "btnCoinsId_03");

		Assert.Equal(0f, s_mainCamera.Coins);
		Assert.Equal("com.lannolin.zr.coins3 Coins 3.99", Query("select inapp_Id||' '||inapp_Type||' '||inapp_Price from inapp_history"));
		Assert.Equal("Purchase Failed!", Shops.Text(GameObject.Find("alertpopup(Clone)"), "title_text"));
		Assert.Equal(0, PlayerPrefs.GetInt("ClickedInappValue"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void A_paid_gems_purchase_credits_the_pack_once_and_records_it()
	{
		GameObject inapp = Shops.Boot(typeof(ShopDetails_Weapon));
		GameObject shop = Open(inapp, "btn_gems");
		Prime31.Billing.testPaid = true;
		Tap(inapp, shop, "btnGemsId_02");
		Player.Seconds(2);

		Assert.Equal(22f, s_mainCamera.Gems);
		Assert.Equal(22f, PlayerPrefs.GetFloat("TotalGems"));
		Assert.Equal(22, PlayerPrefs.GetInt("gemsPurchased"));
		Assert.Equal("22", GameObject.Find("menu/buttons/btn_gems/text_gems").GetComponent<tk2dTextMesh>().committedText);
		Assert.Equal("com.lannolin.zr.gems2 Gems 1.99 Success", Query("select group_concat(inapp_Id||' '||inapp_Type||' '||inapp_Price||' '||inapp_Result) from inapp_history"));
		Assert.Equal(4L, QueryInt("select category_id from user_Category"));
		Assert.Equal("You Have successfully Purchased\n22 Gems.", Shops.Text(GameObject.Find("alertpopup(Clone)"), "message_text"));
		Assert.Empty(Errors);
	}

	// a Lab Pass (LabUnlock_popup answers InappPurchaseCompleted to the camera) after a failed gems purchase in either shop
	[Theory]
	[InlineData(typeof(ShopDetails_Weapon))]
	[InlineData(typeof(ShopDetails_discount))]
	public void A_Lab_Pass_bought_after_a_failed_gems_purchase_is_credited_as_the_Lab_Pass(Type shopType)
	{
		GameObject inapp = Shops.Boot(shopType);
		Tap(inapp, Open(inapp, "btn_gems"), "btnGemsId_02");
		Player.Seconds(2);
		UnityEngine.Object.Destroy(GameObject.Find("alertpopup(Clone)"));
		Prime31.FlurryAnalytics.events.Clear();

		PlayerPrefs.SetString("clicked_inappItem", "com.lannolin.zr.lp1");
		Camera.main.SendMessage("InappPurchaseCompleted", "com.lannolin.zr.lp1");
		Player.Seconds(2);

		Assert.Equal("episod", UnityEngine.Object.FindObjectOfType<s_congratulations>().unit);
		Assert.Equal("LabPass", Query("select inapp_Type from inapp_history where inapp_Result = 'Success'"));
		Assert.Contains(Prime31.FlurryAnalytics.events, e => e.name == "Facebook Lab Pass");
		Assert.Empty(Errors);
	}
}
