using UnityEngine;
using System;
using System.Data;
using System.Collections.Generic;

// the player's shop behaviour (table user_Category, one row) and purchase history (table inapp_history)
public class s_userCategory : MonoBehaviour {

	public static List<user_Category> mlist_userCategory;

	public static string getUnixTimeStamp()
	{
		return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
	}

	void execute(string sqlQuery)
	{
		IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery();
		dbcmd.Dispose();
		dbcmd = null;
	}

	public void getUserData()
	{
		mlist_userCategory = new List<user_Category>();
		IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
		dbcmd.CommandText = "SELECT category_id,shopVisit,naturalVisit,definedVisit,purchased_Count,inappTap_Count,user_Type,very_Interested,loyal," +
							"offerShop_Count,CoinsShop_Count,GemsShop_Count,ZombiesShop_Count FROM user_Category";
		IDataReader reader = dbcmd.ExecuteReader();
		while(reader.Read()) {
			user_Category row = new user_Category();
			row.category_id = reader.GetInt32(0);
			row.shopVisit = reader.GetInt32(1);
			row.naturalVisit = reader.GetInt32(2);
			row.definedVisit = reader.GetInt32(3);
			row.purchase_count = reader.GetInt32(4);
			row.inappTap_count = reader.GetInt32(5);
			row.userType = reader.GetInt32(6);
			row.very_interested = reader.GetInt32(7);
			row.loyal = reader.GetInt32(8);
			row.offerShop_Count = reader.GetInt32(9);
			row.coinsShop_Count = reader.GetInt32(10);
			row.gemsShop_Count = reader.GetInt32(11);
			row.zombiesShop_Count = reader.GetInt32(12);
			mlist_userCategory.Add(row);
		}
		reader.Close();
		reader = null;
		dbcmd.Dispose();
		dbcmd = null;

		if(mlist_userCategory.Count == 0) {
			execute("INSERT INTO user_Category(category_id,shopVisit,naturalVisit,definedVisit,purchased_Count,inappTap_Count,user_Type,very_Interested,loyal) VALUES(0,0,0,0,0,0,0,0,0)");
			mlist_userCategory.Add(new user_Category());
		}
	}

	// a player who played before categories existed: take the purchases recorded in PlayerPrefs
	public void setExisting_userCategory()
	{
		user_Category user = mlist_userCategory[0];
		user.purchase_count = PlayerPrefs.GetInt("coinsItemPurchasedCount", 0) + PlayerPrefs.GetInt("gemsItemPurchasedCount", 0)
							+ PlayerPrefs.GetInt("zombiesItemPurchasedCount", 0);
		if(user.purchase_count == 0 && PlayerPrefs.GetInt("DoneInapp", 0) == 1) {
			user.purchase_count = 1;
		}
		user.shopVisit = PlayerPrefs.GetInt("visitShopScreen", 0);
		setUserCategory();
	}

	// category_id: 1 never went to the shop, 2 went to the shop, 3 very interested (sent to the shop for coins/gems, or a purchase failed), 4 purchased
	public void setUserCategory()
	{
		user_Category user = mlist_userCategory[0];
		if(user.purchase_count > 0) {
			user.category_id = 4;
			if(user.userType == 0) {
				user.userType = 1;
			}
		}
		else if(user.very_interested > 0 || user.inappTap_count > 0) {
			user.category_id = 3;
		}
		else if(user.shopVisit > 0) {
			user.category_id = 2;
		}
		else {
			user.category_id = 1;
		}
		execute("UPDATE user_Category SET category_id = " + user.category_id + ", shopVisit = " + user.shopVisit +
				", naturalVisit = " + user.naturalVisit + ", definedVisit = " + user.definedVisit +
				", purchased_Count = " + user.purchase_count + ", inappTap_Count = " + user.inappTap_count +
				", user_Type = " + user.userType + ", very_Interested = " + user.very_interested + ", loyal = " + user.loyal +
				", offerShop_Count = " + user.offerShop_Count + ", CoinsShop_Count = " + user.coinsShop_Count +
				", GemsShop_Count = " + user.gemsShop_Count + ", ZombiesShop_Count = " + user.zombiesShop_Count);
	}

	public string GetCategory(int category_id)
	{
		switch(category_id) {
			case 1: return "Not_Interested";
			case 2: return "Interested";
			case 3: return "Very_Interested";
			case 4: return "Purchased";
		}
		return "None";
	}

	// one row per purchase attempt ("Success", "Failed", ...); the callers count the purchase itself
	public void updateInappHistory(string inapp_Id, string inapp_Type, float inapp_Price, string inapp_Result)
	{
		long days = (long.Parse(getUnixTimeStamp()) - long.Parse(PlayerPrefs.GetString("daysCountTimeStamp", getUnixTimeStamp()))) / 86400;
		execute("INSERT INTO inapp_history(inapp_Id,inapp_Type,inapp_Result,previousVisit_Count,days_Count,inapp_Price) VALUES('" +
				inapp_Id + "','" + inapp_Type + "','" + inapp_Result + "'," + mlist_userCategory[0].shopVisit + "," + days + "," + inapp_Price + ")");
	}
}
