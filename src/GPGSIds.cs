/// <summary>
/// Holds the constant that identifies the best-stage leaderboard in Play Games calls.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_best_stage = "YOUR_LEADERBOARD_ID";
}
