/*
 * Selects which leaderboard collection to query, public or social, with numbering that starts at
 * 1.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
}
