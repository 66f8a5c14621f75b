/*
 * Runs two Host.dll processes side by side, each with a temporary prefs file that holds only its
 * player name. The test drives them by writing commands to standard input and matching the lines
 * they print. The nested Host collects output lines on a background handler under a lock. Await
 * asks for the screen again and again and checks only the lines printed since each request. The
 * match goes through a rejected and then an accepted challenge, setup, pause, a round of input
 * from Alice, mirrored final scores, a rematch and Bob quitting, and Dispose logs both outputs and
 * kills any process still running.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

/// <summary>A LAN match between two running hosts on this machine, each driven by its typed commands.</summary>
public class LanTests : IDisposable
{
    /// <summary>One running host: its commands in, its lines out.</summary>
    sealed class Host : IDisposable
    {
        readonly Process process;
        readonly List<string> lines = new List<string>();
        public readonly string Name;

        public Host(string name)
        {
            Name = name;
            string prefs = Path.Combine(Path.GetTempPath(), "lan-" + name + "-" + Guid.NewGuid() + ".json");
            // The prefs start with only the player's name, which is what the other host finds in
            // its lobby and in the challenge message.
            File.WriteAllText(prefs, "{\"Name\":[\"string\",\"" + name + "\"]}");
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            // Each child reads its own prefs file through GAME_PREFS, so the two hosts keep
            // separate names and settings.
            start.Environment["GAME_PREFS"] = prefs;
            process = Process.Start(start)!;
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            // Standard error is read and thrown away so that a full error pipe cannot block the
            // child process.
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public void Type(params string[] commands)
        {
            foreach (string command in commands) { process.StandardInput.WriteLine(command); Thread.Sleep(100); }
        }

        /// <summary>Shows the screen until a line matches, and returns it.</summary>
        public string Await(string pattern, int seconds = 20)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                int seen;
                // The count is taken before typing show, so a match can only come from lines
                // printed after this request and never from an older screen.
                lock (lines) seen = lines.Count;
                Type("show");
                Thread.Sleep(400);
                lock (lines) foreach (string line in lines.Skip(seen)) if (Regex.IsMatch(line, pattern)) return line;
            }
            // On timeout the exception carries everything the host printed, to show where it
            // stopped.
            throw new Xunit.Sdk.XunitException(Name + " never showed " + pattern + ":\n" + Output);
        }

        /// <summary>
        /// Lines starting with three spaces and "at" are stack-trace frames and are left out of the
        /// dump.
        /// </summary>
        public string Output { get { lock (lines) return string.Join("\n", lines.Where(l => !l.StartsWith("   at "))); } }
        public void Quit() { Type("quit"); process.WaitForExit(10000); }
        public void Dispose() { if (!process.HasExited) process.Kill(); }
    }

    readonly ITestOutputHelper log;
    readonly Host alice = new Host("Alice"), bob = new Host("Bob");

    public LanTests(ITestOutputHelper log) { this.log = log; }

    public void Dispose()
    {
        log.WriteLine("===== Alice\n" + alice.Output + "\n===== Bob\n" + bob.Output);
        alice.Dispose();
        bob.Dispose();
    }

    /// <summary>Clicks the lobby table where the other host is seated.</summary>
    static void Challenge(Host from, Host to)
    {
        // For a lobby line such as "multiplayerLobby: ... Join2 | Bob", the match gives Join2, so
        // the challenger types "click Join2".
        string lobby = from.Await(@"multiplayerLobby: .*\| " + to.Name);
        from.Type("click " + Regex.Match(lobby, @"(Join\d) \| " + to.Name).Groups[1].Value);
    }

    [Fact]
    public void TwoHostsMeetInTheLobbyAndPlayAMatch()
    {
        alice.Type("click Settings", "click ModeVersus");
        bob.Type("click Multi");
        Challenge(alice, bob);
        bob.Await("Alice has challenged your honor.");
        bob.Type("click Reject");
        alice.Await("Challenge denied.");
        alice.Type("click ClosePrompt");
        Thread.Sleep(2500);
        Challenge(alice, bob);
        bob.Await("Alice has challenged your honor.");
        bob.Type("click Accept");

        SetUpAndStart();

        bob.Type("click PauseGame");
        // Bob's pause must show as Paused on both hosts before each of them clicks PauseGame
        // again.
        foreach (Host h in new[] { alice, bob }) { h.Await("Paused"); h.Type("click PauseGame"); }
        for (int i = 0; i < 4; i++)
        {
            // Alice holds A and then D for about 2.5 seconds each, four times, which is about 20
            // seconds of play.
            alice.Type("press A"); Thread.Sleep(2500); alice.Type("release A", "press D"); Thread.Sleep(2500); alice.Type("release D");
        }
        string aliceResult = alice.Await(@"gameOver: .*Hats \| \d+ Hats", 60), bobResult = bob.Await(@"gameOver: .*Hats \| \d+ Hats", 60);
        var a = Regex.Match(aliceResult, @"(\d+) Hats \| (\d+) Hats");
        var b = Regex.Match(bobResult, @"(\d+) Hats \| (\d+) Hats");
        // The scores are mirrored between the hosts: if Alice shows "3 Hats | 5 Hats", Bob must
        // show "5 Hats | 3 Hats".
        Assert.Equal(a.Groups[1].Value, b.Groups[2].Value);
        Assert.Equal(a.Groups[2].Value, b.Groups[1].Value);
        // The pattern accepts the Rematch entry with or without a "P1>" prefix.
        foreach (Host h in new[] { alice, bob }) h.Await(@"Quit \| (P1>)?Rematch");
        alice.Type("click Rematch");
        SetUpAndStart();
        bob.Quit();
        // After Bob's process exits, Alice must report the lost connection within 30 seconds.
        alice.Await("The server has disconnected!", 30);
    }

    /// <summary>Both pick a character; the one who decides picks the level and hat; both ready up.</summary>
    void SetUpAndStart()
    {
        foreach (Host h in new[] { alice, bob }) { h.Await(@"settings: .*SelectMax"); h.Type("click SelectMax"); h.Await("Ready1"); h.Type("click Ready1"); }
        // Only one host picks the level and hat: if Bob is shown "Opponent's Choice...", Alice
        // decides; if Bob sees Level4 first, he decides.
        Host decider = bob.Await("Opponent's Choice...|Level4").Contains("Opponent") ? alice : bob;
        decider.Type("click Level4");
        decider.Await("Ready3");
        decider.Type("click Ready3");
        // Setup ends only once each host has printed a GameManager line that matches "0:2"
        // followed by a digit.
        foreach (Host h in new[] { alice, bob }) h.Await(@"GameManager: 0:2\d");
    }
}
