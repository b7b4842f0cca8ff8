/*
 * Picks which discount offer a player qualifies for, keeps that decision in PlayerPrefs, and opens
 * shop screens with the offer applied. CheckShopConditions reads the user-category entry:
 * purchasers are handled by userType and non-purchasers by last unlocked level. For the daily
 * shop-visit rules it keeps a short list of day records in the static mlist_timeStamp.
 * SetStringValue serializes that list to the "conditionTimeStamp" key on pause, on quit and after
 * every change, and GetStringData reads it back on start and on resume. setoffers turns the
 * activated offer id and a discount string into the two static offer lists. setWeeklyOffer and
 * setClickedOffer swap a shop's regular component for its discount counterpart, or back, and load
 * the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Unity component whose lists are static and whose decisions live in PlayerPrefs, so results
/// outlive this instance and restarts.
/// </summary>
public class s_newOffers : MonoBehaviour {
	//list of daily shop visit counts
	
	public static List<averageCount> mlist_timeStamp;
	
	public static string weeklyOfferDiscount = string.Empty;
	public static string clickedOfferDiscount = string.Empty;
	//declare label for offer window
	string label2 = string.Empty;
	/// <summary>
	/// Text of the offer rule found active; CheckShopConditions clears it first and each firing
	/// branch sets it.
	/// </summary>
	string label = string.Empty;
	/// <summary>
	/// setoffers replaces both lists with new instances on every call, so references taken earlier
	/// keep the old entries.
	/// </summary>
	public static List<offer_discount> mlistOffer_CoinGems;      // windows opening from this  :=  coin, gems, shop, menu (main screen)
	public static List<offer_discount> mlistOffer_Zombies;      // windows opening from this  :=  zombies but not from menu (main screen) & shop
	/// <summary>
	/// Windows are compared against Unix timestamps in seconds, e.g. two days is seconds_24Hours*2
	/// = 172800.
	/// </summary>
	private double seconds_24Hours = 24*60*60;		//24 hours in seconds
	
	// Use this for initialization
	void Start () {

		// Restores saved day records before the first check; an empty key means no rule is being
		// tracked, so the list is left as it is.
		if(PlayerPrefs.GetString("conditionTimeStamp",string.Empty)!=string.Empty)
		{
			GetStringData(PlayerPrefs.GetString("conditionTimeStamp",string.Empty),2);
		}
		
		// Clearing the clicked-offer key at launch means the match tests in CheckShopConditions
		// start out unmatched and reset the s_mainCamera counter.
		PlayerPrefs.SetString("clickedPlayHeavenOffer",string.Empty);
		// A zero argument makes CheckGameLaunchConditions skip its level-40 rule.
		CheckGameLaunchConditions(0);
	}
	
	
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			// Saving needs a non-empty key and a non-empty list in memory; once a rule has fired
			// and cleared the key, nothing is written back.
			if(PlayerPrefs.GetString("conditionTimeStamp",string.Empty)!= string.Empty && mlist_timeStamp!=null && mlist_timeStamp.Count!=0)
			{
				string prefsValue = SetStringValue();
				PlayerPrefs.SetString("conditionTimeStamp",prefsValue);
			}
		}
		else 
		{
			if(PlayerPrefs.GetString("conditionTimeStamp",string.Empty)!=string.Empty && mlist_timeStamp != null && mlist_timeStamp.Count!=0)
			{
				// On resume the list is rebuilt from the stored string, but only when both the key
				// and the list in memory already hold data.
				GetStringData(PlayerPrefs.GetString("conditionTimeStamp",string.Empty),2);
			}
		}
	}
	void OnApplicationQuit()
	{
		// Same rule as the pause save: both the key and the list must be non-empty.
		if(PlayerPrefs.GetString("conditionTimeStamp",string.Empty)!=string.Empty && mlist_timeStamp!=null && mlist_timeStamp.Count !=0)
		{
			string prefsValue = SetStringValue();
			PlayerPrefs.SetString("conditionTimeStamp",prefsValue);
		}
	}
	/// <summary>
	/// Adds the seconds to the Unix epoch; the epoch value has unspecified kind, which ToLocalTime
	/// treats as UTC, so 3600 becomes 01:00 UTC expressed in the device's local zone.
	/// </summary>
	DateTime UnixTimeStampToDateTime (double unixTimeStamp)
	{
		System.DateTime dtDateTime = new System.DateTime(1970,1,1,0,0,0,0);
		
		dtDateTime = dtDateTime.AddSeconds( unixTimeStamp ).ToLocalTime();
		return dtDateTime;
	}
	
	/// <summary>
	/// Joins records with '$' and fields with '|' as timestamp|condition|shopNaturally|shopDefined,
	/// with no trailing '$'. Example: (1000, ConditionRegular, 4, 1) and ("0", ConditionRegular, 0,
	/// 0) give "1000|ConditionRegular|4|1$0|ConditionRegular|0|0". The LINQ Count() throws on a
	/// null list, which is why pause and quit check the list first.
	/// </summary>
	public string SetStringValue()
	{
		string value = string.Empty;
		for(int i=0;i<mlist_timeStamp.Count();i++)
		{
			value = value+string.Empty+mlist_timeStamp[i].timeStamp+"|"+mlist_timeStamp[i].condition+"|"+mlist_timeStamp[i].shopNaturally+"|"+mlist_timeStamp[i].shopDefined+string.Empty;
			
			if(i< mlist_timeStamp.Count() - 1)
			{
				value+="$";
			}
		}
		return value;
	}
	/// <summary>
	/// Inverse of SetStringValue: discards the current list and rebuilds it from the stored string.
	/// Every '$' record must split into at least four '|' fields, with integers in the third and
	/// fourth; otherwise the index or int.Parse throws. An empty string yields one empty record and
	/// fails at index 1, so callers only pass a non-empty key value.
	/// </summary>
	public void GetStringData(string prefsValue, int daysCount)
	{
		string _prefsValue = string.Empty;
		
		_prefsValue = prefsValue;
		
		
		mlist_timeStamp = null;
		mlist_timeStamp = new List<averageCount>();
		
		if(_prefsValue != null || _prefsValue != string.Empty)
		{
			// Example: "1000|ConditionShark|2|0$0|ConditionShark|0|0" becomes two records, the
			// first with shopNaturally 2.
			string[] splitOnDollars =  _prefsValue.Split('$');
			
			for(int i=0;i<splitOnDollars.Count();i++)
			{
				string[] splitOnPipes = splitOnDollars[i].Split('|');
				
				mlist_timeStamp.Add(new averageCount (splitOnPipes[0].ToString(),splitOnPipes[1].ToString(),
				                                      int.Parse(splitOnPipes[2].ToString()),int.Parse(splitOnPipes[3].ToString())));
			}
		}
		else
		{
			for(int i=0;i<daysCount-1;i++)
			{
				mlist_timeStamp.Add(new averageCount("0", string.Empty, 0, 0));
			}
			
		}
	}
	
	/// <summary>
	/// Starts a fresh window for one rule. The current timestamp goes at index 0, followed by
	/// daysCount-1 placeholder days stamped "0", all with zero counts. The window is saved at once
	/// so a restart resumes it; with daysCount 2 at time 1000 the key becomes
	/// "1000|ConditionRegular|0|0$0|ConditionRegular|0|0".
	/// </summary>
	private void CreateList (string condition, int daysCount)
	{
		double _mlistTimeStamp  = double.Parse(s_userCategory.getUnixTimeStamp());
		
		mlist_timeStamp = null;
		mlist_timeStamp = new List<averageCount>();
		
		
		mlist_timeStamp.Add(new averageCount(s_userCategory.getUnixTimeStamp(),condition,0,0));
		
		for(int i=1;i<daysCount;i++)
		{
			mlist_timeStamp.Add(new averageCount("0",condition,0,0));
		}
		
		string prefsValue = SetStringValue();
		PlayerPrefs.SetString("conditionTimeStamp",prefsValue);
	}
	
	
	/// <summary>
	/// Builds event parameters, adding each string argument only when non-empty, plus the level
	/// read from "last_unlocked_level" (default 1, giving "Level 1").
	/// </summary>
	public void sendFlurryLog(string EventName, string UserType, string user_location)
	{
		
		Dictionary<string, string> articleParams = new Dictionary<string, string>();
		
		int level = PlayerPrefs.GetInt("last_unlocked_level", 1);
		
		if(EventName != string.Empty || EventName != string.Empty)
			articleParams.Add("OfferID",EventName);
		
		if(UserType != string.Empty || UserType != string.Empty)
			articleParams.Add("User_Category",UserType);
		
			if(user_location != string.Empty || user_location != string.Empty)
				articleParams.Add("User_Location",user_location);
		
		articleParams.Add("User's_Current_Level", "Level " +level);
		
		articleParams = null;
		
		Dictionary<string, string> articleParams_2 = new Dictionary<string, string>();
		articleParams_2.Add("Satisfied","1");
		if(UserType != string.Empty || UserType != string.Empty)
			articleParams_2.Add("User_Category",UserType);
		if(user_location != string.Empty || user_location != string.Empty)
			articleParams_2.Add("User_Location",user_location);
		
		articleParams_2 = null;
	}
	
	
	/// <summary>
	/// Re-evaluates eligibility on each call and writes the result to per-group offer keys.
	/// Purchasers (purchase_count above zero) go by userType 1, 2 or 3, and non-purchasers by last
	/// unlocked level. Whenever an offer is active and the clicked-offer key holds a different id,
	/// s_mainCamera.increase_count is reset to zero. It reads mlist_userCategory at index
	/// Constant.ZERO, so that entry must exist before any call.
	/// </summary>
	public void CheckShopConditions() {
		label = string.Empty;
		// A fresh purchase clears the clicked offer unless whalesButNotPurchase is already 3;
		// user_Purchased itself is reset to 0 only in the regular and shark branches below.
		if(PlayerPrefs.GetInt("user_Purchased",0) == 1 && PlayerPrefs.GetInt("whalesButNotPurchase",0) != 3) {    // purchase done
			PlayerPrefs.SetString("clickedPlayHeavenOffer", string.Empty);
			clickedOfferDiscount = string.Empty;
			clickedOfferDiscount = string.Empty;			
		}
		
		// Any purchase cancels the non-purchasing offer. A shark also drops the regular offer key,
		// and a whale drops both the shark and regular keys.
		if(s_userCategory.mlist_userCategory[Constant.ZERO].purchase_count > Constant.ZERO) {      // user purchased something

			PlayerPrefs.SetString("OfferActivatedForNonPurchasing",string.Empty);

			if(s_userCategory.mlist_userCategory[Constant.ZERO].userType == 2) {      // shark

				PlayerPrefs.SetString ("offerActivatedForRegularUsers", string.Empty);
			}
			else if(s_userCategory.mlist_userCategory[Constant.ZERO].userType == 3) {      // whale
				PlayerPrefs.SetString ("offerForSharkUsersActivated",string.Empty);
				PlayerPrefs.SetString ("offerActivatedForRegularUsers",string.Empty);
			}
			
			
			
			if(s_userCategory.mlist_userCategory[Constant.ZERO].userType == 1) {      // regular user
				
				// After a purchase, a running offer 4 is moved to state 2, which matches neither
				// the running nor the eligible test below. An active offer 5 loses its day records
				// and activation flag. Then the regular offer key and the purchase flag are
				// cleared.
				if(PlayerPrefs.GetInt ("user_Purchased",0) == 1) {      // purchase done
					if(PlayerPrefs.GetString ("offerActivatedForRegularUsers", string.Empty) == "offer_4_regular") {
						PlayerPrefs.SetInt("offerRegularActivated", 2);
					}
					else if(PlayerPrefs.GetString ("offerActivatedForRegularUsers", string.Empty) == "offer_5_regular_shark") {
						if(mlist_timeStamp != null) {
							mlist_timeStamp.Clear();
							mlist_timeStamp = null;
						}
						
						PlayerPrefs.SetInt("ConditionActivatedForRegular", 0);
						PlayerPrefs.SetString("conditionTimeStamp",string.Empty);
					}
					
					PlayerPrefs.SetString ("offerActivatedForRegularUsers", string.Empty);
					PlayerPrefs.SetInt ("user_Purchased", 0);
				}
				
				
				
				// to activate offer 5
				label2 = "in userType 1";      
				if(PlayerPrefs.GetInt ("ConditionActivatedForRegular",0) == 1) {                 // if already activated then set offer string else go for calculation
					PlayerPrefs.SetString ("offerActivatedForRegularUsers", "offer_5_regular_shark");
				}
				else {
					
					// if database not yet initialised	
					if(mlist_timeStamp == null || mlist_timeStamp.Count()==0) {
						// With no records, or records from another rule, a new two-day window is
						// started and nothing is evaluated until a later call.
						CreateList("ConditionRegular",2);
					}
					else {
						if(mlist_timeStamp[0].condition != "ConditionRegular") {
							CreateList("ConditionRegular",2);    // database existing but for another condition
						}
						else {
							double timeStampNow = double.Parse(s_userCategory.getUnixTimeStamp());      // get current time  = T
							
							// format = timestamp|condition|leadtoShopnaturally|leadtoShopDefined
							// If Current_Time > T + 24 hrs ::   average leadtoShopnaturally > 3
							if(timeStampNow > (double.Parse(mlist_timeStamp[0].timeStamp) + seconds_24Hours) && mlist_timeStamp[1].timeStamp != null) { 
								// Floating-point average of the two days: counts 3 and 4 give 3.5,
								// which passes the above-3 test.
								float avg_leadToShopNaturally = float.Parse((mlist_timeStamp[0].shopNaturally + mlist_timeStamp[1].shopNaturally).ToString()) / 2;
								if(avg_leadToShopNaturally > 3  && mlist_timeStamp[1].timeStamp != null) {		// criteria ::  leadToShopNaturally > 3 after calculating Average for 2 days
									if(PlayerPrefs.GetString ("offerActivatedForRegularUsers") == string.Empty) {   // if previous offer not activated then activate offer 5 (new user)
										PlayerPrefs.SetInt("ConditionActivatedForRegular", 1);
										PlayerPrefs.SetString ("offerActivatedForRegularUsers", "offer_5_regular_shark");
										mlist_timeStamp.Clear();
										mlist_timeStamp = null;
										PlayerPrefs.SetString("conditionTimeStamp",string.Empty);
										sendFlurryLog ("offer_5_regular_shark", "Regular", "Shop");
									}
									else {     // if previous offer activated then
										
										// CreateList saves a new window, but the list and key are
										// emptied right after. The net result is no records, so
										// the next call finds the list null and starts a window
										// again.
										CreateList("ConditionRegular",2);
										mlist_timeStamp.Clear();
										mlist_timeStamp = null;
										PlayerPrefs.SetString("conditionTimeStamp",string.Empty);
									}
								}
								else {
									// No activation, so the window slides. A gap of two days or
									// more restarts it; otherwise the older record is dropped and
									// a zero-count day stamped now is added. Example: [T0, 0]
									// checked at T0 + 30 hours becomes [T0+30h, T0] after the
									// sort.
									double mdifference = timeStampNow - double.Parse(mlist_timeStamp[0].timeStamp);
									if(mdifference >= seconds_24Hours*2) {        // if have to remove both array
										mlist_timeStamp.Clear();
										mlist_timeStamp = new List<averageCount>();
										CreateList("ConditionRegular",2);
									}
									else {          // remove second day count as no effect of this count
										int listCount=mlist_timeStamp.Count-1;
										mlist_timeStamp.RemoveAt(listCount);
										mlist_timeStamp.Insert(listCount,new averageCount(timeStampNow.ToString(),"ConditionRegular",0,0));
										
										// Descending numeric sort puts the new day at index 0, the
										// anchor for the next 24-hour test.
										mlist_timeStamp.Sort(delegate(averageCount a1, averageCount a2) {
											
											return double.Parse(a2.timeStamp.ToString()).CompareTo(double.Parse(a1.timeStamp.ToString()));
										});
									}
									
									// The slid window is saved so a restart continues from it.
									string prefsValue = string.Empty;
									prefsValue = SetStringValue();
									PlayerPrefs.SetString("conditionTimeStamp",prefsValue);
								}
							}
						}
					}	
				}
				
				// to activate offer 3
				int countShopVisitCount = PlayerPrefs.GetInt ("visitShopScreen",0);

				// Offer 3 needs more than three shop visits and no regular offer already set. The
				// visit count read here is reused by the offer 4 test below.
				if(countShopVisitCount > 3 && (PlayerPrefs.GetString ("offerActivatedForRegularUsers")) == string.Empty) {
					PlayerPrefs.SetString ("offerActivatedForRegularUsers", "offer_3_regular");
					sendFlurryLog ("offer_3_regular", "Regular", "Shop");
				}
				
				// to activate offer 4
				int GONumber = 2;
				// offerRegularActivated is 0 when eligible, 1 while running and 2 when finished. A
				// running offer lasts GONumber days (2 × 86400 = 172800 seconds) from
				// offerRegulartimeStamp. After that it is marked finished and the regular offer
				// key is cleared.
				if(PlayerPrefs.GetInt ("offerRegularActivated", 0) == 1) {
					if(double.Parse(s_userCategory.getUnixTimeStamp()) < (double.Parse(PlayerPrefs.GetString("offerRegulartimeStamp","0"))+(seconds_24Hours*GONumber))) {
						
						label = "Play After Last Inapp (purchased) for 7 Days without Any Purchase & Shop Screen Visit <= 3 Times";
					}
					else {
						PlayerPrefs.SetInt ("offerRegularActivated", 2);
						PlayerPrefs.SetString ("offerActivatedForRegularUsers", string.Empty);
					}
				}
				else if(PlayerPrefs.GetString ("daysAfter_LastPurchase","0") != "0" && PlayerPrefs.GetInt ("offerRegularActivated", 0) == 0) {			// if not purchasing last >= 7 days
					// Starts offer 4 once at least Constant.SEVEN days have passed since the
					// stored last-purchase time, with at most three shop visits and no regular
					// offer set. It records its start time for the running window above; a stored
					// "0" skips this test.
					if(double.Parse(s_userCategory.getUnixTimeStamp()) >= (double.Parse (PlayerPrefs.GetString ("daysAfter_LastPurchase","0")) + (seconds_24Hours * Constant.SEVEN)) && countShopVisitCount <=3 && PlayerPrefs.GetInt ("offerRegularActivated", 0) == 0) {
						if(PlayerPrefs.GetString ("offerActivatedForRegularUsers", string.Empty) == string.Empty) {
							
							PlayerPrefs.SetString ("offerRegulartimeStamp", s_userCategory.getUnixTimeStamp());
							PlayerPrefs.SetInt ("offerRegularActivated", 1);
							PlayerPrefs.SetString ("offerActivatedForRegularUsers", "offer_4_regular");
							sendFlurryLog ("offer_4_regular", "Regular", "Shop");
							
						}
					}
				}
				
				// Sets the label for whichever regular offer the key now holds, and resets the
				// s_mainCamera counter unless that same offer is the one recorded as clicked.
				if(PlayerPrefs.GetString ("offerActivatedForRegularUsers", string.Empty) != string.Empty) {
					if(PlayerPrefs.GetString ("offerActivatedForRegularUsers") == "offer_3_regular") {
						label = "Visit Shop Screen >3 Times without Purchase";
						
						if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_3_regular") {
						}
						else {
							s_mainCamera.increase_count = 0;
						}
					}
					else if(PlayerPrefs.GetString ("offerActivatedForRegularUsers") == "offer_4_regular") {
						label = "Play After Last Inapp (purchased) for 7 Days without Any Purchase & Shop Screen Visit <= 3 Times";
						if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_4_regular") {
						}
						else {
							s_mainCamera.increase_count = 0;
						}
					}
					else if(PlayerPrefs.GetString ("offerActivatedForRegularUsers") == "offer_5_regular_shark") {
						label = "Regular :   Go To Shop Screen Naturally For More Than 3 Times a Day [Average Basis count for 2 Days]";
						if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_5_regular_shark") {
						}
						else {
							s_mainCamera.increase_count = 0;
						}
					}
					else {
						label = string.Empty;
					}
				}
				
				
			}
			else if(s_userCategory.mlist_userCategory[Constant.ZERO].userType == 2) {      // shark
	
				// Mirrors the regular reset: offer 5 loses its day records and flag, a running
				// offer 2 moves to finished state 2, then the shark key and purchase flag are
				// cleared.
				if(PlayerPrefs.GetInt ("user_Purchased", 0) == 1) {			// reset Array and conditions if purchased
					if(PlayerPrefs.GetString ("offerForSharkUsersActivated", string.Empty) == "offer_5_regular_shark") {
						if(mlist_timeStamp != null) {
							mlist_timeStamp.Clear();
							mlist_timeStamp = null;
						}
						
						PlayerPrefs.SetString ("conditionTimeStamp", string.Empty);
						PlayerPrefs.SetInt ("ConditionActivatedForShark", 0);
					}
					else if(PlayerPrefs.GetString ("offerForSharkUsersActivated", string.Empty) == "offer_2_shark") {
						PlayerPrefs.SetInt ("offerSharkActivated", 2);
					}
					
					PlayerPrefs.SetString ("offerForSharkUsersActivated", string.Empty);
					PlayerPrefs.SetInt ("user_Purchased", 0);
				}
				
				label2 = "in user type 2";
				// to activate offer 5				
				if(PlayerPrefs.GetInt ("ConditionActivatedForShark",0) == 1) {                 // if already activated then set offer string else go for calculation
					PlayerPrefs.SetString ("offerForSharkUsersActivated", "offer_5_regular_shark");
				}
				else {
					
					// if database not yet initialised	
					if(mlist_timeStamp == null || mlist_timeStamp.Count()==0) {
						// No records, or another rule's records, start a new two-day shark window
						// with no evaluation this call.
						CreateList("ConditionShark",2);
					}
					else {
						
						if(mlist_timeStamp[0].condition != "ConditionShark") {
							CreateList("ConditionShark",2);    // database existing but for another condition
						}
						else {
							double timeStampNow = double.Parse(s_userCategory.getUnixTimeStamp());      // get current time  = T
							// format = timestamp|condition|leadtoShopnaturally|leadtoShopDefined
							// If Current_Time > T + 24 hrs ::   average leadtoShopnaturally > 3
							if(timeStampNow > (double.Parse(mlist_timeStamp[0].timeStamp) + seconds_24Hours) && mlist_timeStamp[1].timeStamp != null) { 
								// Integer average, unlike the regular branch: counts 3 and 4 give
								// 3, which fails the above-3 test, so the two days must sum to at
								// least 8.
								int avg_LeadToShopNaturally = ((mlist_timeStamp[0].shopNaturally + mlist_timeStamp[1].shopNaturally)/2);
								
								if(avg_LeadToShopNaturally > 3 && mlist_timeStamp[1].timeStamp != null) {		// criteria ::  leadToShopNaturally > 3 after calculating Average for 2 days
									if(PlayerPrefs.GetString ("offerForSharkUsersActivated") == string.Empty) {   // if previous offer not activated then activate offer 5 (new user)
										PlayerPrefs.SetInt("ConditionActivatedForShark", 1);
										PlayerPrefs.SetString ("offerForSharkUsersActivated", "offer_5_regular_shark");
										label = "Shark : Go To Shop Screen Naturally For More Than 3 Times a Day [Average Basis count for 2 Days]";
										
										mlist_timeStamp.Clear();
										mlist_timeStamp = null;
										
										PlayerPrefs.SetString("conditionTimeStamp",string.Empty);
										sendFlurryLog ("offer_5_regular_shark", "Shark", "Shop");
									}
									else {     // if previous offer activated then
										// Unlike the regular branch, the freshly created window is
										// saved and kept.
										mlist_timeStamp.Clear();
										mlist_timeStamp = null;
										
										PlayerPrefs.SetString("conditionTimeStamp",string.Empty);
										CreateList("ConditionShark",2);
									}
								}
								else {
									// Same sliding as the regular rule: a gap of two days or more
									// restarts the window, otherwise the older day is replaced by
									// one stamped now.
									double mdifference = timeStampNow - double.Parse(mlist_timeStamp[0].timeStamp);
									if(mdifference >= seconds_24Hours*2) {        // if have to remove both array
										mlist_timeStamp.Clear();
										mlist_timeStamp = new List<averageCount>();
										CreateList("ConditionShark",2);
									}
									else {          // remove second day count as no effect of this count
										int listCount=mlist_timeStamp.Count-1;
										mlist_timeStamp.RemoveAt(listCount);
										mlist_timeStamp.Insert(listCount,new averageCount(timeStampNow.ToString(),"ConditionShark",0,0));
										
										mlist_timeStamp.Sort(delegate(averageCount a1, averageCount a2) {
											
											return double.Parse(a2.timeStamp.ToString()).CompareTo(double.Parse(a1.timeStamp.ToString()));
										});
									}
									string prefsValue = string.Empty;
									prefsValue = SetStringValue();
									PlayerPrefs.SetString("conditionTimeStamp",prefsValue);
								}
							}
						}
					}	
				}
				
				// to activate offer 2
				int GONumber = 2;
				// offerSharkActivated uses the same 0/1/2 states as offer 4, with a GONumber-day
				// window measured from offerShartimeStamp.
				if(PlayerPrefs.GetInt ("offerSharkActivated", 0) == 1) {
					if(double.Parse(s_userCategory.getUnixTimeStamp()) < (double.Parse(PlayerPrefs.GetString("offerShartimeStamp","0"))+(seconds_24Hours*GONumber))) {
						
						label = "Ratio of InApp Purchase/ Shop Visited >= 30% \uF0E8 Next Time Shop Screen";
					}
					else {
						PlayerPrefs.SetInt ("offerSharkActivated", 2);
						PlayerPrefs.SetString ("offerForSharkUsersActivated", string.Empty);
					}
				}
				else if(PlayerPrefs.GetInt ("offerSharkActivated", 0) == 0) {
					
					// Purchases per shop visit as a percentage: 3 purchases over 8 visits gives
					// 37.5, which starts offer 2 if no shark offer is set. purchase_count is above
					// zero here, so a zero visit count gives infinity from the float division
					// rather than an exception, and infinity also passes the test.
					float ratio = float.Parse(s_userCategory.mlist_userCategory[0].purchase_count.ToString()) / s_userCategory.mlist_userCategory[0].shopVisit * 100;
					if(ratio >= 30 && PlayerPrefs.GetString ("offerForSharkUsersActivated") == string.Empty) {
						
						PlayerPrefs.SetString("offerShartimeStamp", s_userCategory.getUnixTimeStamp());
						PlayerPrefs.SetInt ("offerSharkActivated", 1);
						PlayerPrefs.SetString ("offerForSharkUsersActivated", "offer_2_shark");
						sendFlurryLog ("offer_2_shark", "Shark", "Shop");
					}
				}
				// Sets the label for the active shark offer and resets the s_mainCamera counter
				// unless that offer is the one recorded as clicked.
				if(PlayerPrefs.GetString ("offerForSharkUsersActivated", string.Empty) != string.Empty) {
					
					if(PlayerPrefs.GetString ("offerForSharkUsersActivated") == "offer_5_regular_shark") {
						label = "Shark : Go To Shop Screen Naturally For More Than 3 Times a Day [Average Basis count for 2 Days]";
						
						if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_5_regular_shark") {
						}
						else {
							s_mainCamera.increase_count = 0;
						}
					}
					
					else if(PlayerPrefs.GetString ("offerForSharkUsersActivated") == "offer_2_shark") {
						label = "Ratio of InApp Purchase/ Shop Visited >= 30% \uF0E8 Next Time Shop Screen";
						if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_2_shark") {
						}
						else {
							s_mainCamera.increase_count = 0;
						}
					}
					else {
						label = string.Empty;
					}
				}
			}
			else if(s_userCategory.mlist_userCategory[Constant.ZERO].userType == 3) {      // whale
				label2 = "in user type 3";
				// whalesButNotPurchase value 1 moves to 2 and logs once. Any value above 1 is set
				// to 3 on each later call, which keeps offer 6 in place with the always-discount
				// label.
				if(PlayerPrefs.GetInt ("whalesButNotPurchase",0) == 1) {
					
					label = "Go To Shop Naturally 1 Once & Do Not Buy";
					PlayerPrefs.SetString ("offerActivatedForWhales", "offer_6_whale");
					PlayerPrefs.SetInt ("whalesButNotPurchase", 2);
					sendFlurryLog ("offer_6_whale", "Whales", "Shop");
					if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_6_whale") {
					}
					else {
						s_mainCamera.increase_count = 0;
					}
				}
				else if(PlayerPrefs.GetInt ("whalesButNotPurchase",0) > 1) {
					
					label = "Show Discount Always";
					PlayerPrefs.SetString ("offerActivatedForWhales", "offer_6_whale");
					PlayerPrefs.SetInt ("whalesButNotPurchase", 3);
					if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_6_whale")
					{
					}
					else
					{
						s_mainCamera.increase_count = 0;
					}
				}
			}
		}
		else if(s_userCategory.mlist_userCategory[Constant.ZERO].purchase_count == 0){		// non purchasing
			// The non-purchasing key is cleared first, so only a rule that fires in this call
			// leaves an offer set.
			PlayerPrefs.SetString ("OfferActivatedForNonPurchasing", string.Empty);
			
			int level = 0;

			// Above Constant.FORTY, offer 7 is tracked over a window of Constant.THREE day
			// records.
			if(PlayerPrefs.GetInt("last_unlocked_level", Constant.ONE) > Constant.FORTY) { // player is above level 40
				
				label2 = "in level > 40";
				label = string.Empty;
				
				// Once activated, offer 7 is re-applied on every call without looking at day
				// records.
				if(PlayerPrefs.GetInt ("ConditionActivatedForNonPurchasing",0) == 1) {
					PlayerPrefs.SetInt ("np_3_Activated", 0);
					PlayerPrefs.SetString ("OfferActivatedForNonPurchasing", "offer_7_np");
					label = "NonPurchasing : Offer Regular Payer with good discount + Combo\t";
					
					if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_7_np") {
					}
					else {
						s_mainCamera.increase_count = 0;
					}
				}
				else {
					
					// first time					
					if(mlist_timeStamp == null || mlist_timeStamp.Count == 0) {
						CreateList("ConditionNonPurchasing", Constant.THREE);
					}
					else {
						// Records from another rule are replaced by a fresh window, and
						// np_3_Activated is cleared.
						if(mlist_timeStamp[0].condition != "ConditionNonPurchasing") {
							CreateList("ConditionNonPurchasing", Constant.THREE);
							PlayerPrefs.SetInt ("np_3_Activated", 0);	
						}
						else {
							double timeStampNow = double.Parse(s_userCategory.getUnixTimeStamp());      // get current time  = T
							
							// format = timestamp|condition|LeadToShopNaturally|LeadToShopDefined
							// If Current_Time > T + 24 hrs ::   total leadToShopNaturally > 5
							
							if(timeStampNow > (double.Parse(mlist_timeStamp[0].timeStamp) + seconds_24Hours)) { 
								
								// Sums the three days, e.g. counts 2, 2 and 2 total 6. The test
								// also needs the second and third timestamps to be non-empty
								// strings, which "0" placeholders are.
								int total_LeadToShop_Naturally = mlist_timeStamp[0].shopNaturally + mlist_timeStamp[1].shopNaturally + mlist_timeStamp[2].shopNaturally;
								
								// checking array[1] and array[2] not empty
								if(total_LeadToShop_Naturally > Constant.FIVE && mlist_timeStamp[1].timeStamp != string.Empty 
								   && mlist_timeStamp[Constant.TWO].timeStamp != string.Empty) {		// criteria ::  leadToShopNaturally > 5 in total for 3 days
									
									PlayerPrefs.SetInt ("ConditionActivatedForNonPurchasing", 1);
									PlayerPrefs.SetInt ("np_3_Activated", 0);
									PlayerPrefs.SetString ("OfferActivatedForNonPurchasing", "offer_7_np");
									PlayerPrefs.SetString ("conditionTimeStamp", string.Empty);
									label = "NonPurchasing : Offer Regular Payer with good discount + Combo\t";
									mlist_timeStamp.Clear();
									mlist_timeStamp = null;
									
									if(PlayerPrefs.GetString ("clickedPlayHeavenOffer",string.Empty) == "offer_7_np") {
									}
									else {
										s_mainCamera.increase_count = 0;
									}
									sendFlurryLog ("offer_7_np", "NonPurchasing", "Shop");
								}
								else {
									// No activation, so the window slides by elapsed time. Three
									// days or more restart it. At least Constant.TWO days replace
									// the last two records, and anything less replaces only the
									// last one. Example of the last case: [T0, T1, T2] checked at
									// T0 + 30 hours becomes [T0+30h, T0, T1].
									double mdifference = timeStampNow - double.Parse(mlist_timeStamp[0].timeStamp);
									if(mdifference >= seconds_24Hours*3) {        // if have to remove all 3 array
										mlist_timeStamp.Clear();
										mlist_timeStamp = new List<averageCount>();
										CreateList("ConditionNonPurchasing", Constant.THREE);
									}
									else if(mdifference >= seconds_24Hours*Constant.TWO) {          // reset the last two day counts
										// Example: [T0, T1, T2] at T0 + 50 hours becomes [T0,
										// T0+26h, T0+50h] before the sort and [T0+50h, T0+26h, T0]
										// after it, so only T0's count survives.
										int listCount=mlist_timeStamp.Count-1;
										mlist_timeStamp.RemoveAt(listCount-1);
										mlist_timeStamp.Insert(listCount-1,new averageCount((timeStampNow - seconds_24Hours).ToString(),"ConditionNonPurchasing",0,0));
										
										mlist_timeStamp.RemoveAt(listCount);
										mlist_timeStamp.Insert(listCount,new averageCount((timeStampNow).ToString(),"ConditionNonPurchasing",0,0));
										
										mlist_timeStamp.Sort(delegate(averageCount a1, averageCount a2) {
											
											return double.Parse(a2.timeStamp.ToString()).CompareTo(double.Parse(a1.timeStamp.ToString()));
										});
									}
									else {				// reset the last day count only
										int listCount=mlist_timeStamp.Count-1;
										mlist_timeStamp.RemoveAt(listCount);
										mlist_timeStamp.Insert(listCount,new averageCount(timeStampNow.ToString(),"ConditionNonPurchasing",0,0));
										
										mlist_timeStamp.Sort(delegate(averageCount a1, averageCount a2) {
											
											return double.Parse(a2.timeStamp.ToString()).CompareTo(double.Parse(a1.timeStamp.ToString()));
										});
									}
									// The slid window is saved so a restart continues from it.
									string prefsValue = string.Empty;
									prefsValue = SetStringValue();
									PlayerPrefs.SetString("conditionTimeStamp",prefsValue);
								}
							}
						}
					}	
				}
			} // level > 40
			else if(PlayerPrefs.GetInt("last_unlocked_level",Constant.ONE) == Constant.FORTY) {		// player at level 40
				
				label2 = "in level  == 40";
				label = string.Empty;
				// Exactly at Constant.FORTY, offer 8 fires once three days (259200 seconds) have
				// passed since the daysStuckon40 timestamp. It is re-set on every later call but
				// logged only once because of a flag in prefs.
				if(PlayerPrefs.GetString("daysStuckon40", string.Empty) != string.Empty || PlayerPrefs.
				   GetString("daysStuckon40", string.Empty) != string.Empty) {
					// double.Parse throws if the stored value is not numeric.
					double timestampStuck = double.Parse(PlayerPrefs.GetString("daysStuckon40", string.Empty));
					double timestampNow = double.Parse(s_userCategory.getUnixTimeStamp());
					
					if(timestampNow >= (timestampStuck + (seconds_24Hours*3))) {
						
						PlayerPrefs.SetInt ("np_3_Activated", 0);
						PlayerPrefs.SetString ("OfferActivatedForNonPurchasing", "offer_8_np");
						label = "Give 0.99 Gems Offer With More Quantity on Game Launch Screen & Shop Screen";
						
						if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_8_np") {
						}
						else {
							s_mainCamera.increase_count = 0;
						}
						
						if(PlayerPrefs.GetInt ("levle40ConditionLogged",0) == 0) {
							sendFlurryLog ("offer_8_np", "NonPurchasing", "Shop");
							PlayerPrefs.SetInt ("levle40ConditionLogged",1);
						}
					}
				}
			}
			
			// Runs after, and apart from, the branches above: below Constant.THIRTYFIVE offer 9 is
			// set on every call and np_3_Activated becomes 1. The offer 7 and 8 paths set that
			// flag back to 0.
			if(PlayerPrefs.GetInt ("last_unlocked_level",Constant.ONE) < Constant.THIRTYFIVE) { // player at < 35 level
				label2 = "in level < 35";
				label = "Show Combo Power Offers";
				PlayerPrefs.SetString ("OfferActivatedForNonPurchasing", "offer_9_np");
				PlayerPrefs.SetInt ("np_3_Activated", 1);
				
				if(PlayerPrefs.GetString ("clickedPlayHeavenOffer", string.Empty) == "offer_9_np") {
				}
				else {
					s_mainCamera.increase_count = 0;
				}
			}
			
		}
		
		
	}
	
	
	/// <summary>
	/// A zero argument does nothing. Any other value runs the level-40 rule with its own
	/// logged-once flag and a "Game-Launch" location, and resets the s_mainCamera counter without
	/// checking the clicked offer.
	/// </summary>
	public void CheckGameLaunchConditions(int ToCheckOffer) {
		
		if(ToCheckOffer == Constant.ZERO) {
		}
		
		else if(PlayerPrefs.GetInt("last_unlocked_level",Constant.ONE) == Constant.FORTY) {		// player at level 40
			
			label2 = "in level  == 40";
			label = string.Empty;
			if(PlayerPrefs.GetString("daysStuckon40", string.Empty) != string.Empty || PlayerPrefs.
			   GetString("daysStuckon40", string.Empty) != string.Empty) {
				double timestampStuck = double.Parse(PlayerPrefs.GetString("daysStuckon40", string.Empty));
				double timestampNow = double.Parse(s_userCategory.getUnixTimeStamp());
				
				if(timestampNow >= (timestampStuck + (seconds_24Hours*3))) {
					
					PlayerPrefs.SetInt ("np_3_Activated", 0);
					PlayerPrefs.SetString ("OfferActivatedForNonPurchasing", "offer_8_np");
					label = "Give 0.99 Gems Offer With More Quantity on Game Launch Screen & Shop Screen";
					
					s_mainCamera.increase_count = 0;
					
					if(PlayerPrefs.GetInt ("level40Conditionatlaunch",0) == 0) {
						sendFlurryLog ("offer_8_np", "NonPurchasing", "Game-Launch");
						PlayerPrefs.SetInt ("level40Conditionatlaunch",1);
					}
				}
			}
		}
	}
	/// <summary>
	/// With the zombie shop open and inappValue zero, its s_zombieShop script is swapped for
	/// s_zombieShop_discount and loaded with screen 1. Otherwise the inapp child of otherScreen is
	/// shown with ShopDetails_discount. DestroyImmediate removes the script before the following
	/// lookups, while the deferred Destroy in the inapp branch leaves both components attached
	/// until the frame ends.
	/// </summary>
	public void setWeeklyOffer(int inappValue, string offer) {
		
		if(GameObject.Find("zombie_shop(Clone)") != null && inappValue == Constant.ZERO)  {		// zombie_shop(clone) prefab
			if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>() != null) {		// s_zombieShop script attached
				GameObject.DestroyImmediate(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>());		// destroy script
				// If both scripts were attached, the original is removed but loadShopScreen is not
				// called in this pass.
				if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>() == null) {			// add s_zombieShop_discount script
					GameObject.Find("zombie_shop(Clone)").AddComponent<s_zombieShop_discount>();
					GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>().loadShopScreen(1, offer);
				}
			}
			else if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>() != null){       // if discount script attached then load shop with offer
				GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>().loadShopScreen(1, offer);
			}
			
		}
		else {																		// in app scene to open
			// GameObject.Find only finds otherScreen while it is active, whereas FindChild also
			// reaches an inactive inapp child, which is then activated.
			GameObject inapp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
			
			// active game object
			if(!inapp.activeSelf) {
				inapp.SetActive(true);
			}
			
			if(inapp.GetComponent<ShopDetails_Weapon>() != null) {				// remove ShopDetails_Weapon component
				GameObject.Destroy(inapp.GetComponent<ShopDetails_Weapon>());
				inapp.AddComponent<ShopDetails_discount>();						// add ShopDetails_discount component
				inapp.GetComponent<ShopDetails_discount>().loadShopScreen(inappValue, offer);
			}
			else if(inapp.GetComponent<ShopDetails_discount>() != null) {     // offer components so just load offer
				inapp.GetComponent<ShopDetails_discount>().loadShopScreen(inappValue, offer);
			}
		}
	}
	
	/// <summary>
	/// Routes on the callingScreen string. A name matching no branch, or "Zombies" while the zombie
	/// shop is not open, does nothing.
	/// </summary>
	public void setClickedOffer(string callingScreen, string offer_discount) {
		if(GameObject.Find("zombie_shop(Clone)") != null && callingScreen == "Zombies") {
			if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>() != null) {
				GameObject.DestroyImmediate(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop>());
				if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>() == null) {
					GameObject.Find("zombie_shop(Clone)").AddComponent<s_zombieShop_discount>();
					GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>().loadShopScreen(1, offer_discount);
				}
			}
			
			else if(GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>() != null){
				GameObject.Find("zombie_shop(Clone)").GetComponent<s_zombieShop_discount>().loadShopScreen(1, offer_discount);
			}
		}
		
		
		else if(callingScreen == "level-Failed-CoinGems") {
			// The coin/gem path from a failed level goes back to the plain ShopDetails_Weapon with
			// screen Constant.FOUR and no offer. It then slides the failed panel to x -20 over 0.2
			// seconds regardless of time scale and sends setBoolFalse to it.
			GameObject inapp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
			
			if(!inapp.activeSelf) {
				inapp.SetActive(true);
			}
			if(inapp.GetComponent<ShopDetails_Weapon>() != null) {
				inapp.GetComponent<ShopDetails_Weapon>().loadShopScreen(Constant.FOUR, string.Empty);
			}
			else if(inapp.GetComponent<ShopDetails_discount>() != null) {
				GameObject.Destroy(inapp.GetComponent<ShopDetails_discount>());
				inapp.AddComponent<ShopDetails_Weapon>();
				inapp.GetComponent<ShopDetails_Weapon>().loadShopScreen(Constant.FOUR, string.Empty);
			}
			if(GameObject.Find("level_failed(Clone)") != null) {
				iTween.MoveTo(GameObject.Find("level_failed(Clone)"), 
				              iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", 
				            true, "time", 0.2f));
				
				GameObject.Find("level_failed(Clone)").SendMessage("setBoolFalse");
			}
		}
		else if(callingScreen == "level-Failed-Zombies") {
			// Only runs when the failed panel exists. last_Screen is set before Instantiate, which
			// already runs the new object's Awake and OnEnable, and offerCheck is sent before the
			// camera's OpenPopUps receives the shop.
			if(GameObject.Find("level_failed(Clone)") != null) {
				iTween.MoveTo(GameObject.Find("level_failed(Clone)"),
				              iTween.Hash("x", -20, "time", 0.3f, "easeType", "easeInBack"));
				
				
				ShopDetails_Weapon.last_Screen = "zombie_Failed";
				GameObject shopPrefab = (GameObject) Instantiate(Resources.Load("prefab/zombie_shop"));
				
				shopPrefab.SendMessage("offerCheck");
				
				Camera.main.SendMessage("OpenPopUps", shopPrefab);
				
				
				shopPrefab = null;
			}
			
		}
		else if(callingScreen == "Coins" || callingScreen == "Gems" || callingScreen == "Gems-Launch" || callingScreen == "Coins-Launch") {
			
			GameObject inapp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
			// Gems map to screen Constant.TWO and Coins to Constant.ONE; the Launch variants map
			// the same way and also raise s_menu_scroll.pop_up_Flag.
			int inappValue = Constant.ZERO;
			if(callingScreen == "Gems") {
				inappValue = Constant.TWO;
			}
			else if(callingScreen == "Coins") {
				inappValue = Constant.ONE;
			}
			
			else if(callingScreen == "Gems-Launch") {
				inappValue = Constant.TWO;
				s_menu_scroll.pop_up_Flag = true;
			}
			
			else if(callingScreen == "Coins-Launch") {
				inappValue = Constant.ONE;
				s_menu_scroll.pop_up_Flag = true;
			}
			// active game object
			if(!inapp.activeSelf) {
				inapp.SetActive(true);
			}
			
			if(inapp.GetComponent<ShopDetails_Weapon>() != null) {
				GameObject.Destroy(inapp.GetComponent<ShopDetails_Weapon>());
				inapp.AddComponent<ShopDetails_discount>();
				inapp.GetComponent<ShopDetails_discount>().loadShopScreen(inappValue, offer_discount);
			}
			else if(inapp.GetComponent<ShopDetails_discount>() != null) {
				inapp.GetComponent<ShopDetails_discount>().loadShopScreen(inappValue, offer_discount); 
			}
			
		}
	}
	
	/// <summary>
	/// Consumes the id stored under offerActivated. The discount comes from the text before the
	/// first '%' in offer_string, and both offer lists are built from that id and discount. The key
	/// is cleared at the end, so each activation is applied once; offer_8_np or an unknown id
	/// leaves both lists empty.
	/// </summary>
	public void setoffers(string offer_string) {
		
		string[] offerString_splitOnstar = offer_string.Split('%');
		
		string offer_Activated = PlayerPrefs.GetString("offerActivated", string.Empty);
		// int.Parse throws if the text before '%' is not an integer.
		int discount_Wpn = int.Parse(offerString_splitOnstar[0]);
		
		// A discount whose last digit is not 1 is rounded down to a multiple of ten and capped at
		// Constant.SEVENTY: "45%" gives 40, while "21%" stays 21.
		if(discount_Wpn%10 != 1) {
			discount_Wpn = (int.Parse(offerString_splitOnstar[0]) / 10);
			discount_Wpn = discount_Wpn * 10;
			
			if(discount_Wpn > Constant.SEVENTY) {
				discount_Wpn = Constant.SEVENTY;
			}
		}
		
		
		mlistOffer_CoinGems = null;
		mlistOffer_CoinGems = new List<offer_discount>();
		
		mlistOffer_Zombies = null;
		mlistOffer_Zombies = new List<offer_discount>();
		
		// Each entry pairs an item index with the same discount; the branches differ only in which
		// indices each list receives.
		if(offer_Activated == "offer_7_np") {       // np offer_1
			mlistOffer_CoinGems.Add(new offer_discount(3,discount_Wpn));
			mlistOffer_CoinGems.Add(new offer_discount(4,discount_Wpn));
			
			mlistOffer_Zombies.Add(new offer_discount(2,discount_Wpn));
			mlistOffer_Zombies.Add(new offer_discount(3,discount_Wpn));
		}
		else if(offer_Activated == "offer_8_np") {        // np offer_2
		}
		else if(offer_Activated == "offer_9_np") {
			mlistOffer_CoinGems.Add(new offer_discount(3,discount_Wpn));
			mlistOffer_CoinGems.Add(new offer_discount(4,discount_Wpn));
			
			mlistOffer_Zombies.Add(new offer_discount(2,discount_Wpn));
			mlistOffer_Zombies.Add(new offer_discount(3,discount_Wpn));
		}
		else if(offer_Activated == "offer_2_shark") {  // shark offer_1
			mlistOffer_CoinGems.Add(new offer_discount(3,discount_Wpn));
			mlistOffer_CoinGems.Add(new offer_discount(4,discount_Wpn));
			
			mlistOffer_CoinGems.Add(new offer_discount(5,discount_Wpn));
			mlistOffer_CoinGems.Add(new offer_discount(6,discount_Wpn));
			
			mlistOffer_Zombies.Add(new offer_discount(2,discount_Wpn));
			mlistOffer_Zombies.Add(new offer_discount(3,discount_Wpn));
			mlistOffer_Zombies.Add(new offer_discount(4,discount_Wpn));
		}
		else if(offer_Activated == "offer_3_regular") {    // regular offer_1
			mlistOffer_CoinGems.Add(new offer_discount(3,discount_Wpn));
			mlistOffer_CoinGems.Add(new offer_discount(4,discount_Wpn));
			
			mlistOffer_Zombies.Add(new offer_discount(2,discount_Wpn));
			mlistOffer_Zombies.Add(new offer_discount(3,discount_Wpn));
		}
		else if(offer_Activated == "offer_4_regular") {    // regular offer_2
			mlistOffer_CoinGems.Add(new offer_discount(3,discount_Wpn));
			mlistOffer_CoinGems.Add(new offer_discount(4,discount_Wpn));
			
			mlistOffer_Zombies.Add(new offer_discount(2,discount_Wpn));
			mlistOffer_Zombies.Add(new offer_discount(3,discount_Wpn));
		}
		else if(offer_Activated == "offer_5_regular_shark") { // offer_3[REGULAR]
			// offer_5_regular_shark is shared by both groups, so the user type chooses between the
			// shark and the regular indices.
			if(s_userCategory.mlist_userCategory[0].userType == 2) { // SHARK
				mlistOffer_CoinGems.Add(new offer_discount(5,discount_Wpn));
				mlistOffer_CoinGems.Add(new offer_discount(6,discount_Wpn));
				
				
				mlistOffer_Zombies.Add(new offer_discount(4,discount_Wpn));
			}
			else {  // REGULAR
				mlistOffer_CoinGems.Add(new offer_discount(3,discount_Wpn));
				mlistOffer_CoinGems.Add(new offer_discount(4,discount_Wpn));
				
				mlistOffer_Zombies.Add(new offer_discount(2,discount_Wpn));
				mlistOffer_Zombies.Add(new offer_discount(3,discount_Wpn));
			}
		}
		else if(offer_Activated == "offer_6_whale") { // whales offer_1
			mlistOffer_CoinGems.Add(new offer_discount(5,discount_Wpn));
			mlistOffer_CoinGems.Add(new offer_discount(6,discount_Wpn));
			mlistOffer_Zombies.Add(new offer_discount(4,discount_Wpn));
		}
		else if(offer_Activated == "offer_1_weeklyspecial") {
			mlistOffer_CoinGems.Add(new offer_discount(3,discount_Wpn));
			mlistOffer_CoinGems.Add(new offer_discount(4,discount_Wpn));
			
			mlistOffer_CoinGems.Add(new offer_discount(5,discount_Wpn));
			mlistOffer_CoinGems.Add(new offer_discount(6,discount_Wpn));
			
			mlistOffer_Zombies.Add(new offer_discount(2,discount_Wpn));
			mlistOffer_Zombies.Add(new offer_discount(3,discount_Wpn));
			mlistOffer_Zombies.Add(new offer_discount(4,discount_Wpn));
		}
		
		// Clearing the id means a second call without a new activation builds empty lists.
		PlayerPrefs.SetString ("offerActivated", string.Empty);
	}
	
}
