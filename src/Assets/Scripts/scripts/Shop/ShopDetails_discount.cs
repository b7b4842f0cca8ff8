/*
 * Runs the coin and gem purchase popups. It instantiates a shop prefab under this object, fills
 * each row from the bundled InApp XML with any running percentage offer applied, and turns taps on
 * row buttons into store purchase requests. Results come back through store callbacks into
 * OnPurchaseCompleted or OnPurchaseFailed, which credit currency, raise the user category, record
 * history and analytics, and show a popup. Most state crosses that gap through PlayerPrefs keys
 * such as ClickedInappValue, clicked_inappItem, ClickedInappUnit and GotInappResponce, written at
 * tap time and read when the answer arrives. Leaving goes through OnBackPress, which restores the
 * screen named in ShopDetails_Weapon.last_Screen and then swaps this component for
 * ShopDetails_Weapon on the same GameObject.
 */
using UnityEngine;
using System.Collections;
using Facebook;
using System.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sits on the shop root. Its child, when present, is the open coins or gems prefab, and a
/// childCount of 0 is how the entry methods tell that no shop is showing.
/// </summary>
public class ShopDetails_discount : MonoBehaviour {
	/// <summary>
	/// The instantiated coins and gems popups, parented under this object. The Prepare coroutines
	/// fill them, and OnPurchaseFailed hides their loader only when they are non-null.
	/// </summary>
	private GameObject _InAppCoins;
	private GameObject _InAppGems;
	private GameObject _InAppCoinsRe;
	private GameObject _InAppGemsRe;

	private GameObject temp;
	
	/// <summary>
	/// Scratch text mesh reused for each label written while filling rows; it carries nothing from
	/// one label to the next.
	/// </summary>
	private tk2dTextMesh tk2dText ;
	
	/// <summary>
	/// Mark which shop is open. loadShopScreen sets one of them, each Prepare coroutine writes
	/// labels only when its own flag is set, and touch_handler accepts row taps only for the
	/// matching shop.
	/// </summary>
	private bool isPressCoins = false ;
	private bool isPressGems = false ;
	
	private bool isPressCoinsRe = false ;
	private bool isPressGemsRe = false ;
	
	/// <summary>
	/// Number of offer slots per shop. Offer ids count down from it, so row index j (from 0)
	/// matches offer id totalinapp - j: the first row matches offer 6 and the sixth row matches
	/// offer 1.
	/// </summary>
	private int totalinapp = 6;
	
	/// <summary>
	/// Touch gate for row taps, the back button and Escape. It closes as soon as a purchase or a
	/// back press starts and opens again when a shop finishes loading or LoadCoinData runs.
	/// </summary>
	private bool allow_click = false ;
	/// <summary>
	/// Row number from 1, taken from the last two characters of the tapped button's name. Rows sit
	/// in the detail lists at index SelectId - 1.
	/// </summary>
	private int SelectId = 0;

	private int LoadStore  = 0 ;
	private int Coins_GemsId = -1 ;
	/// <summary>
	/// Set to 1 by the Escape path so OnBackPress skips the back-button sound and punch animation;
	/// OnBackPress puts it back to 0.
	/// </summary>
	private int animateButton = 0 ;

	/// <summary>
	/// Product id of the row last tapped; OnPurchaseCompleted clears it.
	/// </summary>
	private string InAppProductId = string.Empty ;
	
	private WWW www ;
	private XmlDocument xml;

	/// <summary>
	/// Rows in the order of their XML Id, rebuilt from scratch on every shop open. The purchase
	/// handlers search them by exact product id to find the price to record.
	/// </summary>
	private List<InAppDetail> mListInAppGemsDetail;
	private List<InAppDetail> mListInAppCoinsDetail;
	
	/// <summary>
	/// One shop row. _price keeps the text as displayed, for example "BUY" or a discounted value,
	/// and _inAppId may end in a discount digit appended by the offer logic.
	/// </summary>
	public class InAppDetail
	{
		public int _Id;
		public string _inAppId;
		public int _consumaleStatus;
		public float _totalCount;
		public string _price;
		public string _details;
		public string _promo;

		public InAppDetail ()
		{
		}
		
		public InAppDetail (int Id, string inAppId, int consumaleStatus, float TotalCount, string Price, string Details)
		{
			_Id = Id;
			_inAppId = inAppId;
			_consumaleStatus = consumaleStatus;
			_totalCount = TotalCount;
			_price = Price;
			_details = Details;
		}
	}
	
	//////// Load shop Screen for the Coins or Gems purchase Screen
	public void loadShopScreen(int inAppValue, string offer)
	{
		// Builds a shop only when none is open. inAppValue 1 or 3 opens coins and 2 or 4 opens
		// gems; any other value builds nothing.
		if (transform.childCount == 0)
		{
			int Enery_Gems = 0;

			if (Enery_Gems == 0)
			{
				if (inAppValue == 1 || inAppValue == 3) //// Coins purchase
				{
					isPressCoins = true;
					// Parenting the prefab here raises childCount to 1, which makes later calls to
					// loadShopScreen and LoadCoinData skip building while it stays a child.
					_InAppCoins = (GameObject)Instantiate (Resources.Load("prefab/coins_inApp"));
					_InAppCoins.SetActiveRecursively(true);
					_InAppCoins.transform.parent = transform;
					// shopVisitedCount grows on every shop open, coins and gems alike.
					int shopCount = PlayerPrefs.GetInt("shopVisitedCount" , 0);
					shopCount ++ ;
					PlayerPrefs.SetInt("shopVisitedCount" , shopCount);
					// Filling runs as a coroutine because it waits before parsing; the prefab is
					// already parented, so the loader can spin meanwhile.
					StartCoroutine(PrepareInAppCoins());
				}
				else if (inAppValue == 2 || inAppValue == 4) //// Gems purchase
				{
					isPressGems = true ;
					_InAppGems = (GameObject)Instantiate (Resources.Load("prefab/gems_inApp"));
					_InAppGems.SetActiveRecursively(true);
					_InAppGems.transform.parent = transform ;
					int shopCount = PlayerPrefs.GetInt("shopVisitedCount" , 0);
					shopCount ++ ;
					PlayerPrefs.SetInt("shopVisitedCount" , shopCount);
					StartCoroutine(PrepareInAppGems());
				}
			}
		}
	}

	//Loads the Coin In App data from the Xml and sets the value
	public void LoadCoinData(int inAppValue)
	{
		// The touch gate opens even when a shop is already open. Resetting the press flags and
		// Coins_GemsId only happens when nothing is open, after which loadShopScreen picks coins
		// or gems from inAppValue.
		allow_click = true;

		if (transform.childCount == 0)
		{
			Coins_GemsId = -1 ;
			isPressGems = false ;
			isPressCoinsRe = false;
			isPressCoins = false ;
			isPressGemsRe = false;
			string offer = string.Empty ;
			loadShopScreen (inAppValue , offer);
		}
	}

	//loading loop animation with rotate
	void loadingAnimation()
	{
		// Assumes the open shop is child 0 and holds FB_Load with two spinner parts. They turn 720
		// degrees in opposite directions over 10 seconds in a linear loop, which continues until
		// FB_Load is deactivated.
		GameObject temp = transform.GetChild(0).FindChild("FB_Load").FindChild("FB_Load_1").gameObject;
		iTween.RotateTo(temp , iTween.Hash("z",720.0 , "EaseType" , "linear" , "time" , 10 ,"looptype" , "loop"));
		temp = transform.GetChild(0).FindChild("FB_Load").FindChild("FB_Load_2").gameObject;
		iTween.RotateTo(temp , iTween.Hash("z",-720.0 , "EaseType" , "linear" , "time" , 10 ,"looptype" , "loop"));
	}

	/// <summary>
	/// setBool and setBoolFalse only set the touch gate; being private, they can be reached by name
	/// through SendMessage.
	/// </summary>
	void setBool ()
	{
		allow_click = true;
	}

	void setBoolFalse ()
	{
		allow_click = false ;
	}

	//download the coin/Gems details from server
	IEnumerator getXML()
	{
		// Fetches the in-app XML from SocialHandler.InappUrl while XMlDownloaded is false. An
		// existing MyData.xml is deleted before the fetch, so the stored copy is always replaced
		// rather than kept.
		if (!ShopDetails_Weapon.XMlDownloaded)
		{
			// Both branches end with a fresh WWW request; the only difference is whether the old
			// file is removed first.
			if (System.IO.File.Exists(Application.persistentDataPath + "/MyData.xml"))
			{
				if (!ShopDetails_Weapon.XMlDownloaded)
				{
					System.IO.File.Delete(Application.persistentDataPath + "/MyData.xml");
					www = new WWW(SocialHandler.InappUrl);
					yield return www;
				}
			}
			else
			{
				www = new WWW(SocialHandler.InappUrl);
				yield return www;
			}

			// Writes only when WWW reports no error. On failure the old file is already gone and
			// the flag stays false, so the next call fetches again.
			if (www.error == null && string.IsNullOrEmpty(www.error))
			{
				System.IO.File.WriteAllText(Application.persistentDataPath + "/MyData.xml", www.text);
				ShopDetails_Weapon.XMlDownloaded = true;
			}
		}
	}

