namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Values start at 1, so a zero-initialised field matches neither.
    /// </summary>
    public enum EventVisibility
    {
        Hidden = 1,  // default
        Revealed = 2  // visible to the player
    }
}
