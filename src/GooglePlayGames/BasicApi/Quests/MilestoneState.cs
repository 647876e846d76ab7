namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The state of a Milestone.
    /// </summary>
    public enum MilestoneState
    { 
        /// <summary>
        /// Values run from 1 to 4 in the order a milestone moves through.
        /// </summary>
        NotStarted = 1,      // Milestone hasn't started
        NotCompleted = 2,    // Milestone has started, but hasn't completed
        CompletedNotClaimed = 3,  // Milestone has been completed but hasn't been claimed
        Claimed = 4
    };
}
