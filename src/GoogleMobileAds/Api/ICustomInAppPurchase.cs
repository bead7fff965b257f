namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The interface definition for the custom ICustomInAppPurchaseProcessor.
    /// To process custom in app purchases, an InAppPurchases.
    /// unity package must also be imported.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the product identifier associated with this in-app purchase.
        /// This differs depending on the platform being used.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }

        /// <summary>
        /// Records the status after the purchase processing resolution. If the purchase processing is successful
        /// set the resulution to PurchaseResolutionType.Success. If the purhcase proocessing is cancelled via
        /// the users cancellation or a network timeout, set the result PurchaseResolutionType.Cancelled If there is a failure
        /// in validating the purchase or the app faiils during thhe purchase, set the PurchaseReolutionType.Failure
        /// </summary>
        /// <param name="resolution">
        /// PurchaseResolutionType.Success on a successful purchase, 
        /// PurchaseResolutionTYpe.Cancelled on cancelled purchases, or
        /// PurchaseResolutionType.Failure on failed purchases</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
