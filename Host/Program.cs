using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: runs the game at 60 frames a second of wall-clock time and reads one command a
    /// line from standard input. The end of standard input quits.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            var player = new Player(Console.Out);
            var clock = Stopwatch.StartNew();
            long frames = 0;
            while (!player.Quit)
            {
                if (player.WaitFrames == 0)
                {
                    if (lines.TryTake(out string line)) { if (!player.Execute(line)) break; }
                    else if (lines.IsCompleted) break;
                }
                player.Frame();
                frames++;
                int ahead = (int)(frames * 1000 / 60 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
            PlayerPrefs.Save();
        }
    }
}
