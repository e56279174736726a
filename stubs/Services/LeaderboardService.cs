// Stand-in for the hub's leaderboard server: keeps the submitted scores per board.
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class LeaderboardService
    {
        static readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

        public static void Submit(string board, long score)
        {
            if (!boards.TryGetValue(board, out List<long> scores)) boards[board] = scores = new List<long>();
            scores.Add(score);
            Debug.Log($"[leaderboard] {board}: {score}");
        }

        public static IReadOnlyList<long> Scores(string board) =>
            boards.TryGetValue(board, out List<long> scores) ? scores : new List<long>();
    }
}
