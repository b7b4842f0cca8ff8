/*
 * Connects Google Play billing plugin events to messages on the main camera. Handlers are attached
 * in OnEnable and removed in OnDisable, so events are heard only while this component is enabled.
 * A successful purchase is consumed straight away. Completion is reported with the product id only
 * after consumption succeeds, and either kind of failure sends InappPurchaseFailed.
 */
using UnityEngine;
using System;
using Prime31;

public class s_playHeaven : MonoBehaviour
{
	void OnEnable()
	{
		// Listen to events from the IABManager so we can respond to them
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

/// <summary>
/// Every purchase is consumed, whatever the product. The reward goes out later, from
/// consumePurchaseSucceededEvent.
/// </summary>
void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// you should only consume purchases for consumable products
		GoogleIAB.consumeProduct( purchase.productId );
	}
	
	
	/// <summary>
	/// The error text and response code are not passed on; the camera gets a fixed string.
	/// </summary>
	void purchaseFailedEvent( string error, int response  )
	{
		Camera.main.SendMessage("InappPurchaseFailed", "dsadas");
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		// Any exception from the send is swallowed, including when Camera.main is null, so a
		// failed report ends silently.
		try
		{
			Camera.main.SendMessage("InappPurchaseCompleted", purchase.productId);
		}
		catch (Exception) { }
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		Camera.main.SendMessage("InappPurchaseFailed", "dsadas");
	}
}