	//Implementation of the Coin Purchase
	IEnumerator PrepareInAppCoins()
	{

		// Visit bookkeeping runs before anything is drawn. A natural visit bumps the first
		// timestamp record when that list has entries.
		if (PlayerPrefs.GetString("shopVisit_Type") == "natural")
		{
			if (s_newOffers.mlist_timeStamp != null && s_newOffers.mlist_timeStamp.Count() > 0)
			{
				s_newOffers.mlist_timeStamp[0].shopNaturally++;
			}
		}

		// visitShopScreen counts opens; OnPurchaseCompleted sets it back to 0.
		int shopVisitCount = PlayerPrefs.GetInt("visitShopScreen", 0);
		shopVisitCount++;
		PlayerPrefs.SetInt("visitShopScreen", shopVisitCount);


		// ShopOpenFrom_offer picks the counter. At 0 the open counts as a regular shop visit,
		// split into defined or natural by shopVisit_Type, and Coins becomes lastScreenVisited;
		// any other value counts an offer-driven open. Both paths need an entry at index 0 of
		// mlist_userCategory.
		if (PlayerPrefs.GetInt("ShopOpenFrom_offer", 0) == 0)
		{
			s_userCategory.mlist_userCategory[0].shopVisit++;

			if (PlayerPrefs.GetString("shopVisit_Type") == "defined")
			{
				s_userCategory.mlist_userCategory[0].definedVisit++;
			}
			else if (PlayerPrefs.GetString("shopVisit_Type") == "natural")
			{
				s_userCategory.mlist_userCategory[0].naturalVisit++;
			}
			PlayerPrefs.SetString("lastScreenVisited", "Coins");
			s_userCategory.mlist_userCategory[0].coinsShop_Count++;
		}
		else
		{
			s_userCategory.mlist_userCategory[0].offerShop_Count++;
		}
		// Recomputes the user category after the counters change.
		Camera.main.GetComponent<s_userCategory>().setUserCategory();
		
		// Opens the popup and starts the spinner, then waits 0.7 s before parsing, with the loader
		// showing the whole time.
		Camera.main.SendMessage("OpenPopUps", _InAppCoins);
		loadingAnimation();
		yield return new WaitForSeconds(0.7f);
		XmlDocument xml = new XmlDocument();
		// Rows come from the InApp text asset in Resources, not from MyData.xml. Yielding the
		// document object only waits one frame.
		xml.LoadXml(Resources.Load("InApp").ToString());
		yield return xml;

		// Clearing XMlDownloaded lets getXML fetch a fresh copy on its next run.
		ShopDetails_Weapon.XMlDownloaded = false;
		
		// The list is replaced on every open, so row indexes always match the rows just drawn.
		mListInAppCoinsDetail = null;
		mListInAppCoinsDetail = new List<InAppDetail>();
			
		int id = 0;
		// Expected layout: a Resources/Coins element whose InAppCoins children carry Id attributes
		// 1..n, each with eight child elements read by position: product id, details, count, old
		// count, price, promo text, consumable status and best-value flag. Reordering children in
		// the XML shifts every field, and the numeric ones must parse or the coroutine stops.
		XmlNodeList xnList = xml.SelectNodes("Resources/Coins");
		
		foreach (XmlNode xn in xnList)
		{
			XmlElement Element = (XmlElement) xn;
				
			// Runs once per child of Coins and fetches the element whose Id is j + 1, so rows are
			// handled in Id order whatever their order in the file. A missing Id adds no row and
			// shifts every later list index down by one.
			for (int j = 0; j < Element.ChildNodes.Count; j++)
			{
				xnList = xml.SelectNodes("Resources/Coins/InAppCoins[@Id=" + (j + 1) + "]");
				
				foreach (XmlNode xn1 in xnList)
				{
					XmlElement Element1 = (XmlElement) xn1;

					string inAppId = Element1.ChildNodes.Item(0).InnerText;
					string details = Element1.ChildNodes.Item(1).InnerText;
					float totalCount = float.Parse(Element1.ChildNodes.Item(2).InnerText);
					float oldCoins = float.Parse(Element1.ChildNodes.Item(3).InnerText);
					string price = Element1.ChildNodes.Item(4).InnerText;
					string promoText = Element1.ChildNodes.Item(5).InnerText;
					int consumaleStatus = int.Parse(Element1.ChildNodes.Item(6).InnerText);
					int bestValue = int.Parse(Element1.ChildNodes.Item(7).InnerText);

					// Applies a running offer to this row. For j = 1 (Id 2), offer id 6 - 1 = 5
					// matches, and the price entry with p.id 2 matches because 6 - (2 - 1) = 5.
					// With offer.discount 20, the price becomes discount_val[2], the promo text
					// becomes "20% OFF" and the product id gets "2" appended. Any stops at the
					// first true result, so only the first matching offer and price entry apply.
					if (s_newOffers.mlistOffer_CoinGems != null && s_newOffers.mlistOffer_CoinGems.Count > 0)
					{
						if (s_newOffers.mlistOffer_CoinGems.Any((offer_discount offer) =>
						{
							if ((totalinapp - j) == offer.id)
							{
								if (s_mainCamera.mlist_inappPricesCoins.Any((inapp_discount p) =>
								{
									if ((totalinapp - (p.id - 1)) == offer.id)
									{
										price = p.discount_val[offer.discount / 10].ToString();
										promoText = offer.discount + "% OFF";
										inAppId = inAppId + string.Empty + int.Parse((offer.discount / 10).ToString());
										return true;
									}

									return false;
								}))
								{
								}
								return true;
							}

							return false;
						}))
						{
						}
					}

					// id numbers rows in the order added, which is the list index touch_handler
					// reaches through SelectId - 1.
					mListInAppCoinsDetail.Add(new InAppDetail(id, inAppId, consumaleStatus, totalCount, price, details));
					id++;

					// Labels are written only when the coins screen is flagged open; the list
					// above is filled either way.
					if (isPressCoins)
					{
						// Row objects are found by names built from j + 1 after a literal 0, such
						// as btnCoinsId_01, box_1 and details_01, so the prefab must use that
						// naming for every row.
						Transform temp = _InAppCoins.transform.FindChild("mainContainer").transform.FindChild("btnCoinsId_0" + (j + 1));
						tk2dTextMesh detailsText = _InAppCoins.transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_" + (j + 1)).FindChild("box_text").GetComponent<tk2dTextMesh>();
						tk2dText = temp.FindChild("coin_id_0" + (j + 1)).GetComponent<tk2dTextMesh>();
						
						// "BUY" is shown as it is; any other price gets a dollar sign in front.
						if (price == "BUY")
						{
							tk2dText.text = price;
							tk2dText.Commit();
						}
						else
						{
							tk2dText.text = "$" + price;
							tk2dText.Commit();
						}

						tk2dText = temp.FindChild("details_0" + (j + 1)).GetComponent<tk2dTextMesh>();
						// The format "#,###0" groups thousands, so 12500 shows as 12,500.
						// touch_handler later strips the comma to recover 12500 as the amount to
						// credit.
						tk2dText.text = totalCount.ToString("#,###0");
						tk2dText.Commit();

						// Pins the details text to y 0.74 and caps it at 50 characters before
						// committing.
						detailsText.transform.localPosition = new Vector3(detailsText.transform.localPosition.x, 0.74f, detailsText.transform.localPosition.z);

						detailsText.text = details;
						detailsText.maxChars = 50;
						detailsText.Commit();

						// A promo text is shown on two lines split at spaces, so "20% OFF" becomes
						// "20%" over "OFF"; it needs at least two words. Without a promo, a
						// best-value flag of 1 shows "Best Value", and otherwise the box's third
						// child stops rendering.
						if (promoText != null && promoText != string.Empty && promoText != " ")
						{
							string[] words = promoText.Split(' ');

							tk2dText = temp.FindChild("promo_text_0" + (j + 1)).GetComponent<tk2dTextMesh>();
							tk2dText.text = (words[0].ToString() + "\n" + words[1].ToString());
							tk2dText.Commit();
						}
						else if (bestValue == 1)
						{
							tk2dText = temp.FindChild("promo_text_0" + (j + 1)).GetComponent<tk2dTextMesh>();
							tk2dText.text = ("Best" + "\n" + "Value");
							tk2dText.Commit();
						}
						else
						{
							GameObject temp2 = _InAppCoins.transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_" + (j + 1)).gameObject;
							temp2.transform.GetChild(2).gameObject.renderer.enabled = false;
						}

						// A positive old count is shown on the crossed-out image in
						// half-transparent black; 0 or less hides that image and its children.
						if (oldCoins > 0)
						{

							tk2dText = temp.FindChild("RedCross-Image").GetChild(0).GetComponent<tk2dTextMesh>();
							tk2dText.text = oldCoins.ToString("#,###0");
							Color col = new Color(0, 0, 0, 0.5F);
							tk2dText.color = col;
							tk2dText.Commit();
						}
						else
						{

							temp.FindChild("RedCross-Image").gameObject.SetActiveRecursively(false);
						}
					}
				}
			}
		}
		// Once every row is filled, the loader is hidden, the row container moves to its place and
		// taps are accepted again.
		_InAppCoins.transform.FindChild("FB_Load").gameObject.SetActive(false);
		_InAppCoins.transform.FindChild("mainContainer").transform.localPosition = new Vector3(-20.0f, 0.0F, 6.0F);
		allow_click = true;
		isPressCoins = true;
		www = null;
	}
	
