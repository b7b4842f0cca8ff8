// Stand-in for Prime31's plug-ins (IAP Combo, Google In-App Billing, Play Game Services, Flurry Analytics): there is
// no store, Google Play or Flurry here. Billing answers unpaid: a purchase ends in its failure callback, on a later
// frame, as the real store's answer comes back through the plug-in's "prime[31]" GameObject; only a test's own call
// may make one succeed (Billing.testPaid). Play Game Services starts signed out and authenticate() signs in a local
// player (GPGManager reports it); the boards show nothing, and unlocked achievements and submitted scores are kept as
// sent (achievements, scores). Flurry keeps the events it is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class Billing
	{
		// only a test's own call may set it; the stand-in answers unpaid
		public static bool testPaid;
		internal const string unpaid = "Billing Unavailable";
	}

	public static class IAP
	{
		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) { Purchase(productId, completionHandler); }
		public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler) { Purchase(productId, completionHandler); }

		static void Purchase(string productId, Action<bool, string> completionHandler)
		{
			bool paid = Billing.testPaid;
			GoogleIABManager.Answer(delegate { completionHandler(paid, paid ? productId : Billing.unpaid); });
		}
	}

	public static class GoogleIAB
	{
		public static void purchaseProduct(string sku, string developerPayload) { GoogleIABManager.Purchase(sku); }
		public static void consumeProduct(string sku) { GoogleIABManager.Consume(sku); }
	}

	public class GooglePurchase
	{
		public string productId;
	}

	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager manager;
		static List<string> owned = new List<string>();   // bought and not consumed yet
		List<Action> answers = new List<Action>();

		internal static void Answer(Action answer)
		{
			if (manager == null) manager = new GameObject("prime[31]").AddComponent<GoogleIABManager>();
			manager.answers.Add(answer);
		}

		void Update()
		{
			Action[] now = answers.ToArray();
			answers.Clear();
			foreach (Action a in now) a();
		}

		internal static void Purchase(string sku)
		{
			bool paid = Billing.testPaid;
			Answer(delegate
			{
				if (!paid) { if (purchaseFailedEvent != null) purchaseFailedEvent(Billing.unpaid, 3); return; }
				owned.Add(sku);
				if (purchaseSucceededEvent != null) purchaseSucceededEvent(new GooglePurchase { productId = sku });
			});
		}

		internal static void Consume(string sku)
		{
			Answer(delegate
			{
				if (!owned.Remove(sku)) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent("Item not owned: " + sku); return; }
				if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(new GooglePurchase { productId = sku });
			});
		}
	}

	public static class PlayGameServices
	{
		public static bool signedIn;
		public static List<string> achievements = new List<string>();
		public static Dictionary<string, long> scores = new Dictionary<string, long>();

		public static void authenticate() { signedIn = true; GPGManager.answer(); }
		public static bool isSignedIn() { return signedIn; }
		public static void showAchievements() { }
		public static void showLeaderboards() { }
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { achievements.Add(achievementId); }
		public static void submitScore(string leaderboardId, long score) { scores[leaderboardId] = score; }
	}

	// the plug-in's answers: a sign-in reports its player's id
	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		internal static void answer() { if (authenticationSucceededEvent != null) authenticationSucceededEvent("local"); }
	}

	public static class FlurryAnalytics
	{
		public class LoggedEvent
		{
			public string name;
			public Dictionary<string, string> parameters;
		}

		public static string sessionKey;
		public static List<LoggedEvent> events = new List<LoggedEvent>();

		public static void startSession(string apiKey, bool enableCrashReporting) { sessionKey = apiKey; }
		public static void logEvent(string eventName, Dictionary<string, string> parameters)
		{
			events.Add(new LoggedEvent { name = eventName, parameters = new Dictionary<string, string>(parameters) });
		}
	}
}
