// Stand-in for the Google Play Games plugin: a local player signs in at once; scores are kept in memory for this run, nothing leaves the machine.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus { Success, Canceled }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        bool signedIn;
        /// <summary>The local player's best score per leaderboard.</summary>
        Dictionary<string, long> best = new Dictionary<string, long>();

        public void Authenticate(Action<SignInStatus> callback)
        {
            signedIn = true;
            callback(SignInStatus.Success);
        }

        /// <summary>Keeps the score if it beats the player's best on that board; ignored until signed in.</summary>
        public void ReportScore(long score, string leaderboardId)
        {
            if (signedIn && (!best.TryGetValue(leaderboardId, out long old) || score > old))
                best[leaderboardId] = score;
        }

        /// <summary>Answers the player's best on that board (0 if none); no answer until signed in.</summary>
        public void LoadScore(string leaderboardId, Action<long> callback)
        {
            if (signedIn)
                callback(best.TryGetValue(leaderboardId, out long score) ? score : 0);
        }

        /// <summary>"Shows" the board by logging the player's best; false until signed in.</summary>
        public bool ShowLeaderboardUI(string leaderboardId)
        {
            if (signedIn)
                Debug.Log("Leaderboard " + leaderboardId + ": local player " + (best.TryGetValue(leaderboardId, out long score) ? score : 0));
            return signedIn;
        }
    }
}
