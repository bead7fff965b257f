namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Defines the source from which data will be loaded.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Indicates that fetched data should come from a local cache and
        /// if it's stale or from a network if the data is old.
        ///
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Indicates that fetched data should come from the network.
        /// </summary>
        ReadNetworkOnly = 1,
    }
}
