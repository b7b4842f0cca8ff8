using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Linq;
using Prime31;

public class s_mainCamera : MonoBehaviour {
	public const string CBLOCATION = "ZombieRagdoll_Main";
	
	private string tempStorage;
	public static int energy;
	private bool gameStarted = false;
	public static float initialtimer = 720;
	public static float StartTime;
	public static int FullEnergy=10;
	private int session_count;
	private tk2dTextMesh energy_time;
	private float displaySeconds;
	private float displayMinutes;
	public static float Coins =0f;
	public static float Gems = 0f;
	public static IDbConnection dbcon;
	private string connectionString;
	public static List<zombie_count> mlist_zombie;
	public static List<zombie_count> mlist_zombieSpecialEdition;
	public static List<goals> mlist_notCompletedGoals;
	public static List<inapp_discount> mlist_inappPricesCoins;
	public static List<inapp_discount> mlist_inappPricesGems;
	public static List<inapp_discount> mlist_inappPricesZombies;
	public static int gotInappPrices;
	public static int google_btn_pressed = 0;
	private int time = 1;
	private int CURRENTVERSIONCODE = 33;
	private string offer_name = "offer_name";
	
	public static int lastLevel = 160;
	
	public static bool applaunch = false;
	public static int increase_count = 1;

	public GameObject MainScreen;
	public  static int testMode;
	private int clearData;
	private int i;
	private bool show_button;
	public static string Banner_URL="https://play.google.com/store/apps/details?id=com.lannolin.christmascookie";
	
	public static List<int> Weapon_LNO;
	
	void Start () {

		FillBikeModeLevels(); 
		
		// Debug mode
		if (Debug.isDebugBuild) {
			testMode = 1;
		}
		
		// check version for cloud data
		if (CURRENTVERSIONCODE != PlayerPrefs.GetInt("VERSIONCODE", 30)) {
			PlayerPrefs.SetInt("VERSIONCODE", CURRENTVERSIONCODE);
			PlayerPrefs.SetInt("DoneReview", 0);
		}
		
		StartTime = initialtimer;
		if (PlayerPrefs.GetString("LoadBefore") == null || PlayerPrefs.GetString("LoadBefore") == string.Empty) { 
			
			PlayerPrefs.SetFloat ("TotalCoins",0);
			PlayerPrefs.SetFloat ("TotalGems", 0);
			PlayerPrefs.SetInt ("TotalEnergy", FullEnergy);
			Coins =0;
			Gems = 0;
			energy = 10;
			
				PlayerPrefs.SetInt("episod_1_status",1);
				PlayerPrefs.SetInt("episod_1_star",0);
				PlayerPrefs.SetInt("episod_2_status",0);
				for(int i=3;i<=Mathf.CeilToInt(float.Parse(lastLevel.ToString())/20);i++){
					PlayerPrefs.SetInt("episod_"+i+"_status",0);
					PlayerPrefs.SetInt("episod_"+i+"_star",0);
				}

			PlayerPrefs.SetString ("FreeRetryTime",DateTime.Now.ToBinary().ToString());
			StartCoroutine(setServerTime());
			PlayerPrefs.SetString("LoadBefore","true");
			int get_opacity = 1;
			Camera.main.SendMessage ("setBloodOpecity", get_opacity);
			// fresh installation
			clearData = 1;
				PlayerPrefs.SetInt("episod_0_status", 0);
		}
		else{
			energy = PlayerPrefs.GetInt ("TotalEnergy",FullEnergy);
			Coins = PlayerPrefs.GetFloat ("TotalCoins", 0);
			Gems = PlayerPrefs.GetFloat ("TotalGems", 0);
			StartCoroutine(ReadServerTime());
		}
		gameStarted = true;
		loadData();
		int gameCount = PlayerPrefs.GetInt("gameLoadCount", 0);
		PlayerPrefs.SetInt("gameLoadCount", gameCount + 1);
		
		//daily offers
		PlayerPrefs.SetInt("energyGems",9);
		PlayerPrefs.SetInt("dailySpinGems",10);
		ShopDetails_Weapon.XMlDownloaded = false;
		PlayerPrefs.SetInt("session_levelComplete",1);
		
		PlayerPrefs.SetInt("halloweenprice",2500);
		
		// manage session and launch from notification
		bool flag1 = checklocalnotification(true);
		manage_session(false, flag1);
	}
	
	public static void FillBikeModeLevels()
	{	
		Weapon_LNO = new List<int>();
		Weapon_LNO.Add(1);
		Weapon_LNO.Add(2);
		Weapon_LNO.Add(4);
		Weapon_LNO.Add(8);
		Weapon_LNO.Add(9);
		Weapon_LNO.Add(14);
		Weapon_LNO.Add(15);
		Weapon_LNO.Add(16);
		Weapon_LNO.Add(17);
		Weapon_LNO.Add(23);
		Weapon_LNO.Add(28);
		Weapon_LNO.Add(32);
		Weapon_LNO.Add(35);
		Weapon_LNO.Add(40);
		Weapon_LNO.Add(51);
		Weapon_LNO.Add(54);
		Weapon_LNO.Add(60);
		Weapon_LNO.Add(61);
		Weapon_LNO.Add(64);
		Weapon_LNO.Add(80);
		Weapon_LNO.Add(85);
		Weapon_LNO.Add(117);
		Weapon_LNO.Add(141);
		Weapon_LNO.Add(154);		
	}
	
