/*
 * Declares the platform-specific hooks the Play Games client builds on. One hook creates the
 * platform configuration. One creates a token client for a given player ID, with a reset flag. One
 * fetches player stats through a native API client pointer and returns a status code and the stats
 * through a callback.
 */
using System;
using System.Security.Cryptography;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.BasicApi.Events;
    using GooglePlayGames.BasicApi.Nearby;
    using GooglePlayGames.BasicApi.Quests;
    using GooglePlayGames.BasicApi.SavedGame;

    /// <summary>
    /// Interface for Play Games platform client implementation.
    /// </summary>
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient(string playerId, bool reset);

        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, BasicApi.PlayerStats> callback);
    }
}