	//Implementation of the Gems Purchase
	IEnumerator PrepareInAppGems()
	{

		// Same steps as PrepareInAppCoins, on the gems prefab and the Gems section, with Gems
		// recorded as lastScreenVisited and gemsShop_Count counted for regular visits.
		if (PlayerPrefs.GetString("shopVisit_Type") == "natural")
		{
			if (s_newOffers.mlist_timeStamp != null && s_newOffers.mlist_timeStamp.Count() > 0)
			{
				s_newOffers.mlist_timeStamp[0].shopNaturally++;
			}
		}

		int shopVisitCount = PlayerPrefs.GetInt("visitShopScreen", 0);
		shopVisitCount++;
		PlayerPrefs.SetInt("visitShopScreen", shopVisitCount);

		if (PlayerPrefs.GetInt("ShopOpenFrom_offer", 0) == 0)
		{
			s_userCategory.mlist_userCategory[0].shopVisit++;

			if (PlayerPrefs.GetString("shopVisit_Type") == "defined")
			{
				s_userCategory.mlist_userCategory[0].definedVisit++;
			}
			else if (PlayerPrefs.GetString("shopVisit_Type") == "natural")
			{
				s_userCategory.mlist_userCategory[0].naturalVisit++;
			}

			PlayerPrefs.SetString("lastScreenVisited", "Gems");
			s_userCategory.mlist_userCategory[0].gemsShop_Count++;
		}
		else
		{
			s_userCategory.mlist_userCategory[0].offerShop_Count++;
		}

		Camera.main.GetComponent<s_userCategory>().setUserCategory();
		Camera.main.SendMessage("OpenPopUps", _InAppGems);
		loadingAnimation();
		yield return new WaitForSeconds(0.7f);
		// Gems are read from the same bundled InApp asset as coins, again waiting 0.7 s first and
		// one more frame after loading.
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(Resources.Load("InApp").ToString());
		yield return xml;
		ShopDetails_Weapon.XMlDownloaded = false;
		
		mListInAppGemsDetail = null;
		mListInAppGemsDetail = new List<InAppDetail>();

		int id = 0;
		// Expected layout mirrors coins: InAppGems elements under Resources/Gems with Ids 1..n and
		// the same eight children in the same order.
		XmlNodeList xnList = xml.SelectNodes("Resources/Gems");
		
		foreach (XmlNode xn in xnList)
		{
			XmlElement Element = (XmlElement) xn;
				
			for (int j = 0; j < Element.ChildNodes.Count; j++)
			{
				xnList = xml.SelectNodes("Resources/Gems/InAppGems[@Id=" + (j + 1) + "]");

				foreach (XmlNode xn1 in xnList)
				{
					XmlElement Element1 = (XmlElement) xn1;

					string inAppId = Element1.ChildNodes.Item(0).InnerText;
					string details = Element1.ChildNodes.Item(1).InnerText;
					float totalCount = float.Parse(Element1.ChildNodes.Item(2).InnerText);
					float oldGems = float.Parse(Element1.ChildNodes.Item(3).InnerText);
					string price = Element1.ChildNodes.Item(4).InnerText;
					string promoText = Element1.ChildNodes.Item(5).InnerText;
					int consumaleStatus = int.Parse(Element1.ChildNodes.Item(6).InnerText);
					int bestValue = int.Parse(Element1.ChildNodes.Item(7).InnerText);

					// Offers come from the same mlistOffer_CoinGems list as coins, so one offer id
					// discounts the same row position in both shops. Prices come from
					// mlist_inappPricesGems, matched by the same id arithmetic.
					if (s_newOffers.mlistOffer_CoinGems != null && s_newOffers.mlistOffer_CoinGems.Count > 0)
					{
						if (s_newOffers.mlistOffer_CoinGems.Any((offer_discount offer) =>
						{
							if ((totalinapp - j) == offer.id)
							{
								if (s_mainCamera.mlist_inappPricesGems.Any((inapp_discount p) =>
								{ 
									if ((totalinapp - (p.id - 1)) == offer.id)
									{
										price = p.discount_val[offer.discount / 10].ToString();
										promoText = offer.discount + "% OFF";
										inAppId = inAppId + string.Empty + int.Parse((offer.discount / 10).ToString());
										return true;
									}
									
									return false;
								}))
								{
								}
								return true;
							}
							
							return false;
						}))
						{
						}
					}

					mListInAppGemsDetail.Add(new InAppDetail(id, inAppId, consumaleStatus, totalCount, price, details));
					id++;

					if (isPressGems)
					{
						// Gem buttons are named btnGemsId_0 plus the row, but their price and
						// count labels reuse the coin_id_0 and details_0 names.
						Transform temp = _InAppGems.transform.FindChild("mainContainer").transform.FindChild("btnGemsId_0" + (j + 1));
						tk2dTextMesh detailsText = _InAppGems.transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_" + (j + 1)).FindChild("box_text").GetComponent<tk2dTextMesh>();
						tk2dText = temp.FindChild("coin_id_0" + (j + 1)).GetComponent<tk2dTextMesh>();
						
						if (price == "BUY")
						{
							tk2dText.text = price;
							tk2dText.Commit();
						}
						else
						{
							tk2dText.text = "$" + price;
							tk2dText.Commit();
						}

						tk2dText = temp.FindChild("details_0" + (j + 1)).GetComponent<tk2dTextMesh>();
						tk2dText.text = totalCount.ToString("#,###0");
						tk2dText.Commit();

						detailsText.transform.localPosition = new Vector3(detailsText.transform.localPosition.x, 0.74f, detailsText.transform.localPosition.z);

						detailsText.text = details;
						detailsText.maxChars = 50;
						detailsText.Commit();

						if (promoText != null && promoText != string.Empty && promoText != " ")
						{
							string[] words = promoText.Split(' ');
							tk2dText = temp.FindChild("promo_text_0" + (j + 1)).GetComponent<tk2dTextMesh>();
							tk2dText.text = (words[0].ToString() + "\n" + words[1].ToString());
							tk2dText.Commit();
						}
						else if (bestValue == 1)
						{
							tk2dText = temp.FindChild("promo_text_0" + (j + 1)).GetComponent<tk2dTextMesh>();
							tk2dText.text = ("Best" + "\n" + "Value");
							tk2dText.Commit();
						}
						else
						{
							GameObject temp2 = _InAppGems.transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_" + (j + 1)).gameObject;
							temp2.transform.GetChild(2).gameObject.renderer.enabled = false;
						}
						
						if (oldGems > 0)
						{
							tk2dText = temp.FindChild("RedCross-Image").GetChild(0).GetComponent<tk2dTextMesh>();
							tk2dText.text = oldGems.ToString("#,###0");
							Color col = new Color(0, 0, 0, 0.5F);
							tk2dText.color = col;
							tk2dText.Commit();
						}
						else
						{
							temp.FindChild("RedCross-Image").gameObject.SetActiveRecursively(false);
						}
					}
				}
			}
		}
		
		// Same finish as coins: the container moves into place, the loader hides and taps are
		// accepted.
		_InAppGems.transform.FindChild("mainContainer").transform.localPosition = new Vector3(-20.0f, 0.0F, 6.0F);
		_InAppGems.transform.FindChild("FB_Load").gameObject.SetActive(false);
		allow_click = true;
		isPressGems = true;
		www = null;
	}

	//Implementation of purchase Completed Event

	#region inAppPurchase

