namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Describes which players to include in a leaderboard request.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Reqeust all players.s
        /// </summary>
        Public = 1,

        /// <summary>
        /// Request only social players.
        /// </summary>
        Social = 2,
    }
}
