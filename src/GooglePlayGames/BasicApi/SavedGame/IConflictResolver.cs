namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Interface to resolve save game conflicts.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Selects the winner between two conflicting saves.
        /// </summary>
        /// <param name="chosenMetadata">The save to choose.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
