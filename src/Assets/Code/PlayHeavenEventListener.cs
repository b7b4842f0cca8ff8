/*
 * Connects PlayHaven SDK callbacks to the game's shop screens, saved offer state and event
 * reporting. OnEnable subscribes fifteen handlers on PlayHavenManager.instance and OnDisable
 * removes the same fifteen; eleven of them only write a log line. The dismiss, content-error and
 * purchase handlers, plus onSelfDismiss_Func, branch on the static callingScreen. They report the
 * offer through SocialHandler.FLURRYHALPER, swap shop objects between their normal and discount
 * components, and read and write PlayerPrefs keys such as offerActivated and SpecialOffer. The
 * static addLoaded flag is set to 1 when content is about to display and reset to 0 when those
 * handlers finish, so the dismiss paths report a view only after a display was announced.
 */
using UnityEngine;
using PlayHaven;

public class PlayHeavenEventListener : MonoBehaviour
{
	/// <summary>
	/// Names the screen that started the current PlayHaven request, and every branch compares it
	/// with literal strings. It starts as null, and null never equals string.Empty, so the "empty
	/// caller" branches run only after this field is explicitly set to "". A null or unknown value
	/// takes the non-weekly branch and matches none of its screen cases.
	/// </summary>
	static public string callingScreen = null;
	
	/// <summary>
	/// Cached in OnEnable so that OnDisable unsubscribes from the same manager instance it
	/// subscribed to.
	/// </summary>
	private PlayHavenManager playHaven;
	/// <summary>
	/// Display flag shared by all handlers: OnPlayHavenWillDisplayContent sets it to 1, and the
	/// dismiss, error and purchase handlers reset it to 0 as their last step. Values other than 0
	/// and 1 are never written here.
	/// </summary>
	public static int addLoaded;
	
	void OnEnable()
	{
		// PlayHavenManager.instance must already exist when this component is enabled; if it is
		// null, the first += throws and none of the handlers are attached.
		playHaven = PlayHavenManager.instance;
		// Each += here has a matching -= in OnDisable. Adding an event to one list but not the
		// other leaves a handler attached to a disabled or destroyed object, or leaves the removal
		// with nothing to remove.
		playHaven.OnBadgeUpdate += OnPlayHavenBadgeUpdate;
		playHaven.OnDismissContent += OnPlayHavenDismissContent;
		playHaven.OnDismissCrossPromotionWidget += OnPlayHavenDismissCrossPromotionWidget;
		playHaven.OnErrorCancelRequest += OnPlayHavenErrorCancelRequest;
		playHaven.OnErrorContentRequest += OnPlayHavenErrorContentRequest;
		playHaven.OnErrorCrossPromotionWidget += OnPlayHavenErrorCrossPromotionWidget;
		playHaven.OnErrorMetadataRequest += OnPlayHavenErrorMetadataRequest;
		playHaven.OnErrorOpenRequest += OnPlayHavenErrorOpenRequest;
		playHaven.OnPurchasePresented += OnPlayHavenPurchasePresented;
		playHaven.OnRequestCompleted += OnPlayHavenRequestCompleted;
		playHaven.OnRewardGiven += OnPlayHavenRewardGiven;
		playHaven.OnSuccessCancelRequest += OnPlayHavenSuccessCancelRequest;
		playHaven.OnSuccessOpenRequest += OnPlayHavenSuccessOpenRequest;
		playHaven.OnSuccessPreloadRequest += OnPlayHavenSuccessPreloadRequest;
		playHaven.OnWillDisplayContent += OnPlayHavenWillDisplayContent;
	}
	
	void OnDisable()
	{
		// Removal mirrors OnEnable line for line, so re-enabling the component does not attach the
		// handlers twice.
		playHaven.OnBadgeUpdate -= OnPlayHavenBadgeUpdate;
		playHaven.OnDismissContent -= OnPlayHavenDismissContent;
		playHaven.OnDismissCrossPromotionWidget -= OnPlayHavenDismissCrossPromotionWidget;
		playHaven.OnErrorCancelRequest -= OnPlayHavenErrorCancelRequest;
		playHaven.OnErrorContentRequest -= OnPlayHavenErrorContentRequest;
		playHaven.OnErrorCrossPromotionWidget -= OnPlayHavenErrorCrossPromotionWidget;
		playHaven.OnErrorMetadataRequest -= OnPlayHavenErrorMetadataRequest;
		playHaven.OnErrorOpenRequest -= OnPlayHavenErrorOpenRequest;
		playHaven.OnPurchasePresented -= OnPlayHavenPurchasePresented;
		playHaven.OnRequestCompleted -= OnPlayHavenRequestCompleted;
		playHaven.OnRewardGiven -= OnPlayHavenRewardGiven;
		playHaven.OnSuccessCancelRequest -= OnPlayHavenSuccessCancelRequest;
		playHaven.OnSuccessOpenRequest -= OnPlayHavenSuccessOpenRequest;
		playHaven.OnSuccessPreloadRequest -= OnPlayHavenSuccessPreloadRequest;
		playHaven.OnWillDisplayContent -= OnPlayHavenWillDisplayContent;
	}
	
