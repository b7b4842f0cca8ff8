/*
 * Schedules local notifications through an Android Java plugin. Awake records the first instance
 * in the static field and, on Android only, initializes the plugin with the current activity.
 * Scheduling pushes a fire time that lands between 22:00 and 07:00 forward by whole hours into the
 * 7 o'clock hour.
 */
using UnityEngine;
using System;

public class NotificationController : MonoBehaviour
{
	AndroidJavaClass pluginNotification;
	AndroidJavaObject activityNotification;
	public string localNotificationClassName="";
	public static NotificationController instance;

	void Awake ()
	{

		if ( instance == null ) {
			instance = this;
		}
		InitNotification ();
	}

	void InitNotification ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			localNotificationClassName = "com.prime31.UnityPlayerNativeActivity";
			pluginNotification = new AndroidJavaClass ("com.lannolin.androidunityplugin.LocalNotification");
			AndroidJavaClass activitytNotification = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			activityNotification = activitytNotification.GetStatic<AndroidJavaObject> ("currentActivity");
			pluginNotification.CallStatic ("initialize", activityNotification, localNotificationClassName);
		}
	}

	public void setNotification (float timeInSeconds, string  title, string message, string tag, string reward, string rewardType, bool allowBadge = false)
	{
		// The delay is truncated to whole seconds before the night shift is added, so 90.9 becomes
		// 90.
		pluginNotification.CallStatic ("SetLocalNotification",
		                               setTime((int)timeInSeconds), title, message, tag, reward, rewardType, 
		                               "zombie_ragdoll_lannolin", "Default", 1);
	}

	//As per the requirement, no local notification should run from 10PM to 7AM.
	float setTime (int timeToRun)
	{
		DateTime newDate = DateTime.Now.AddSeconds (timeToRun);
		int hour = newDate.Hour;
		int plusTimeHour = 0;
		// A fire time of 23:40 adds 24 - 23 + 7 = 8 hours and lands at 07:40 the next day. A fire
		// time of 03:15 adds 4 hours and lands at 07:15.
		if (hour >= 22) {
			plusTimeHour = (24 - hour + 7);
		} else if (hour < 7) {
			plusTimeHour = 7 - hour;
		}
		timeToRun = timeToRun + plusTimeHour * 3600;
		return timeToRun;
	}

	public string getRewardData ()
	{
		string rewardData = "0";
		rewardData = pluginNotification.CallStatic<string> ("getRewardData");
		return rewardData;
	}

	public bool checkStartedFromNotification ()
	{
		// Off Android the plugin is never created, so this returns false without calling it.
		if (Application.platform == RuntimePlatform.Android)
			return pluginNotification.CallStatic<bool> ("onStart");
		else
			return false;
	}

	public void resetNotification ()
	{
	}
}
