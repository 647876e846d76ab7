namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The status of trying to accept a quest.
    /// </summary>
    public enum QuestAcceptStatus
    {
        /// <summary>
        /// Zero means accepted; every other value names a failure reason.
        /// </summary>
        Success = 0,
        BadInput = 1,
        InternalError = 2,
        NotAuthorized = 3,
        Timeout = 4,
        QuestNoLongerAvailable = 5,
        QuestNotStarted = 6,
    }
}
