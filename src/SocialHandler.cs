using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class SocialHandler : MonoBehaviour {

	public static string AppStore = "google";
	public static string RateUrl = "https://play.google.com/store/apps/details?id=com.lannolin.zombieragdoll";
	public static string MoreAppsUrl = "https://play.google.com/store/apps/developer?id=RV+AppStudios";
	public static string InappUrl = "http://www.gamehouse.example/zr/InApp.xml";

	public static string CountryCode = string.Empty;
	public static bool isLocalized;

	// string.Empty = normal labs, "halloween" = the bonus Halloween lab
	public static string specialMode = string.Empty;
	// the Halloween levels are numbered after the last normal level
	public static int specialModeLevel = 160;

	// sent by s_loadScreen: the game's Flurry controller (FlurryController.instance) starts the session
	void startInit()
	{
		gameObject.AddComponent<FlurryController>();
	}

	public static void FLURRYHALPER(string category, string key, string value)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(key, value);
		FlurryAnalytics.logEvent(category, parameters);
	}

	// feedback written in the feedback pop up, with its rating (0 = none given)
	public void CallCommnetFunc(string comment, int rating)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Comment", comment);
		parameters.Add("Rating", rating.ToString());
		FlurryAnalytics.logEvent("Feedback", parameters);
	}
}