	void OnPurchaseCompleted(string InApp_ProductId)
	{
		// Runs after a store reports success. lastScreen is read before clickedPlayHeavenOffer may
		// be cleared below, so the offer analytics still see the offer that led here.
		string lastScreen = PlayerPrefs.GetString("clickedPlayHeavenOffer", string.Empty);
		// Any completed purchase ends the weekly and special offers, stores the purchase time,
		// restarts the visitShopScreen count and marks the user as a purchaser.
		s_newOffers.weeklyOfferDiscount = string.Empty;
		PlayerPrefs.SetString("SpecialOffer", string.Empty);
		PlayerPrefs.SetString("daysAfter_LastPurchase", s_userCategory.getUnixTimeStamp());
		PlayerPrefs.SetInt("visitShopScreen", 0);
		PlayerPrefs.SetInt("user_Purchased", 1);

		string str = string.Empty;

		float inapp_Price = 0.0f;

		// While whalesButNotPurchase is 3 the clicked offer survives the purchase; for any other
		// value it is cleared.
		if (PlayerPrefs.GetInt("whalesButNotPurchase", 0) != 3)
		{
			PlayerPrefs.SetString("clickedPlayHeavenOffer", string.Empty);
			s_newOffers.clickedOfferDiscount = string.Empty;

		}

		// purchase_count counts every completion, including test and unknown products.
		s_userCategory.mlist_userCategory[0].purchase_count++;
		int coinsPurchased 		= PlayerPrefs.GetInt("coinsPurchased", 0);
		int gemsPurchased 		= PlayerPrefs.GetInt("gemsPurchased", 0);
		int Gems_Dollars  = 0;
		int Coins_Dollars = 0;

		int purchasedType = 0;

		// purchasedType is the product tier, taken from the digits of the product id; in test mode
		// it comes from clicked_inappItem, or is 1 on the episode screen. A value above 10 is
		// divided by 10, which drops a discount digit appended by the offer logic: digits "42"
		// give 4. The id must hold at least one digit, since int.Parse of an empty string throws.
		if (s_mainCamera.testMode == 1)
		{
			if (ShopDetails_Weapon.last_Screen == "EpisodInApp")
			{
				purchasedType = 1;
			}
			else
			{
				purchasedType = int.Parse(System.Text.RegularExpressions.Regex.Replace(PlayerPrefs.GetString("clicked_inappItem", string.Empty), "[^0-9]", ""));

				if (purchasedType > 10)
				{
					purchasedType = int.Parse((purchasedType/10).ToString());
				}
			}
		}
		else
		{
			purchasedType = int.Parse(System.Text.RegularExpressions.Regex.Replace(InApp_ProductId.ToString(), "[^0-9]+", string.Empty));
			
			if (purchasedType > 10)
			{
				purchasedType = int.Parse((purchasedType/10).ToString());
			}
		}

		// The user type only ever rises here: tier 5 or 6 lifts it to at least 3, tier 3 or 4 to
		// at least 2, and any other tier to at least 1.
		if (purchasedType == 5 || purchasedType == 6)
		{
			if (s_userCategory.mlist_userCategory[0].userType <= 2)
			{
				s_userCategory.mlist_userCategory[0].userType = 3;
			}
		}
		else if (purchasedType == 3 || purchasedType == 4)
		{
			if (s_userCategory.mlist_userCategory[0].userType <= 1)
			{
				s_userCategory.mlist_userCategory[0].userType = 2;
			}
		}
		else
		{
			if (s_userCategory.mlist_userCategory[0].userType < 2)
			{
				s_userCategory.mlist_userCategory[0].userType = 1;
			}
		}

		// str labels the purchase for history and analytics. For coins and gems the recorded price
		// is the matching row's _price parsed as a float, found by exact product id; if no row
		// matches, inapp_Price stays 0.
		if (InApp_ProductId.Contains("coins"))
		{
			str = "Coins";
			int coins_purchaseCount = PlayerPrefs.GetInt("coinsItemPurchasedCount", 0);
			coins_purchaseCount++;

			if (mListInAppCoinsDetail != null && mListInAppCoinsDetail.Any((InAppDetail p) =>
			{
				if (p._inAppId == InApp_ProductId)
				{
					inapp_Price = float.Parse(p._price);
					return true;
				}
				
				return false;
			}))
			{
			}
		
			PlayerPrefs.SetInt("coinsItemPurchasedCount", coins_purchaseCount);
		}
		else if (InApp_ProductId.Contains("gems"))
		{
			str = "Gems";

			if (mListInAppGemsDetail != null && mListInAppGemsDetail.Any((InAppDetail p) =>
			{
				if (p._inAppId == InApp_ProductId)
				{
					inapp_Price = float.Parse(p._price);
					return true;
				}

				return false;
			}))
			{
			}

			int gems_purchaseCount = PlayerPrefs.GetInt("gemsItemPurchasedCount", 0);
			gems_purchaseCount++;
			PlayerPrefs.SetInt("gemsItemPurchasedCount", gems_purchaseCount);
		}
		else if (InApp_ProductId == "com.lannolin.zr.lp1")
		{
			str = "LabPass";
			inapp_Price = 0.99f;
		}
		else 
		{
			str = "test";
		}

		// itemprice is just the digits of the tapped product id, logged with the offer result.
		string itemprice = System.Text.RegularExpressions.Regex.Replace(PlayerPrefs.GetString("clicked_inappItem", string.Empty), "[^0-9]", "").ToString();

		// Offer analytics run only when the purchase came through a clicked offer.
		if (lastScreen != string.Empty)
		{
			SocialHandler.FLURRYHALPER(lastScreen, "Purchased", "Yes");
			SocialHandler.FLURRYHALPER(lastScreen, "Purchased_Success", str + " " + itemprice);
		}
		
		// The history entry uses the id passed in, which in test mode is the fixed test id rather
		// than the tapped row.
		Camera.main.GetComponent<s_userCategory>().updateInappHistory(InApp_ProductId, str, inapp_Price, "Success");
		Camera.main.GetComponent<s_userCategory>().setUserCategory();

		// An energy purchase location takes precedence: it logs the refill source and a gems
		// purchase location whose default depends on whether the energy screen was "Want More
		// Energy". Otherwise a stored gems location is logged. Blank values and a single space
		// count as no location.
		if (PlayerPrefs.GetString("energyIAPLocation" , string.Empty) != null && PlayerPrefs.GetString("energyIAPLocation" , string.Empty) != string.Empty && PlayerPrefs.GetString("energyIAPLocation" , string.Empty) != " ")
		{
			{
				SocialHandler.FLURRYHALPER("Energy" , "Energy_Refill_From" , (PlayerPrefs.GetString("energyIAPLocation" , string.Empty)));
				
				if (PlayerPrefs.GetString("energyIAPLocation" , string.Empty) == "Want More Energy")
				{
					SocialHandler.FLURRYHALPER("In App Purchase Location" , "04_Gems_Item_Purchased_Location" , PlayerPrefs.GetString("gemsIAPLocation" , "Want More Energy"));
				}
				else
				{
					SocialHandler.FLURRYHALPER("In App Purchase Location" , "04_Gems_Item_Purchased_Location" , PlayerPrefs.GetString("gemsIAPLocation" , "Out Of Energy"));
				}
			}
		}
		else if (PlayerPrefs.GetString("gemsIAPLocation" , string.Empty) != null && PlayerPrefs.GetString("gemsIAPLocation" , string.Empty) != string.Empty && PlayerPrefs.GetString("gemsIAPLocation" , string.Empty) != " ")
		{
			SocialHandler.FLURRYHALPER("In App Purchase Location" , "04_Gems_Item_Purchased_Location" , PlayerPrefs.GetString("gemsIAPLocation" , string.Empty));
		}

		// The coin location is logged on its own, whatever happened with energy or gems.
		if (PlayerPrefs.GetString("coinIAPLocation" , string.Empty) != null && PlayerPrefs.GetString("coinIAPLocation" , string.Empty) != string.Empty && PlayerPrefs.GetString("coinIAPLocation" , string.Empty) != " ")
		{
			SocialHandler.FLURRYHALPER("In App Purchase Location" , "02_Coin_Item_Purchased_Location" , PlayerPrefs.GetString("coinIAPLocation" , string.Empty));
		}

		PlayerPrefs.SetInt("DoneInapp", 1);

		// Currency is credited from ClickedInappValue, the amount read from the tapped row's
		// label, not from the product id. For these stores, ids containing the coins or gems
		// prefix add that amount and show a congratulations popup, the lab pass adds 10 gems, and
		// the test id credits according to last_Screen or ClickedInappUnit.
		if (SocialHandler.AppStore == "google" || SocialHandler.AppStore == "amazon" || SocialHandler.AppStore == "ios")
		{
			if (InApp_ProductId.Contains("com.lannolin.zr.coins"))
			{
				s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");

			GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
			congratulations.AddComponent<s_congratulations>();
			congratulations.GetComponent<s_congratulations>().unit = "Coins";
			congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");

				// Coins_Dollars and Gems_Dollars hold the credited amount rather than a price;
				// they feed the coinsPurchased and gemsPurchased totals and the first and second
				// purchase events.
				Coins_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId.Contains("com.lannolin.zr.gems"))
			{
				s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");

				Gems_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
				{
					GameObject congratulations = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
					congratulations.AddComponent<s_congratulations>();
					congratulations.GetComponent<s_congratulations>().unit = "Gems";
					congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				}
			}
			else if (InApp_ProductId == "com.lannolin.zr.lp1")
			{
				{
					GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
					congratulations.AddComponent<s_congratulations>();
					congratulations.GetComponent<s_congratulations>().unit = "episod";
					congratulations.GetComponent<s_congratulations>().unit_value = 0;
				}

				s_mainCamera.Gems = s_mainCamera.Gems + 10;
			}
			else if (InApp_ProductId == "android.test.purchased")
			{
				if (ShopDetails_Weapon.last_Screen == "EpisodInApp")
				{
					GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
					congratulations.AddComponent<s_congratulations>();
					congratulations.GetComponent<s_congratulations>().unit = "episod";
					congratulations.GetComponent<s_congratulations>().unit_value = 0;
					s_mainCamera.Gems = s_mainCamera.Gems + 10;
				}
				else
				{
					GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
					congratulations.AddComponent<s_congratulations>();
					if (PlayerPrefs.GetString("ClickedInappUnit" , string.Empty) == "Coins")
					{
						s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
						Coins_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
						congratulations.GetComponent<s_congratulations>().unit = "Coins";
					}
					else if (PlayerPrefs.GetString("ClickedInappUnit" , string.Empty) == "Gems")
					{
						s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
						Gems_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
						congratulations.GetComponent<s_congratulations>().unit = "Gems";
					}
					
					congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				}
			}
		}
		else if (SocialHandler.AppStore == "samsung")
		{
			if (InApp_ProductId == "000001003670")
			{
				s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Coins";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Coins_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003669")
			{
				s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Coins";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Coins_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003668")
			{
				s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Coins";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Coins_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003667")
			{
				s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Coins";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Coins_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003666")
			{
				s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Coins";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Coins_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003665")
			{
				s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Coins";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Coins_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003676")
			{
				s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Gems";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Gems_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003675")
			{
				s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Gems";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Gems_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003674")
			{
				s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Gems";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Gems_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003673")
			{
				s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Gems";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Gems_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003672")
			{
				s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Gems";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Gems_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003671")
			{
				s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "Gems";
				congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				Gems_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if (InApp_ProductId == "000001003691")
			{
				GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
				congratulations.AddComponent<s_congratulations>();
				congratulations.GetComponent<s_congratulations>().unit = "episod";
				congratulations.GetComponent<s_congratulations>().unit_value = 0;
				s_mainCamera.Gems = s_mainCamera.Gems + 10;
			}
			else if (InApp_ProductId == "android.test.purchased")
			{
				if (ShopDetails_Weapon.last_Screen == "EpisodInApp")
				{
					GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
					congratulations.AddComponent<s_congratulations>();
					congratulations.GetComponent<s_congratulations>().unit = "episod";
					congratulations.GetComponent<s_congratulations>().unit_value = 0;
					s_mainCamera.Gems = s_mainCamera.Gems + 10;
				}
				else
				{
					GameObject congratulations = (GameObject) Instantiate(Resources.Load("prefab/alertPopup"));
					congratulations.AddComponent<s_congratulations>();
					if (PlayerPrefs.GetString("ClickedInappUnit" , string.Empty) == "Coins")
					{
						s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
						Coins_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
						congratulations.GetComponent<s_congratulations>().unit = "Coins";
					}
					else if (PlayerPrefs.GetString("ClickedInappUnit" , string.Empty) == "Gems")
					{
						s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
						Gems_Dollars = PlayerPrefs.GetInt("ClickedInappValue");
						congratulations.GetComponent<s_congratulations>().unit = "Gems";
					}
					
					congratulations.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				}
			}
		}

		// Clears the per-tap keys so a later result cannot reuse this tap's unit or locations.
		// ClickedInappValue is not cleared here.
		PlayerPrefs.SetString("ClickedInappUnit" , string.Empty);
		
		PlayerPrefs.SetString("energyIAPLocation" , string.Empty);
		
		PlayerPrefs.SetString("gemsIAPLocation" , string.Empty);
		
		PlayerPrefs.SetString("coinIAPLocation" , string.Empty);

		// Lifetime totals add the credited amount, so a purchase that credited nothing adds 0.
		PlayerPrefs.SetInt("coinsPurchased", (coinsPurchased + Coins_Dollars));
		PlayerPrefs.SetInt("gemsPurchased", (gemsPurchased + Gems_Dollars));

		// The first credited coin purchase logs the first-purchase event and sets the flag to 1.
		// Every later one logs the second-purchase event, because the flag stays at 1. Gems follow
		// the same rule below with their own flag.
		if (PlayerPrefs.GetInt("firstCoinsIAPPurchased" , 0) == 0)
		{
			if (Coins_Dollars != 0)
			{
				PlayerPrefs.SetInt("firstCoinsIAPPurchased" , 1);
				SocialHandler.FLURRYHALPER("In App Clicked / Purchased" , "02_First_IAP_Purchased" , "Coins " + Coins_Dollars);
			}
		}
		else if (PlayerPrefs.GetInt("firstCoinsIAPPurchased" , 0) == 1)
		{
			if (Coins_Dollars != 0)
			{
				SocialHandler.FLURRYHALPER("In App Clicked / Purchased" , "04_Second_IAP_Purchased" , "Coins " + Coins_Dollars);
			}
		}

		if (PlayerPrefs.GetInt("firstGemsIAPPurchased" , 0) == 0)
		{
			if (Gems_Dollars != 0)
			{
				PlayerPrefs.SetInt("firstGemsIAPPurchased" , 1);
				SocialHandler.FLURRYHALPER("In App Clicked / Purchased" , "02_First_IAP_Purchased" , "Gems " + Gems_Dollars);
			}
		}
		else if (PlayerPrefs.GetInt("firstGemsIAPPurchased" , 0) == 1)
		{
			if (Gems_Dollars != 0)
			{
				SocialHandler.FLURRYHALPER("In App Clicked / Purchased" , "04_Second_IAP_Purchased" , "Gems " + Gems_Dollars);
			}
		}

		// The refresh message depends on the mode: update_Data when game_mode is 0, updateData
		// otherwise.
		if (scr_MC_Play.game_mode == 0)
		{
			Camera.main.SendMessage("update_Data");
		}
		else
		{
			Camera.main.SendMessage("updateData");
		}
		// Clearing the parameter only changes the local copy. The balances are then saved so they
		// survive a restart.
		InAppProductId = string.Empty;
		InApp_ProductId = string.Empty;
		PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
		PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
	}

	//Implementation of the Purchase Failed event
	void OnPurchaseFailed()
	{
		// Runs when a store reports failure or cancel. Setting GotInappResponce to GotResponse
		// makes the purchase callbacks in touch_handler ignore any later answer for this tap.
		if (PlayerPrefs.GetString("clickedPlayHeavenOffer" , string.Empty) != string.Empty)
		{
			SocialHandler.FLURRYHALPER(PlayerPrefs.GetString("clickedPlayHeavenOffer" , string.Empty), "Purchased" , "No");
		}
		
		float inapp_Price = 0.0f;
		PlayerPrefs.SetString("GotInappResponce" , "GotResponse");
		// No id is passed in, so the product comes from clicked_inappItem. The price lookup
		// mirrors OnPurchaseCompleted, and a missing row leaves the price at 0.
		string inapp_Id = PlayerPrefs.GetString("clicked_inappItem" , string.Empty);

		string str = string.Empty;
		
		if (inapp_Id.Contains("coins"))
		{
			str = "Coins";
			if (mListInAppCoinsDetail != null && mListInAppCoinsDetail.Any((InAppDetail p) =>
			{
				if (p._inAppId == inapp_Id)
				{
					inapp_Price = float.Parse(p._price);
					return true;
				}
				
				return false;
			}))
			{
			}
		}
		else if (inapp_Id.Contains("gems"))
		{
			str = "Gems";

			if (mListInAppGemsDetail != null && mListInAppGemsDetail.Any((InAppDetail p) =>
			{
				if (p._inAppId == inapp_Id)
				{
					inapp_Price = float.Parse(p._price);
					return true;
				}
				
				return false;
			}))
			{
			}
		}
		else if (inapp_Id.Contains("lp1"))
		{
			str = "LabPass";
		}
		else 
		{
			str = "test";
		}

		// purchase_Result is recorded as the outcome; only "Failed" also counts as a tap that did
		// not end in a purchase.
		string result = PlayerPrefs.GetString("purchase_Result" , string.Empty);
		
		
		Camera.main.GetComponent<s_userCategory>().updateInappHistory(inapp_Id, str, inapp_Price,  result);
		if (result == "Failed")
		{
			s_userCategory.mlist_userCategory[0].inappTap_count++;
		}
		Camera.main.GetComponent<s_userCategory>().setUserCategory();
		
		// Closes the touch gate and zeroes ClickedInappValue so this failed tap leaves no amount
		// behind to credit.
		ShopDetails_Weapon.purchaseFailed = true;

		allow_click = false;

		PlayerPrefs.SetInt("ClickedInappValue", 0);

		// Shows the connection-error popup, whatever the cause of the failure.
		GameObject temp = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
		temp.AddComponent<s_connectionError>();
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps", temp);

		// A failed buy that started from the energy refill logs its cancellation once and clears
		// the flag.
		if (PlayerPrefs.GetInt("energyInappClicked" , 0) == 1)
		{
			PlayerPrefs.SetInt("energyInappClicked" , 0);
			SocialHandler.FLURRYHALPER("Energy" , "Energy_Refill_Screen_Action" , "Energy Refill Out Of Gems In App Cancelled & Come Back Later");
		}
		
		// Hides the loader of whichever shop prefab is still referenced.
		if(_InAppCoins != null)
		{
			_InAppCoins.transform.FindChild("FB_Load").gameObject.SetActive(false);
		}
		
		if(_InAppGems != null)
		{
			_InAppGems.transform.FindChild("FB_Load").gameObject.SetActive(false);
		}

		PlayerPrefs.SetString("energyIAPLocation" , string.Empty);
		
		PlayerPrefs.SetString("gemsIAPLocation" , string.Empty);
		
		PlayerPrefs.SetString("coinIAPLocation" , string.Empty);
	}

	#endregion
	
	void onindicatorClose()
	{
		// Undoes showIndicator: it moves FB_Black back to z -8.8 and hides it, then destroys a
		// FB_Loading(Clone) if one exists. An object named otherScreen with a FB_Black child must
		// be in the scene.
		GameObject temp = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
		temp.transform.localPosition = new Vector3(0.0F, 0.0F , -8.8F);
		temp.SetActive(false);

		if (GameObject.Find("FB_Loading(Clone)") != null)
		{
			Destroy(GameObject.Find("FB_Loading(Clone)"));
		}
	}

	//Show indicator loading while navigating to next Screen
	IEnumerator showIndicator()
	{
		// Shows the open shop's loader moved to z -1.7, plus FB_Black as an opaque white backdrop
		// at z -8.2. Both stay up until onindicatorClose or OnPurchaseFailed hides them. Nothing
		// happens when no shop is open.
		if (transform.GetChildCount() > 0)
		{
			GameObject loading_indicator = transform.GetChild(0).transform.FindChild("FB_Load").gameObject;
			
			if (loading_indicator != null)
			{
				Vector3 pos = loading_indicator.transform.localPosition;
				loading_indicator.transform.localPosition = new Vector3(pos.x, pos.y, -1.7F);
				loading_indicator.SetActive(true);
			
				GameObject FB_Black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
				FB_Black.renderer.material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
				FB_Black.transform.localPosition = new Vector3(0.0F, 0.0F , -8.2F);
				FB_Black.SetActive(true);
				yield return new WaitForSeconds(0.5f);
				FB_Black.renderer.material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
			}
		}
	}

	//in-app : Detect Touch Event
	IEnumerator touch_handler(GameObject hit)
	{
		// Coin row tap: it counts only on the coins screen, for a child of a btnCoinsId_ button,
		// with the gate open. The gate closes at once, so repeat taps during the 0.5 s animation
		// are ignored.
		if (isPressCoins && ((hit.transform.parent).gameObject.name).Contains("btnCoinsId_") && allow_click)
		{
			if (s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			
			allow_click = false;

			string objname = hit.transform.name;
			
			// The last two characters of the tapped child's name give the row, so a name ending in
			// "03" gives row 3 and list index 2.
			SelectId = int.Parse(objname.Substring(objname.Length - 2, 2));

			iTween.PunchScale(hit.transform.gameObject , iTween.Hash("x",0.8,"y",-0.8 , "easeType" , "linear" , "time" , 1));

			iTween.PunchScale(hit.transform.parent.FindChild("coin_id_0" + SelectId).gameObject , iTween.Hash("x",0.8,"y",-0.8 , "easeType" , "linear" , "time" , 1));

			// The amount to credit is read back from the row's count label with every non-digit
			// removed, so "12,500" becomes 12500.
			int sendInappValue = int.Parse((System.Text.RegularExpressions.Regex.Replace(hit.transform.parent.FindChild("details_0"+ SelectId).GetComponent<tk2dTextMesh>().text , "[^0-9]", "")));

			yield return new WaitForSeconds(0.5f);

			// Without internet nothing is bought: an error popup opens and the location keys are
			// cleared. The gate stays closed on that path.
			if (s_mainCamera.isInternetAvailable())
			{

				// The product id and amount go into PlayerPrefs, and OnPurchaseCompleted and
				// OnPurchaseFailed read them back after the store answers.
				InAppProductId = mListInAppCoinsDetail[SelectId - 1]._inAppId.ToString();

				PlayerPrefs.SetInt("ClickedInappValue", sendInappValue);
				PlayerPrefs.SetString("clicked_inappItem" , mListInAppCoinsDetail[SelectId - 1]._inAppId.ToString());

				// A purchase only starts here for the google store. In test mode the fixed test id
				// is bought instead of the row's id, and the completion handler then credits by
				// ClickedInappUnit.
				if (SocialHandler.AppStore == "google")
				{
					if (s_mainCamera.testMode == 0)
					{
						Prime31.IAP.purchaseConsumableProduct(mListInAppCoinsDetail[SelectId - 1]._inAppId.ToString(), (success, error) =>
						{
							// The callback acts only while GotInappResponce is "Clicked", which is
							// also the default when the key is missing. A result that arrives
							// after OnPurchaseFailed has marked the tap as answered is ignored.
							if (PlayerPrefs.GetString("GotInappResponce", "Clicked") == "Clicked")
							{
								if (success)
								{
									onindicatorClose();
									// The product id is read again from the list and SelectId when
									// the callback runs, so it names the row selected at that
									// moment.
									OnPurchaseCompleted(mListInAppCoinsDetail[SelectId - 1]._inAppId.ToString());
								}
								else
								{
									onindicatorClose();
									OnPurchaseFailed();
								}
							}
						});
					}
					else
					{
						Prime31.IAP.purchaseConsumableProduct("android.test.purchased", (success, error) => 
						{
							if (PlayerPrefs.GetString("GotInappResponce", "Clicked") == "Clicked")
							{
								if (success)
								{
									onindicatorClose();
									OnPurchaseCompleted("android.test.purchased");
								}
								else
								{
									onindicatorClose();
									OnPurchaseFailed();
								}
							}
						});
					}
				}
				
				// ClickedInappUnit lets the completion handler credit coins when the test id is
				// bought.
				PlayerPrefs.SetString("ClickedInappUnit" , "Coins");
				
				// Marks the tap as waiting for an answer, the state the callbacks check.
				PlayerPrefs.SetString("GotInappResponce" , "Clicked");
				
				Camera.main.SendMessage("INappTimeOut");
			
				s_mainCamera.increase_count = 0;
				
				// Shows the loader and backdrop while the store works.
				StartCoroutine(showIndicator());

				// The first coin tap ever logs the first-click event with the amount; every later
				// tap logs the second-click event.
				if (PlayerPrefs.GetInt("firstCoinsIAPClicked" , 0) == 0)
				{
					PlayerPrefs.SetInt("firstCoinsIAPClicked" , 1);
					string Dollar = System.Text.RegularExpressions.Regex.Replace(hit.transform.parent.transform.Find("details_0" + SelectId).GetComponent<tk2dTextMesh>().text , "[^0-9]", "");
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased" , "01_First_IAP_Clicked" , "Coins " + Dollar);
				}
				else
				{
					string Dollar = System.Text.RegularExpressions.Regex.Replace(hit.transform.parent.transform.Find("details_0" + SelectId).GetComponent<tk2dTextMesh>().text , "[^0-9]", "");
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased" , "03_Second_IAP_Clicked" , "Coins " + Dollar);
				}

				// The coin click location is logged only when one was stored.
				if (PlayerPrefs.GetString("coinIAPLocation" , string.Empty) != null && PlayerPrefs.GetString("coinIAPLocation" , string.Empty) != string.Empty)
				{
					SocialHandler.FLURRYHALPER("In App Purchase Location" , "01_Coin_Item_Clicked_Location" , PlayerPrefs.GetString("coinIAPLocation" , string.Empty));
				}

				// coinsItemClickedCount counts every coin row tap that reached the store step.
				int coins_purchaseCount = PlayerPrefs.GetInt("coinsItemClickedCount", 0);
				coins_purchaseCount = coins_purchaseCount + 1;
				PlayerPrefs.SetInt("coinsItemClickedCount", coins_purchaseCount);
			}
			else
			{
				GameObject connectionerror = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connectionerror.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f; 
				Camera.main.SendMessage("OpenPopUps" , connectionerror);
				
				PlayerPrefs.SetString("energyIAPLocation" , string.Empty);
				
				PlayerPrefs.SetString("gemsIAPLocation" , string.Empty);
				
				PlayerPrefs.SetString("coinIAPLocation" , string.Empty);
			}
		}
		else if (isPressGems && ((hit.transform.parent).gameObject.name).Contains("btnGemsId_") && allow_click)
		{
			if (s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			
			allow_click = false;
			
			string objname = hit.transform.name;
			
			SelectId = int.Parse(objname.Substring(objname.Length - 2, 2));
			
			iTween.PunchScale(hit.transform.gameObject , iTween.Hash("x",0.8,"y",-0.8 , "easeType" , "linear" , "time" , 1));
			iTween.PunchScale(hit.transform.parent.FindChild("coin_id_0" + SelectId).gameObject , iTween.Hash("x",0.8,"y",-0.8 , "easeType" , "linear" , "time" , 1));
			int sendInappValue = int.Parse((System.Text.RegularExpressions.Regex.Replace(hit.transform.parent.FindChild("details_0"+ SelectId).GetComponent<tk2dTextMesh>().text , "[^0-9]", "")));
			
			yield return new WaitForSeconds(0.5f);
			
			if (s_mainCamera.isInternetAvailable())
			{
				InAppProductId = mListInAppGemsDetail[SelectId - 1]._inAppId.ToString();
			
				PlayerPrefs.SetInt("ClickedInappValue", sendInappValue);
				PlayerPrefs.SetString("clicked_inappItem" , mListInAppGemsDetail[SelectId - 1]._inAppId.ToString());

				if (SocialHandler.AppStore == "google")
				{
					if (s_mainCamera.testMode == 0)
					{
						Prime31.IAP.purchaseConsumableProduct(mListInAppGemsDetail[SelectId - 1]._inAppId.ToString(), (success, error) =>
						{
							if (PlayerPrefs.GetString("GotInappResponce", "Clicked") == "Clicked")
							{
								if (success)
								{
									onindicatorClose();
									OnPurchaseCompleted(mListInAppGemsDetail[SelectId - 1]._inAppId.ToString());
								}
								else
								{
									onindicatorClose();
									OnPurchaseFailed();
								}
							}
						});
					}
					else
					{
						Prime31.IAP.purchaseConsumableProduct("android.test.purchased", (success, error) =>
						{
							if (PlayerPrefs.GetString("GotInappResponce", "Clicked") == "Clicked")
							{
								if (success)
								{
									onindicatorClose();
									OnPurchaseCompleted("android.test.purchased");
								}
								else
								{
									onindicatorClose();
									OnPurchaseFailed();
								}
							}
						});
					}
				}
				
				PlayerPrefs.SetString("ClickedInappUnit" , "Gems");
				
				PlayerPrefs.SetString("GotInappResponce" , "Clicked");
				
				Camera.main.SendMessage("INappTimeOut");
				
				s_mainCamera.increase_count = 0;
				
				StartCoroutine(showIndicator());

				if (PlayerPrefs.GetInt("firstGemsIAPClicked" , 0) == 0)
				{
					PlayerPrefs.SetInt("firstGemsIAPClicked" , 1);
					string Dollar = System.Text.RegularExpressions.Regex.Replace(hit.transform.parent.transform.Find("details_0" + SelectId).GetComponent<tk2dTextMesh>().text , "[^0-9]", "");
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased" , "01_First_IAP_Clicked" , "Gems " + Dollar);
				}
				else
				{
					string Dollar = System.Text.RegularExpressions.Regex.Replace(hit.transform.parent.transform.Find("details_0" + SelectId).GetComponent<tk2dTextMesh>().text , "[^0-9]", "");
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased" , "03_Second_IAP_Clicked" , "Gems " + Dollar);
				}

				// An energy location logs the stored gems location, defaulting to "Out Of Energy";
				// otherwise a stored gems location is logged if present.
				if(PlayerPrefs.GetString("energyIAPLocation" , string.Empty) != null && PlayerPrefs.GetString("energyIAPLocation" , string.Empty) != string.Empty)
				{
					SocialHandler.FLURRYHALPER("In App Purchase Location" , "03_Gems_Item_Clicked_Location" , PlayerPrefs.GetString("gemsIAPLocation" , "Out Of Energy"));
				}
				else if (PlayerPrefs.GetString("gemsIAPLocation" , string.Empty) != null && PlayerPrefs.GetString("gemsIAPLocation" , string.Empty) != string.Empty)
				{
					SocialHandler.FLURRYHALPER("In App Purchase Location" , "03_Gems_Item_Clicked_Location" , PlayerPrefs.GetString("gemsIAPLocation" , string.Empty));
				}

				int gems_purchaseCount = PlayerPrefs.GetInt("gemsItemClickedCount", 0);
				gems_purchaseCount = gems_purchaseCount + 1;
				PlayerPrefs.SetInt("gemsItemClickedCount", gems_purchaseCount);
			}
			else
			{
				GameObject connectionerror = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connectionerror.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f; 
				Camera.main.SendMessage("OpenPopUps" , connectionerror);
				
				PlayerPrefs.SetString("energyIAPLocation" , string.Empty);
				
				PlayerPrefs.SetString("gemsIAPLocation" , string.Empty);
				
				PlayerPrefs.SetString("coinIAPLocation" , string.Empty);
			}
		}
		#region Refill Screen
		else if (isPressCoinsRe && hit.name == "btn_refill" && allow_click)
		{
			allow_click = false;

			if (s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			
			iTween.PunchScale(hit.transform.gameObject , iTween.Hash("x",0.8,"y",-0.8 , "easeType" , "linear" , "time" , 1));
			
			yield return new WaitForSeconds(0.5f);
			if (s_mainCamera.isInternetAvailable())
			{								
				InAppProductId = mListInAppCoinsDetail[SelectId]._inAppId.ToString();

				if (s_mainCamera.testMode == 0)
				{
					Prime31.GoogleIAB.purchaseProduct(mListInAppCoinsDetail[SelectId]._inAppId.ToString(), Payload.generatePayload());
				}
				else
				{
					Prime31.GoogleIAB.purchaseProduct("android.test.purchased", Payload.generatePayload());
				}
			
				PlayerPrefs.SetString("ClickedInappUnit" , "Coins");
				
				s_mainCamera.increase_count = 0;
			}
			else
			{
				GameObject connectionerror = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connectionerror.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f; 
				Camera.main.SendMessage("OpenPopUps" , connectionerror);
				
				PlayerPrefs.SetString("energyIAPLocation" , string.Empty);
				
				PlayerPrefs.SetString("gemsIAPLocation" , string.Empty);
				
				PlayerPrefs.SetString("coinIAPLocation" , string.Empty);
			}
		}
		else if (isPressGemsRe && hit.name == "btn_refill" && allow_click)
		{
			allow_click = false;
			
			if (s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			
			iTween.PunchScale(hit.transform.gameObject , iTween.Hash("x",0.8,"y",-0.8 , "easeType" , "linear" , "time" , 1));
			
			yield return new WaitForSeconds(0.5f);
			if (s_mainCamera.isInternetAvailable())
			{				
				InAppProductId = mListInAppGemsDetail[SelectId]._inAppId.ToString();

				if (s_mainCamera.testMode == 0)
				{
					Prime31.GoogleIAB.purchaseProduct(mListInAppGemsDetail[SelectId]._inAppId.ToString(), Payload.generatePayload());
				}
				else
				{
					Prime31.GoogleIAB.purchaseProduct("android.test.purchased", Payload.generatePayload());
				}

				PlayerPrefs.SetString("ClickedInappUnit" , "Gems");
				
				s_mainCamera.increase_count = 0;
			}
			else
			{
				GameObject connectionerror = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connectionerror.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f; 
				Camera.main.SendMessage("OpenPopUps" , connectionerror);
				
				PlayerPrefs.SetString("energyIAPLocation" , string.Empty);
				
				PlayerPrefs.SetString("gemsIAPLocation" , string.Empty);
				
				PlayerPrefs.SetString("coinIAPLocation" , string.Empty);
			}
		}
		#endregion
	}
	
	void Update()
	{
		// Only the first touch is used. A raycast of up to 10 units picks the object, and the tap
		// is handled when the touch ends or is cancelled over it.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			RaycastHit hit;

			if(Physics.Raycast(ray , out hit , 10.0F))
			{
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					// The back button starts OnBackPress with its parent, the shop root. Any other
					// hit goes to touch_handler, which ignores objects that are not shop buttons.
					if (hit.transform.name == "btn_back" && allow_click)
					{
						StartCoroutine(OnBackPress(hit.transform.parent.gameObject));

						// Tracks type 3 users leaving without buying: a natural visit moves
						// whalesButNotPurchase from 0 to 1, and the next exit moves it from 1 to
						// 2.
						if (s_userCategory.mlist_userCategory[0].userType == 3)
						{
							if (PlayerPrefs.GetString("shopVisit_Type") == "natural" && PlayerPrefs.GetInt("whalesButNotPurchase" , 0) == 0)
							{
								PlayerPrefs.SetInt("whalesButNotPurchase" , 1);
							}
							else if (PlayerPrefs.GetInt("whalesButNotPurchase" , 0) == 1)
							{
								PlayerPrefs.SetInt("whalesButNotPurchase" , 2);
							}
						}


						iTween.PunchScale(hit.transform.gameObject , iTween.Hash("x",0.8,"y",-0.8 , "easeType" , "linear" , "time" , 1));
					}
					else
					{
						StartCoroutine(touch_handler(hit.transform.gameObject));
					}
				}
			}
		}
		
		// Escape acts like the back button when back presses are allowed and a shop is open;
		// setting animateButton to 1 tells OnBackPress not to animate the on-screen button.
		if (Input.GetKeyUp(KeyCode.Escape) && allow_click)
		{
			if (s_touch_handler.allow_backPress)
			{
				if (transform.childCount > 0)
				{
					allow_click = false;
					animateButton = 1;

					if (s_userCategory.mlist_userCategory[0].userType == 3)
					{
						if (PlayerPrefs.GetString("shopVisit_Type") == "natural" && PlayerPrefs.GetInt("whalesButNotPurchase" , 0) == 0)
						{
							PlayerPrefs.SetInt("whalesButNotPurchase" , 1);
						}
						else if (PlayerPrefs.GetInt("whalesButNotPurchase" , 0) == 1)
						{
							PlayerPrefs.SetInt("whalesButNotPurchase" , 2);
						}
					}

					StartCoroutine(OnBackPress(transform.GetChild(0).gameObject));
				}
			}
		}
	}

	//in-app:Back to the previous Screen after pressing mobile Escape btn
	IEnumerator OnBackPress(GameObject go)
	{
		// Closes the gate first so no tap or second back press runs during the exit waits, then
		// clears the purchase location keys.
		allow_click = false;
		PlayerPrefs.SetString("energyIAPLocation" , string.Empty);
		
		PlayerPrefs.SetString("gemsIAPLocation" , string.Empty);
		
		PlayerPrefs.SetString("coinIAPLocation" , string.Empty);

		// The sound and punch play only for a touch exit, and only if a btn_back exists in the
		// scene.
		if (GameObject.Find("btn_back") != null && animateButton == 0)
		{
			if (s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			
			iTween.PunchScale(GameObject.Find("btn_back") , iTween.Hash("x",0.8,"y",-0.8 , "easeType" , "linear" , "time" , 1));
			yield return new WaitForSeconds(0.5f);
		}

		animateButton = 0;
		// DontRequireReceiver keeps the call from logging an error when no component handles
		// resetPowerValues.
		Camera.main.SendMessage("resetPowerValues", SendMessageOptions.DontRequireReceiver);
		s_levelPower.levelPower_Active = false;
		// Episode number from LevelEditor.EditLevel_ID at 20 levels per episode, rounded up: "41"
		// gives 2.05, so episode 3, while "40" gives 2.
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20.0f);
		 
		// A non-empty last_Screen chooses the screen to restore. Most branches close the shop,
		// wait out the close time, then open the earlier popup. Branches that clear last_Screen
		// let the next exit fall through to the game_mode paths; the others leave it set.
		if (ShopDetails_Weapon.last_Screen != string.Empty)
		{
			// Reopens the power screen after refreshing its data, and lets the cannon move again.
			if (ShopDetails_Weapon.last_Screen == "power_screen")
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				
				GameObject temp = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				temp.SendMessage("showData");
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps", temp);
				s_levelPower.level_power_flag = false;
				temp = null;
				
				ShopDetails_Weapon.last_Screen = string.Empty;
				scr_CannonMove.allowCannonMove = 1;
			}
			else if (ShopDetails_Weapon.last_Screen == "power_screen_Energy")
			{
				// Returns to a new WantMoreEnergy popup, told that it came from the power screen.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				
				s_energy_pop_up.lastScreen = "power_screen_Energy";
				GameObject energyUp = (GameObject)Instantiate(Resources.Load("prefab/WantMoreEnergy"));
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps", energyUp);
				
				ShopDetails_Weapon.last_Screen = string.Empty;
				energyUp = null;
			}
		
			else if (ShopDetails_Weapon.last_Screen == "secondChance")
			{
				// Unpauses play and opens a new level_failed popup.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				scr_MC_Play.Pause_active = 0;
				yield return new WaitForSeconds(0.3f);
				
				GameObject level_failed = (GameObject) Instantiate(Resources.Load("prefab/level_failed"));
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps", level_failed);
				level_failed = null;

				ShopDetails_Weapon.last_Screen = string.Empty;
			}
			else if (ShopDetails_Weapon.last_Screen == "level_screen")
			{
				// Closes the shop and re-enables menu clicks without waiting.
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps", go);
				s_menu_scroll.do_click = 0;
				ShopDetails_Weapon.last_Screen = string.Empty;
			}
			else if (ShopDetails_Weapon.last_Screen == "level_completed" || ShopDetails_Weapon.last_Screen == "level_failed")
			{
				// Returns to the main menu: gameplay_top's children are deactivated while it stays
				// active, and the menu buttons, energy button, main screen, its scripts and the
				// menu audio are turned back on.
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.5f);
				
				scr_MC_Play.game_mode = 0;

				GameObject temp = GameObject.Find("gameplay_top").gameObject;
				temp.SetActiveRecursively(false);
				temp.active = true;

				GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
				GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);				
				
				GameObject.Find("menu").transform.FindChild("main_screen").gameObject.SetActiveRecursively(true);
				GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
				GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				GameObject.Find("menu").audio.enabled = true;
				
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_menu_scroll.pop_up_Flag = false;
			}
			else if (ShopDetails_Weapon.last_Screen == "zombie_Completed")
			{
				// Slides the existing level_completed screen in from x 20 and asks it to reassign
				// its data.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				
				GameObject temp = GameObject.Find("level_completed");
				temp.transform.position = new Vector3(20.0F , 0.0F , -5.0F);
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps", temp);
				temp.SendMessage("reassignData");

				ShopDetails_Weapon.last_Screen = string.Empty;
				temp = null;
			}
			else if (ShopDetails_Weapon.last_Screen == "zombie_Failed")
			{
				// Re-enables the existing level_failed popup and brings it back from x 20.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				
				GameObject temp = GameObject.Find("level_failed(Clone)");
				temp.SendMessage("setBool");
				temp.transform.position = new Vector3(20.0F , 0.0F , -5.0F);
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps", temp);
				ShopDetails_Weapon.last_Screen = string.Empty;
				temp = null;
			}
			else if (ShopDetails_Weapon.last_Screen == "dailySpin")
			{
				// Reopens the daily spin and hides the FB_Black backdrop if it is still active.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);

				GameObject obj = (GameObject) Instantiate(Resources.Load("prefab/DailySpin_Root"));
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps", obj);

				GameObject FB_black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;

				if (FB_black.activeSelf)
				{
					FB_black.SetActive(false);
				}
				
				FB_black =  null;
				obj = null;
				ShopDetails_Weapon.last_Screen = string.Empty;
			}
			else if (ShopDetails_Weapon.last_Screen == "FBoutOfEnergy")
			{
				// Opens a new energy popup in place of the shop.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				
				GameObject FbEnergyPopup = (GameObject) Instantiate(Resources.Load("prefab/energy_pop_up"));
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps", FbEnergyPopup);
				FbEnergyPopup = null;
				ShopDetails_Weapon.last_Screen = string.Empty;
			}
			else if (ShopDetails_Weapon.last_Screen == "goal_click")
			{
				// Opens a new goal screen in place of the shop.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				
				GameObject goalScreen = (GameObject) Instantiate(Resources.Load("prefab/goalScreen"));
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps", goalScreen);
				
				goalScreen = null;
				ShopDetails_Weapon.last_Screen = string.Empty;
			}
			else if (ShopDetails_Weapon.last_Screen == "EpisodInApp" || ShopDetails_Weapon.last_Screen == "LabUnlockInapp")
			{
				// Closes the shop and re-enables the main menu's scrolling and episode touches;
				// last_Screen stays set.
				s_touch_handler.closePopupTime = 0.5f;
				
				if (go != null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}
				
				yield return new WaitForSeconds(0.3f);
				
				GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
				GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_menu_scroll.pop_up_Flag = false;
				s_menu_scroll.do_click = 0;
			}
			else if (ShopDetails_Weapon.last_Screen == "allLevelComplete")
			{
				// Reopens the existing allLevelComplete popup and re-enables it; one must exist in
				// the scene.
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				
				Camera.main.SendMessage("OpenPopUps", GameObject.Find("allLevelComplete(Clone)"));
				GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
			}
			else if (ShopDetails_Weapon.last_Screen == "MainScreen")
			{
				// Chooses the follow-up by energy: 0 opens the energy popup and below 10 opens
				// WantMoreEnergy. Otherwise whichever menu screen is active is refreshed or has
				// its clicks re-enabled, checked in the order main, power, level.
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				
				s_touch_handler.openPopupTime = 0.3f;

				GameObject want_energy = null;
				if (s_mainCamera.energy == 0)
				{
					want_energy = (GameObject) Instantiate(Resources.Load("prefab/energy_pop_up"));
				}
				else if (s_mainCamera.energy < 10)
				{
					want_energy = (GameObject) Instantiate(Resources.Load("prefab/WantMoreEnergy"));
				}
				else if (GameObject.Find("menu").transform.FindChild("main_screen").transform.gameObject.activeSelf)
				{
					s_menu_scroll.do_click = 0;
					s_menu_scroll.pop_up_Flag = false;
				}
				else if (GameObject.Find("menu").transform.FindChild("power_screen").gameObject.activeSelf)
				{
					GameObject.Find("menu").transform.FindChild("power_screen").SendMessage("showData");
				}
				else if (GameObject.Find("menu").transform.FindChild("level_screen").gameObject.activeSelf)
				{
					s_menu_scroll.do_click = 0;
					s_menu_scroll.pop_up_Flag = false;
				}

				if (want_energy != null)
				{
					s_energy_pop_up.lastScreen = "MainScreen";
					Camera.main.SendMessage("OpenPopUps", want_energy);
				}
				
				want_energy = null;
				ShopDetails_Weapon.last_Screen = string.Empty;
			}
			else if (ShopDetails_Weapon.last_Screen == "level-Failed-Zombies" || ShopDetails_Weapon.last_Screen == "level-Failed-CoinGems")
			{
				// Slides an existing level_failed popup back to x 0 and re-enables it, if one
				// exists.
				s_touch_handler.closePopupTime = 0.3f;

				if (go != null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}

				if (GameObject.Find("level_failed(Clone)") != null)
				{
					iTween.MoveTo(GameObject.Find("level_failed(Clone)"), iTween.Hash("x" , 0 , "time" , 0.3 , "easeType" , "easeInBack"));
					GameObject.Find("level_failed(Clone)").SendMessage("setBool");
				}
			}
			else if (ShopDetails_Weapon.last_Screen == "labPassConnectionError")
			{
				// Reopens the lab pass popup after 0.2 s, creating it only when none exists and
				// sliding the existing one back otherwise.
				s_touch_handler.closePopupTime = 0.3f;
				
				if (go != null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}

				s_touch_handler.openPopupTime = 0.3f;
				yield return new WaitForSeconds(0.2f);

				if (GameObject.Find("labPass_pop_up_New(Clone)") == null)
				{
					GameObject labpasspopup = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up_New"));
					Camera.main.SendMessage("OpenPopUps", labpasspopup);
					labpasspopup = null;
				}
				else
				{
					iTween.MoveTo(GameObject.Find("labPass_pop_up_New(Clone)"), iTween.Hash("x" , 0 , "time" , 0.3 , "easeType" , "easeInBack"));
				}
			}
			else if (ShopDetails_Weapon.last_Screen == "halloweenUnlock" || ShopDetails_Weapon.last_Screen == "halloweenLevelComplete")
			{
				// Closes the shop and re-enables menu clicks; last_Screen stays set.
				s_touch_handler.closePopupTime = 0.5f;

				if (go != null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}
				
				s_menu_scroll.pop_up_Flag = false;
				s_menu_scroll.do_click = 0;
			}
		}
		else if (scr_MC_Play.game_mode == 0)
		{
			// With no last_Screen, game_mode 0 returns to the menu and hides the balck_back
			// overlay.
			s_touch_handler.closePopupTime = 0.5f;
			
			if (go != null)
			{
				Camera.mainCamera.SendMessage("ClosePopUps", go);
			}

			yield return new WaitForSeconds(0.3f);

			s_menu_scroll.do_click = 0;
			s_menu.episod_rays = true;
			s_menu_scroll.pop_up_Flag = false;
			GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
		}
		else if (scr_MC_Play.game_mode == 1)
		{
			// In gameplay, zombiTarget picks the follow-up: 0 shows level completed, below 0
			// creates level failed, and above 0 resumes play.
			scr_MC_Play.Pause_active = 0;

			if (scr_MC_Play.zombiTarget == 0)
			{
				s_touch_handler.closePopupTime = 0.5f;
				
				if (go != null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}
			
				GameObject levelComplete = GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
				levelComplete.SetActiveRecursively(true);
				levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
				levelComplete.SendMessage("init_levelComplete");
				levelComplete = null;
			}
			else if (scr_MC_Play.zombiTarget < 0)
			{
				s_touch_handler.closePopupTime = 0.3f;

				if (go !=null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}
				Instantiate(Resources.Load("prefab/level_failed"));
			}
			else
			{
				s_touch_handler.closePopupTime = 0.5f;

				if (go != null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}

				// Resuming restores each non-kinematic zombie's stored SleepVelocity on it and on
				// its rigidbody children, then wakes every rigidbody in the scene and lets the
				// cannon take touches and move again. A UnityException from one zombie is logged
				// and the loop goes on.
				foreach (GameObject GPO in FindObjectsOfType(typeof(GameObject)))
				{
					if (GPO.GetComponent<Rigidbody>() != null)
					{
						try
						{
							if (GPO.gameObject.GetComponent<scr_Zombi>() != null)
							{
								Vector3 SleepVelocity = GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity;								
								if (!GPO.rigidbody.isKinematic)
								{
									GPO.gameObject.rigidbody.velocity = SleepVelocity;
									foreach (Transform t in GPO.transform)
									{
										if (t.GetComponent<Rigidbody>() != null)
										{
											t.rigidbody.velocity = SleepVelocity;
										}
									}
								}
							}
						}
						catch(UnityException ue)
						{
							Debug.LogError("Error : " + ue.StackTrace);
						}
						
						GPO.rigidbody.WakeUp();
					}
				}
				scr_CannonMove.allowTouch = 1;
				scr_CannonMove.allowCannonMove = 1;
				scr_MC_Play.Pause_active = 0;
			}
		}

		// An exit after an energy-refill tap logs the cancellation once and clears the flag.
		if (PlayerPrefs.GetInt("energyInappClicked" , 0) == 1)
		{
			PlayerPrefs.SetInt("energyInappClicked" , 0);
			SocialHandler.FLURRYHALPER("Energy" , "Energy_Refill_Screen_Action" , "Energy Refill Out Of Gems Cancelled & Come Back Later");
		}

		// Finally this component removes itself and a ShopDetails_Weapon is added to the same
		// GameObject. Destroy takes effect at the end of the frame, so the lines after it still
		// run.
		Camera.main.SendMessage("onindicatorClose");
		if (transform.GetComponent("ShopDetails_discount") != null)
		{
			Destroy(transform.gameObject.GetComponent<ShopDetails_discount>());
		}
		transform.gameObject.AddComponent<ShopDetails_Weapon>();
	}
}
