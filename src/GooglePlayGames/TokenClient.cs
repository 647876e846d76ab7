/*
 * Gives access to a player's email, access token and ID token, with the email available either
 * directly or through a status-reporting callback.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        string GetEmail();

        void GetEmail(Action<CommonStatusCodes, string> callback);

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
