using System;
using System.Linq;
using System.Reflection;
using PlayHaven;
using UnityEngine;
using Xunit;

public class OfferTests : GameTest
{
	// PlayHaven's answer when the player taps the offer's purchase button (the stand-in itself only reports no content)
	static void PurchasePresented(string productIdentifier)
	{
		Delegate presented = (Delegate)typeof(PlayHavenManager).GetField("OnPurchasePresented", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PlayHavenManager.instance);
		presented.DynamicInvoke(1, new Purchase { productIdentifier = productIdentifier });
	}

	[Fact]
	public void A_sharks_offer_presented_by_PlayHaven_opens_the_gems_page_at_its_discount()
	{
		GameObject inapp = Shops.Boot(typeof(ShopDetails_Weapon));
		PlayHeavenEventListener listener = Camera.main.gameObject.AddComponent<PlayHeavenEventListener>();
		s_userCategory.mlist_userCategory[0].purchase_count = 1;
		s_userCategory.mlist_userCategory[0].userType = 2;
		PlayerPrefs.SetString("offerActivated", "offer_5_regular_shark");
		PlayHeavenEventListener.callingScreen = "Gems";

		PurchasePresented("40%");
		Player.Seconds(3);

		Assert.Null(inapp.GetComponent<ShopDetails_Weapon>());
		Assert.NotNull(inapp.GetComponent<ShopDetails_discount>());
		GameObject shop = inapp.transform.GetChild(0).gameObject;
		Assert.Equal("gems_inApp(Clone)", shop.name);
		int[] offered = Enumerable.Range(1, 6).Where(i => Shops.Text(shop, "mainContainer/btnGemsId_0" + i + "/promo_text_0" + i) == "40%\nOFF").ToArray();
		Assert.Equal(2, offered.Length);
		foreach (int i in offered)
			Assert.Equal("$" + s_mainCamera.mlist_inappPricesGems[i - 1].discount_val[4], Shops.Text(shop, "mainContainer/btnGemsId_0" + i + "/coin_id_0" + i));
		Assert.Equal("offer_5_regular_shark", PlayerPrefs.GetString("clickedPlayHeavenOffer"));
		Assert.Empty(Errors);
		UnityEngine.Object.DestroyImmediate(listener);
	}

	// SpotAdsManager's "don't show" flag (PlayerPrefs SpotAds_<app> = 1) on the main screen's cross-promotion
	[Fact]
	public void A_flagged_app_is_not_promoted_and_with_all_flagged_the_spot_ad_hides()
	{
		new GameObject("SpotAdsManager").AddComponent<SpotAdsManager>();
		Player.Frame();
		PlayerPrefs.SetInt("SpotAds_LastHeroes", 1);
		PlayerPrefs.SetInt("SpotAds_ZombieCarnage", 1);
		GameObject ad = new GameObject("spotAd");
		ad.SetActive(false);
		ad.AddComponent<SpriteRenderer>();
		s_MainScreenSpotAds spot = ad.AddComponent<s_MainScreenSpotAds>();
		spot.LastHeroes = new Sprite();
		spot.ZombieCarnage = new Sprite();
		spot.ArcheryBlitz = new Sprite();

		for (int i = 0; i < 30; i++)
		{
			ad.SetActive(true);
			Assert.Same(spot.ArcheryBlitz, ad.GetComponent<SpriteRenderer>().sprite);
			ad.SetActive(false);
		}
		PlayerPrefs.SetInt("SpotAds_ArcheryBlitz", 1);
		ad.SetActive(true);

		Assert.False(ad.activeSelf);
		Assert.Empty(Errors);
	}
}
