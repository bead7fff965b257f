namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum describing the various types of resolution for processing and in-app purchase.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// The purchase processing resulted in a failure.
        /// </summary>
        Failure,

        /// <summary>
        /// The purchase processing succeeded.
        /// </summary>
        Success,

        /// <summary>
        /// The purchase processing is cancelled via the users cancellation or a network timeout.
        /// </summary>
        Cancelled,

        /// <summary>
        /// An invalid in-app product id was provided
        /// </summary>
        InvalidProduct
    }
}
