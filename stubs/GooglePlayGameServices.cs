// Stand-in for the Google Play Games service (sign-in, leaderboards, achievements; not here):
// keeps the best score per board and the unlocked achievements in memory, and prints them.
using System.Collections.Generic;
using UnityEngine;

public static class GooglePlayGameServices
{
    public static readonly Dictionary<string, int> boards = new Dictionary<string, int>();
    public static readonly HashSet<string> achievements = new HashSet<string>();

    public static void AddScoreToLeaderboard(string id, int score)
    {
        if (!boards.TryGetValue(id, out int best) || score > best) boards[id] = score;
    }

    public static void UnlockAchievement(string id)
    {
        if (achievements.Add(id)) Debug.Log("achievement unlocked: " + id);
    }

    public static void ShowLeaderboardsUI()
    {
        foreach (var board in boards) Debug.Log("leaderboard " + board.Key + ": " + board.Value);
    }
}
