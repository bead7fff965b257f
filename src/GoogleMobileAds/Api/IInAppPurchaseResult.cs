namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The interface definition for InAppPurchaseResult.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product identifier associated with this purchase.
        /// The productId should be an existing identifier in Google Play Library
        /// or the IOS App Store.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }

        /// <summary>
        /// Called back when the purchase has completed. Signal to the underlying
        /// application store that the item has been purchased.
        /// </summary>
        void FinishPurchase();
    }
}
