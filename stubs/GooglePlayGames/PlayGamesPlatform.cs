// Stand-in for Google Play Games: a local player who signs in, and leaderboards keeping each board's best score.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        readonly SortedDictionary<string, long> best = new SortedDictionary<string, long>();
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        public static void Activate() => Social.Active = Instance;

        /// <summary>
        /// Sign-in succeeds at once with no UI in this stub, unlike Play Games, which signs in
        /// through Google Play services and can call back with false.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated && (!best.TryGetValue(board, out long b) || score > b)) best[board] = score;
            callback?.Invoke(authenticated);
        }

        public void ShowLeaderboardUI()
        {
            if (!authenticated) return;
            if (best.Count == 0) Debug.Log("leaderboard: no scores");
            foreach (var pair in best) Debug.Log("leaderboard " + pair.Key + ": " + pair.Value);
        }

        static void ResetState() => Instance = new PlayGamesPlatform();
    }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}
