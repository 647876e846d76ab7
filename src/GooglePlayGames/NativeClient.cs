/*
 * Declares ReportProgress, a callback shape that reports progress for an identified item and then
 * receives a success flag.
 */
namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.BasicApi.Multiplayer;
    using GooglePlayGames.BasicApi.Nearby;
    using GooglePlayGames.BasicApi.SavedGame;
    using UnityEngine.SocialPlatforms;
    using GooglePlayGames.BasicApi.Quests;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
