// Stand-in for Prime31's Google Play billing plug-in. No store is reached: the inventory query
// echoes the requested skus with no purchases, every purchase fails as unpaid. Only a test's own
// call (Billing.PayForTests) makes purchases succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId;

        public override string ToString() { return "<GooglePurchase> productId: " + productId; }
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string title;
        public string description;
        public string price;
    }

    public class GoogleIABManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

        internal static void BillingSupported()
        {
            if (billingSupportedEvent != null) billingSupportedEvent();
        }

        internal static void Inventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
        }

        internal static void Purchase(GooglePurchase purchase)
        {
            if (!Billing.PayForTests)
            {
                if (purchaseFailedEvent != null) purchaseFailedEvent("payment not made");
                return;
            }
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
        }

        internal static void Consumed(GooglePurchase purchase)
        {
            if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
        }
    }

    public static class GoogleIAB
    {
        static readonly List<GooglePurchase> _Owned = new List<GooglePurchase>();

        /// <summary>
        /// Does nothing here, while the plug-in turns its native logging on or off with this
        /// switch.
        /// </summary>
        public static void enableLogging(bool shouldEnable) { }

        public static void init(string publicKey)
        {
            // Reports billing as supported at once, inside this call and whatever the key, where
            // the plug-in answers later from the store.
            GoogleIABManager.BillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            var infos = new List<GoogleSkuInfo>();
            foreach (string sku in skus)
            {
                infos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = sku, price = "" });
            }
            GoogleIABManager.Inventory(new List<GooglePurchase>(_Owned), infos);
        }

        public static void purchaseProduct(string sku)
        {
            var purchase = new GooglePurchase { productId = sku };
            if (Billing.PayForTests) _Owned.Add(purchase);
            GoogleIABManager.Purchase(purchase);
        }

        /// <summary>Only an owned product can be consumed.</summary>
        public static void consumeProduct(string sku)
        {
            GooglePurchase owned = _Owned.Find(p => p.productId == sku);
            // An unowned sku raises no event here, where the plug-in reports a failed consume.
            if (owned == null) return;
            _Owned.Remove(owned);
            GoogleIABManager.Consumed(owned);
        }
    }
}
