using UnityEngine;

public class user_Category {

	public int category_id;
	public int shopVisit;
	public int naturalVisit;
	public int definedVisit;
	public int purchase_count;
	public int inappTap_count;
	public int userType;		// 0 non purchasing, 1 regular, 2 shark, 3 whale
	public int very_interested;
	public int loyal;
	public int offerShop_Count;
	public int coinsShop_Count;
	public int gemsShop_Count;
	public int zombiesShop_Count;
}
