namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Enum which represents the various native ad formats.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Use this type for custom native templates.
        /// </summary>
        CustomTemplate,
    }
}
