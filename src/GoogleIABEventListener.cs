/*
 * Forwards the billing manager's static events to the game, attaching the handlers in OnEnable and
 * removing them in OnDisable. Purchase and inventory results go to the lobby and are dropped while
 * GameLobby.GetLobby() gives null. Consume results go to the first UIPanelQueryInvetory found in
 * the scene and are dropped when none is open.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Passes the store's answers on: purchases to the lobby, consumed purchases to the open
/// UIPanelQueryInvetory. _ProductID is the product last asked for, named when a consume fails.
/// </summary>
public class GoogleIABEventListener : MonoBehaviour
{
	public static string _ProductID = string.Empty;

	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	void OnDisable()
	{
		// The events are static, so without removing the handlers here a disabled or destroyed
		// listener would still be called.
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		if (GameLobby.GetLobby() != null)
		{
			GameLobby.GetLobby().success_purchase(true, purchase.productId);
		}
	}

	void purchaseFailedEvent(string message)
	{
		if (GameLobby.GetLobby() != null)
		{
			GameLobby.GetLobby().failed_purchase(message);
		}
	}

	void queryInventorySucceededEvent(List<GooglePurchase> purchases)
	{
		if (GameLobby.GetLobby() != null)
		{
			GameLobby.GetLobby().success_queryinventory_purchase(purchases);
		}
	}

	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		// The panel is looked up on each answer rather than cached, so it finds whichever panel is
		// open when the result arrives.
		UIPanelQueryInvetory panel = GameObject.FindObjectOfType<UIPanelQueryInvetory>();
		if (panel != null)
		{
			panel.ResultConsumeProduct(true, purchase.productId);
		}
	}

	void consumePurchaseFailedEvent(string message)
	{
		UIPanelQueryInvetory panel = GameObject.FindObjectOfType<UIPanelQueryInvetory>();
		if (panel != null)
		{
			panel.ResultConsumeProduct(false, _ProductID);
		}
	}
}
