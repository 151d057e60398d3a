/*
 * Names purchase-management actions; RestoreTransactions is the only member, with value zero.
 */
namespace Evolution.IAP
{
    public enum PurchaseManagementIdentifier
    {
        RestoreTransactions
    }
}
