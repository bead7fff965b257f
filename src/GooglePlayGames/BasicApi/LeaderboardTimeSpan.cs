namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Describes the score retrieval window for a leaderboard.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Show scores from the past day.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Show scores from the past week.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// Show all-time scores.
        /// </summary>
        AllTime = 3,
    }
}
