// Stand-in for the Prime31 Play Game Services plugin (Google Play sign-in and leaderboards).
// No service is reached: sign-in is recorded, the best score per leaderboard and the board last
// shown are kept in memory for tests to read. Nothing is shown on screen.
using System.Collections.Generic;

namespace Prime31
{
    public static class PlayGameServices
    {
        static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        // Test side.
        public static bool isSignedIn;
        public static string lastShownLeaderboard;

        public static void attemptSilentAuthentication()
        {
            isSignedIn = true;
        }

        public static void showLeaderboard(string leaderboardId)
        {
            lastShownLeaderboard = leaderboardId;
        }

        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            if (leaderboardId == null)
            {
                return;
            }

            long best;
            if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
            {
                bestScores[leaderboardId] = score;
            }
        }

        // Test side: the highest score submitted to the board, 0 if none.
        public static long GetBestScore(string leaderboardId)
        {
            long best;
            if (leaderboardId != null && bestScores.TryGetValue(leaderboardId, out best))
            {
                return best;
            }
            return 0;
        }

        // Test side: clears all state.
        public static void Reset()
        {
            bestScores.Clear();
            isSignedIn = false;
            lastShownLeaderboard = null;
        }
    }
}