	public double getUnixTimeStamp()
	{
	    DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);    
	    double timestamp = (DateTime.UtcNow - epochStart).TotalSeconds;
	    return timestamp;
	}
	
	private bool checklocalnotification(bool launch){
		if(NotificationController.instance.checkStartedFromNotification())
		{
			string rewardData = NotificationController.instance.getRewardData();
			string notification_Text, notification_Coins;
			string[] values;
			float totalrewardCoin = 0;
			
			values = rewardData.Split('|');
			notification_Coins = values[0];
			notification_Text = values[1];
			totalrewardCoin = float.Parse(values[2].ToString());
			
			if(notification_Coins == "FB"){
				PlayerPrefs.SetInt ("FaceBook_Notifications_Count",1);
			}
			
			if(notification_Text == "Coins")
			{
				Coins += totalrewardCoin;
				PlayerPrefs.SetFloat ("TotalCoins",Coins);
			}
			else if(notification_Text == "Gems")
			{
				Gems += totalrewardCoin;
				PlayerPrefs.SetFloat ("TotalGems",Gems);
			}
			if(scr_MC_Play.game_mode == 0){
				Camera.main.SendMessage("update_Data");
			}	
			else{
				Camera.main.SendMessage("updateData");
			}
			
			if(notification_Text.ToUpper().Contains("ENERGY")){
				StartCoroutine(notifyUser("Congratulations!","Your Energy Has Been Refilled.\nLet's Go & Play Zombie Ragdoll!",launch));
			}
			else if(notification_Text.Contains("Coins")){
				StartCoroutine(notifyUser("Free Prize Won!","Zombie Ragdoll Is Glad To See You!\nHere's "+totalrewardCoin+" Free Coins.",launch));
			}
			
			else if(notification_Text.Contains("Gems")){
				StartCoroutine(notifyUser("Free Prize Won!","Zombie Ragdoll Is Glad To See You!\nHere's "+totalrewardCoin+" Free Gems.",launch));
			}
			
			double lastNotifyTimeStamp = double.Parse(PlayerPrefs.GetString("FBTimeStamp","0"));
			if(lastNotifyTimeStamp > 0 && getUnixTimeStamp() > lastNotifyTimeStamp){
				PlayerPrefs.SetInt ("FaceBook_Notifications_Count",1);
			}
			return true;
		}
		else{
			double lastNotifyTimeStamp = double.Parse(PlayerPrefs.GetString("FBTimeStamp","0"));
			if(lastNotifyTimeStamp > 0 && getUnixTimeStamp() > lastNotifyTimeStamp){
				PlayerPrefs.SetInt ("FaceBook_Notifications_Count",1);
			}	
		}	
		return false;
	}
	
	private IEnumerator notifyUser(string title, string message, bool launch){
		if(launch){
			yield return new WaitForSeconds(1.5f);
		}
		GameObject notification_Popup = (GameObject) GameObject.Instantiate(Resources.Load("prefab/notify_pop_up")); 
		notification_Popup.GetComponent<s_notification_Popup>().title = title;
		notification_Popup.GetComponent<s_notification_Popup>().message = message;
		notification_Popup = null;
	}
	
	private void notification_conditions(){
		
		if(fbModule.userLoggedIn() && PlayerPrefs.GetInt ("FaceBook_Notifications_Count",0) == 0)
		{
			NotificationController.instance.setNotification(1*60*60*24,"Zombie Ragdoll","Your Friends Are Getting Ahead Of You. Login To See What Level Your Friends Are At.","FB","2","Gems",false);
			PlayerPrefs.SetString("FBTimeStamp",(getUnixTimeStamp() +(1*60*60*24)).ToString());
		}else if(!fbModule.userLoggedIn() || PlayerPrefs.GetInt ("FaceBook_Notifications_Count",0) > 0){
			NotificationController.instance.setNotification(1*60*60*24,"Zombie Ragdoll","Congrats! Your Daily Bonus Is Waiting For You. Return To Game & Collect It.","GENERAL","50","Coins",false);
			
			NotificationController.instance.setNotification(2*60*60*24,"Zombie Ragdoll","The Zombies Are Getting Stronger! Take Your Time, Hopefully They Don't Conquer The Labs!","COMMON","100","Coins",false);
		}
		
		NotificationController.instance.setNotification(7*60*60*24,"Zombie Ragdoll","You Haven't Played The Game For a Long Time! Come Back & Get FREE Rewards.","COMMON","2","Gems",false);
		NotificationController.instance.setNotification(14*60*60*24,"Zombie Ragdoll","We've Not Seen You Kill Some Zombies In 2 Weeks!  Even The Zombies Miss You!","COMMON","3","Gems",false);
		NotificationController.instance.setNotification(21*60*60*24,"Zombie Ragdoll","Are You Scared Of The Zombies? Don't Accept Defeat! Let's Get Back In Action & Kill Some Zombies.","COMMON","250","Coins",false);
		
		
		if(energy < FullEnergy){
			float time = StartTime + (((FullEnergy - (energy+1)) * 720));
			NotificationController.instance.setNotification(time,"Zombie Ragdoll","Your Energy Has Been Refilled. Let's Go & Play Zombie Ragdoll!","ENERGY","1","ENERGY",false);
		}
	}
	
	void loadData() {
        Debug.Log("Application.persistentDataPath Mainc:: " + Application.persistentDataPath);
        
		connectionString = "URI=file:" + Application.persistentDataPath + "/newData.db";
		dbcon =  new SqliteConnection(connectionString);
		dbcon.Open();
		
		//data clearing
		if(clearData == 1){
			checkForClearData();
			clearData = 0;
		}
		
		// category 
		Camera.main.gameObject.AddComponent<s_userCategory>();
		Camera.main.gameObject.AddComponent<s_newOffers>();
		StartCoroutine(getInappPrices());
		
		create_NewTable();
		attach_scripts();
	}
	
	IEnumerator getInappPrices() 
	{
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(Resources.Load("InApp_prices").ToString ());
		
		mlist_inappPricesCoins = null;
		mlist_inappPricesCoins = new List<inapp_discount>();
		
		mlist_inappPricesGems = null;
		mlist_inappPricesGems = new List<inapp_discount>();
		
		mlist_inappPricesZombies = null;
		mlist_inappPricesZombies = new List<inapp_discount>();
		
		int id = 0;
        XmlNodeList xnList = xml.SelectNodes("Resources/Coins");
		foreach (XmlNode xn in xnList) {
			
			XmlElement Element = (XmlElement)xn;
			
			for (int i = 1; i <= Element.ChildNodes.Count; i++) {
				id = i;
				xnList = xml.SelectNodes("Resources/Coins/InAppCoins[@Id=" + i + "]");
				float[] discount_val = new float[9];
				foreach (XmlNode xn1 in xnList) {
					XmlElement Element1 = (XmlElement)xn1;
					
					discount_val[0] = float.Parse(Element1.ChildNodes.Item(0).InnerText);
					discount_val[1] = float.Parse(Element1.ChildNodes.Item(1).InnerText);
					discount_val[2] = float.Parse(Element1.ChildNodes.Item(2).InnerText);
					discount_val[3] = float.Parse(Element1.ChildNodes.Item(3).InnerText);
					discount_val[4] = float.Parse(Element1.ChildNodes.Item(4).InnerText);
					discount_val[5] = float.Parse(Element1.ChildNodes.Item(5).InnerText);
					discount_val[6] = float.Parse(Element1.ChildNodes.Item(6).InnerText);
					discount_val[7] = float.Parse(Element1.ChildNodes.Item(7).InnerText);
					
		            mlist_inappPricesCoins.Add(new inapp_discount(id, discount_val));
					
				}
				discount_val = null;
			}
			Element = null;
		}
		xnList = null;
		
        xnList = xml.SelectNodes("Resources/Gems");
		foreach (XmlNode xn in xnList) {
			
			XmlElement Element = (XmlElement)xn;
			
			for (int i = 1; i <= Element.ChildNodes.Count; i++) {
				id = i;
				xnList = xml.SelectNodes("Resources/Gems/InAppGems[@Id=" + i + "]");
				float[] discount_val = new float[9];
				foreach (XmlNode xn1 in xnList) {
					XmlElement Element1 = (XmlElement)xn1;
					
					discount_val[0] = float.Parse(Element1.ChildNodes.Item(0).InnerText);
					discount_val[1] = float.Parse(Element1.ChildNodes.Item(1).InnerText);
					discount_val[2] = float.Parse(Element1.ChildNodes.Item(2).InnerText);
					discount_val[3] = float.Parse(Element1.ChildNodes.Item(3).InnerText);
					discount_val[4] = float.Parse(Element1.ChildNodes.Item(4).InnerText);
					discount_val[5] = float.Parse(Element1.ChildNodes.Item(5).InnerText);
					discount_val[6] = float.Parse(Element1.ChildNodes.Item(6).InnerText);
					discount_val[7] = float.Parse(Element1.ChildNodes.Item(7).InnerText);
					
		            mlist_inappPricesGems.Add(new inapp_discount(id, discount_val));				
				}
				discount_val = null;
			}
			Element = null;
		}
		xnList = null;
		
		 xnList = xml.SelectNodes("Resources/Zombies");
		foreach (XmlNode xn in xnList) {
			
			XmlElement Element = (XmlElement)xn;
			
			for (int i = 1; i <= Element.ChildNodes.Count; i++) {
				id = i;
				xnList = xml.SelectNodes("Resources/Zombies/InAppZombies[@Id=" + i + "]");
				float[] discount_val = new float[9];
				foreach (XmlNode xn1 in xnList) {
					XmlElement Element1 = (XmlElement)xn1;
					
					discount_val[0] = float.Parse(Element1.ChildNodes.Item(0).InnerText);
					discount_val[1] = float.Parse(Element1.ChildNodes.Item(1).InnerText);
					discount_val[2] = float.Parse(Element1.ChildNodes.Item(2).InnerText);
					discount_val[3] = float.Parse(Element1.ChildNodes.Item(3).InnerText);
					discount_val[4] = float.Parse(Element1.ChildNodes.Item(4).InnerText);
					discount_val[5] = float.Parse(Element1.ChildNodes.Item(5).InnerText);
					discount_val[6] = float.Parse(Element1.ChildNodes.Item(6).InnerText);
					discount_val[7] = float.Parse(Element1.ChildNodes.Item(7).InnerText);
					
		            mlist_inappPricesZombies.Add(new inapp_discount(id, discount_val));				
				}
				discount_val = null;
			}
			Element = null;
		}
		yield return xml;
	}
	
	void create_NewTable(){
		
		////// Table inapp_history & user_Category
		// day count check
		if(PlayerPrefs.GetString("daysCountTimeStamp",string.Empty) == string.Empty || PlayerPrefs.GetString("daysCountTimeStamp",string.Empty) == null){
			PlayerPrefs.SetString("daysCountTimeStamp",s_userCategory.getUnixTimeStamp());
		}
		
		if(PlayerPrefs.GetInt("tableCreated",0) == 0)
		{
			IDbCommand dbcmd = dbcon.CreateCommand();
			IDataReader reader;
			string sqlQuery = "CREATE TABLE IF NOT EXISTS inapp_history " 
					+ "(id INTEGER PRIMARY KEY  NOT NULL ,inapp_Id VARCHAR NOT NULL  DEFAULT (0) ,inapp_Type VARCHAR NOT NULL ,inapp_Result VARCHAR NOT NULL ,previousVisit_Count INTEGER NOT NULL  DEFAULT (0) ,days_Count INTEGER NOT NULL  DEFAULT (0),inapp_Price FLOAT DEFAULT (0))" ;
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteReader();
			
			dbcmd.Dispose();
			dbcmd = null;
			sqlQuery = null;

			// user_Category
			dbcmd = dbcon.CreateCommand();
			sqlQuery = "CREATE TABLE IF NOT EXISTS user_Category "+
							"(category_id INTEGER NOT NULL  DEFAULT (0) " +
							",shopVisit INTEGER NOT NULL  DEFAULT (0) " +
							",naturalVisit INTEGER NOT NULL  DEFAULT (0) " +
							",definedVisit INTEGER NOT NULL  DEFAULT (0) " +
							",purchased_Count INTEGER NOT NULL  DEFAULT (0) " + 
							",inappTap_Count INTEGER NOT NULL  DEFAULT (0) " +
							",user_Type INTEGER NOT NULL  DEFAULT (0) " + 
							",very_Interested INTEGER NOT NULL  DEFAULT (0) " + 
							",loyal INTEGER NOT NULL  DEFAULT (0) " +  
							", user_Cheated INTEGER DEFAULT (0)"+
							", offerShop_Count INTEGER DEFAULT (0)"+
							",CoinsShop_Count INTEGER DEFAULT (0)"+
							",GemsShop_Count INTEGER DEFAULT (0)"+
							",ZombiesShop_Count INTEGER DEFAULT (0))";
							
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteReader();
			
			dbcmd.Dispose();
			dbcmd = null;
			sqlQuery = null;
			
			int RowCount=0;
			dbcmd = dbcon.CreateCommand();
			sqlQuery = "select count(category_id) from user_Category";
			dbcmd.CommandText = sqlQuery;
			reader = dbcmd.ExecuteReader();
			while (reader.Read()) {
				RowCount = reader.GetInt16(0);
			}
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			sqlQuery = null;
			if(RowCount == 0){
				dbcmd = dbcon.CreateCommand();
				sqlQuery = 	"INSERT INTO user_Category(category_id,shopVisit,naturalVisit,definedVisit,purchased_Count,inappTap_Count,user_Type,very_Interested,loyal)" + 
							"VALUES(0,0,0,0,0,0,0,0,0)";
				dbcmd.CommandText = sqlQuery;
				dbcmd.ExecuteReader();
				
				dbcmd.Dispose();
				dbcmd = null;
				sqlQuery = null;
			}
			
			dbcmd = dbcon.CreateCommand();
			sqlQuery = "select Count(leveId) from levelPowers where powerId = 1";
			dbcmd.CommandText = sqlQuery;
			reader = dbcmd.ExecuteReader();
			while (reader.Read()) {
				if(reader.GetInt16(0) <= 140){
					addNew_powerValues();
				}
			}
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			sqlQuery = null;
			
			PlayerPrefs.SetInt("tableCreated",2);
		}
		if(PlayerPrefs.GetInt("tableCreated",1) == 1){
			PlayerPrefs.SetInt("tableCreated",2);
			
			// add new columns to inapp_history and user_Category
			IDbCommand dbcmd;
			IDataReader reader;
			string table_structure = string.Empty;
			
			dbcmd = dbcon.CreateCommand();
			string sqlQuery = "select sql from sqlite_master where tbl_name = 'inapp_history'";
			dbcmd.CommandText = sqlQuery;
			reader = dbcmd.ExecuteReader();
			while (reader.Read()) {
				table_structure = reader.GetString(0);
			}
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			sqlQuery = null;
			
			if(!table_structure.Contains("inapp_Price")){
				dbcmd = dbcon.CreateCommand();
				sqlQuery = 	"BEGIN EXCLUSIVE TRANSACTION;" +
							"CREATE TABLE IF NOT EXISTS extraTable (id INTEGER PRIMARY KEY  NOT NULL  DEFAULT 0);" + 
							"ALTER TABLE user_Category ADD COLUMN 'offerShop_Count' INTEGER DEFAULT (0);" +
							"ALTER TABLE user_Category ADD COLUMN 'CoinsShop_Count' INTEGER DEFAULT (0);" +
							"ALTER TABLE user_Category ADD COLUMN 'GemsShop_Count' INTEGER DEFAULT (0);" +
							"ALTER TABLE user_Category ADD COLUMN 'ZombiesShop_Count' INTEGER DEFAULT (0);" +
							"ALTER TABLE inapp_history ADD COLUMN 'inapp_Price' FLOAT DEFAULT (0);" +
							"COMMIT;";
				dbcmd.CommandText = sqlQuery;
				dbcmd.ExecuteReader();
				dbcmd.Dispose();
				dbcmd = null;
				sqlQuery = null;
				
				dbcmd = dbcon.CreateCommand();
				sqlQuery = "select Count(id) from inapp_history";
				dbcmd.CommandText = sqlQuery;
				reader = dbcmd.ExecuteReader();
				while (reader.Read()) {
					if(reader.GetInt16(0) > 0){
						addInppPrices();
					}
				}
				dbcmd.Dispose();
				dbcmd = null;
				reader.Close();
				reader = null;
				sqlQuery = null;
			}
			
			dbcmd = dbcon.CreateCommand();
			sqlQuery = "select Count(leveId) from levelPowers where powerId = 1";
			dbcmd.CommandText = sqlQuery;
			reader = dbcmd.ExecuteReader();
			while (reader.Read()) {
				if(reader.GetInt16(0) <= 140){
					addNew_powerValues();
				}
			}
			
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			sqlQuery = null;
		}
		
		
		//unlocked level set
		if(PlayerPrefs.GetInt("unlocked_level_set",0) <= 1){
			int levelCompleted = 0;
			
			IDbCommand dbcmd = dbcon.CreateCommand();
			IDataReader reader;
			string sqlQuery = "select Count(id) from levelInfo where status = 1";
			dbcmd.CommandText = sqlQuery;
			reader = dbcmd.ExecuteReader();
			
			while (reader.Read()) {
				if(reader.GetInt16(0) == 140 || PlayerPrefs.GetInt("last_unlocked_level") == 140){
					levelCompleted = reader.GetInt16(0);
				}
			}
			
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			sqlQuery = null;
			
			if(levelCompleted == 140){
				dbcmd = dbcon.CreateCommand();
				sqlQuery = "select totalStar from levelInfo where id = 140";
				dbcmd.CommandText = sqlQuery;
				reader = dbcmd.ExecuteReader();
				while (reader.Read()) {
					if(reader.GetInt16(0) > 0){
						PlayerPrefs.SetInt("last_level_reached", 140);
						PlayerPrefs.SetInt("last_unlocked_level", 140);
					}
					else{
						PlayerPrefs.SetInt("last_unlocked_level", 140);
					}
				}
				dbcmd.Dispose();
				dbcmd = null;
				reader.Close();
				reader = null;
				sqlQuery = null;			
			}
			
			PlayerPrefs.SetInt("unlocked_level_set",2);
		}
		addhalloweenData();
	}
	
	void addhalloweenData(){
		if(PlayerPrefs.GetInt ("HalloweenSpecial_table", 0) == 0)
		{
			IDbCommand dbcmd = dbcon.CreateCommand();
			IDataReader reader;
			string sqlQuery = "CREATE TABLE IF NOT EXISTS special_edition " 
					+ "(id INTEGER PRIMARY KEY  NOT NULL ,levelNo INTEGER NOT NULL  DEFAULT (0) ,totalRetry INTEGER NOT NULL  DEFAULT (0) ,levelScore INTEGER NOT NULL  DEFAULT (0) ,levelTime INTEGER NOT NULL  DEFAULT (0) ,levelBestTime INTEGER NOT NULL  DEFAULT (0) ,totalStar INTEGER NOT NULL  DEFAULT (0) ,gameMode INTEGER NOT NULL  DEFAULT (0) ,status INTEGER NOT NULL  DEFAULT (0) ,levelZombies INTEGER NOT NULL  DEFAULT (0))" ;
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteReader();
			
			dbcmd.Dispose();
			dbcmd = null;
			sqlQuery = null;
			
			
			int RowCount=0;
			dbcmd = dbcon.CreateCommand();
			sqlQuery = "select Count(id) from special_edition";
			dbcmd.CommandText = sqlQuery;
			reader = dbcmd.ExecuteReader();
			while (reader.Read()) 
			{
				if(reader.GetInt16(0) > 0){
					RowCount = 1;
				}
			}
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			sqlQuery = null;
			if(RowCount == 0){
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml(Resources.Load("LevelValues").ToString ());
				
				XmlNodeList xnList = xmlDoc.SelectNodes("Resources/halloweenData");
				foreach (XmlNode xn in xnList) {
					
					XmlElement Element = (XmlElement)xn;
					
					for(int i = 0; i < Element.ChildNodes.Count; i++)
					{
						int level = int.Parse(Element.ChildNodes[i].Attributes.GetNamedItem("levelno").InnerText);
						
						int levelZombies = int.Parse(Element.ChildNodes[i].Attributes.GetNamedItem("levelZombies").InnerText);
						
						dbcmd = dbcon.CreateCommand();
						int total_status = 0;
						
	    				if (level == SocialHandler.specialModeLevel + 1) {
							total_status = 1;
						}
						sqlQuery = "Insert into special_edition (id,levelNo,totalRetry,levelScore,levelTime,levelbestTime,totalStar,gameMode,status,levelZombies)" 
									+ "Values(" + level + "," + level + ",0,0,0,0,0,0," + total_status + ","+ levelZombies +")";
						
			    		dbcmd.CommandText = sqlQuery;
						dbcmd.ExecuteReader();
						
						dbcmd.Dispose();
						dbcmd = null;
						sqlQuery = null;
					}
				}
			}
			
			s_menu.episod_no = 0;
			PlayerPrefs.SetInt ("HalloweenSpecial_table", 1);
		}
		
		callhalloweenPopUp();
		
	}
	
	void callhalloweenPopUp(){
		if(PlayerPrefs.GetString("Gamelaunched_halloween",string.Empty) == string.Empty){
			IDbCommand dbcmd = dbcon.CreateCommand();
			IDataReader reader;
			string sqlQuery = "select sum(status) from levelInfo where totalStar > 0";
			dbcmd.CommandText = sqlQuery;
			int totalCompleted = 0;
			reader = dbcmd.ExecuteReader();
			
			int linkNull = 0;
			while (reader.Read()) {
				for(int k=0 ; k <= (reader.FieldCount - 1);k++){
					if(reader.IsDBNull(k)) 
					{
						linkNull = 1;
            			break;
					}
			   }
			   
			   if(linkNull==0){	
					totalCompleted = reader.GetInt16(0);
				}
				else{
					totalCompleted = 0;
				}
			}
			
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			sqlQuery = null;
			
			if(totalCompleted >= 160){
				PlayerPrefs.SetInt("episod_0_status",1);
			}
			
			PlayerPrefs.SetString("Gamelaunched_halloween", totalCompleted.ToString());
		}
	}
	
	void addInppPrices(){
		if(mlist_inappPricesZombies != null)
		{
			IDbCommand dbcmd = dbcon.CreateCommand();
			IDbCommand dbcmd1;
			IDataReader reader;
			string sqlQuery = "select id,inapp_Id,inapp_Type from inapp_history";
			dbcmd.CommandText = sqlQuery;
			reader = dbcmd.ExecuteReader();
			
			while (reader.Read()) {
				int inappNumber = int.Parse(System.Text.RegularExpressions.Regex.Replace (reader.GetString(1), "[^0-9]", ""));
				float price = 0;
				if(reader.GetString(2) == "Coins"){
					if(mlist_inappPricesCoins.Any(p => {
						if(p.id == inappNumber){
							price = float.Parse(p.discount_val[0].ToString());
							return true;
						}
						return false;
						})){
					}
				}
				else if(reader.GetString(2) == "Gems"){
					if(mlist_inappPricesGems.Any(p => {
						if(p.id == inappNumber){
							price = float.Parse(p.discount_val[0].ToString());
							return true;
						}
						return false;
						})){
					}
				}
				else if(reader.GetString(2) == "Zombies"){
					if(mlist_inappPricesZombies.Any(p => {
						if(p.id == inappNumber){
							price = float.Parse(p.discount_val[0].ToString());
							return true;
						}
						return false;
						})){
					}
				}
				else if(reader.GetString(2) == "LabPass"){
					price = 0.99f;
				}
				if(price != 0){
					dbcmd1 = dbcon.CreateCommand();
					string sqlQuery1 = "UPDATE inapp_history SET inapp_Price = "+price+" WHERE id = "+reader.GetInt16(0)+string.Empty;
					dbcmd1.CommandText = sqlQuery1;
					dbcmd1.ExecuteReader();
					dbcmd1.Dispose();
					dbcmd1 = null;
					sqlQuery1 = null;
				}
			}
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
			sqlQuery = null;
		}
	}
	
	void addNew_powerValues(){
		IDbCommand dbcmd1;
		string sqlQuery,sqlQuery1;
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(Resources.Load("LevelValues").ToString ());
        XmlNodeList xnList = xmlDoc.SelectNodes("Resources/LevelData");
		foreach (XmlNode xn in xnList) {
			XmlElement Element = (XmlElement)xn;
			
			for(int i = 0; i < Element.ChildNodes.Count; i++)
			{
				int level = int.Parse(Element.ChildNodes[i].Attributes.GetNamedItem("levelno").InnerText);
				int levelZombies = int.Parse(Element.ChildNodes[i].Attributes.GetNamedItem("levelZombies").InnerText);				
				
				dbcmd1 = dbcon.CreateCommand();
	    		sqlQuery1 = "Insert into levelInfo (levelNo,totalRetry,levelScore,levelTime,levelbestTime,totalStar,gameMode,status,levelZombies)" 
								+ "Values(" + level + ",0,0,0,0,0,0,0," + levelZombies +")";
				
	    		dbcmd1.CommandText = sqlQuery1;
				dbcmd1.ExecuteReader();
				
				dbcmd1.Dispose();
				dbcmd1 = null;
				sqlQuery1 = null;
			}
		}
		
		// insert power values
		
		xnList = null;
		xnList = xmlDoc.SelectNodes("Resources/powerValues");
				
		foreach (XmlNode xn in xnList) {
			
			XmlElement Element = (XmlElement)xn;
			
			for(int i = 0; i < Element.ChildNodes.Count; i++)
			{
				int upId = int.Parse(Element.ChildNodes[i].Attributes.GetNamedItem("Id").InnerText);
				
				int upgPrice = int.Parse(Element.ChildNodes[i].Attributes.GetNamedItem("BoostPrice").InnerText);
				
				int upgUnit = int.Parse(Element.ChildNodes[i].Attributes.GetNamedItem("BoostUnit").InnerText);
				
				int gamePrice = int.Parse(Element.ChildNodes[i].Attributes.GetNamedItem("gameprice").InnerText);
				
				int gameUnit = int.Parse(Element.ChildNodes[i].Attributes.GetNamedItem("gameunit").InnerText);
				
				int upgPrice2 = 0;
				int gamePrice2 = gamePrice+1;
				
				if(upgUnit == 1){
					upgPrice2 = upgPrice+20;
				}
				else if(upgUnit == 2){
					upgPrice2 = upgPrice+1;
				}
				
				for(int j=141;j<=160;j++){
					if(j <= 150){
						dbcmd1 = dbcon.CreateCommand();
			    		sqlQuery = "Insert into levelPowers (leveId,powerId,qty,price,unit,gamePrice,gameUnit)" 
										+ "Values(" + j + "," + upId + ",1," + upgPrice + "," + upgUnit + "," + gamePrice + "," + gameUnit + ")";
						
			    		dbcmd1.CommandText = sqlQuery;
						dbcmd1.ExecuteReader();
						
						dbcmd1.Dispose();
						dbcmd1 = null;
						sqlQuery = null;
					}
					else{
						dbcmd1 = dbcon.CreateCommand();
			    		sqlQuery = "Insert into levelPowers (leveId,powerId,qty,price,unit,gamePrice,gameUnit)" 
										+ "Values(" + j + "," + upId + ",1," + upgPrice2 + "," + upgUnit + "," + gamePrice2 + "," + gameUnit + ")";
						
			    		dbcmd1.CommandText = sqlQuery;
						dbcmd1.ExecuteReader();
						
						dbcmd1.Dispose();
						dbcmd1 = null;
						sqlQuery = null;
					}
				}
			}
		}
	}
	
	void attach_scripts(){
		Camera.main.gameObject.AddComponent<ReadFullLevel>();
		Camera.main.gameObject.AddComponent<scr_MC_Play>();
		Camera.main.gameObject.AddComponent<s_touch_handler>();
		getZombieCount();
		getNotCompletedCount();
		
		checkGameLoadGoal();
		
		Camera.main.GetComponent<s_userCategory>().getUserData();
		if(PlayerPrefs.GetInt("ExistingUser",0) == 0){
			if(PlayerPrefs.GetInt("last_unlocked_level",1) > 1){
				Camera.main.GetComponent<s_userCategory>().setExisting_userCategory();
			}
			else{
				// categorizing
				Dictionary<string, string> dict = new Dictionary<string, string>();
				dict.Add("User_Category_Id", string.Empty + s_userCategory.mlist_userCategory[0].category_id + "-None");
				dict.Add("User's_Current_Level", "Level-0");
				dict.Add("Shop_Visit_Natural", s_userCategory.mlist_userCategory[0].naturalVisit + "-Visited");
				dict.Add("Shop_Visit_Defined", s_userCategory.mlist_userCategory[0].definedVisit + "-Visited");
				dict.Add("Shop_Purchase_Count", s_userCategory.mlist_userCategory[0].purchase_count + "-Count");
				dict.Add("Shop_Failed_Count", s_userCategory.mlist_userCategory[0].inappTap_count + "-Count");
				
				if(s_userCategory.mlist_userCategory[0].userType == 2){
					dict.Add("User_Category_Type", "Shark");
				}
				else if(s_userCategory.mlist_userCategory[0].userType == 3){
					dict.Add("User_Category_Type", "Whales");
				}
				
				if(s_userCategory.mlist_userCategory[0].loyal != 0){
					dict.Add("Loyal", "Loyal-"+s_userCategory.mlist_userCategory[0].loyal);
				}
			}
			PlayerPrefs.SetInt("ExistingUser",1);
		}
	}
	
	private void getZombieCount(){
		mlist_zombie = null;
		mlist_zombie = new List<zombie_count>();
		
		IDbCommand dbcmd = dbcon.CreateCommand();
		IDataReader reader;
		string sqlQuery = "SELECT levelNo,levelZombies FROM levelInfo where id IN (SELECT id from levelInfo)";
		dbcmd.CommandText = sqlQuery;
		reader = dbcmd.ExecuteReader();
		
		while (reader.Read()) {
			
			mlist_zombie.Add(
				new zombie_count(
					(int) reader.GetInt16(0), 
					(int) reader.GetInt16(1)
				)
			);
		}
		reader.Close();
		reader = null;
		
		dbcmd.Dispose();
		dbcmd = null;
		sqlQuery = null;
		
		if(SocialHandler.specialModeLevel != 0){
			mlist_zombieSpecialEdition = null;
			mlist_zombieSpecialEdition = new List<zombie_count>();
			
			dbcmd = dbcon.CreateCommand();
			sqlQuery = "SELECT levelNo,levelZombies FROM special_edition where id IN (SELECT id from special_edition)";
			dbcmd.CommandText = sqlQuery;
			reader = dbcmd.ExecuteReader();
			
			while (reader.Read()) {
				
				mlist_zombieSpecialEdition.Add(
					new zombie_count(
						(int) reader.GetInt16(0), 
						(int) reader.GetInt16(1)
					)
				);
			}
			reader.Close();
			reader = null;
			
			dbcmd.Dispose();
			dbcmd = null;
			sqlQuery = null;
		}
	}

	
	private void checkForClearData(){
		
		//activate cloud and Check for saved data
		StartCoroutine(Camera.main.GetComponent<CloudDataController>().CheckFileAndUpdatePreferences());
		
		IDbCommand dbcmd = dbcon.CreateCommand();
		IDataReader reader;
		string sqlQuery = "select sum(status) from levelInfo";
		dbcmd.CommandText = sqlQuery;
		reader = dbcmd.ExecuteReader();
		int levelStatusCount = 0;
		
		while (reader.Read()) {
			levelStatusCount = reader.GetInt32(0);
		}
		
		if(levelStatusCount > 1)
		{
			int episodCount = Mathf.CeilToInt(float.Parse(levelStatusCount.ToString())/20);
			for(int i=1;i<=Mathf.CeilToInt(float.Parse(lastLevel.ToString())/20);i++){
				if(i<=episodCount){
					PlayerPrefs.SetInt("episod_"+i+"_status",1);
				}
				else{
					PlayerPrefs.SetInt("episod_"+i+"_status",0);
				}
			}
			PlayerPrefs.SetInt("active_episod",episodCount);
		}
		PlayerPrefs.SetInt("last_unlocked_level",levelStatusCount);
		dbcmd.Dispose();
		dbcmd = null;
		
		StartCoroutine("unlockStatus",levelStatusCount);
		checkLastEpisod(levelStatusCount);
	}
	
	IEnumerator unlockStatus(int levelNo){
		yield return new WaitForSeconds(0.5f);
		if(levelNo >= 8 && levelNo <= 10){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("reduce_energy",1);
		}
		else if(levelNo > 10 && levelNo < 14){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("zombie_unlocked",1);
		}
		else if(levelNo >= 14 && levelNo < 20){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("power_2_unlocked",1);
		}
		else if(levelNo >= 20 && levelNo < 32){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("power_2_unlocked",1);
			PlayerPrefs.SetInt("power_6_unlocked",3);
			PlayerPrefs.SetInt("zombie_unlocked",4);
		}
		else if(levelNo >= 32 && levelNo <= 35){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("power_2_unlocked",1);
			PlayerPrefs.SetInt("power_6_unlocked",3);
			PlayerPrefs.SetInt("zombie_unlocked",2);
		}
		else if(levelNo >= 36 && levelNo < 40){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("power_2_unlocked",1);
			PlayerPrefs.SetInt("power_6_unlocked",3);
			PlayerPrefs.SetInt("power_4_unlocked",1);
			PlayerPrefs.SetInt("zombie_unlocked",3);
		}
		else if(levelNo >= 40 && levelNo < 49){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("power_2_unlocked",1);
			PlayerPrefs.SetInt("power_6_unlocked",3);
			PlayerPrefs.SetInt("power_4_unlocked",1);
			PlayerPrefs.SetInt("power_5_unlocked",1);
			PlayerPrefs.SetInt("zombie_unlocked",3);
		}
		else if(levelNo >= 49 && levelNo < 62){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("power_2_unlocked",1);
			PlayerPrefs.SetInt("power_6_unlocked",3);
			PlayerPrefs.SetInt("power_4_unlocked",1);
			PlayerPrefs.SetInt("power_5_unlocked",1);
			PlayerPrefs.SetInt("zombie_unlocked",4);
		}
		else if(levelNo >= 62 && levelNo < 75){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("power_2_unlocked",1);
			PlayerPrefs.SetInt("power_6_unlocked",3);
			PlayerPrefs.SetInt("power_4_unlocked",1);
			PlayerPrefs.SetInt("power_5_unlocked",1);
			PlayerPrefs.SetInt("zombie_unlocked",5);
		}
		else if(levelNo >= 75){
			PlayerPrefs.SetInt("power_1_unlocked",1);
			PlayerPrefs.SetInt("power_2_unlocked",1);
			PlayerPrefs.SetInt("power_6_unlocked",3);
			PlayerPrefs.SetInt("power_4_unlocked",1);
			PlayerPrefs.SetInt("power_5_unlocked",1);
			PlayerPrefs.SetInt("zombie_unlocked",6);
		}
		yield return new WaitForSeconds(0.5f);
		Camera.main.SendMessage("checkPowerValues");
	}
	
	private void getNotCompletedCount(){
		mlist_notCompletedGoals = null;
		mlist_notCompletedGoals = new List<goals>();
		
		IDbCommand dbcmd = dbcon.CreateCommand();
		IDataReader reader;
		string sqlQuery = "SELECT * FROM goalInfo where status = 0 ORDER BY priority ASC LIMIT 4";
		dbcmd.CommandText = sqlQuery;
		reader = dbcmd.ExecuteReader();
		
		while (reader.Read()) {
			
			mlist_notCompletedGoals.Add(
				new goals(
					(int) reader.GetInt32(0), 
					(string) reader.GetString(1), 
					(string) reader.GetString(2), 
					(int) reader.GetInt32(3), 
					(int) reader.GetInt32(4),
					(int) reader.GetInt32(5), 
					(string) reader.GetString(6), 
					(int) reader.GetInt32(7),
					(int) reader.GetInt32(8),
					0,
					(string) reader.GetString(9),
					(string) reader.GetString(10)
				)
			);
		}
		reader.Close();
		reader = null;
		
		//assign previous values
		for(int i=0 ; i <= mlist_notCompletedGoals.Count-1;i++){
			mlist_notCompletedGoals[i].currentValue = PlayerPrefs.GetInt ("goalPrefs_"+(i+1),0);
		}
	}
	
	void checkGameLoadGoal(){
		if(mlist_notCompletedGoals != null)
		{
			foreach (var list in mlist_notCompletedGoals)
			{
				if(list.shortName == "gameLoad15" && list.currentValue < list.limit && list.status == 0){
					list.currentValue++;
					if(list.currentValue >= list.limit){
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(list));
						break;
					}
				}
			}
		}
	}
	
	void checkEnergyGoal(){
		if(mlist_notCompletedGoals != null)
		{
			foreach (var list in mlist_notCompletedGoals)
			{
				if(list.shortName == "energyRefill2" && list.currentValue < list.limit && list.status == 0){
					list.currentValue++;
					if(list.currentValue >= list.limit){
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(list));
						break;
					}
				}
			}
		}
	}
	
	void collectCoins(int collectedCoins){
		int totalColleted = PlayerPrefs.GetInt("gemsSpent_Count", 0);
		totalColleted = totalColleted + 1;
		PlayerPrefs.SetInt("gemsSpent_Count", totalColleted);
		
		if(mlist_notCompletedGoals != null)
		{
			foreach (var list in mlist_notCompletedGoals)
			{
				if(list.shortName == "coinsCollect5000" && list.currentValue < list.limit){
					list.currentValue = list.currentValue + collectedCoins;
					if(list.currentValue >= list.limit){
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(list));
						break;
					}
				}
				else if(list.shortName == "coinsCollect10000" && list.currentValue < list.limit){
					list.currentValue = list.currentValue + collectedCoins;
					if(list.currentValue >= list.limit){
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(list));
						break;
					}
				}
			}
		}
	}
	
	void spendCoins(int spendCoins){
		int totalSpent = PlayerPrefs.GetInt("CoinSpent_Count", 0);
		totalSpent = totalSpent + 1;
		PlayerPrefs.SetInt("CoinSpent_Count", totalSpent);
		if(mlist_notCompletedGoals != null)
		{
			foreach (var list in mlist_notCompletedGoals)
			{
				if(list.shortName == "coinsSpend2000" && list.currentValue < list.limit){
					list.currentValue = list.currentValue + spendCoins;
					if(list.currentValue >= list.limit){
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(list));
						break;
					}
				}
				else if(list.shortName == "coinsSpend10000" && list.currentValue < list.limit){
					list.currentValue = list.currentValue + spendCoins;
					if(list.currentValue >= list.limit){
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(list));
						break;
					}
				}
			}
		}
	}
	
	void spendGems(int spendGems){
		if(mlist_notCompletedGoals != null)
		{
			foreach (var list in mlist_notCompletedGoals)
			{
				if(list.shortName == "gemsSpend5" && list.currentValue < list.limit){
					list.currentValue = list.currentValue + spendGems;
					if(list.currentValue >= list.limit){
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(list));
						break;
					}
				}
				else if(list.shortName == "gemsSpend15" && list.currentValue < list.limit){
					list.currentValue = list.currentValue + spendGems;
					if(list.currentValue >= list.limit){
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(list));
						break;
					}
				}
			}
		}
	}
	
	void OnApplicationPause (bool pause) {
		bool flag1 = false;
		if (pause) {
			if(mlist_notCompletedGoals != null)
			{
				for(int i=0 ; i <= mlist_notCompletedGoals.Count-1;i++){
					PlayerPrefs.SetInt ("goalPrefs_"+(i+1), mlist_notCompletedGoals[i].currentValue);
					mlist_notCompletedGoals[i].currentValue = 0;
				}
			}
			if(gameStarted){
				PlayerPrefs.SetInt ("TotalEnergy",energy);
				PlayerPrefs.SetFloat ("TotalCoins",Coins);
				PlayerPrefs.SetFloat ("TotalGems",Gems);
				PlayerPrefs.SetFloat ("setVolume",GameObject.Find("menu").audio.volume);
				PlayerPrefs.SetInt ("setSoundStatus",s_SettingScreen.sound_status);
				PlayerPrefs.SetInt ("setMusicStatus",s_SettingScreen.music_status);
				StopCoroutine("CallTimer");
			}
			
			notification_conditions();
		}
		else if (!pause) {
			flag1 = checklocalnotification(false);
			
			if(gameStarted){
				StartCoroutine(ReadServerTime());
			}
			energy = PlayerPrefs.GetInt ("TotalEnergy", energy);
			Coins = PlayerPrefs.GetFloat ("TotalCoins", Coins);
			Gems = PlayerPrefs.GetFloat ("TotalGems", Gems);
			GameObject.Find("menu").audio.volume = PlayerPrefs.GetFloat ("setVolume", 1f);
			s_SettingScreen.sound_status = PlayerPrefs.GetInt ("setSoundStatus", 1);
			s_SettingScreen.music_status = PlayerPrefs.GetInt ("setMusicStatus", 1);
			
			if(mlist_notCompletedGoals != null)
			{
				for(int i=0 ; i <= mlist_notCompletedGoals.Count-1;i++){
					mlist_notCompletedGoals[i].currentValue = PlayerPrefs.GetInt ("goalPrefs_"+(i+1),0);
				}
			}
	    }
		
		if(scr_MC_Play.game_mode == 1){
			if(pause){
				// bike mode pause
				if(scr_MC_Play.Pause_active <= 0 && scr_MC_Play.zombiTarget > 0 ){
					if(scr_CannonMove.TotalZombies > 0 || scr_CannonMove.ZPUSED > 0 )
					{
						scr_CannonMove.allowTouch = 0;
						if(scr_MC_Play.Pause_active != -1){
							if(GameObject.Find("p_GPPowerInst(Clone)") != null){
								GameObject.Find("p_GPPowerInst(Clone)").SendMessage("setBoolFalse");
								s_pause.InstructionsOnScreen = 1;
							}
							else if(GameObject.Find("0_energy_popup(Clone)0") != null){
								s_pause.InstructionsOnScreen = 1;
								GameObject.Find("0_energy_popup(Clone)0").SendMessage("setBoolFalse");
							}
						}
						GameObject alert_pause = (GameObject) GameObject.Instantiate(Resources.Load("prefab/pause")); 
						s_touch_handler.openPopupTime = 0.7f;
						Camera.main.SendMessage("OpenPopUps", alert_pause);
						
						if(scr_MC_Play.Pause_active == -1){
							scr_MC_Play.Pause_active = 2;
						}
						else{
							scr_MC_Play.Pause_active = 1;
						}
						alert_pause = null;
					}
				}
			}
		}
		
		manage_session(pause, flag1, true);
	}
	
	void reviewGamePopup(){
		if(MainScreen.activeSelf){
			GameObject alert_pause = (GameObject) GameObject.Instantiate(Resources.Load("prefab/review_Game")); 
			s_touch_handler.openPopupTime = 0.7f;
			s_menu_scroll.pop_up_Flag = true;
			Camera.main.SendMessage("OpenPopUps", alert_pause);
			alert_pause = null;
		}
	}
	
	IEnumerator FacebookLoginCheck(){
		yield return new WaitForSeconds(1.5f);
		if(MainScreen.activeSelf && isInternetAvailable() && !fbModule.userLoggedIn()){
			GameObject menu = GameObject.Find("menu");
			menu.SendMessage("MainPage_LoginDialog");
		}
	}
	
	IEnumerator ChartboostAdsDisplay1(){
		if(!applaunch){
			yield return new WaitForSeconds(0.5f);
		}
		
		yield return new WaitForSeconds(0.5f);
		InvokeRepeating("ChartboostAdsDisplay",0.3f,0.1f);
		yield return new WaitForSeconds(2.5f);
		CancelInvoke("ChartboostAdsDisplay");
	}
	
	void ChartboostAdsDisplay(){
		if(MainScreen.activeSelf && isInternetAvailable() && !isGoogleAds){
		#if UNITY_ANDROID || UNITY_IPHONE || UNITY_WINRT || UNITY_WP8
			if(ChartboostAdsController.instance.IsInterstitialAvailable(true)) {
				isGoogleAds = true;
				ChartboostAdsController.instance.ShowInterstitial(0);
				CancelInvoke("ChartboostAdsDisplay");
				StopCoroutine("ChartboostAdsDisplay1");
			}
			else{
				if(GoogleMobieAdController.instance.IsInterstitialAvailable(true)) {
					isGoogleAds = true;
					GoogleMobieAdController.instance.ShowInterstitial(0);
					CancelInvoke("ChartboostAdsDisplay");
					StopCoroutine("ChartboostAdsDisplay1");
				}
			}
		#endif
		}
		else{
			CancelInvoke("ChartboostAdsDisplay");
			StopCoroutine("ChartboostAdsDisplay1");
		}
	}
	
	public static bool isGoogleAds = false;
	private float Puase_startTime = 0;
	
	private void manage_session(bool pause, bool launchFromNotification, bool isApplicationpause = false){

		#if UNITY_ANDROID || UNITY_IPHONE || UNITY_WINRT || UNITY_WP8
		bool condition_fullfilled = false;
		bool session_condition = true;
		
		if(isApplicationpause && applaunch){
			session_condition = false;
			if(pause){
				Puase_startTime = Time.realtimeSinceStartup;
			}
			else{
				Debug.Log("Manage Session :: "+Time.realtimeSinceStartup+" :: "+Puase_startTime+" :: "+(Time.realtimeSinceStartup - Puase_startTime));
				if(Debug.isDebugBuild){
					if(Time.realtimeSinceStartup - Puase_startTime >= 20){
						session_condition = true;
					}
				}
				else{
					if(Time.realtimeSinceStartup - Puase_startTime >= 120){
						session_condition = true;
					}
				}
				
				if(session_condition){
					int count = PlayerPrefs.GetInt("sessionCount", 0);
					if(count == 1){
						increase_count = 1;
					}
				}
			}
		}
		
		if(session_condition && !isGoogleAds){
			//session counting
			if(increase_count == 1 && !pause && scr_MC_Play.game_mode == 0 && !s_menu_scroll.pop_up_Flag && !launchFromNotification && s_chartboostEventListener.CB_show == 0){   
				session_count = PlayerPrefs.GetInt("sessionCount", 0);
				session_count = session_count + 1;
				PlayerPrefs.SetInt("sessionCount", session_count);
			}
			
			//chartboost and timeOut cartoon decide
			if(isInternetAvailable() && increase_count == 1 && !s_menu_scroll.pop_up_Flag && !launchFromNotification && s_chartboostEventListener.CB_show == 0 && scr_MC_Play.game_mode == 0 && !pause){
				if(PlayerPrefs.GetInt("DoneReview",0) == 0 && (session_count == 3 || session_count == 9 || session_count == 25 || (session_count > 25 && session_count % 15 == 0))){
					Invoke("reviewGamePopup", 0.5f);
					condition_fullfilled = true;
				}
				else if(PlayerPrefs.GetInt("isAppSessionFBLogin",0) == 0 && (session_count == 5 || session_count == 7 || session_count == 11 || session_count == 13 || session_count == 21)){
					StartCoroutine("FacebookLoginCheck");
					condition_fullfilled = true;
				}
				
				if(!condition_fullfilled && (session_count == 2 || session_count == 4 || session_count == 6 || session_count == 8 || session_count == 10 || (session_count > 10 && session_count % 3 == 0))){
					if(PlayerPrefs.GetInt("DoneInapp",0) == 0 ){
						StartCoroutine("ChartboostAdsDisplay1");
					}
				}
			}
			
			if(!pause){
				increase_count = 1;
			}
			applaunch = true;
		}
		else if(isGoogleAds){
			isGoogleAds = false;
		}
		#endif
	}
	
	public static bool isInternetAvailable(){
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork){
			return true;
		}
		return false;
	}
	
	// the less gore switch (1 = on), sent on a fresh install and by s_pause; the traps read it back
	void setBloodOpecity(int status){
		PlayerPrefs.SetInt("BloodStatus", status);
	}
	
	void OnApplicationQuit () {
		
		if(isInternetAvailable() && fbModule.userLoggedIn()){
			int totalSession = PlayerPrefs.GetInt ("authorize_session");
			totalSession = totalSession + 1;
			PlayerPrefs.SetInt ("authorize_session",totalSession);
		}
		
		notification_conditions();
		
		if(mlist_notCompletedGoals != null)
		{
			for(int i=0 ; i <= mlist_notCompletedGoals.Count-1;i++){
				PlayerPrefs.SetInt ("goalPrefs_"+(i+1), mlist_notCompletedGoals[i].currentValue);
				mlist_notCompletedGoals[i].currentValue = 0;
			}
		}
		
		PlayerPrefs.SetInt ("TotalEnergy",energy);
		PlayerPrefs.SetFloat ("TotalCoins",Coins);
		PlayerPrefs.SetFloat ("TotalGems",Gems);
		PlayerPrefs.SetFloat ("setVolume",GameObject.Find("menu").audio.volume);
		PlayerPrefs.SetInt ("setSoundStatus",s_SettingScreen.sound_status);
		PlayerPrefs.SetInt ("setMusicStatus",s_SettingScreen.music_status);
		
		if(dbcon != null){
			dbcon.Close();
			dbcon = null;
			connectionString = null;
		}
		
	}
	IEnumerator setServerTime(){
		yield return new WaitForSeconds(0);
		//For The first time.
		PlayerPrefs.SetString("LocalTime",DateTime.Now.ToBinary().ToString());
		StartCoroutine("CallTimer",time);
	}
	
	IEnumerator ReadServerTime(){
		yield return new WaitForSeconds(0);
		if(energy < FullEnergy){
			DateTime server_New = DateTime.Now;
		    long temp = Convert.ToInt64(PlayerPrefs.GetString("LocalTime"));
		    DateTime server_Old = DateTime.FromBinary(temp);
		    TimeSpan diff = server_New.Subtract(server_Old);
			
				if(diff.TotalSeconds > initialtimer){
					energy = (energy + ((int)(diff.TotalSeconds / initialtimer)));
					PlayerPrefs.SetString("LocalTime",DateTime.Now.ToBinary().ToString());
					
					if (energy >= FullEnergy){
						energy = FullEnergy;
					}
					else{
						StartTime = initialtimer -((int)(diff.TotalSeconds % initialtimer));
						if (StartTime > initialtimer){
							StartTime = initialtimer;
						}
						PlayerPrefs.SetFloat("TimerStartTime",StartTime);
					}
	           }
	           else{
					StartTime = initialtimer - ((int)diff.TotalSeconds);
					if (StartTime > initialtimer){
						StartTime = initialtimer;
						PlayerPrefs.SetString("LocalTime",DateTime.Now.ToBinary().ToString());
					}
					PlayerPrefs.SetFloat("TimerStartTime",StartTime);
	           }
		}
		else{
			PlayerPrefs.SetString("LocalTime",DateTime.Now.ToBinary().ToString());
		}
		StartCoroutine("CallTimer",time);
	}
	public static void ReadSavedTime(){
		PlayerPrefs.SetString("LocalTime",DateTime.Now.ToBinary().ToString());
	}
	IEnumerator CallTimer(int time){
		while(true){
			yield return new WaitForSeconds (time);
			if(energy < FullEnergy){
				StartTime = StartTime - time;
				displaySeconds = ((int)StartTime) % 60;
	    		displayMinutes = ((int)StartTime) / 60;
				if(StartTime <=0){
					StartTime = initialtimer;
					energy++;
					PlayerPrefs.SetInt ("TotalEnergy", energy);
					ReadSavedTime();
					if (energy >= FullEnergy){
						energy = FullEnergy;
					}
					
					if(scr_MC_Play.game_mode == 0){
						Camera.main.SendMessage("update_Data");
					}	
					else{
						Camera.main.SendMessage("updateData");
					}
				}
			}
			else{
				StartTime = initialtimer;
			}
		}
	}
	
	void checkLastEpisod(int levelSum){
		int level = Mathf.CeilToInt(float.Parse(levelSum.ToString())/20);
		if(levelSum == 20 && PlayerPrefs.GetInt("episod_2_status",0) == 0) {
			PlayerPrefs.SetInt("active_episod",2);
			PlayerPrefs.SetInt("last_played_level",20);
			PlayerPrefs.SetInt("episodToUnlock",2);
			s_menu.episod_unlocked = true;
		}
		else if(levelSum == level*20 && PlayerPrefs.GetInt("episod_"+(level+1)+"_status",0) == 0 && levelSum != lastLevel){
			PlayerPrefs.SetInt("last_played_level",level*20);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1){
				PlayerPrefs.SetInt("episodToUnlock",Mathf.CeilToInt(float.Parse(levelSum.ToString())/20)+1);
				PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(levelSum.ToString())/20)+1);
				s_menu.episod_unlocked = true;
			}
			else{
				PlayerPrefs.SetInt("last_level_reached",level*20);
				PlayerPrefs.SetString("labUnlockResponce",DateTime.Now.ToBinary().ToString());
			}
		}
	}
	
	public IEnumerator GPGS_TimeoutCalled(){
		if(google_btn_pressed > 0){
			google_btn_pressed = 0;
			PlayerPrefs.SetInt("ActualGPGSSignIn",0);
			
			if(scr_MC_Play.game_mode == 0 && GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf){
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
			}
			
			yield return new WaitForSeconds(0.5f);
			s_menu_scroll.pop_up_Flag = true;
			if(GameObject.Find("FB_Loading(Clone)") != null){
				Destroy(GameObject.Find("FB_Loading(Clone)"));
				if(GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.activeSelf){
					GameObject.Find("otherScreen").transform.FindChild("FB_Black").localPosition = new Vector3(0,0,-8.8f);
					GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.SetActive(false);
				}
			}
			
			GameObject goAlert = (GameObject) GameObject.Instantiate(Resources.Load("prefab/alertPopup"));
			goAlert.AddComponent<s_notEnoughNote>().unit = "GPGSSignInError";
			goAlert.GetComponent<s_notEnoughNote>().location = string.Empty;
			s_touch_handler.openPopupTime = 0.7f;
			goAlert = null;
			
			s_menu_scroll.do_click = 1;
			s_menu_scroll.pop_up_Flag = true;
		}
	}
	
	public IEnumerator GPGS_thresholdTime(){
		bool isResult = false;
		for(int i=0;i<6;i++){
			yield return new WaitForSeconds(2.0f);
			if(PlayGameServices.isSignedIn()){
				isResult = true;
				StartCoroutine("callGPGSPopUp_Login");
				break;
			}
		}
		if(!isResult){
			StartCoroutine("GPGS_TimeoutCalled");
		}
	}
	
	IEnumerator callGPGSPopUp_Login(){
		if(google_btn_pressed > 0){
			google_btn_pressed = 0;
			if(scr_MC_Play.game_mode == 0 && GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf){
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
			}
			
			yield return new WaitForSeconds(0.5f);
			s_menu_scroll.pop_up_Flag = true;
			if(GameObject.Find("FB_Loading(Clone)") != null){
				Destroy(GameObject.Find("FB_Loading(Clone)"));
				if(GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.activeSelf){
					GameObject.Find("otherScreen").transform.FindChild("FB_Black").localPosition = new Vector3(0,0,-8.8f);
					GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.SetActive(false);
				}
			}
			
			PlayerPrefs.SetInt("ActualGPGSSignIn",0);
			GameObject goAlert = (GameObject) GameObject.Instantiate(Resources.Load("prefab/alertPopup"));
			goAlert.AddComponent<s_notEnoughNote>().unit = "GPGSSignIn";
			goAlert.GetComponent<s_notEnoughNote>().location = string.Empty;
			s_touch_handler.openPopupTime = 0.7f;
			goAlert = null;
			
			s_menu_scroll.do_click = 1;
			s_menu_scroll.pop_up_Flag = true;
		}
	}
}
