namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The possible conflict resolution strategies.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// The game will use the longest playtime of the conflicting saves.
        /// </summary>
        UseLongestPlaytime = 0,

        /// <summary>
        /// The game will use the original save game.
        /// </summary>
        UseOriginal = 1,

        /// <summary>
        /// The game will use the unmerged save game.
        /// </summary>
        UseUnmerged = 2,
    }
}
