using System;
using Evolution.IndianHunter.Types;
using Prime31;

namespace Evolution.IAP
{
    /// <summary>
    /// Called when an error occurrs during the purchase of an iap-avatar.
    /// </summary>
    public delegate void ProductPurchaseCancelledEventHandler(String reason);

    /// <summary>
    /// Called when the purchase of an iap-avatar has failed.
    /// </summary>
    public delegate void ProductPurchaseFailedEventHandler(String reason);

    /// <summary>
    /// Called when an iap-avatar has been successfully purchased.
    /// </summary>
    public delegate void ProductSuccessfullyPurchasedEventHandler(IAPIdentifier productIdentifier, Int32 quantity);

    /// <summary>
    /// Called when an iap-avatar has been successfully purchased, with additional transaction information.
    /// </summary>
    public delegate void ProductSuccessfullyPurchasedEventHandlerDetailed(IAPIdentifier productIdentifier, Int32 quantity, String transactionInfo);

    /// <summary>
    /// Called when the list of purchasable server-side products has been retrieved.
    /// </summary>
    public delegate void ProductListReceivedFromServerEventHandler();
}
