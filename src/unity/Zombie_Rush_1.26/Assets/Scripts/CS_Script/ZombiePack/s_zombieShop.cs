/*
 * Runs the zombie-pack shop popup. Start blocks input and spins the loader. PrepareInAppZombies,
 * started by loadShopScreen, reads the InApp XML resource, fills mListInAppZombiesDetail and
 * writes prices, counts, promo and old-count text into the numbered btnCoinsId_0N and box_N
 * children. Update sends a released touch on a GUI_Button collider to touch_handler, and Escape to
 * OnClose; a buy tap stores the pack's zombie count in PlayerPrefs and requests a consumable
 * purchase whose callback runs OnPurchaseCompleted or OnPurchaseFailed. allow_click is the shared
 * input gate, and many PlayerPrefs keys and static lists on other classes carry analytics state
 * between these steps.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Prime31;

public class s_zombieShop: MonoBehaviour {
	/// <summary>
	/// Pack entries in XML order; touch_handler reads entry N-1 for the button numbered N, and both
	/// purchase handlers search it by product id to find a price.
	/// </summary>
	private List<ShopDetails_Weapon.InAppDetail> mListInAppZombiesDetail;
	/// <summary>
	/// Parsed InApp resource, kept as a field so the XPath queries in the parsing loop can reuse
	/// it.
	/// </summary>
	private XmlDocument xml;
	
	/// <summary>
	/// Input gate: buy, close and Escape act only while it is true, and each clears it before its
	/// first wait so a second tap during an animation is ignored.
	/// </summary>
	private bool allow_click=true;
	/// <summary>
	/// Set to the tapped pack's product id when a purchase is requested.
	/// </summary>
	private string InAppProductId=string.Empty;
	/// <summary>
	/// Adds one to shopVisitedCount (e.g. 4 becomes 5) and then starts PrepareInAppZombies as a
	/// coroutine on this object.
	/// </summary>
	public void loadShopScreen(int inAppValue,string offer){
		//Start anayltics for shop screen opened
		int shopVisitCount=PlayerPrefs.GetInt("shopVisitedCount",0);
		shopVisitCount=shopVisitCount+1;
		PlayerPrefs.SetInt("shopVisitedCount",shopVisitCount);
		//End analytics for shop screen opened
		
		StartCoroutine(PrepareInAppZombies());
		
		
		
	}
	/// <summary>
	/// Always passes an empty offer, and stores that empty string as offerActivated after the shop
	/// has started loading.
	/// </summary>
	private void offerCheck(){
		string offer=string.Empty;
		
		
		offer = string.Empty;
		
		loadShopScreen(1,offer) ;
		UnityEngine.PlayerPrefs.SetString("offerActivated", offer);
		
	}
	/// <summary>
	/// allow_click stays false until PrepareInAppZombies finishes, so no tap or back press acts on
	/// a half-filled shop.
	/// </summary>
	void Start () {
		allow_click=false;
		GameObject.Find("otherScreen").transform.FindChild ("inapp").gameObject.SetActive (false);
		loadingAnimation();
	}
	
	/// <summary>
	/// Turns the two FB_Load children in opposite directions, two full turns every 10 seconds,
	/// looping until PrepareInAppZombies hides FB_Load.
	/// </summary>
	private void loadingAnimation(){
		GameObject FB_Load1=transform.FindChild ("FB_Load").FindChild ("FB_Load_1").gameObject;
		iTween.RotateTo(FB_Load1,iTween.Hash("z",720f,"EaseType","linear","time",10f,"looptype","loop"));
		
		GameObject FB_Load2=transform.FindChild ("FB_Load").FindChild ("FB_Load_2").gameObject;
		iTween.RotateTo(FB_Load2,iTween.Hash("z",-720f,"EaseType","linear","time",10f,"looptype","loop"));
		
		FB_Load1=FB_Load2=null;
		
	}
	/// <summary>
	/// Shows the pending-purchase overlay: the loader goes to z -2 and FB_Black to z -6.4 in opaque
	/// white; onindicatorClose later puts FB_Black back to z -8.8 and hides it.
	/// </summary>
	private	IEnumerator showIndicator(){
		GameObject loading_indicator=transform.FindChild("FB_Load").gameObject;
		if(loading_indicator!=null){
			Vector3 pos=loading_indicator.transform.localPosition;
			loading_indicator.transform.localPosition=new Vector3(pos.x,pos.y,-2f);
			loading_indicator.SetActive(true);
			
			GameObject FB_Black=GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
			FB_Black.renderer.material.color=new Color(1f,1f,1f,1f);
			FB_Black.transform.localPosition=new Vector3(0f,0f,-6.4f);
			FB_Black.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			FB_Black.renderer.material.color=new Color(1f,1f,1f,1f);
			
		}
	}
	/// <summary>
	/// Order matters here: the XML is loaded, visit counters and user category are updated, the
	/// list and widgets are filled, and only then are clicks enabled, mainContainer moved to y
	/// -0.84 and the loader hidden.
	/// </summary>
	private IEnumerator PrepareInAppZombies(){
        this.xml = new XmlDocument();
        this.xml.LoadXml(((TextAsset)Resources.Load("InApp")).ToString());
        // Yielding a plain object makes the coroutine wait one frame before going on.
        yield return (object)this.xml;
		ShopDetails_Weapon.XMlDownloaded=false;
		
		
		// A natural visit also counts shopNaturally on the first timestamp record, but only when
		// that list has entries.
		if(PlayerPrefs.GetString("shopVisit_Type")==("natural")){
			if(s_newOffers.mlist_timeStamp!=null && s_newOffers.mlist_timeStamp.Count()>0)
				s_newOffers.mlist_timeStamp[0].shopNaturally++;
		}
		
		// visitShopScreen counts openings since the last purchase; OnPurchaseCompleted sets it
		// back to 0.
		int shopVisitCount=UnityEngine.PlayerPrefs.GetInt("visitShopScreen",0);
		shopVisitCount=shopVisitCount+1;
		UnityEngine.PlayerPrefs.SetInt("visitShopScreen",shopVisitCount);
		// ShopOpenFrom_offer 0 means a normal opening: it counts shopVisit, the defined or natural
		// visit, zombiesShop_Count and sets lastScreenVisited; any other value only counts
		// offerShop_Count. Both paths need mlist_userCategory to hold an entry at index 0.
		int temp_shopOpenedInAppScreen=PlayerPrefs.GetInt("ShopOpenFrom_offer",0);
		if(temp_shopOpenedInAppScreen==0){
			s_userCategory.mlist_userCategory[0].shopVisit++;
			if(PlayerPrefs.GetString("shopVisit_Type")==("defined")){
				s_userCategory.mlist_userCategory[0].definedVisit++;
			}
			else if(PlayerPrefs.GetString("shopVisit_Type")==("natural")){
				s_userCategory.mlist_userCategory[0].naturalVisit++;
			}
			PlayerPrefs.SetString("lastScreenVisited","Zombies");
			s_userCategory.mlist_userCategory[0].zombiesShop_Count++;
		}
		else{
			s_userCategory.mlist_userCategory[0].offerShop_Count++;
		}
		((s_userCategory)Camera.main.GetComponent<s_userCategory>()).setUserCategory();
		
		
		// The list is replaced, not appended to, so opening the shop again does not duplicate
		// entries.
		mListInAppZombiesDetail = null;
        this.mListInAppZombiesDetail = new List<ShopDetails_Weapon.InAppDetail>();
		
		// Running index over all packs, starting at 0, stored in each InAppDetail.
		int id = 0;
		// xnList is reassigned inside the loop; the outer foreach keeps enumerating the node list
		// it started with.
		XmlNodeList xnList = xml.SelectNodes("Resources/Zombies");
        int consumaleStatus = 0;
		float totalCount;
		foreach (XmlNode xn in xnList)
		{
            XmlElement Element = (XmlElement)xn;
			
            // One pass per child of the Zombies element: pass i selects InAppZombies nodes whose
            // Id attribute is i+1, so with Ids 1 to 3 the packs fill btnCoinsId_01 to 03 and box_1
            // to 3. An Id with no matching node leaves that slot as it was.
            for(int i=0;i<Element.ChildNodes.Count;i++)
            {
                xnList = xml.SelectNodes("Resources/Zombies/InAppZombies[@Id=" + (i + 1) + "]");
                foreach (XmlNode xn1 in xnList)
				{
					XmlElement Element1 = (XmlElement)xn1;
					
					// Children are read by position, not by name: 0 product id, 1 details, 2
					// zombie count, 3 old count, 4 price, 5 promo, 6 consumable flag, 7 best-value
					// flag. Reordering the XML children changes what is read, and non-numeric text
					// at 2, 3, 6 or 7 makes Parse throw.
					string inAppId = Element1.ChildNodes.Item(0).InnerText;
					string details = Element1.ChildNodes.Item(1).InnerText;
					totalCount = float.Parse(Element1.ChildNodes.Item(2).InnerText);
					float oldCoins = float.Parse(Element1.ChildNodes.Item(3).InnerText);
					string price = Element1.ChildNodes.Item(4).InnerText;
					string promoText = Element1.ChildNodes.Item(5).InnerText;
					consumaleStatus = int.Parse(Element1.ChildNodes.Item(6).InnerText);
					int bestValue=int.Parse(Element1.ChildNodes.Item(7).InnerText);
					mListInAppZombiesDetail.Add(new ShopDetails_Weapon.InAppDetail(id,inAppId, consumaleStatus, totalCount, price, details));
					id++;
					// Names are built as "_0" plus the pass number, so pack 3 uses btnCoinsId_03,
					// coin_id_03 and details_03.
					Transform temp=transform.FindChild("mainContainer").transform.FindChild("btnCoinsId_0"+(i+1)).transform;
					
					tk2dTextMesh detailsText=transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_"+(i+1)).FindChild("box_text").GetComponent<tk2dTextMesh>();
					tk2dTextMesh tk2dText=temp.FindChild("coin_id_0"+(i+1)).GetComponent<tk2dTextMesh>();
					// A price of BUY is shown as is; any other price gets a dollar sign, e.g. 0.99
					// shows as $0.99.
					if(price == "BUY"){
						tk2dText.text=price;
						tk2dText.Commit();
					}
					else{
						tk2dText.text="$"+price;
						tk2dText.Commit();
					}
					
					tk2dText=temp.FindChild("details_0"+(i+1)).GetComponent<tk2dTextMesh>();
					// The format #,###0 adds group separators, so 2500 shows as 2,500 with Zombies
					// on the next line; touch_handler strips the non-digits from this text to get
					// 2500 back.
					tk2dText.text=totalCount.ToString("#,###0")+"\n Zombies";
					tk2dText.Commit();
					
					// Details text sits at local y 0.88 and is limited to 50 characters before the
					// commit.
					detailsText.transform.localPosition=new Vector3(detailsText.transform.localPosition.x,0.88f,detailsText.transform.localPosition.z);
					detailsText.text=details;
					detailsText.maxChars= 50;
					detailsText.Commit();
					
					// Promo text takes priority over the best-value flag. Its first two
					// space-separated words go on two lines, e.g. "Save 20%" gives Save over 20%;
					// the text must hold at least two words, and any words after the second are
					// dropped.
					if(promoText!=null && promoText!=string.Empty && promoText!=" "){
						string[] words=promoText.Split(' ');
						tk2dText=temp.FindChild("promo_text_0"+(i+1)).GetComponent<tk2dTextMesh>();
						tk2dText.text=words[0].ToString()+"\n"+words[1].ToString();
						tk2dText.Commit();
					}
					else if(bestValue==1){
						tk2dText=temp.FindChild("promo_text_0"+(i+1)).GetComponent<tk2dTextMesh>();
						tk2dText.text="Best\nValue";
						tk2dText.Commit();
					}else{
						// With neither a promo nor best value, the renderer of the box's third
						// child (index 2) is hidden.
						GameObject temp2=transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_"+(i+1)).gameObject;
						temp2.transform.GetChild (2).gameObject.renderer.enabled=false;
					}
					
					// A positive old count is shown half transparent in RedCross-Image's first
					// child; zero or less deactivates RedCross-Image and all its children.
					if(oldCoins>0){
						tk2dText=temp.FindChild("RedCross-Image").GetChild(0).GetComponent<tk2dTextMesh>();
						tk2dText.text=oldCoins.ToString("#,###0");
						Color c1=new Color(0f,0f,0f,0.5f);
						tk2dText.color=c1;
						tk2dText.Commit();
					}else{
						temp.FindChild("RedCross-Image").gameObject.SetActiveRecursively(false);
					}
                }
            }
		}
        // The total is the ZombiePack balance in PlayerPrefs, the value OnPurchaseCompleted adds
        // to.
        GameObject mainContainer=transform.FindChild("mainContainer").gameObject;
        tk2dTextMesh ZombieCount = mainContainer.transform.FindChild("text_bg").FindChild("total_text").GetComponent<tk2dTextMesh>();
        ZombieCount.text = "Total : " + PlayerPrefs.GetInt("ZombiePack", 0);
        ZombieCount.Commit();
		
		allow_click=true;
        transform.FindChild("mainContainer").transform.localPosition = new Vector3(0, -0.84f, 0);
        transform.FindChild("FB_Load").gameObject.SetActive(false);
    }
	/// <summary>
	/// Only the first touch counts, and only when it ends or is cancelled; the ray from the main
	/// camera must hit a collider tagged GUI_Button, and touch_handler then acts by the object's
	/// name.
	/// </summary>
	void Update () {
		if(Input.touchCount > 0 ){
			Touch touchIphone = Input.GetTouch(0);
			if (touchIphone.phase == TouchPhase.Ended || touchIphone.phase == TouchPhase.Canceled) {
				RaycastHit hit;
				Ray touchRay = Camera.main.ScreenPointToRay(touchIphone.position);
				if(Physics.Raycast(touchRay,out hit)) {
					
					
					if(hit.transform.tag=="GUI_Button"){
						StartCoroutine(touch_handler(hit.transform.gameObject));
					}
				}
			}
		}
		// Escape acts like the close button: it needs both allow_click and
		// s_touch_handler.allow_backPress, and runs the same whalesButNotPurchase step before
		// OnClose.
		if(Input.GetKeyUp(KeyCode.Escape)){
			if(allow_click && s_touch_handler.allow_backPress){
				allow_click=false;
				
				// Analytics
				if(s_userCategory.mlist_userCategory[0].userType==3){
					if(PlayerPrefs.GetString("shopVisit_Type")==("natural") && 
					   PlayerPrefs.GetInt("whalesButNotPurchase",0)==0){
						PlayerPrefs.SetInt("whalesButNotPurchase",1);
					}else if(PlayerPrefs.GetInt("whalesButNotPurchase",0)==1){
						PlayerPrefs.SetInt("whalesButNotPurchase",2);
					}
				}
				// End Analytics
				StartCoroutine(OnClose());
			}
		}
	}
	/// <summary>
	/// Removes showIndicator's overlay and destroys an FB_Loading(Clone) object when one exists;
	/// both purchase callbacks call it before their handler starts.
	/// </summary>
	void onindicatorClose(){
		GameObject FB_Black=GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
		FB_Black.transform.localPosition=new Vector3(0,0f,-8.8f);
		FB_Black.SetActive (false);
		if (GameObject.Find ("FB_Loading(Clone)") != null) {
			Destroy (GameObject.Find ("FB_Loading(Clone)"));
		}
	}
	
	private IEnumerator touch_handler(GameObject Btn){
		if(Btn.name.Contains("btn_buy_") && allow_click){
			allow_click=false;
			
			
			if(s_SettingScreen.sound_status==1){
				audio.Play();
			}

			int id=0;
			string name=Btn.transform.parent.name;
			// The pack number is the last two characters of the parent name, e.g. btnCoinsId_03
			// gives 3; it selects coin_id_0N, details_0N and list entry N-1.
			id=int.Parse(name.Substring(name.Length-2,2));
			
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			iTween.PunchScale(Btn.transform.parent.FindChild("coin_id_0"+id).gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			// The 0.3 s wait lets the punch animation show before any purchase or popup step.
			yield return new WaitForSeconds(0.3f);
			
			// The pack's zombie count is the details text with every non-digit removed, e.g.
			// "2,500\n Zombies" gives 2500; it is saved as ClickedInappValue for
			// OnPurchaseCompleted to credit.
			int inapp_Clicked=int.Parse(Regex.Replace(Btn.transform.parent.FindChild("details_0"+id).GetComponent<tk2dTextMesh>().text,"[^0-9]",string.Empty));
			
			if(s_mainCamera.isInternetAvailable()){
				InAppProductId=mListInAppZombiesDetail[id-1]._inAppId.ToString();
				PlayerPrefs.SetInt("ClickedInappValue",inapp_Clicked);
				
				// A purchase request is made here only for the "google" AppStore value; testMode 0
				// buys the pack's own id, other values buy android.test.purchased. Each callback
				// acts only while GotInappResponce reads Clicked, which is also the default when
				// the key is unset.
				if(SocialHandler.AppStore==("google")){
					if(s_mainCamera.testMode==0){
						IAP.purchaseConsumableProduct(mListInAppZombiesDetail[id-1]._inAppId.ToString(),(didSucceed,error)=>{
							if(PlayerPrefs.GetString("GotInappResponce","Clicked")=="Clicked"){
								if(didSucceed){
									onindicatorClose();
									// The callback captures id, so completion uses the tapped
									// pack's product id.
									StartCoroutine(OnPurchaseCompleted(mListInAppZombiesDetail[id-1]._inAppId.ToString()));
								}else{
									onindicatorClose();
									StartCoroutine(OnPurchaseFailed());
								}
							}
						});
					}else{
						IAP.purchaseConsumableProduct("android.test.purchased",(didSucceed,error)=>{
							if(PlayerPrefs.GetString("GotInappResponce","Clicked")=="Clicked"){
								if(didSucceed){
									onindicatorClose();
									StartCoroutine(OnPurchaseCompleted("android.test.purchased"));
								}else{
									onindicatorClose();
									StartCoroutine(OnPurchaseFailed());
								}
							}
						});
					}
				}
				
				// These steps run for every AppStore value once connected: the clicked id is saved
				// for both purchase handlers, GotInappResponce is set to Clicked, INappTimeOut is
				// sent to the main camera and the overlay is shown.
				PlayerPrefs.SetString("clicked_inappItem",mListInAppZombiesDetail[id-1]._inAppId.ToString());
				PlayerPrefs.SetString("GotInappResponce","Clicked");
				Camera.main.SendMessage("INappTimeOut");
				s_mainCamera.increase_count=0;
				StartCoroutine(showIndicator());
				
				// Start Analytics - Zombies IAP Clicked
				string clickedCount= Regex.Replace(Btn.transform.parent.transform.Find("details_0"+id).GetComponent<tk2dTextMesh>().text,"[^0-9]",string.Empty);
				// The first click ever logs 01_First_IAP_Clicked and later clicks
				// 03_Second_IAP_Clicked; the location event is chosen from game_mode 0 or
				// last_Screen.
				if(PlayerPrefs.GetInt("firstZPIAPClicked",0)==0){
					PlayerPrefs.SetInt("firstZPIAPClicked",1);
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "01_First_IAP_Clicked", "Zombies "+clickedCount);
				}else{
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "03_Second_IAP_Clicked", "Zombies "+clickedCount);
				}
				SocialHandler.FLURRYHALPER("Zombie Pack", "05_Zombie_Pack_IAP_Clicked", clickedCount + " Zombies");
				if(scr_MC_Play.game_mode == 0){
					SocialHandler.FLURRYHALPER("Zombie Pack", "07_Zombie_Pack_Clicked_Location", "Main Menu");
				}else if(ShopDetails_Weapon.last_Screen == "zombie_Completed"){
					SocialHandler.FLURRYHALPER("Zombie Pack", "07_Zombie_Pack_Clicked_Location", "Level Completed");
				}else if(ShopDetails_Weapon.last_Screen == "zombie_Failed"){
					SocialHandler.FLURRYHALPER("Zombie Pack", "07_Zombie_Pack_Clicked_Location", "Level Failed");
				}
				int count=PlayerPrefs.GetInt("zombiesItemClickedCount",0);
				count=count+1;
				PlayerPrefs.SetInt("zombiesItemClickedCount",count);
				// End Analytics
				
			}else{
				// Without a connection the shop closes after 0.3 s and an alert prefab with
				// s_closeZombieShop opens in its place.
				s_touch_handler.closePopupTime=0.3f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				
				GameObject connection_error = (GameObject)(Instantiate(Resources.Load("prefab/alertpopup")));
				connection_error.AddComponent<s_closeZombieShop>();
				Camera.main.SendMessage("OpenPopUps",connection_error);
			}
			
		}
		else if(Btn.name==("btn_close") && allow_click){
			allow_click=false;
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			
			if(s_SettingScreen.sound_status==1){
				audio.Play();
			}
			yield return new WaitForSeconds(0.3f);
			//Start Analytics
			if(s_userCategory.mlist_userCategory[0].userType==3){
				if(PlayerPrefs.GetString("shopVisit_Type")==("natural") && 
				   PlayerPrefs.GetInt("whalesButNotPurchase",0)==0){
					PlayerPrefs.SetInt("whalesButNotPurchase",1);
				}else if(PlayerPrefs.GetInt("whalesButNotPurchase",0)==1){
					PlayerPrefs.SetInt("whalesButNotPurchase",2);
				}
			}
			//End Analytics
			StartCoroutine(OnClose());
		}
	}
	/// <summary>
	/// Picks how to leave from game_mode and last_Screen: mode 0 just closes the popup and resets
	/// do_click. Mode 1 reopens level_completed or level_failed(Clone), hides the overlay for
	/// getMoreZombies, or in active_gameplay resumes play or shows a level failed or level
	/// completed screen.
	/// </summary>
	private IEnumerator OnClose(){
		if(scr_MC_Play.game_mode == 0){
			s_touch_handler.closePopupTime=0.5f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			s_menu_scroll.do_click = 0;
		}
		else if(scr_MC_Play.game_mode==1){
			if(ShopDetails_Weapon.last_Screen == "zombie_Completed"){
				s_touch_handler.closePopupTime=0.3f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				onindicatorClose();
				// Waiting the same 0.3 s as closePopupTime lets the shop close before the next
				// popup is placed at x 20 and opened.
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime=0.3f;
				GameObject levelComplete = GameObject.Find("level_completed");
				levelComplete.transform.position = new Vector3(20,0,-5);
				Camera.main.SendMessage("OpenPopUps",levelComplete);
				levelComplete.SendMessage("reassignData");
				ShopDetails_Weapon.last_Screen = string.Empty;
			}else if(ShopDetails_Weapon.last_Screen == "zombie_Failed"){
				s_touch_handler.closePopupTime=0.3f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				onindicatorClose();
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime=0.3f;
				GameObject levelFailed = GameObject.Find("level_failed(Clone)");
				levelFailed.SendMessage("setBool");
				levelFailed.transform.position = new Vector3(20,0,-5);
				Camera.main.SendMessage("OpenPopUps",levelFailed);

				ShopDetails_Weapon.last_Screen = string.Empty;
			}else if(ShopDetails_Weapon.last_Screen == "getMoreZombies"){
				s_touch_handler.closePopupTime=0.3f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				onindicatorClose();
				
				GameObject blackImage =  GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
				iTween.FadeTo(blackImage,0,0.3f);
				blackImage.SetActive(false);
				
				ShopDetails_Weapon.last_Screen = string.Empty;
				
				GameObject levelFailed = GameObject.Find("level_failed(Clone)");
				if(levelFailed != null){
					levelFailed.SendMessage("setBool");
				}
			}
			else if(ShopDetails_Weapon.last_Screen == "active_gameplay"){
				onindicatorClose();
				// With a positive target, no zombies left spawns a new level_failed prefab and
				// zombies left resumes play. A negative target also fails the level, and a target
				// of exactly 0 shows level_completed. A negative TotalZombies with a positive
				// target matches no branch.
				if(scr_CannonMove.TotalZombies >= 0 && scr_MC_Play.zombiTarget > 0){
					if(scr_CannonMove.TotalZombies == 0){
						s_touch_handler.closePopupTime=0.3f;
						Camera.main.SendMessage("ClosePopUps",transform.gameObject);
						yield return new WaitForSeconds(0.3f);
						s_touch_handler.openPopupTime=0.3f;
						allow_click=false;
						GameObject levelFailed=(GameObject)Instantiate(Resources.Load("prefab/level_failed"));
						ShopDetails_Weapon.last_Screen = string.Empty;
						scr_MC_Play.Pause_active = 0;
					}else{
						s_touch_handler.closePopupTime=0.5f;
						Camera.main.SendMessage("ClosePopUps",transform.gameObject);
						
						yield return new WaitForSeconds(0.5f);
						scr_MC_Play.Pause_active = 0;
						scr_CannonMove.allowTouch=1;
						ShopDetails_Weapon.last_Screen = string.Empty;
						// Every object with a rigidbody is woken; for scr_Zombi objects that are
						// not kinematic, the object and its direct children with rigidbodies first
						// get the stored SleepVelocity back.
						GameObject[] GPO = FindObjectsOfType( typeof(GameObject) ) as GameObject[];
						foreach( GameObject GO in GPO){
							if(GO.GetComponent<Rigidbody>() != null){
								try{
									
									if(GO.gameObject.GetComponent<scr_Zombi>() != null)
									{
										Vector3 SleepVelocity=GO.gameObject.GetComponent<scr_Zombi>().SleepVelocity;
										if(GO.rigidbody.isKinematic==false)
										{
											GO.gameObject.rigidbody.velocity=SleepVelocity;
											foreach(Transform child in GO.transform )
											{
												if(child.GetComponent<Rigidbody>()!=null)
												{
													child.rigidbody.velocity=SleepVelocity;
												}
												
											}
										}
									}
								}catch(UnityException ue){
									Debug.LogError("Error : "+ue.StackTrace);
								}
								GO.rigidbody.WakeUp();
							}	
						}
					}
				}else if(scr_MC_Play.zombiTarget<0){
					s_touch_handler.closePopupTime=0.3f;
					Camera.main.SendMessage("ClosePopUps",transform.gameObject);
					yield return new WaitForSeconds(0.3f);
					s_touch_handler.openPopupTime=0.3f;
					allow_click=false;
					GameObject levelFailed=(GameObject)Instantiate(Resources.Load("prefab/level_failed"));
					ShopDetails_Weapon.last_Screen = string.Empty;
					scr_MC_Play.Pause_active = 0;
				}else if(scr_MC_Play.zombiTarget==0){
					s_touch_handler.closePopupTime=0.5f;
					Camera.main.SendMessage("ClosePopUps",transform.gameObject);
					
					yield return new WaitForSeconds(0.5f);
					scr_MC_Play.Pause_active = 0;
					s_touch_handler.openPopupTime=0.7f;
					allow_click=false;
					GameObject levelComplete=GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
					levelComplete.SetActiveRecursively(true);
					levelComplete.transform.GetComponent<s_level_completed>().enabled=true;
					levelComplete.SendMessage("init_levelComplete");
					ShopDetails_Weapon.last_Screen = string.Empty;
				}
			}
		}
	}
	
	private void setBool(){
		allow_click=true;
	}
	
	/// <summary>
	/// Clears offer state, records the purchase, credits zombies for known product ids, shows a
	/// congratulations popup and then sends purchase analytics.
	/// </summary>
	private IEnumerator OnPurchaseCompleted(string InApp_ProductId){
		//Start Analytics
		string currentOffer=PlayerPrefs.GetString("clickedPlayHeavenOffer",string.Empty);
		s_newOffers.weeklyOfferDiscount=string.Empty;
		PlayerPrefs.SetString("SpecialOffer",string.Empty);
		// Offer state is kept only while whalesButNotPurchase is 3.
		if(PlayerPrefs.GetInt("whalesButNotPurchase",0)!=3){
			PlayerPrefs.SetString("clickedPlayHeavenOffer",string.Empty);
			s_newOffers.clickedOfferDiscount=string.Empty;
		}
		
		PlayerPrefs.SetString("daysAfter_LastPurchase",s_userCategory.getUnixTimeStamp());
		
		PlayerPrefs.SetInt("visitShopScreen",0);//When user purchased the in app the number of time visited shop screen will be set to zero.
		PlayerPrefs.SetInt("user_Purchased",1);
		s_userCategory.mlist_userCategory[0].purchase_count++;
		//End Analytics
		int IAPZombies=0;
		s_touch_handler.closePopupTime=0.3f;
		Camera.main.SendMessage("ClosePopUps",transform.gameObject);
		scr_CannonMove.ZPUSED = -1;
		int inappNumber;
		// The pack number is the digits of the id: the stored clicked id when testMode is 1, else
		// the bought id. Above 10 it is divided by 10 with integer division, e.g. 25 becomes 2. An
		// id with no digits makes int.Parse throw.
		if(s_mainCamera.testMode==1){
			inappNumber=int.Parse(Regex.Replace(PlayerPrefs.GetString("clicked_inappItem",string.Empty),"[^0-9]",string.Empty));
			if(inappNumber > 10){
				inappNumber = int.Parse((inappNumber / 10).ToString());
			}
		}else{
			inappNumber=int.Parse(Regex.Replace(InApp_ProductId.ToString(),"[^0-9]+",string.Empty));
			if(inappNumber > 10){
				inappNumber = int.Parse((inappNumber / 10).ToString());
			}
		}
		
		//Analytics -Zombie Packs In App Purchased
		int count=PlayerPrefs.GetInt("zombiesItemPurchasedCount",0);
		count=count+1;
		PlayerPrefs.SetInt("zombiesItemPurchasedCount",count);
		
		//Analytics -User Type(Whales,Medium,LowSpender,None)
		if(inappNumber>=4 && s_userCategory.mlist_userCategory[0].userType<=2){
			s_userCategory.mlist_userCategory[0].userType=3;
		}
		else if(inappNumber>=2 && inappNumber<4 && s_userCategory.mlist_userCategory[0].userType<=1){
			s_userCategory.mlist_userCategory[0].userType=2;
		}else if(s_userCategory.mlist_userCategory[0].userType<2){
			s_userCategory.mlist_userCategory[0].userType=1;
		}
		
		float inapp_Price=0.0f;
		// Any is used only to find the first entry whose id matches and read its price, which must
		// parse as a float; with no match the price stays 0.
		if(mListInAppZombiesDetail!=null && mListInAppZombiesDetail.Any(p => {
			if(p._inAppId == InApp_ProductId){
				inapp_Price=float.Parse(p._price);
				return true;
			}
			return false;
		}
		)){}
		string inapp_id=Regex.Replace(PlayerPrefs.GetString("clicked_inappItem",string.Empty),"[^0-9]",string.Empty).ToString();
		if(currentOffer!=string.Empty){
			SocialHandler.FLURRYHALPER(currentOffer, "Purchased", "Yes");
			SocialHandler.FLURRYHALPER(currentOffer, "Purchased_Success","Zombies "+inapp_id); 
		}
		Camera.main.GetComponent<s_userCategory>().updateInappHistory(InApp_ProductId,"Zombie_Pack",inapp_Price,"Success");
		//Analytics -End
		Camera.main.GetComponent<s_userCategory>().setUserCategory();
		PlayerPrefs.SetInt("DoneInapp",1);
		
		// Zombies are credited only for known ids: ids holding the zp prefix or the test id under
		// the first three AppStore values, and four fixed ids or the test id under samsung. The
		// balance is saved before the 0.3 s wait, and the popup then shows the same count.
		if (SocialHandler.AppStore == ("google") || SocialHandler.AppStore == ("amazon") || SocialHandler.AppStore == ("ios")){
			
			if(InApp_ProductId.Contains("com.lannolin.zr.zp")){
				int totalZombies=PlayerPrefs.GetInt("ZombiePack",0);
				totalZombies=totalZombies+PlayerPrefs.GetInt("ClickedInappValue");
				PlayerPrefs.SetInt("ZombiePack",totalZombies);
				
				yield return new WaitForSeconds(0.3f);
                GameObject purchase_complete = (GameObject)(Instantiate(Resources.Load("prefab/alertPopup")));
				purchase_complete.AddComponent<s_congratulations>(); 
				purchase_complete.GetComponent<s_congratulations>().unit="Zombies";
				purchase_complete.GetComponent<s_congratulations>().unit_value= PlayerPrefs.GetInt("ClickedInappValue");
				IAPZombies=PlayerPrefs.GetInt("ClickedInappValue");
			}else if(InApp_ProductId == "android.test.purchased"){
				int totalZombies=PlayerPrefs.GetInt("ZombiePack",0);
				totalZombies=totalZombies+PlayerPrefs.GetInt("ClickedInappValue");
				PlayerPrefs.SetInt("ZombiePack",totalZombies);
				
				yield return new WaitForSeconds(0.3f);
				GameObject purchase_complete = (GameObject)(Instantiate(Resources.Load("prefab/alertPopup")));
				purchase_complete.AddComponent<s_congratulations>(); 
				purchase_complete.GetComponent<s_congratulations>().unit="Zombies";
				purchase_complete.GetComponent<s_congratulations>().unit_value= PlayerPrefs.GetInt("ClickedInappValue");
				IAPZombies=PlayerPrefs.GetInt("ClickedInappValue");
			}
			
		}
		else if(SocialHandler.AppStore==("samsung")){
			if(InApp_ProductId=="000001003680"){
				int totalZombies=PlayerPrefs.GetInt("ZombiePack",0);
				totalZombies=totalZombies+PlayerPrefs.GetInt("ClickedInappValue");
				PlayerPrefs.SetInt("ZombiePack",totalZombies);
				
				yield return new WaitForSeconds(0.3f);
                GameObject purchase_complete = (GameObject)(Instantiate(Resources.Load("prefab/alertPopup")));
				purchase_complete.AddComponent<s_congratulations>(); 
				purchase_complete.GetComponent<s_congratulations>().unit="Zombies";
				purchase_complete.GetComponent<s_congratulations>().unit_value= PlayerPrefs.GetInt("ClickedInappValue");
				IAPZombies=PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if(InApp_ProductId=="000001003679"){
				int totalZombies=PlayerPrefs.GetInt("ZombiePack",0);
				totalZombies=totalZombies+PlayerPrefs.GetInt("ClickedInappValue");
				PlayerPrefs.SetInt("ZombiePack",totalZombies);
				
				yield return new WaitForSeconds(0.3f);
				GameObject purchase_complete = (GameObject)(Instantiate(Resources.Load("prefab/alertPopup")));
				purchase_complete.AddComponent<s_congratulations>(); 
				purchase_complete.GetComponent<s_congratulations>().unit="Zombies";
				purchase_complete.GetComponent<s_congratulations>().unit_value= PlayerPrefs.GetInt("ClickedInappValue");
				IAPZombies=PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if(InApp_ProductId=="000001003678"){
				int totalZombies=PlayerPrefs.GetInt("ZombiePack",0);
				totalZombies=totalZombies+PlayerPrefs.GetInt("ClickedInappValue");
				PlayerPrefs.SetInt("ZombiePack",totalZombies);
				
				yield return new WaitForSeconds(0.3f);
				GameObject purchase_complete = (GameObject)(Instantiate(Resources.Load("prefab/alertPopup")));
				purchase_complete.AddComponent<s_congratulations>(); 
				purchase_complete.GetComponent<s_congratulations>().unit="Zombies";
				purchase_complete.GetComponent<s_congratulations>().unit_value= PlayerPrefs.GetInt("ClickedInappValue");
				IAPZombies=PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if(InApp_ProductId=="000001003677"){
				int totalZombies=PlayerPrefs.GetInt("ZombiePack",0);
				totalZombies=totalZombies+PlayerPrefs.GetInt("ClickedInappValue");
				PlayerPrefs.SetInt("ZombiePack",totalZombies);
				
				yield return new WaitForSeconds(0.3f);
				GameObject purchase_complete = (GameObject)(Instantiate(Resources.Load("prefab/alertPopup")));
				purchase_complete.AddComponent<s_congratulations>(); 
				purchase_complete.GetComponent<s_congratulations>().unit="Zombies";
				purchase_complete.GetComponent<s_congratulations>().unit_value= PlayerPrefs.GetInt("ClickedInappValue");
				IAPZombies=PlayerPrefs.GetInt("ClickedInappValue");
			}
			else if(InApp_ProductId == "android.test.purchased"){
				int totalZombies=PlayerPrefs.GetInt("ZombiePack",0);
				totalZombies=totalZombies+PlayerPrefs.GetInt("ClickedInappValue");
				PlayerPrefs.SetInt("ZombiePack",totalZombies);
				
				yield return new WaitForSeconds(0.3f);
				GameObject purchase_complete = (GameObject)(Instantiate(Resources.Load("prefab/alertPopup")));
				purchase_complete.AddComponent<s_congratulations>(); 
				purchase_complete.GetComponent<s_congratulations>().unit="Zombies";
				purchase_complete.GetComponent<s_congratulations>().unit_value= PlayerPrefs.GetInt("ClickedInappValue");
				IAPZombies=PlayerPrefs.GetInt("ClickedInappValue");
			}
			
		}
		
		//Start Analytics
		Dictionary<string,string> dict_ZP=new Dictionary<string, string>();
		// The location uses the same rule as the click events; the level number is added only in
		// game_mode 1.
		if(scr_MC_Play.game_mode == 0){
			dict_ZP.Add("08_Zombie_Pack_Purchased_Location", "Main Menu");
		}else if(ShopDetails_Weapon.last_Screen == "zombie_Completed"){
			dict_ZP.Add("08_Zombie_Pack_Purchased_Location", "Level Completed");
		}else if(ShopDetails_Weapon.last_Screen == "zombie_Failed"){
			dict_ZP.Add("08_Zombie_Pack_Purchased_Location", "Level Failed");
		}
		if (scr_MC_Play.game_mode == 1)
		{
			dict_ZP.Add("02_Purchased_Level_No",  "Level-"+LevelEditor.EditLevel_ID);
		}
		
		// IAPZombies stays 0 for an id that credited nothing, so no purchase-count event is sent
		// then.
		if(IAPZombies>0){
			dict_ZP.Add("06_Zombie_Pack_IAP_Purchased", IAPZombies + " Zombies");
			if(PlayerPrefs.GetInt("firstZPIAPPurchased",0)==0 && IAPZombies!=0){
				PlayerPrefs.SetInt("firstZPIAPPurchased",1);
				SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "02_First_IAP_Purchased", "Zombies "+IAPZombies);
			}else if(PlayerPrefs.GetInt("firstZPIAPPurchased",0)==1 && IAPZombies!=0){
				SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "04_Second_IAP_Purchased", "Zombies "+IAPZombies);
			}
		}
		//End Analytics
		
		PlayerPrefs.SetInt("ClickedInappValue",0);
		
	}
	
	/// <summary>
	/// Logs the failed attempt with its price found as in OnPurchaseCompleted, counts
	/// inappTap_count only when purchase_Result is Failed, sets purchaseFailed and clears
	/// ClickedInappValue.
	/// </summary>
	private IEnumerator OnPurchaseFailed(){
		//Start Analytics
		if(PlayerPrefs.GetString("clickedPlayHeavenOffer",string.Empty)!=string.Empty){
			SocialHandler.FLURRYHALPER(PlayerPrefs.GetString("clickedPlayHeavenOffer",string.Empty), "Purchased", "No"); 
		}
		
		string inapp_Id=PlayerPrefs.GetString("clicked_inappItem",string.Empty);
		string inapp_Result=PlayerPrefs.GetString("purchase_Result",string.Empty);
		
		float inapp_Price=0.0f;
		if(mListInAppZombiesDetail!=null && mListInAppZombiesDetail.Any(p => {
			if(p._inAppId == inapp_Id){
				inapp_Price=float.Parse(p._price);
				return true;
			}
			return false;
		}
		)){}
		
		Camera.main.GetComponent<s_userCategory>().updateInappHistory(inapp_Id,"Zombie_Pack",inapp_Price,inapp_Result);
		if(PlayerPrefs.GetString("purchase_Result")==("Failed")){
			s_userCategory.mlist_userCategory[0].inappTap_count++;
			Camera.main.GetComponent<s_userCategory>().setUserCategory();
		}
		//End Analytics
		
		PlayerPrefs.SetInt("ClickedInappValue",0);
		ShopDetails_Weapon.purchaseFailed=true;
		s_touch_handler.closePopupTime=0.3f;
		Camera.main.SendMessage("ClosePopUps",transform.gameObject);
		yield return new WaitForSeconds(0.3f);
		
		GameObject purchase_failed = (GameObject)(Instantiate(Resources.Load("prefab/alertPopup")));
		// After the shop closes, the failure alert opens moved -2 on z and carrying
		// s_closeZombieShop.
		purchase_failed.transform.localPosition+=new Vector3(0f,0f,-2f);
		purchase_failed.AddComponent<s_closeZombieShop>();
		s_touch_handler.openPopupTime=0.3f;
		Camera.main.SendMessage("OpenPopUps",purchase_failed);
	}
}
