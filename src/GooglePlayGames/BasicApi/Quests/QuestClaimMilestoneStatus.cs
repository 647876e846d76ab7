namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The status of trying to claim a milestone.
    /// </summary>
    public enum QuestClaimMilestoneStatus
    {
        /// <summary>
        /// Zero means claimed; every other value names a failure reason.
        /// </summary>
        Success = 0,
        BadInput = 1,
        InternalError = 2,
        NotAuthorized = 3,
        Timeout = 4,
        MilestoneAlreadyClaimed = 5,
        MilestoneClaimFailed = 6
    }
}
