namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The state of a quest.
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// Explicit values run from 1 to 6. Zero matches no state, so an uninitialised field holds
        /// no valid quest state.
        /// </summary>
        Upcoming = 1,       // Quest is upcoming
        Open = 2,           // Quest is ready for players to accept
        Accepted = 3,       // Quest has been accepted, but hasn't completed. [steps are accruing]
        Completed = 4,      // Quest has been completed.
        Expired = 5,        // Quest wasn't completed before the end time elapsed.
        Failed = 6          // Quest couldn't be completed because the player took an action.
    };
}
