/*
 * Keeps the leaderboard identifier as one compile-time constant for shared use.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public static class GPGSIds
{
    public const string leaderboard_score = "YOUR_LEADERBOARD_ID";
}
