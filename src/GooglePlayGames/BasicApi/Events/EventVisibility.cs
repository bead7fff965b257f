namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Event visibility as set in the developer console.
    /// </summary>
    /// <see cref="GooglePlayGames.BasicApi.Events.IEventsClient.FetchAllEvents"/>
    public enum EventVisibility
    {
        /// <summary>
        /// This event is hidden.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// This event is revealed.
        /// </summary>
        Revealed = 2,
    }
}
