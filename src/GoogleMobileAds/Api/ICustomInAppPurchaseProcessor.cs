namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The interface defintion for in app purchase processor. The processor
    /// will be responsible for posting unfullfilled purchased to your service
    /// and return the purchase result back.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Raises the custom purchase event.
        /// </summary>
        /// <param name="purchase">
        /// Purchase.
        /// </param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
