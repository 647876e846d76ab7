namespace GooglePlayGames.BasicApi.Multiplayer
{
    using System;

    /// <summary>
    /// Delegate for a match callback.
    /// </summary>
    /// <param name="match">Match.</param>
    /// <param name="shouldAutoLaunch">
    /// If set to <c>true</c> and you call TurnBasedMultiplayerClient.AcceptFromInbox, 
    /// the Play Games UI will not be shown and the game will automatically proceed to the match.
    /// </param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
