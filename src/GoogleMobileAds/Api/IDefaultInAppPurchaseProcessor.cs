namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An interface defintion for default in app purchase processor. This processor completes unfulfiled purchases
    /// signaling to the underlying application store that the item has been purchased.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes the completed in app purchase.
        /// </summary>
        /// <param name="result">
        /// Result contains the information about the purchase.
        /// </param>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        /// <summary>
        /// Determines whether this instance is valid purchase the specified sku.
        /// </summary>
        /// <returns><c>true</c> if sku is a valid in app purchase on Android platfom; otherwise, <c>false</c>.</returns>
        /// <param name="sku">The SKU or product identfier to check for validity.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Gets the android public key of your application.
        /// </summary>
        /// <value>The android public key.</value>
        string AndroidPublicKey { get; }
    }
}
