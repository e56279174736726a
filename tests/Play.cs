/*
 * Drives the Tower example through its host, one game per Play. The constructor fills a fresh temp
 * folder with optional wallet and save files, routes the engine log into Log and builds a
 * TowerHost on that folder. Commands go through Do, and DropAt steps frames until a floor sits at
 * a chosen offset before tapping. Static helpers read the live scene, and Current lets them reach
 * the active Play's log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using H;
using H.Common;
using H.Games.Tower;
using Tower.Example;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tower.Tests
{
    /// <summary>
    /// A game played from the start (example's scenes and host) in a save folder of its own, with
    /// the log kept.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly string Folder;
        public readonly List<string> Log = new List<string>();
        public TowerHost Host { get; private set; }

        public Play(long coins = 0, long best = 0, int bestFloor = 0, int seed = 1)
        {
            // A new GUID for each Play keeps every game's saves apart from other tests.
            Folder = Path.Combine(Path.GetTempPath(), "tower-tests", Guid.NewGuid().ToString("N"));
            string game = Path.Combine(Folder, "playerSaves", "local", "games", TowerScenes.GAME_ID);
            Directory.CreateDirectory(game);
            // The wallet and save files are written only for positive values, and bestFloor only
            // alongside a positive best.
            if (coins > 0) File.WriteAllText(Path.Combine(game, "wallet.json"), $"{{\"GameCurrency\":{coins}}}");
            if (best > 0) File.WriteAllText(Path.Combine(game, "save.json"), $"{{\"bestScore\":{best},\"bestFloor\":{bestFloor}}}");
            Application.logMessageReceived += OnLog;
            // Current is set before the host is built, so a Segments failure from then on reports
            // this Play's log.
            Current = this;
            Host = new TowerHost(Folder, seed);
        }

        /// <summary>
        /// Plain log lines are kept as they are, while warnings and errors get their LogType as a
        /// prefix, such as "Error: ...".
        /// </summary>
        void OnLog(string message, string stackTrace, LogType type) => Log.Add(type == LogType.Log ? message : $"{type}: {message}");

        public string Do(string command) => Host.Execute(command);

        /// <summary>
        /// With create false, a missing component returns null rather than a new empty object.
        /// </summary>
        public static T Get<T>() where T : MonoBehaviour => Singleton<T>.GetInstance(false);
        public static GameObject Find(string name) => GameObject.Find(name);
        public static string Text(string name) => Find(name).GetComponent<Text>().text;
        public static Stack<SegmentMover> Segments => (Get<SegmentSpawner>() ?? throw new Exception(string.Join("\n", Current.Log))).segments;
        public static Play Current;
        public static SegmentMover Top => Segments.Peek();
        public static SegmentMover Below => Segments.Skip(1).First();
        public static IEnumerable<Transform> Children(Component c) => c.GetComponentsInChildren<Transform>().Where(t => t.parent == c.transform);
        public static float Width(SegmentMover segment) => segment.transform.localScale.x * segment.size;
        public static string Window => HCommon.Windows.Current?.type.ToString();
        /// <summary>
        /// Passing an earlier Log.Count as skip counts only the lines logged after that point.
        /// </summary>
        public int Count(string text, int skip = 0) => Log.Skip(skip).Count(line => line.Contains(text));

        /// <summary>Waits frame by frame until the moving floor is off its base by about dx (half a frame's move at most), then taps.</summary>
        public void DropAt(float dx)
        {
            SegmentMover moving = Top;
            for (int frame = 0; frame < 1200; frame++)
            {
                // At moveSpeed 3 and 1/60 s, half a frame's move is 0.025, so the 0.026 floor is
                // used. Because the offset is taken as an absolute value, either side of the base
                // matches.
                float tolerance = Math.Max(0.026f, moving.moveSpeed * Time.deltaTime / 2f);
                if (Top == moving && moving.isActive && Math.Abs(Math.Abs(moving.transform.position.x - Below.transform.position.x) - dx) <= tolerance)
                {
                    Do("tap");
                    EngineHost.Step();
                    return;
                }
                EngineHost.Step();
                if (Top != moving) moving = Top;
            }
            throw new InvalidOperationException($"the floor never came {dx} off its base");
        }

        /// <summary>Waits out the camera's opening move, then the tap on the start window drops the first floor.</summary>
        public void Begin(float dx = 0f)
        {
            Do("wait 1.1");
            DropAt(dx);
        }

        /// <summary>Quits the game and starts it again on the same saves.</summary>
        public void Reopen(int seed = 1)
        {
            Do("quit");
            // The new host reads the same Folder, so what the last game saved carries over.
            Host = new TowerHost(Folder, seed);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            EngineHost.Reset();
            Directory.Delete(Folder, true);
        }
    }
}
