using System;

namespace GooglePlayGames
{
    /// <summary>
    /// Delegate type for ReportProgress that takes an achievement or event id.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
