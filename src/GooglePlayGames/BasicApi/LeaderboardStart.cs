/*
 * Selects where a leaderboard page begins: the top scores or the player's own position.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }
}
