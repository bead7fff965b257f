namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender used by AdMob.
    ///
    /// Setting the user's gender gives the network a chance to optimize
    /// how its ads are shown.  This is an advanced feature that's not required to
    /// use AdMob, and may have no effect depending on the ad network mix.  Only use
    /// it if you're already confident in how you use demographics in your
    /// application.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown gender.
        /// </summary>
        Unknown,

        /// <summary>
        /// Male gender.
        /// </summary>
        Male,

        /// <summary>
        /// Female gender.
        /// </summary>
        Female,
    }
}
