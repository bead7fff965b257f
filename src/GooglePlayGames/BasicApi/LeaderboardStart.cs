namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Information on if your leaderboard is rooted at the top or if it's the
    /// current user.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Leaderboard will start at the top scores.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Leaderboard will start on the current player.
        /// </summary>
        PlayerCentered = 2,
    }
}
