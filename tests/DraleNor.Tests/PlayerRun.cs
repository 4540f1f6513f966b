/*
 * Runs the player as a separate dotnet process for each test script and keeps everything it
 * printed. The constructor writes the script followed by quit to standard input, closes it, reads
 * all output, and checks that no exception or missing-object line appears. After then slices that
 * output at the echoed commands. The static paths and script prefixes build on one another:
 * ToStageOne reaches the game page, StageOne adds every stage one repair and Next, and StageTwo
 * adds every stage two repair and Next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraleNor.Tests
{
    /// <summary>
    /// The game as the player starts it: a fresh process (the game boots once a process), the
    /// commands typed on its standard input, what it prints read back.
    /// </summary>
    public class PlayerRun
    {
        public const string Game = "Canvas/GamePage(Clone)";
        public const string Choose = "Canvas/ChooseCarPage(Clone)";
        public const string Tool1 = Game + "/Scen_1/Background_button_tool_";
        public const string Tool2 = Game + "/Scen_2/Background_button_tool_";
        public const string Tool3 = Game + "/Scen_3/Background_button_tool_";
        public const string Car = "CanvasGame/CAR_12(Clone)";
        public const string Scan = "CanvasPopup/ScanDisplay_Popup(Clone)/ScanDisplay_3";

        /// <summary>CAR_12 chosen and its intro run: stage one's tools are on the GAME page.</summary>
        public const string ToStageOne = "tap Canvas/MainMenu(Clone)/Button_Play\ntap " + Choose + "/Scroll/List/Item_11\nwait 7\n";

        /// <summary>
        /// Every stage one spot is held long enough to finish, then Next and 4 s for stage two to
        /// come up.
        /// </summary>
        public static readonly string StageOne = ToStageOne +
            $"press {Tool1}1/Tool_Button_1_1\n" + Spot("MOLOTOK/Dent_1") + "wait 2.2\n" + Spot("MOLOTOK/Dent_2") + "wait 2.2\nrelease\nwait 1\n" +
            $"press {Tool1}2/Tool_Button_2_1\n" + Times(8, Spot("RAG/Stain_1") + "leave\n") + Times(8, Spot("RAG/Stain_2") + "leave\n") + "release\nwait 1\n" +
            $"press {Tool1}3/Tool_Button_3_1\n" + Spot("GPL/Headlight_1") + "wait 2.4\nrelease\nwait 1\n" +
            $"press {Tool1}5/Tool_Button_5_1\n" + Spot("GAS/Tank_1") + "wait 9.5\nrelease\nwait 1\n" +
            $"tap {Game}/Button_Next/Button_Next\nwait 4\n";

        public const string Bottom = Car + "/SecondRepair_3/Bottom_Machine/";

        /// <summary>
        /// Stage two, with one wrong wire drag before the three matching ones, then Next and 2.5 s.
        /// </summary>
        public static readonly string StageTwo = StageOne +
            $"press {Tool2}1/Tool_Button_1_2\nover {Bottom}WRENCH/Bolt_1/Image\nmove 600 250\nwait 2.4\nrelease\nwait 1\n" +
            $"press {Tool2}2/Tool_Button_2_2\nover {Bottom}SPRAY_WITH_OIL/Rust_1/Image\nwait 2\nleave\nover {Bottom}SPRAY_WITH_OIL/Rust_1/Image\nrelease\nwait 1\n" +
            $"press {Tool2}3/Tool_Button_3_2\n" + Times(8, $"over {Bottom}METAL_BRUSH/Dirt_1/Image\nleave\n") + "release\nwait 1\n" +
            $"press {Tool2}4/Tool_Button_4_2\nover {Car}/SecondRepair_3/WIRE/Wire_1\nwait 2\n" +
            $"drag {Scan}/Red_1/Image {Scan}/Green_2/Image\ndrag {Scan}/Red_1/Image {Scan}/Red_2/Image\n" +
            $"drag {Scan}/Green_1/Image {Scan}/Green_2/Image\ndrag {Scan}/Blu_1/Image {Scan}/Blu_2/Image\nwait 3\nrelease\nwait 1\n" +
            $"tap {Game}/Button_Next/Button_Next\nwait 2.5\n";

        /// <summary>
        /// Hover command for the Image of a stage one spot, e.g. Spot("GAS/Tank_1") gives over
        /// CanvasGame/CAR_12(Clone)/FirstRepair/GAS/Tank_1/Image.
        /// </summary>
        public static string Spot(string spot) => $"over {Car}/FirstRepair/{spot}/Image\n";
        /// <summary>
        /// n copies of the lines joined together; an n of 0 gives an empty string.
        /// </summary>
        public static string Times(int n, string lines) => string.Concat(Enumerable.Repeat(lines, n));

        public string Output { get; }

        public PlayerRun(string script, params string[] args)
        {
            // Player.dll is taken from the test output folder, and the arguments are joined with
            // spaces.
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll") + " " + string.Join(" ", args))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            using (var process = Process.Start(start))
            {
                // Quit is appended so the player always ends, even when the script does not quit
                // first.
                process.StandardInput.Write(script + "\nquit\n");
                process.StandardInput.Close();
                // Reading all output before waiting keeps the child process from blocking on a
                // full pipe.
                Output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
            Assert.DoesNotContain("exception:", Output);
            Assert.DoesNotContain("no object", Output);
        }

        /// <summary>What the n-th (from 0) typed command of this text printed, the command first.</summary>
        public string After(string command, int n = 0)
        {
            // The player echoes each command after "\n> ", so splitting there gives one piece per
            // command, and the text before the first is dropped. A piece counts only if its first
            // line equals the command, so "screen" does not match "screen Canvas".
            var parts = Output.Split("\n> ").Skip(1).Select(p => p + "\n").Where(p => p.StartsWith(command + "\n")).ToList();
            // Fails with the command's name when it ran fewer than n + 1 times.
            Assert.True(parts.Count > n, "no command " + command);
            return parts[n];
        }
    }
}
