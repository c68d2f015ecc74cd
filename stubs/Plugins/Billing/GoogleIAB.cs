// Stand-in for the in-app billing plug-in: answers unpaid (purchases fail; inventory holds only what a test added) through events raised on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
    public string productId;
}

public static class GoogleIAB
{
    static readonly List<string> _owned = new List<string>();

    /// <summary>
    /// publicKey is ignored here, and only the manager object is created; the plug-in uses the key
    /// to check purchase signatures.
    /// </summary>
    public static void init(string publicKey) { GoogleIABManager.Get(); }

    public static void purchaseProduct(string sku)
    {
        GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("billing unavailable"));
    }

    public static void queryInventory(string[] skus)
    {
        List<GooglePurchase> list = _owned.ConvertAll(id => new GooglePurchase { productId = id });
        GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(list));
    }

    public static void consumeProduct(string sku)
    {
        if (_owned.Remove(sku))
            GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumeSucceeded(new GooglePurchase { productId = sku }));
        else
            GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumeFailed("item not owned: " + sku));
    }

    // Test hook: the account owns this product (not consumed).
    public static void AddOwnedPurchase(string productId) { _owned.Add(productId); }
}

public class GoogleIABManager : MonoBehaviour
{
#pragma warning disable 0067 // never raised when unpaid
    public static event Action<GooglePurchase> purchaseSucceededEvent;
#pragma warning restore 0067
    public static event Action<string> purchaseFailedEvent;
    public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static GoogleIABManager _instance;
    readonly List<(float stamp, Action raise)> _queue = new List<(float, Action)>();

    internal static GoogleIABManager Get()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("GoogleIABManager");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<GoogleIABManager>();
        }
        return _instance;
    }

    // Queued now, raised by the first Update of a later frame.
    internal static void Post(Action raise) { Get()._queue.Add((Time.realtimeSinceStartup, raise)); }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        List<(float stamp, Action raise)> due = _queue.FindAll(q => q.stamp < now);
        _queue.RemoveAll(q => q.stamp < now);
        foreach (var q in due) q.raise();
    }

    internal static void RaisePurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> list) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(list); }
    internal static void RaiseConsumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
    internal static void RaiseConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}
