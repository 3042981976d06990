// Stand-in for Voxel Busters' native game services (not the real plug-in): the local user signs in at once, and
// reported achievement progress and leaderboard scores are kept in memory for tests to read.
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eLeaderboardTimeScope
    {
        TODAY,
        WEEK,
        ALL_TIME
    }

    public class GameServices
    {
        public const double COMPLETED_PERCENTAGE = 100.0;

        public delegate void GameServiceViewClosed(string error);

        public delegate void ReportCompletion(bool success, string error);

        public LocalUser LocalUser { get; } = new LocalUser();

        /// <summary>
        /// Highest progress percentage reported per achievement id.
        /// </summary>
        public Dictionary<string, double> AchievementProgress { get; } = new Dictionary<string, double>();

        /// <summary>
        /// Last score reported per leaderboard id.
        /// </summary>
        public Dictionary<string, long> LeaderboardScores { get; } = new Dictionary<string, long>();

        public bool IsAvailable()
        {
            // A fixed true in this stub, while the plug-in answers from the device's game service,
            // which can be missing or turned off.
            return true;
        }

        public Achievement CreateAchievementWithGlobalID(string globalId)
        {
            AchievementProgress.TryGetValue(globalId, out var progress);
            return new Achievement(globalId, progress);
        }

        public void ReportProgressWithGlobalID(string globalId, double percentage, ReportCompletion onCompletion)
        {
            if (!LocalUser.IsAuthenticated)
            {
                onCompletion?.Invoke(false, "The local user is not signed in.");
                return;
            }

            if (!AchievementProgress.TryGetValue(globalId, out var progress) || progress < percentage)
            {
                AchievementProgress[globalId] = percentage;
            }

            onCompletion?.Invoke(true, null);
        }

        public void ReportScoreWithGlobalID(string globalId, long score, ReportCompletion onCompletion)
        {
            if (!LocalUser.IsAuthenticated)
            {
                onCompletion?.Invoke(false, "The local user is not signed in.");
                return;
            }

            LeaderboardScores[globalId] = score;
            onCompletion?.Invoke(true, null);
        }

        /// <summary>
        /// No native view exists: logged and closed at once.
        /// </summary>
        public void ShowLeaderboardUIWithID(string globalId, eLeaderboardTimeScope timeScope, GameServiceViewClosed onCompletion)
        {
            Debug.Log("GameServices: leaderboard view " + (globalId ?? "(all)") + ", " + timeScope);
            onCompletion?.Invoke(null);
        }

        public void ShowAchievementsUI(GameServiceViewClosed onCompletion)
        {
            Debug.Log("GameServices: achievements view");
            onCompletion?.Invoke(null);
        }
    }

    public class Achievement
    {
        public string GlobalIdentifier { get; }
        public double PercentageCompleted { get; }
        public bool Completed => PercentageCompleted >= GameServices.COMPLETED_PERCENTAGE;

        public Achievement(string globalIdentifier, double percentageCompleted)
        {
            GlobalIdentifier = globalIdentifier;
            PercentageCompleted = percentageCompleted;
        }
    }

    public class LocalUser
    {
        public delegate void AuthCompletion(bool success, string error);

        public delegate void SignOutCompletion(bool success, string error);

        public bool IsAuthenticated { get; private set; }

        public string Name { get; set; } = "Player";

        public void Authenticate(AuthCompletion onCompletion)
        {
            IsAuthenticated = true;
            onCompletion?.Invoke(true, null);
        }

        public void SignOut(SignOutCompletion onCompletion)
        {
            IsAuthenticated = false;
            onCompletion?.Invoke(true, null);
        }

        public override string ToString()
        {
            return "LocalUser [Name=" + Name + ", IsAuthenticated=" + IsAuthenticated + "]";
        }
    }
}