	// callback handlers
	void OnPlayHavenBadgeUpdate(int requestId, string badge)
	{
		// Log-only handler; it changes no state, and the same holds for the other handlers that
		// contain just a Debug.Log call.
		Debug.Log("OnBadgeUpdate : =>  RequestID : " + requestId + " :: Badge : " + badge);
	}
	
	void OnPlayHavenDismissCrossPromotionWidget()
	{
		Debug.Log("OnDismissCrossPromotionWidget");
	}
	
	void OnPlayHavenErrorCancelRequest(int requestId)
	{
		Debug.Log("OnErrorCancelRequest ::::::::::::::::::: =>  RequestID : " + requestId);
	}
	
	/*callback for errors*/
	void OnPlayHavenErrorContentRequest(int requestId, PlayHaven.Error error)
	{
		// A failed content request runs the same restore logic as a dismissal, so the screen that
		// asked for the offer returns to its normal, non-discount state.
		Debug.Log("OnDismissContent : =>  RequestID ::::::::::::::::::::: " + requestId + " :: DismissType : " + error);
		
		// Any caller except the weekly game-launch offer, including null, takes this branch: it
		// clears SpecialOffer, reports a view if content was displayed, restores the calling
		// screen, and finally clears offerActivated.
		if(callingScreen != "weekDayOffer_Gamelaunch")
		{
			PlayerPrefs.SetString("SpecialOffer", string.Empty);
			
			// Reports only when content was announced by OnPlayHavenWillDisplayContent, so a
			// request that failed before showing anything records no view.
			if(addLoaded == 1)
			{
				string offerId = PlayerPrefs.GetString("offerActivated",string.Empty);
				
				// An empty offerActivated skips all reporting below, although addLoaded is still
				// reset at the end of this block.
				if(PlayerPrefs.GetString("offerActivated",string.Empty) != string.Empty )
				{
					SocialHandler.FLURRYHALPER(offerId, "User_Action", "View");
					
					SocialHandler.FLURRYHALPER("Playhaven Offer", "offerId",offerId);	
					
					// Indexes element 0 of mlist_userCategory, so that list must hold at least one
					// entry or this line throws. userType 0 to 3 maps to NonPurchasing, Regular,
					// Shark and Whales; any other value sends no category event.
					if(s_userCategory.mlist_userCategory[0].userType == 0)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "NonPurchasing");
					}
					else if(s_userCategory.mlist_userCategory[0].userType == 1)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Regular");
					}
					else if(s_userCategory.mlist_userCategory[0].userType == 2)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Shark");
					}
					else if(s_userCategory.mlist_userCategory[0].userType == 3)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Whales");
					}
					
					// Only the two level-failed callers are reported as Level-Failed; every other
					// caller reaching this point, including the coin, gem and zombie shops, is
					// reported as Shop.
					if(callingScreen == "level-Failed-CoinGems" || callingScreen =="level-Failed-Zombies")
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Level-Failed");
					}
					else
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Shop");
					}
					
					// Reports the saved last_unlocked_level, falling back to 1 when the key has
					// never been saved.
					SocialHandler.FLURRYHALPER("Playhaven Offer", "User's_Current_Level", PlayerPrefs.GetInt("last_unlocked_level",1).ToString());
					
					SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "View");
					
				}
				addLoaded=0;
			}
			
			
			// The zombie shop object carries either s_zombieShop or s_zombieShop_discount.
			// Dismissal returns it to the normal component and reloads screen 1 with an empty
			// offer string. If the object is absent, this falls through to the later callingScreen
			// checks, none of which match "Zombies".
			if(GameObject.Find("zombie_shop(Clone)") != null && callingScreen == "Zombies")
			{
				if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>() != null)
				{
					GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>().loadShopScreen(1,string.Empty);
				}
				else if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>() != null)
				{
					// Destroy removes the component at the end of the frame. The check below asks
					// about the other component type, so it still sees s_zombieShop as missing and
					// adds it.
					Destroy(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>());
					
					if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>() == null)
					{
						GameObject.Find("zombie_shop(Clone)").AddComponent<s_zombieShop>();
						
						GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>().loadShopScreen(1,string.Empty);
					}	
				}
			}
			else if(callingScreen == "level-Failed-CoinGems" || callingScreen == "level-Failed-Zombies")
			{
				if(GameObject.Find("level_failed(Clone)") != null)
				{
					// Puts the level-failed panel at local x 20 and tweens it to x 0 over 0.2
					// seconds. ignoretimescale lets the slide run even when Time.timeScale is 0.
					GameObject.Find("level_failed(Clone)").transform.localPosition=new Vector3(20,0,0);
					
					iTween.MoveTo(GameObject.Find("level_failed(Clone)"),iTween.Hash("x",0,"easeType","linear","ignoretimescale",true,"time",0.2f));
					
					GameObject.Find("level_failed(Clone)").SendMessage("setBool");
					
				}
				
			}
			else if(callingScreen == "Coins" || callingScreen == "Gems" || callingScreen == "Gems-Launch" || callingScreen == "Coins-Launch")
			{
				// Both GameObject.Find("otherScreen") and its "inapp" child must exist, or this
				// line throws before any shop is reloaded.
				GameObject inappPopUp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
				int indexValue=0;
				
				// Gems maps to 2 and Coins maps to 1. Both launch variants map to 0, and 0 skips
				// the reload below, so a dismissal from a launch caller leaves the in-app popup
				// untouched.
				if(callingScreen == "Gems")
				{
					indexValue = 2;
				}
				else if(callingScreen == "Coins")
				{
					indexValue = 1;
				}
				else if(callingScreen == "Gems-Launch")
				{
					indexValue = 0;
				}
				else if(callingScreen == "Coins-Launch")
				{
					indexValue = 0;
				}
				
				if(indexValue!=0)
				{
					if(!inappPopUp.activeSelf)
					{
						inappPopUp.SetActive(true);
					}
					// Reloads the popup with its normal ShopDetails_Weapon component. If it
					// currently carries the discount component, that component is swapped out
					// first. Because Destroy is deferred, both components sit on the object until
					// the frame ends.
					if(inappPopUp.GetComponent<ShopDetails_Weapon>() != null)
					{	
						inappPopUp.GetComponent<ShopDetails_Weapon>().loadShopScreen(indexValue,string.Empty);
					}	
					else if(inappPopUp.GetComponent<ShopDetails_discount>() != null)
					{
						Destroy(inappPopUp.GetComponent<ShopDetails_discount>());
						inappPopUp.AddComponent<ShopDetails_Weapon>();
						inappPopUp.GetComponent<ShopDetails_Weapon>().loadShopScreen(indexValue,string.Empty);
					}	
				}		
			}
			else
			{Debug.LogError("ijn else of purchase present");}
			// Clearing offerActivated here means a later event from another screen does not report
			// this offer id again.
			PlayerPrefs.SetString("offerActivated", string.Empty);
		}
		else if(callingScreen == "weekDayOffer_Gamelaunch" && addLoaded == 1)
		{
			// The weekly offer uses this fixed id instead of reading offerActivated, and both
			// offer keys are cleared before reporting.
			string offerId="offer_1_weeklyspecial";
			
			Debug.LogError("in set flurry in eventListener ondismiss:weekly : , offer_name= "+offerId+string.Empty);
			
			PlayerPrefs.SetString("offerActivated",string.Empty);
			
			PlayerPrefs.SetString("SpecialOffer",string.Empty);
			
			SocialHandler.FLURRYHALPER(offerId, "User_Action", "View");
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "offerId",offerId);	
			
			// Unlike the non-weekly path, each category here is sent twice: once under "Playhaven
			// Offer" and once under the weekly offer id.
			if(s_userCategory.mlist_userCategory[0].userType == 0)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "NonPurchasing");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "NonPurchasing");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 1)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Regular");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Regular");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 2)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Shark");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Shark");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 3)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Whales");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Whales");
				
			}
			
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Game-Launch");
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "User's_Current_Level", PlayerPrefs.GetInt("last_unlocked_level",1).ToString());
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "View");						
			
			// Tears down the launch popup only when s_menu_scroll.do_click is non-zero and
			// pop_up_Flag is set. OnPlayHavenPurchasePresented sets pop_up_Flag for the launch
			// callers. The teardown hides balck_back, resets both statics, and destroys the first
			// child of inapp if there is one.
			if(s_menu_scroll.do_click!=0 && s_menu_scroll.pop_up_Flag)
			{
				if(GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.activeSelf)
				{
					GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
				}
				
				s_menu_scroll.do_click=0;
				
				s_menu_scroll.pop_up_Flag=false;
				if(GameObject.Find("otherScreen").transform.FindChild("inapp").transform.childCount>0)
				{
					Destroy(GameObject.Find("otherScreen").transform.FindChild("inapp").transform.GetChild(0).gameObject);
				}
			}		
		}else if((callingScreen == string.Empty && addLoaded == 0))
		{
			PlayerPrefs.SetString("SpecialOffer", string.Empty);
			
			Camera.main.GetComponent<s_newOffers>().CheckGameLaunchConditions(1);
		}
		else 
		{PlayerPrefs.SetString("SpecialOffer", string.Empty);}
		
		// Reset on every path, so the next request must be announced again by
		// OnPlayHavenWillDisplayContent before any dismiss path reports a view.
		addLoaded=0;
	}
	
	void OnPlayHavenErrorCrossPromotionWidget(int requestId, PlayHaven.Error error)
	{
		Debug.Log("OnErrorCrossPromotionWidget : =>  RequestID : " + requestId + " :: Error : " + error);
	}
	
	void OnPlayHavenErrorMetadataRequest(int requestId, PlayHaven.Error error)
	{
		Debug.Log("OnErrorMetadataRequest : =>  RequestID : " + requestId + " :: Error : " + error);
	}
	
	void OnPlayHavenErrorOpenRequest(int requestId, PlayHaven.Error error)
	{
		Debug.Log("OnErrorOpenRequest : =>  RequestID : " + requestId + " :: Error : " + error);
	}
	
	void OnPlayHavenRequestCompleted(int requestId)
	{
		Debug.Log("OnRequestCompleted ::::::::::::::::::: =>  RequestID : " + requestId);
	}
	
	void OnPlayHavenRewardGiven(int requestId, PlayHaven.Reward reward)
	{
		Debug.Log("OnRewardGiven : =>  RequestID : " + requestId + " :: Reward : " + reward);
	}
	
	void OnPlayHavenSuccessCancelRequest(int requestId)
	{
		Debug.Log("OnSuccessCancelRequest :::::::::::::::::::::: =>  RequestID : " + requestId);
	}
	
	void OnPlayHavenSuccessOpenRequest(int requestId)
	{
		Debug.Log("OnSuccessOpenRequest :::::::::::::::::::::::::::: =>  RequestID : " + requestId);
	}
	
	void OnPlayHavenSuccessPreloadRequest(int requestId)
	{
		Debug.Log("OnSuccessPreloadRequest : =>  RequestID : " + requestId);
	}
	
	void OnPlayHavenWillDisplayContent(int requestId)
	{
		// Marks that content is about to display; the dismiss and error handlers read this flag to
		// decide whether to report a view.
		addLoaded = 1;
		
		Debug.Log("OnWillDisplayContent :::::::::::::::::::::::::: =>  RequestID : " + requestId + "  add Loaded = "+ addLoaded);
	}
	void OnPlayHavenDismissContent(int requestId, DismissType dismissType)
	{
		// Runs when the user closes PlayHaven content. Its branches match
		// OnPlayHavenErrorContentRequest, except that the final empty-caller branch also requires
		// menu/main_screen to be active.
		Debug.Log("OnDismissContent ::::::::::::::::::::::: =>  RequestID : " + requestId + " :: DismissType : " + dismissType);
		
		if(callingScreen != "weekDayOffer_Gamelaunch")
		{
			PlayerPrefs.SetString("SpecialOffer", string.Empty);
			
			// Same gate as in the error handler: view reporting needs addLoaded equal to 1 and a
			// non-empty offerActivated.
			if(addLoaded == 1)
			{
				string offerId = PlayerPrefs.GetString("offerActivated",string.Empty);
				
				if(PlayerPrefs.GetString("offerActivated",string.Empty) != string.Empty )
				{
					SocialHandler.FLURRYHALPER(offerId, "User_Action", "View");
					
					SocialHandler.FLURRYHALPER("Playhaven Offer", "offerId",offerId);	
					
					// Requires at least one entry in mlist_userCategory; userType values outside 0
					// to 3 send no category.
					if(s_userCategory.mlist_userCategory[0].userType == 0)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "NonPurchasing");
					}
					else if(s_userCategory.mlist_userCategory[0].userType == 1)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Regular");
					}
					else if(s_userCategory.mlist_userCategory[0].userType == 2)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Shark");
					}
					else if(s_userCategory.mlist_userCategory[0].userType == 3)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Whales");
					}
					
					if(callingScreen == "level-Failed-CoinGems" || callingScreen =="level-Failed-Zombies")
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Level-Failed");
					}
					else
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Shop");
					}
					
					SocialHandler.FLURRYHALPER("Playhaven Offer", "User's_Current_Level", PlayerPrefs.GetInt("last_unlocked_level",1).ToString());
					
					SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "View");
					
				}
				addLoaded=0;
			}
			
			
			// Restores the zombie shop to s_zombieShop and screen 1 without an offer. This is the
			// reverse of the swap that OnPlayHavenPurchasePresented makes.
			if(GameObject.Find("zombie_shop(Clone)") != null && callingScreen == "Zombies")
			{
				if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>() != null)
				{
					GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>().loadShopScreen(1,string.Empty);
				}
				else if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>() != null)
				{
					Destroy(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>());
					
					if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>() == null)
					{
						GameObject.Find("zombie_shop(Clone)").AddComponent<s_zombieShop>();
						
						GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>().loadShopScreen(1,string.Empty);
					}	
				}
			}
			else if(callingScreen == "level-Failed-CoinGems" || callingScreen == "level-Failed-Zombies")
			{
				if(GameObject.Find("level_failed(Clone)") != null)
				{
					// Slides the level-failed panel back in from x 20 to x 0. This undoes the move
					// to x -20 that the purchase handler makes.
					GameObject.Find("level_failed(Clone)").transform.localPosition=new Vector3(20,0,0);
					
					iTween.MoveTo(GameObject.Find("level_failed(Clone)"),iTween.Hash("x",0,"easeType","linear","ignoretimescale",true,"time",0.2f));
					
					GameObject.Find("level_failed(Clone)").SendMessage("setBool");
					
				}
				
			}
			else if(callingScreen == "Coins" || callingScreen == "Gems" || callingScreen == "Gems-Launch" || callingScreen == "Coins-Launch")
			{
				GameObject inappPopUp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
				int indexValue=0;
				
				// Launch callers again map to 0 and skip the reload; only plain Gems (2) and Coins
				// (1) reopen the popup.
				if(callingScreen == "Gems")
				{
					indexValue = 2;
				}
				else if(callingScreen == "Coins")
				{
					indexValue = 1;
				}
				else if(callingScreen == "Gems-Launch")
				{
					indexValue = 0;
				}
				else if(callingScreen == "Coins-Launch")
				{
					indexValue = 0;
				}
				
				if(indexValue!=0)
				{
					if(!inappPopUp.activeSelf)
					{
						inappPopUp.SetActive(true);
					}
					if(inappPopUp.GetComponent<ShopDetails_Weapon>() != null)
					{	
						inappPopUp.GetComponent<ShopDetails_Weapon>().loadShopScreen(indexValue,string.Empty);
					}	
					else if(inappPopUp.GetComponent<ShopDetails_discount>() != null)
					{
						// Swaps the discount component back to ShopDetails_Weapon and reloads with
						// an empty offer string.
						Destroy(inappPopUp.GetComponent<ShopDetails_discount>());
						inappPopUp.AddComponent<ShopDetails_Weapon>();
						inappPopUp.GetComponent<ShopDetails_Weapon>().loadShopScreen(indexValue,string.Empty);
					}	
				}		
			}
			else
			{}
			// Always cleared on this branch, even when no view was reported.
			PlayerPrefs.SetString("offerActivated", string.Empty);
		}
		else if(callingScreen == "weekDayOffer_Gamelaunch" && addLoaded == 1)
		{
			string offerId="offer_1_weeklyspecial";
			
			// Clears the saved weekly offer state that OnPlayHavenPurchasePresented writes in its
			// weekly branch.
			PlayerPrefs.SetString("offerActivated",string.Empty);
			
			PlayerPrefs.SetString("SpecialOffer",string.Empty);
			
			SocialHandler.FLURRYHALPER(offerId, "User_Action", "View");
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "offerId",offerId);	
			
			if(s_userCategory.mlist_userCategory[0].userType == 0)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "NonPurchasing");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "NonPurchasing");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 1)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Regular");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Regular");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 2)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Shark");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Shark");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 3)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Whales");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Whales");
				
			}
			
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Game-Launch");
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "User's_Current_Level", PlayerPrefs.GetInt("last_unlocked_level",1).ToString());
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "View");						
			
			// Both flags must be set for the popup teardown; after it, do_click is 0 and
			// pop_up_Flag is false, so a second dismissal skips this block.
			if(s_menu_scroll.do_click!=0 && s_menu_scroll.pop_up_Flag)
			{
				if(GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.activeSelf)
				{
					GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
				}
				
				s_menu_scroll.do_click=0;
				
				s_menu_scroll.pop_up_Flag=false;
				if(GameObject.Find("otherScreen").transform.FindChild("inapp").transform.childCount>0)
				{
					Destroy(GameObject.Find("otherScreen").transform.FindChild("inapp").transform.GetChild(0).gameObject);
				}
			}		
		}else if((callingScreen == string.Empty && addLoaded == 0) && GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf)
		{
			PlayerPrefs.SetString("SpecialOffer", string.Empty);
			
			Camera.main.GetComponent<s_newOffers>().CheckGameLaunchConditions(1);
		}
		else 
		{PlayerPrefs.SetString("SpecialOffer", string.Empty);}
		
		addLoaded=0;
	}
	void OnPlayHavenPurchasePresented(int requestId, PlayHaven.Purchase purchase)
	{
		// Runs when the user accepts a PlayHaven purchase offer. It reports a click as well as a
		// view, records the discount tier, hands purchase.productIdentifier to s_newOffers, and
		// switches the caller's shop into its discount component. Unlike the dismiss handlers, it
		// does not check addLoaded before reporting.
		Debug.Log("OnPurchasePresented :::::::::::::::::::::::::::::::::: =>  RequestID : " + requestId + " :: Purchase : " + purchase);
		
		if(callingScreen != "weekDayOffer_Gamelaunch")
		{
			// The weekly game-launch caller goes to the final else; every other value, including
			// null, goes through this branch.
			string offerId = PlayerPrefs.GetString("offerActivated",string.Empty);
			
			
			if(PlayerPrefs.GetString("offerActivated",string.Empty) != string.Empty )
			{
				SocialHandler.FLURRYHALPER(offerId, "User_Action", "View");
				// Each purchase sends both a View and a Click for the offer id, so a
				// shown-and-clicked offer is counted as viewed here rather than in the dismiss
				// handlers.
				SocialHandler.FLURRYHALPER(offerId, "User_Action", "Click");
				
				SocialHandler.FLURRYHALPER("Playhaven Offer", "offerId",offerId);	
				
				// userType 0 to 3 maps to the four category labels; mlist_userCategory must hold
				// at least one entry.
				if(s_userCategory.mlist_userCategory[0].userType == 0)
				{	
					SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "NonPurchasing");
				}
				else if(s_userCategory.mlist_userCategory[0].userType == 1)
				{	
					SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Regular");
				}
				else if(s_userCategory.mlist_userCategory[0].userType == 2)
				{	
					SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Shark");
				}
				else if(s_userCategory.mlist_userCategory[0].userType == 3)
				{	
					SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Whales");
				}
				
				if(callingScreen == "level-Failed-CoinGems" || callingScreen =="level-Failed-Zombies")
				{	
					SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Level-Failed");
				}
				else
				{	
					SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Shop");
				}
				
				SocialHandler.FLURRYHALPER("Playhaven Offer", "User's_Current_Level", PlayerPrefs.GetInt("last_unlocked_level",1).ToString());
				
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "View");
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "Click");
				
				// A productIdentifier with no '%' yields one element holding the whole string, so
				// the int.Parse below sees the full identifier.
				string offerProductId = purchase.productIdentifier;
				string[] founded_offer=offerProductId.Split('%');
				
				// int.Parse throws if the text before the first '%' is not an integer. That
				// exception ends the handler before setoffers, the shop switch and the addLoaded
				// reset.
				int tmpnumberOffer=int.Parse(founded_offer[0]);
				
				// Rounds the number down to a multiple of 10 and caps it at 70. For example, 45
				// becomes 40 ("40%") and 85 becomes 80, then 70. Values of 0, or values whose last
				// digit is 1 such as 31, skip the discount event.
				if(tmpnumberOffer !=0 && tmpnumberOffer%10!=1)
				{
					tmpnumberOffer=int.Parse(founded_offer[0])/10;
					tmpnumberOffer=tmpnumberOffer*10;
					
					if(tmpnumberOffer>70)
					{tmpnumberOffer=70;}
					
					SocialHandler.FLURRYHALPER("Playhaven Offer", "Offer_Discount", tmpnumberOffer+"%");
				}
				
			}
			
			
			// Copies offerActivated to clickedPlayHeavenOffer even when it is empty. This branch
			// does not clear offerActivated, so a later dismissal can still report it.
			string tmp = PlayerPrefs.GetString("offerActivated",string.Empty);
			
			PlayerPrefs.SetString("clickedPlayHeavenOffer", tmp );
			
			// The full identifier is stored on s_newOffers and passed to setoffers before any shop
			// screen is switched.
			s_newOffers.clickedOfferDiscount = purchase.productIdentifier;
			
			Camera.main.GetComponent<s_newOffers>().setoffers(purchase.productIdentifier);
			
			// Swaps the zombie shop to its discount component and loads screen 1 with the
			// purchased identifier. DestroyImmediate removes s_zombieShop at once, so the
			// following null check and AddComponent see the object without it.
			if(GameObject.Find("zombie_shop(Clone)") != null && callingScreen == "Zombies")
			{
				if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>() != null)
				{
					DestroyImmediate(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>());
					
					if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>() == null)
					{
						GameObject.Find("zombie_shop(Clone)").AddComponent<s_zombieShop_discount>();
						
						GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>().loadShopScreen(1,purchase.productIdentifier);
					}	
				}
				else if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>() != null)
				{
					GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>().loadShopScreen(1,purchase.productIdentifier);
				}
			}
			else if(callingScreen == "level-Failed-CoinGems")
			{
				GameObject inappPopUp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
				
				if(!inappPopUp.activeSelf)
				{
					inappPopUp.SetActive(true);
				}
				
				if(inappPopUp.GetComponent<ShopDetails_Weapon>() != null)
				{	
					Destroy(inappPopUp.GetComponent<ShopDetails_Weapon>());
					inappPopUp.AddComponent<ShopDetails_discount>();
					inappPopUp.GetComponent<ShopDetails_discount>().loadShopScreen(4,string.Empty);
				}	
				else if(inappPopUp.GetComponent<ShopDetails_discount>() != null)
				{	
					inappPopUp.GetComponent<ShopDetails_discount>().loadShopScreen(4,string.Empty);
				}	
				
				if(GameObject.Find("level_failed(Clone)") != null)
				{
					// Slides the level-failed panel out to x -20 while the shop is shown; the
					// dismiss handlers move it back to x 0.
					iTween.MoveTo(GameObject.Find("level_failed(Clone)"),iTween.Hash("x",-20,"easeType","linear","ignoretimescale",true,"time",0.2f));
					
					GameObject.Find("level_failed(Clone)").SendMessage("setBoolFalse");
				}
				
				
			}
			else if(callingScreen == "level-Failed-Zombies")
			{
				// A level-failed zombies purchase runs only when the level-failed panel exists. It
				// opens a new zombie_shop instance from Resources instead of reusing an existing
				// one.
				if(GameObject.Find("level_failed(Clone)") != null)
				{
					iTween.MoveTo(GameObject.Find("level_failed(Clone)"),iTween.Hash("x",-20,"time",0.3f,"easeType","easeInBack"));
					
					ShopDetails_Weapon.last_Screen = "zombie_Failed";
					
					// Resources.Load returns null when prefab/zombie_shop is missing, and
					// Instantiate then throws before the popup opens.
					GameObject g = (GameObject)Instantiate(Resources.Load("prefab/zombie_shop"));
					
					// The new shop is messaged with offerCheck before Camera.main is asked to open
					// it through OpenPopUps.
					g.SendMessage("offerCheck");
					
					Camera.main.SendMessage("OpenPopUps",g);
					
					g= null;
				}
			}
			else if(callingScreen == "Coins" || callingScreen == "Gems" || callingScreen == "Gems-Launch" || callingScreen == "Coins-Launch")
			{
				GameObject inappPopUp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
				int indexValue = 0;
				
				// Unlike the dismiss handlers, launch callers get real indexes here: Gems-Launch
				// is 2 and Coins-Launch is 1. Both launch callers set s_menu_scroll.pop_up_Flag,
				// which the weekly dismiss branch later checks before tearing the popup down.
				if(callingScreen == "Gems")
				{
					indexValue = 2;
				}
				else if(callingScreen == "Coins")
				{
					indexValue = 1;
				}
				else if(callingScreen == "Gems-Launch")
				{
					indexValue = 2;
					
					s_menu_scroll.pop_up_Flag=true;
				}
				else if(callingScreen == "Coins-Launch")
				{
					indexValue = 1;
					
					s_menu_scroll.pop_up_Flag=true;
				}
				
				if(!inappPopUp.activeSelf)
				{
					inappPopUp.SetActive(true);
				}
				// If the popup already carries ShopDetails_discount, it is reloaded with the new
				// identifier. If it carries neither component, nothing is loaded.
				if(inappPopUp.GetComponent<ShopDetails_Weapon>() != null)
				{	
					Destroy(inappPopUp.GetComponent<ShopDetails_Weapon>());
					inappPopUp.AddComponent<ShopDetails_discount>();
					inappPopUp.GetComponent<ShopDetails_discount>().loadShopScreen(indexValue,purchase.productIdentifier);
				}	
				else if(inappPopUp.GetComponent<ShopDetails_discount>() != null)
				{
					inappPopUp.GetComponent<ShopDetails_discount>().loadShopScreen(indexValue,purchase.productIdentifier);
				}	
				
				
			}
			else
			{ }
			
		}
		else
		{
			// Weekly game-launch offer: the id is fixed. It is saved as both the clicked offer and
			// the active offer, so the weekly dismiss branch can later clear them.
			string offerId="offer_1_weeklyspecial";
			
			PlayerPrefs.SetString("clickedPlayHeavenOffer", "offer_1_weeklyspecial" );
			
			SocialHandler.FLURRYHALPER(offerId, "User_Action", "View");
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "offerId",offerId);	
			
			// Each category is sent under "Playhaven Offer" and under the weekly offer id;
			// mlist_userCategory must not be empty.
			if(s_userCategory.mlist_userCategory[0].userType == 0)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "NonPurchasing");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "NonPurchasing");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 1)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Regular");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Regular");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 2)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Shark");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Shark");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 3)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Whales");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Whales");
				
			}
			
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Game-Launch");
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "User's_Current_Level", PlayerPrefs.GetInt("last_unlocked_level",1).ToString());
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "View");
			SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "Click");
			
			string offerProductId = purchase.productIdentifier;
			string[] founded_offer=offerProductId.Split('%');
			
			// Same parse and rounding as the non-weekly branch: for example, 62 logs "60%" and 99
			// logs "70%". A non-numeric prefix throws and skips the state writes below.
			int tmpnumberOffer=int.Parse(founded_offer[0]);
			
			if(tmpnumberOffer !=0 && tmpnumberOffer%10!=1)
			{
				tmpnumberOffer=int.Parse(founded_offer[0])/10;
				tmpnumberOffer=tmpnumberOffer*10;
				
				if(tmpnumberOffer>70)
				{tmpnumberOffer=70;}
				
				SocialHandler.FLURRYHALPER("Playhaven Offer", "Offer_Discount", tmpnumberOffer+"%");
			}
			
			// The weekly discount goes into weeklyOfferDiscount, not clickedOfferDiscount, before
			// setoffers receives the same identifier.
			s_newOffers.weeklyOfferDiscount = purchase.productIdentifier;
			
			// SpecialOffer is set only here; every dismiss and error path resets it to empty.
			PlayerPrefs.SetString("SpecialOffer","offer_1_weeklyspecial");
			
			PlayerPrefs.SetString("offerActivated","offer_1_weeklyspecial");
			
			Camera.main.GetComponent<s_newOffers>().setoffers(purchase.productIdentifier);
		}
		
		// Reset even when no content display was announced, so a later dismissal of the same
		// request reports no view.
		addLoaded=0;
	}
	/// <summary>
	/// Takes no arguments and is not among the handlers subscribed in OnEnable. It runs the same
	/// branches as OnPlayHavenDismissContent, including the main_screen check on the empty-caller
	/// branch, but writes no log line.
	/// </summary>
	void onSelfDismiss_Func()
	{
		
		if(callingScreen != "weekDayOffer_Gamelaunch")
		{
			PlayerPrefs.SetString("SpecialOffer", string.Empty);
			
			// The view is reported only when addLoaded is 1 and offerActivated is non-empty;
			// addLoaded is reset inside this block and again at the end of the method.
			if(addLoaded == 1)
			{
				string offerId = PlayerPrefs.GetString("offerActivated",string.Empty);
				
				if(PlayerPrefs.GetString("offerActivated",string.Empty) != string.Empty )
				{
					SocialHandler.FLURRYHALPER(offerId, "User_Action", "View");
					
					SocialHandler.FLURRYHALPER("Playhaven Offer", "offerId",offerId);	
					
					// mlist_userCategory must hold at least one entry; userType outside 0 to 3
					// sends no category.
					if(s_userCategory.mlist_userCategory[0].userType == 0)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "NonPurchasing");
					}
					else if(s_userCategory.mlist_userCategory[0].userType == 1)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Regular");
					}
					else if(s_userCategory.mlist_userCategory[0].userType == 2)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Shark");
					}
					else if(s_userCategory.mlist_userCategory[0].userType == 3)
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Whales");
					}
					
					if(callingScreen == "level-Failed-CoinGems" || callingScreen =="level-Failed-Zombies")
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Level-Failed");
					}
					else
					{	
						SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Shop");
					}
					
					SocialHandler.FLURRYHALPER("Playhaven Offer", "User's_Current_Level", PlayerPrefs.GetInt("last_unlocked_level",1).ToString());
					
					SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "View");
					
				}
				addLoaded=0;
			}
			
			
			// Returns the zombie shop to its normal component and screen 1, mirroring the dismiss
			// handler.
			if(GameObject.Find("zombie_shop(Clone)") != null && callingScreen == "Zombies")
			{
				if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>() != null)
				{
					GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>().loadShopScreen(1,string.Empty);
				}
				else if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>() != null)
				{
					Destroy(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>());
					
					if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>() == null)
					{
						GameObject.Find("zombie_shop(Clone)").AddComponent<s_zombieShop>();
						
						GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>().loadShopScreen(1,string.Empty);
					}	
				}
			}
			else if(callingScreen == "level-Failed-CoinGems" || callingScreen == "level-Failed-Zombies")
			{
				if(GameObject.Find("level_failed(Clone)") != null)
				{
					// Snaps the level-failed panel to x 20, then tweens it to x 0 in 0.2 seconds,
					// ignoring the time scale.
					GameObject.Find("level_failed(Clone)").transform.localPosition=new Vector3(20,0,0);
					
					iTween.MoveTo(GameObject.Find("level_failed(Clone)"),iTween.Hash("x",0,"easeType","linear","ignoretimescale",true,"time",0.2f));
					
					GameObject.Find("level_failed(Clone)").SendMessage("setBool");
					
				}
				
			}
			else if(callingScreen == "Coins" || callingScreen == "Gems" || callingScreen == "Gems-Launch" || callingScreen == "Coins-Launch")
			{
				GameObject inappPopUp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
				int indexValue=0;
				
				// Gems gives 2 and Coins gives 1; launch callers give 0, and 0 leaves the in-app
				// popup as it is.
				if(callingScreen == "Gems")
				{
					indexValue = 2;
				}
				else if(callingScreen == "Coins")
				{
					indexValue = 1;
				}
				else if(callingScreen == "Gems-Launch")
				{
					indexValue = 0;
				}
				else if(callingScreen == "Coins-Launch")
				{
					indexValue = 0;
				}
				
				if(indexValue!=0)
				{
					if(!inappPopUp.activeSelf)
					{
						inappPopUp.SetActive(true);
					}
					if(inappPopUp.GetComponent<ShopDetails_Weapon>() != null)
					{	
						inappPopUp.GetComponent<ShopDetails_Weapon>().loadShopScreen(indexValue,string.Empty);
					}	
					else if(inappPopUp.GetComponent<ShopDetails_discount>() != null)
					{
						// The deferred Destroy leaves the discount component in place until the
						// frame ends, while the new ShopDetails_Weapon is added and loaded right
						// away.
						Destroy(inappPopUp.GetComponent<ShopDetails_discount>());
						inappPopUp.AddComponent<ShopDetails_Weapon>();
						inappPopUp.GetComponent<ShopDetails_Weapon>().loadShopScreen(indexValue,string.Empty);
					}	
				}		
			}
			else
			{}
			
			// Clears the active offer so that later events start without an offer id.
			PlayerPrefs.SetString("offerActivated", string.Empty);
		}
		else if(callingScreen == "weekDayOffer_Gamelaunch" && addLoaded == 1)
		{
			string offerId="offer_1_weeklyspecial";
			
			// Clears both saved weekly keys before reporting the fixed weekly id.
			PlayerPrefs.SetString("offerActivated",string.Empty);
			
			PlayerPrefs.SetString("SpecialOffer",string.Empty);
			
			SocialHandler.FLURRYHALPER(offerId, "User_Action", "View");
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "offerId",offerId);	
			
			if(s_userCategory.mlist_userCategory[0].userType == 0)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "NonPurchasing");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "NonPurchasing");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 1)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Regular");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Regular");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 2)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Shark");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Shark");
				
			}
			else if(s_userCategory.mlist_userCategory[0].userType == 3)
			{	
				SocialHandler.FLURRYHALPER("Playhaven Offer", "UserCategory", "Whales");
				SocialHandler.FLURRYHALPER(offerId, "UserCategory", "Whales");
				
			}
			
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "User_Location", "Game-Launch");
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "User's_Current_Level", PlayerPrefs.GetInt("last_unlocked_level",1).ToString());
			
			SocialHandler.FLURRYHALPER("Playhaven Offer", "UserAction", "View");						
			
			// Tears down the launch popup only when do_click is non-zero and pop_up_Flag is set,
			// then resets both statics so the teardown runs at most once.
			if(s_menu_scroll.do_click!=0 && s_menu_scroll.pop_up_Flag)
			{
				if(GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.activeSelf)
				{
					GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
				}
				
				s_menu_scroll.do_click=0;
				
				s_menu_scroll.pop_up_Flag=false;
				if(GameObject.Find("otherScreen").transform.FindChild("inapp").transform.childCount>0)
				{
					Destroy(GameObject.Find("otherScreen").transform.FindChild("inapp").transform.GetChild(0).gameObject);
				}
			}		
		}
		else if((callingScreen == string.Empty && addLoaded == 0) && GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf)
		{
			PlayerPrefs.SetString("SpecialOffer", string.Empty);
			
			Camera.main.GetComponent<s_newOffers>().CheckGameLaunchConditions(1);
		}
		else 
		{PlayerPrefs.SetString("SpecialOffer", string.Empty);}
		
		// Final reset shared by every path, matching the end of the other content handlers.
		addLoaded=0;
	}
}
