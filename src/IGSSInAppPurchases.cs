/// <summary>
/// The purchase callback a shop screen hands to PELDERIXInAppPurchases.PurchaseItem.
/// </summary>
public interface IGSSInAppPurchases
{
    void PurchaseSuccessful(string sku);
    void PurchaseFailed(string sku);
}
