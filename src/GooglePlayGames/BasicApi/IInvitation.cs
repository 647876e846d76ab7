namespace GooglePlayGames.BasicApi
{
    using System;
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Delegate for invitation callbacks.
    /// </summary>
    /// <param name="invitation">Invitation.</param>
    /// <param name="shouldAutoAccept">
    /// If set to <c>true</c> and you call TurnBasedMultiplayerClient.AcceptInvitation, 
    /// the Play Games UI will not be shown and the game will automatically proceed to join 
    /// the match.
    /// </param>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
