/*
 * Puts the iOS StoreKit and Android Google billing plugins behind one singleton component that
 * requests product data, starts purchases and reports the results through its own events. Awake
 * adds the platform's plugin manager. OnEnable and OnDisable attach and detach handlers on the
 * plugins' static events. The list handlers cache product data for the description, price and
 * title lookups. On iOS a successful or restored transaction goes straight to the success events.
 * On Android a bought product is consumed first, and only the consume callback reports success.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Evolution.IAP
{
    public sealed class IAPManager : MonoBehaviour
    {
        /// <summary>
        /// These are backing delegates for the public events below. Each is null-checked before it
        /// is invoked, so with no subscribers the raise is skipped.
        /// </summary>
        private ProductListReceivedFromServerEventHandler _productListReceivedFromServer;
        private ProductPurchaseCancelledEventHandler _productPurchaseCancelled;
        private ProductPurchaseFailedEventHandler _productPurchaseFailed;
        private ProductSuccessfullyPurchasedEventHandler _productSuccessfullyPurchased;
        private ProductSuccessfullyPurchasedEventHandlerDetailed _productSuccessfullyPurchasedDetailed;
        private List<GooglePurchase> _savedTransactions;
        private GoogleIABManager _theIABManager;
        private StoreKitManager _theStoreKitManager;
        private bool isUnlimitedVersion;

        /// <summary>
        /// Carries the identifier, quantity and transaction string. It fires only when
        /// ProductSuccessfullyPurchased also has a subscriber, and always after that event.
        /// </summary>
        public event ProductSuccessfullyPurchasedEventHandlerDetailed ProductSuccessfullyPurchasedDetailed
        {
            add { _productSuccessfullyPurchasedDetailed += value; }
            remove { _productSuccessfullyPurchasedDetailed -= value; }
        }

        public event ProductSuccessfullyPurchasedEventHandler ProductSuccessfullyPurchased
        {
            add { _productSuccessfullyPurchased += value; }
            remove { _productSuccessfullyPurchased -= value; }
        }

        public event ProductPurchaseFailedEventHandler ProductPurchaseFailed
        {
            add { _productPurchaseFailed += value; }
            remove { _productPurchaseFailed -= value; }
        }

        public event ProductPurchaseCancelledEventHandler ProductPurchaseCancelled
        {
            add { _productPurchaseCancelled += value; }
            remove { _productPurchaseCancelled -= value; }
        }

        /// <summary>
        /// Raised once either platform's product list has been cached. From then on the Get lookups
        /// can return store data instead of null.
        /// </summary>
        public event ProductListReceivedFromServerEventHandler ProductListReceivedFromServer
        {
            add { _productListReceivedFromServer += value; }
            remove { _productListReceivedFromServer -= value; }
        }

        /// <summary>
        /// Set once in Awake; a second instance throws there instead of replacing it.
        /// </summary>
        public static IAPManager Instance { get; private set; }

        /// <summary>
        /// Holds the StoreKit products from the latest productListReceived and is replaced whole on
        /// each call. It is null until the first list arrives.
        /// </summary>
        private List<StoreKitProduct> _Products { get; set; }
        /// <summary>
        /// Holds the Google SKU details from the latest successful inventory query, and is null
        /// until one succeeds.
        /// </summary>
        private List<GoogleSkuInfo> _IABProducts { get; set; }

        /// <summary>
        /// Gates most of the handlers' diagnostic output; it does not change which events are
        /// raised.
        /// </summary>
        public bool UseLogging = true;

        public IAPManager()
        {
            UseLogging = true;    
        }
        // Use this for initialization
        private void Awake()
        {
            GoogleIAB.enableLogging(true);
            // A scene holding two of these components fails on the second Awake rather than
            // quietly switching Instance.
            if (Instance != null) throw new InvalidOperationException("IAPManager is a singletone-class");
            Instance = this;
            Debug.Log("Starting IAP MAnager");

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // The string overload of AddComponent returns a base Component, so the result is
                // cast with as and is null if the cast fails.
                _theStoreKitManager = gameObject.AddComponent("StoreKitManager") as StoreKitManager;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                Debug.LogWarning("Adding IAB Manager");
                _theIABManager = gameObject.AddComponent<GoogleIABManager>();
            }
            // Keeps this object, its plugin manager component and its event subscriptions alive
            // across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        private void OnEnable()
        {
            // The handlers go onto static plugin events. Every one added here has to be removed in
            // OnDisable, or the plugins keep calling this component after it is disabled or
            // destroyed.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Product purchase events
                StoreKitManager.productPurchaseAwaitingConfirmationEvent += productPurchaseAwaitingConfirmationEvent;
                StoreKitManager.purchaseSuccessfulEvent += purchaseSuccessful;
                StoreKitManager.purchaseCancelledEvent += purchaseCancelled;
                StoreKitManager.purchaseFailedEvent += purchaseFailed;
                StoreKitManager.receiptValidationFailedEvent += receiptValidationFailed;
                StoreKitManager.receiptValidationRawResponseReceivedEvent += receiptValidationRawResponseReceived;
                StoreKitManager.receiptValidationSuccessfulEvent += receiptValidationSuccessful;
                // Product request events
                StoreKitManager.productListReceivedEvent += productListReceived;
                StoreKitManager.productListRequestFailedEvent += productListRequestFailed;
                // Transaction restoration events
                StoreKitManager.restoreTransactionsFailedEvent += restoreTransactionsFailed;
                StoreKitManager.restoreTransactionsFinishedEvent += restoreTransactionsFinished;
                // Download events
                StoreKitManager.paymentQueueUpdatedDownloadsEvent += paymentQueueUpdatedDownloadsEvent;
            }
            else if (isAndroidPlattform())
            {
                Debug.LogWarning("Initialising  GoogleIAB");
            
                // The Android billing plugin is initialised every time the component is enabled,
                // and its callbacks are attached right after.
                GoogleIAB.init(
                    "YOUR_GOOGLE_PLAY_PUBLIC_KEY");
                GoogleIABManager.consumePurchaseSucceededEvent += GoogleIabManagerOnConsumeSucceededEvent;
                GoogleIABManager.purchaseSucceededEvent += GoogleIabManagerOnPurchaseSucceededEvent;
                GoogleIABManager.purchaseFailedEvent += GoogleIabManagerOnPurchaseFailedEvent;
                GoogleIABManager.queryInventorySucceededEvent += GoogleIabManagerOnQueryInventorySucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent += GoogleIabManagerOnQueryInventoryFailedEvent;
                GoogleIABManager.billingNotSupportedEvent += GoogleIabManagerOnBillingNotSupportedEvent;
                GoogleIABManager.billingSupportedEvent += GoogleIabManagerOnBillingSupportedEvent;
            }
        }

        private bool isAndroidPlattform()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        private void OnDisable()
        {
            // This must mirror OnEnable handler for handler. Any handler not removed here is
            // attached again on each re-enable and then runs several times per plugin event.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Product purchase events
                StoreKitManager.productPurchaseAwaitingConfirmationEvent -= productPurchaseAwaitingConfirmationEvent;
                StoreKitManager.purchaseSuccessfulEvent -= purchaseSuccessful;
                StoreKitManager.purchaseCancelledEvent -= purchaseCancelled;
                StoreKitManager.purchaseFailedEvent -= purchaseFailed;
                StoreKitManager.receiptValidationFailedEvent -= receiptValidationFailed;
                StoreKitManager.receiptValidationRawResponseReceivedEvent -= receiptValidationRawResponseReceived;
                StoreKitManager.receiptValidationSuccessfulEvent -= receiptValidationSuccessful;
                // Product request events
                StoreKitManager.productListReceivedEvent -= productListReceived;
                StoreKitManager.productListRequestFailedEvent -= productListRequestFailed;
                // Transaction restoration events
                StoreKitManager.restoreTransactionsFailedEvent -= restoreTransactionsFailed;
                StoreKitManager.restoreTransactionsFinishedEvent -= restoreTransactionsFinished;
                // Download events
                StoreKitManager.paymentQueueUpdatedDownloadsEvent -= paymentQueueUpdatedDownloadsEvent;
            }else if (isAndroidPlattform())
            {
                // Product purchase events
                GoogleIABManager.consumePurchaseSucceededEvent -= GoogleIabManagerOnConsumeSucceededEvent;
                GoogleIABManager.purchaseSucceededEvent -= GoogleIabManagerOnPurchaseSucceededEvent;
                GoogleIABManager.purchaseFailedEvent -= GoogleIabManagerOnPurchaseFailedEvent;
                GoogleIABManager.queryInventorySucceededEvent -= GoogleIabManagerOnQueryInventorySucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent -= GoogleIabManagerOnQueryInventoryFailedEvent;
                GoogleIABManager.billingNotSupportedEvent -= GoogleIabManagerOnBillingNotSupportedEvent;
                GoogleIABManager.billingSupportedEvent -= GoogleIabManagerOnBillingSupportedEvent;
            }
        }

        /// <summary>
        /// Caches the StoreKit list that _GetProduct searches, then tells subscribers that product
        /// data is ready.
        /// </summary>
        private void productListReceived(List<StoreKitProduct> productList)
        {
            if (UseLogging)
            {
                IHDebug.Instance.Log("IAPManager: total productsReceived: " + productList.Count, DebugClass.IAP);
                foreach (StoreKitProduct product in productList)
                {
                    Debug.Log(product + "\n");
                }
            }
            _Products = productList;

            if (_productListReceivedFromServer != null) _productListReceivedFromServer();
        }

        private void productListRequestFailed(string error)
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: productListRequestFailed: " + error, DebugClass.MISC);
        }

        private void receiptValidationSuccessful()
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: receipt validation successful", DebugClass.MISC);
        }

        private void receiptValidationFailed(string error)
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: receipt validation failed with error: " + error, DebugClass.MISC);
        }

        private void receiptValidationRawResponseReceived(string response)
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: receipt validation raw response: " + response, DebugClass.MISC);
        }

        /// <summary>
        /// Passes the plugin's error string unchanged to ProductPurchaseFailed subscribers.
        /// </summary>
        private void purchaseFailed(string error)
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: purchase failed with error: " + error, DebugClass.MISC);

            if (_productPurchaseFailed != null) _productPurchaseFailed(error);
        }

        /// <summary>
        /// Passes the error string to ProductPurchaseCancelled subscribers; only the StoreKit path
        /// raises this event.
        /// </summary>
        private void purchaseCancelled(string error)
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: purchase cancelled with error: " + error, DebugClass.MISC);

            if (_productPurchaseCancelled != null) _productPurchaseCancelled(error);
        }

        private void productPurchaseAwaitingConfirmationEvent(StoreKitTransaction transaction)
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: productPurchaseAwaitingConfirmationEvent: " + transaction, DebugClass.MISC);
        }
            
        /// <summary>
        /// iOS purchases are reported as soon as StoreKit calls back, using the transaction's own
        /// quantity.
        /// </summary>
        private void purchaseSuccessful(StoreKitTransaction transaction)
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: purchased product: " + transaction, DebugClass.MISC);

            _handlePurchasedProductIdentifier(transaction);
        }

        private void restoreTransactionsFailed(string error)
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: restoreTransactionsFailed: " + error, DebugClass.MISC);
        }

        /// <summary>
        /// Sends every saved StoreKit transaction through the success path. Subscribers therefore
        /// get one success event per saved transaction, whether or not that transaction was
        /// reported before.
        /// </summary>
        private void restoreTransactionsFinished()
        {
            if (UseLogging) IHDebug.Instance.Log("IAPManager: restoreTransactionsFinished", DebugClass.MISC);

            var transactions = StoreKitBinding.getAllSavedTransactions();
            foreach (var transaction in transactions)
            {
                _handlePurchasedProductIdentifier(transaction);
            }
        }

        private void paymentQueueUpdatedDownloadsEvent(List<StoreKitDownload> downloads)
        {
            if (UseLogging)
            {
                IHDebug.Instance.Log("IAPManager: paymentQueueUpdatedDownloadsEvent: ", DebugClass.MISC);
                foreach (StoreKitDownload download in downloads)
                {
                    Debug.Log(download);
                }
            }
        }

        /// <summary>
        /// Converts the enum identifier to the store's product string and returns the first cached
        /// StoreKit product with that string. It returns null when no list has arrived yet or when
        /// nothing matches.
        /// </summary>
        private StoreKitProduct _GetProduct(IndianHunter.Types.IAPIdentifier iapIdentifier)
        {
            string productIdentifier = IAPIdentifierDataMapper.stringIdentifierFromIAPIdentifier(iapIdentifier);

            IHDebug.Instance.Log("IAPManager: GetProduct: " + productIdentifier, DebugClass.MISC);

            if (_Products != null) return _Products.Find(theProduct => theProduct.productIdentifier == productIdentifier);

            return null;
        }

        /// <summary>
        /// Does the same as _GetProduct, but matches the productId of the cached Google SKU
        /// details.
        /// </summary>
        private GoogleSkuInfo  _GetIABProduct(IndianHunter.Types.IAPIdentifier iapIdentifier)
        {
            string productIdentifier = IAPIdentifierDataMapper.stringIdentifierFromIAPIdentifier(iapIdentifier);

            IHDebug.Instance.Log("IAPManager: GetProduct: " + productIdentifier, DebugClass.MISC);

            if (_IABProducts != null)
                return _IABProducts.Find(theProduct => theProduct.productId == productIdentifier);

            return null;
        }

        #region GoogleIAB support

        private void GoogleIabManagerOnBillingSupportedEvent()
        {
            UnityEngine.Debug.Log("Billing  Supported on this Dev/APK");
        }

        private void GoogleIabManagerOnBillingNotSupportedEvent(string s)
        {
            UnityEngine.Debug.Log("Billing Not Supported on this Dev/APK");
        }

        private void GoogleIabManagerOnQueryInventoryFailedEvent(string s)
        {
            UnityEngine.Debug.Log("GoogleIabManagerOnQueryInventoryFailedEvent: " + s);
        }

        /// <summary>
        /// This is the Android counterpart of productListReceived. The SKU details become the cache
        /// for the lookups, and ProductListReceivedFromServer is then raised.
        /// </summary>
        private void GoogleIabManagerOnQueryInventorySucceededEvent(List<GooglePurchase> googlePurchases, List<GoogleSkuInfo> googleSkuInfos)
        {
            if (UseLogging)
            {
                UnityEngine.Debug.Log("IAPManager: total productsReceived: " + googlePurchases.Count);

                _savedTransactions = googlePurchases;

                foreach (GooglePurchase googlePurchase in _savedTransactions)
                {
                    UnityEngine.Debug.Log(googlePurchase.ToString());
                }
            }

            _IABProducts = googleSkuInfos;

            if (_productListReceivedFromServer != null) _productListReceivedFromServer();
        }

        private void GoogleIabManagerOnPurchaseFailedEvent(string error)
        {
            if (UseLogging) UnityEngine.Debug.Log("IAPManager: purchase failed with error: " + error);

            if (_productPurchaseFailed != null) _productPurchaseFailed(error);
        }

        /// <summary>
        /// Consumes the product right away instead of reporting it. Success is reported from the
        /// consume callback, so a purchase whose consume never succeeds raises no success event.
        /// </summary>
        private void GoogleIabManagerOnPurchaseSucceededEvent(GooglePurchase googlePurchase)
        {
            if (UseLogging) UnityEngine.Debug.Log("IAPManager: purchased product: " + googlePurchase);
            GoogleIAB.consumeProduct(googlePurchase.productId);
        }

        /// <summary>
        /// This is the last step of an Android purchase; the consumed purchase is reported as a
        /// quantity of one.
        /// </summary>
        private void GoogleIabManagerOnConsumeSucceededEvent(GooglePurchase obj)

        {
            UnityEngine.Debug.Log("IABManager:GoogleIabManagerOnConsumeSucceededEvent: " + obj);
            _handlePurchasedProductIdentifier(obj);
        }

        #endregion

        /// <summary>
        /// Maps the store's product key back to the game's identifier and raises the success
        /// events; a null transaction is ignored. For example, a restored transaction with quantity
        /// 2 reaches both events as the mapped identifier and 2.
        /// </summary>
        private void _handlePurchasedProductIdentifier(StoreKitTransaction transaction)
        {
            if (transaction != null)
            {
                var iapIdentifier = IAPIdentifierDataMapper.identifierFromProductKey(transaction.productIdentifier);

                if (_productSuccessfullyPurchased != null)
                {
                    _productSuccessfullyPurchased(iapIdentifier, transaction.quantity);
                    
                    if (_productSuccessfullyPurchasedDetailed != null) _productSuccessfullyPurchasedDetailed(iapIdentifier, transaction.quantity, transaction.ToString());
                }
            }
        }

        /// <summary>
        /// This is the Google counterpart. The quantity is always 1, and the detailed event is
        /// again tied to the plain event having subscribers.
        /// </summary>
        private void _handlePurchasedProductIdentifier(GooglePurchase transaction)
        {
            if (transaction != null)
            {
                var iapIdentifier = IAPIdentifierDataMapper.identifierFromProductKey(transaction.productId);

                if (_productSuccessfullyPurchased != null)
                {
                    _productSuccessfullyPurchased(iapIdentifier, 1);

                    if (_productSuccessfullyPurchasedDetailed != null) _productSuccessfullyPurchasedDetailed(iapIdentifier, 1, transaction.ToString());
                }
            }
        }

        /// <summary>
        /// Asks the current platform's store about every identifier the mapper lists. The answer
        /// arrives later through productListReceived or the inventory-query callback, and both
        /// raise ProductListReceivedFromServer. On any other platform only the log lines run.
        /// </summary>
        public void requestAllProductData()
        {
            IHDebug.Instance.Log("IAPMAnager:requestAllProductData - Startt", DebugClass.IAP);
            string[] identifiers = IAPIdentifierDataMapper.allProductAvailableIdentifier();

            IHDebug.Instance.Log("IAPMAnager: Requesting ProductData: FoundIdentifiers: " + identifiers.toJson(),
                                 DebugClass.IAP);

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IHDebug.Instance.Log("IAPMAnager:requestAllProductData - Requesting ProductData", DebugClass.IAP);
                StoreKitBinding.requestProductData(identifiers);
                
            }
            else if (isAndroidPlattform())
            {
                IHDebug.Instance.Log("IAPMAnager:requestAllProductData- ANDRIUD - Requesting ProductData", DebugClass.IAP);
                GoogleIAB.queryInventory(identifiers);
            }
        }

        /// <summary>
        /// Starts a purchase on the current platform's store. The outcome comes back asynchronously
        /// through the purchase, cancel and failure handlers above.
        /// </summary>
        public void purchaseProduct(IndianHunter.Types.IAPIdentifier iapIdentifier, int quantity)
        {
            IHDebug.Instance.Log("IAPManager:purchaseProduct " + iapIdentifier, DebugClass.IAP);

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                StoreKitBinding.purchaseProduct(IAPIdentifierDataMapper.stringIdentifierFromIAPIdentifier(iapIdentifier),1);
                IHDebug.Instance.Log("ASD" + iapIdentifier, DebugClass.IAP);
            }
            else if (isAndroidPlattform())
            {

                GoogleIAB.purchaseProduct(IAPIdentifierDataMapper.stringIdentifierFromIAPIdentifier(iapIdentifier));
                
            }
        }

        /// <summary>
        /// Returns null when the current platform has no cached product for the identifier. That
        /// includes before product data arrives and on platforms other than iOS and Android.
        /// </summary>
        public string GetProductDescription(IndianHunter.Types.IAPIdentifier identifier)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                var product = _GetProduct(identifier);
                if (product != null) return product.description;
            }
            else if (isAndroidPlattform())
            {
                var product = _GetIABProduct(identifier);
                if (product != null) return product.description;
            }
            return null;
        }

        /// <summary>
        /// Unlike the description lookup, this returns an empty string when isUnlimitedVersion is
        /// set, before any store lookup. Otherwise iOS gives the formatted price string and Android
        /// gives the price field.
        /// </summary>
        public string GetProductPrize(IndianHunter.Types.IAPIdentifier identifier)
        {
            if (isUnlimitedVersion) return "";
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                var product = _GetProduct(identifier);
                if (product != null) return product.formattedPrice;
            }
            else if (isAndroidPlattform())
            {
                var product = _GetIABProduct(identifier);
                if (product != null) return product.price;
            }
            return null;
        }

        /// <summary>
        /// Follows the same rules as the price lookup, returning the title from whichever
        /// platform's cache applies.
        /// </summary>
        public string GetProductTitle(IndianHunter.Types.IAPIdentifier identifier)
        {
            if (isUnlimitedVersion) return "";
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                var product = _GetProduct(identifier);
                if (product != null) return product.title;
            }
            else if (isAndroidPlattform())
            {
                var product = _GetIABProduct(identifier);
                if (product != null) return product.title;
            }
            return null;
        }


        /// <summary>
        /// On iOS, scans the plugin's saved transactions for one whose product string matches the
        /// mapped identifier. The result is true only when such a transaction exists.
        /// </summary>
        public bool isProductAlreadyPurchased(IndianHunter.Types.IAPIdentifier iapIdentifier)
        {
            bool didFindAny = false;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                var transactions = StoreKitBinding.getAllSavedTransactions();

                string productIdentifier = IAPIdentifierDataMapper.stringIdentifierFromIAPIdentifier(iapIdentifier);

                if (transactions != null && transactions.Count > 0)
                {
                    var foundTransaction = transactions.Find(theStoreKitTransaction => theStoreKitTransaction.productIdentifier == productIdentifier);

                    if (foundTransaction != null)
                    {
                        didFindAny = true;
                    }
                }
            }
            else if (isAndroidPlattform())
            {
            }
            return didFindAny;
        }

        /// <summary>
        /// Asks StoreKit to restore completed transactions and also requests product data again.
        /// Restored purchases reach subscribers through restoreTransactionsFinished.
        /// </summary>
        public void restoreAllCompletedTransactions()
        {
            IHDebug.Instance.Log("IAPManager:restoreAllCompletedTransactions", DebugClass.MISC);

            StoreKitBinding.restoreCompletedTransactions();
            requestAllProductData();
        }
    }
}
