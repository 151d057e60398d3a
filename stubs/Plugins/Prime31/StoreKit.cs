// Stand-in for Prime31's StoreKit plug-in (iOS billing). No store is reached: product data echoes
// the requested ids, every purchase answers unpaid and a restore finds no transactions. Only a
// test's own call (Billing.PayForTests) makes purchases succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    internal static class Billing
    {
        /// <summary>Set by tests only.</summary>
        internal static bool PayForTests;
    }

    public class StoreKitProduct
    {
        public string productIdentifier;
        public string title;
        public string description;
        public string formattedPrice;
    }

    public class StoreKitTransaction
    {
        public string productIdentifier;
        public int quantity;

        public override string ToString()
        {
            return string.Format("<StoreKitTransaction> ID: {0}, quantity: {1}", productIdentifier, quantity);
        }
    }

    public class StoreKitDownload
    {
        public override string ToString() { return "<StoreKitDownload>"; }
    }

    public class StoreKitManager : MonoBehaviour
    {
        public static event Action<StoreKitTransaction> productPurchaseAwaitingConfirmationEvent;
        public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
        public static event Action<string> purchaseCancelledEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<string> receiptValidationFailedEvent;
        public static event Action<string> receiptValidationRawResponseReceivedEvent;
        public static event Action receiptValidationSuccessfulEvent;
        public static event Action<List<StoreKitProduct>> productListReceivedEvent;
        public static event Action<string> productListRequestFailedEvent;
        public static event Action<string> restoreTransactionsFailedEvent;
        public static event Action restoreTransactionsFinishedEvent;
        public static event Action<List<StoreKitDownload>> paymentQueueUpdatedDownloadsEvent;

        internal static void ProductList(List<StoreKitProduct> products)
        {
            if (productListReceivedEvent != null) productListReceivedEvent(products);
        }

        internal static void Purchase(StoreKitTransaction transaction)
        {
            if (!Billing.PayForTests)
            {
                if (purchaseCancelledEvent != null) purchaseCancelledEvent("payment not made");
                return;
            }
            if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(transaction);
        }

        internal static void RestoreFinished()
        {
            if (restoreTransactionsFinishedEvent != null) restoreTransactionsFinishedEvent();
        }
    }

    public static class StoreKitBinding
    {
        static readonly List<StoreKitTransaction> _Transactions = new List<StoreKitTransaction>();

        public static void requestProductData(string[] productIdentifiers)
        {
            var products = new List<StoreKitProduct>();
            foreach (string id in productIdentifiers)
            {
                products.Add(new StoreKitProduct { productIdentifier = id, title = id, description = id, formattedPrice = "" });
            }
            // The list arrives inside this call with empty prices, where the plug-in answers later
            // with the store's titles and localized prices.
            StoreKitManager.ProductList(products);
        }

        public static void purchaseProduct(string productIdentifier, int quantity)
        {
            var transaction = new StoreKitTransaction { productIdentifier = productIdentifier, quantity = quantity };
            if (Billing.PayForTests) _Transactions.Add(transaction);
            // Success or cancellation is raised inside this call, and no receipt validation or
            // download event is ever raised here.
            StoreKitManager.Purchase(transaction);
        }

        public static void restoreCompletedTransactions()
        {
            StoreKitManager.RestoreFinished();
        }

        public static List<StoreKitTransaction> getAllSavedTransactions()
        {
            // A copy of what was bought while PayForTests was set, kept for the life of the
            // process; the plug-in reads the device's saved transactions.
            return new List<StoreKitTransaction>(_Transactions);
        }
    }

    public static class JsonExtensions
    {
        public static string toJson(this System.Collections.IList list)
        {
            return System.Text.Json.JsonSerializer.Serialize(list);
        }
    }
}
