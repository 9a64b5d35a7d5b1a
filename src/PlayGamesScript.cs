/*
 * Static wrappers that pass achievement unlocks, achievement step increments and leaderboard
 * scores to the Play Games platform instance, each passing no callback, so callers get no notice
 * of the outcome.
 */
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Reports achievements and leaderboard scores to Play Games.
/// </summary>
public class PlayGamesScript : MonoBehaviour {

    public static void UnlockAchievement (string id) {
        PlayGamesPlatform.Instance.UnlockAchievement(id, null);
    }

    public static void IncrementAchievement (string id, int stepsToIncrement) {
        PlayGamesPlatform.Instance.IncrementAchievement(id, stepsToIncrement, null);
    }

    public static void AddScoreToLeaderboard (string leaderboardId, long score) {
        PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, null);
    }
}
