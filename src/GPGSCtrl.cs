using UnityEngine;

/// <summary>
/// Google Play Games: each level has its own leaderboard of play times in milliseconds.
/// </summary>
public static class GPGSCtrl
{
    public static void Send(int level, float time)
    {
        Social.ReportScore((long)(time * 1000), "level_" + level, success => Debug.Log("Score for level " + level + " sent: " + success));
    }
}
