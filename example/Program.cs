using System;
using System.IO;
using UnityEngine;

namespace Tower.Example
{
    /// <summary>
    /// Plays the game in a terminal: one command a line on standard input, a status line after
    /// each. Options: --saves FOLDER (the save folder) and --seed N (the random seed).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string saves = Path.Combine(Directory.GetCurrentDirectory(), "saves");
            int seed = Environment.TickCount;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--saves") saves = args[i + 1];
                else if (args[i] == "--seed" && !int.TryParse(args[i + 1], out seed))
                {
                    Console.Error.WriteLine("usage: dotnet run --project example -- [--saves FOLDER] [--seed N]");
                    return 2;
                }
            }
            Application.logMessageReceived += (message, stackTrace, type) =>
                Console.WriteLine(type == LogType.Log ? $"  {message}" : $"  {type}: {message}");

            Console.WriteLine($"Tower (saves in {saves}, seed {seed}). Commands: {string.Join(", ", TowerHost.Commands)}");
            var host = new TowerHost(saves, seed);
            Console.WriteLine(host.Status());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "help")
                {
                    Console.WriteLine(string.Join(", ", TowerHost.Commands));
                    continue;
                }
                string answer = host.Execute(line);
                if (answer != null) Console.WriteLine("  " + answer);
                Console.WriteLine(host.Status());
                if (EngineHost.HasQuit) return 0;
            }
            host.Execute("quit");
            return 0;
        }
    }
}
