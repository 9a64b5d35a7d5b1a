// Stand-in for the Google Play Games services plugin (GooglePlayGames). There is no games
// service: the platform keeps what it is told in memory and logs each change once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        public readonly HashSet<string> unlocked = new HashSet<string>();
        public readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            if (unlocked.Add(achievementId)) Engine.Log("Achievement unlocked: " + achievementId);
            // The callback gets true every time in this stub, while the real platform passes
            // whether the service call succeeded.
            callback?.Invoke(true);
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            this.steps.TryGetValue(achievementId, out int total);
            this.steps[achievementId] = total + steps;
            Engine.Log("Achievement " + achievementId + ": " + (total + steps) + " steps");
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!bestScores.TryGetValue(board, out long best) || score > best)
            {
                bestScores[board] = score;
                Engine.Log("Leaderboard " + board + ": " + score);
            }
            callback?.Invoke(true);
        }
    }
}
