// Stand-in for the PlayHaven SDK (cross-promotion and offer content): there is no content server here, so it never
// presents content; it holds the events the game listens to.
using System;

namespace PlayHaven
{
	public enum DismissType { Unknown, PHPublisherContentUnitTriggeredDismiss, PHPublisherNativeCloseButtonTriggeredDismiss, PHPublisherApplicationBackgroundTriggeredDismiss, PHPublisherNoContentTriggeredDismiss }

	public class Error { }

	public class Reward { }

	public class Purchase
	{
		public string productIdentifier;
	}

	public class PlayHavenManager
	{
		public static PlayHavenManager instance = new PlayHavenManager();

		public event Action<int, string> OnBadgeUpdate;
		public event Action<int, DismissType> OnDismissContent;
		public event Action OnDismissCrossPromotionWidget;
		public event Action<int> OnErrorCancelRequest;
		public event Action<int, Error> OnErrorContentRequest;
		public event Action<int, Error> OnErrorCrossPromotionWidget;
		public event Action<int, Error> OnErrorMetadataRequest;
		public event Action<int, Error> OnErrorOpenRequest;
		public event Action<int, Purchase> OnPurchasePresented;
		public event Action<int> OnRequestCompleted;
		public event Action<int, Reward> OnRewardGiven;
		public event Action<int> OnSuccessCancelRequest;
		public event Action<int> OnSuccessOpenRequest;
		public event Action<int> OnSuccessPreloadRequest;
		public event Action<int> OnWillDisplayContent;
	}
}
