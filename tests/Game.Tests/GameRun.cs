using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
    // Runs the start (Play.dll) as a player would, feeding it commands; each run keeps its saved
    // game in its own prefs file, so a later launch of the same run sees what the first saved.
    public class GameRun
    {
        public readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
        // Settings for this run's launches only (e.g. GAME_SERVER at a closed port).
        public readonly Dictionary<string, string> Env = new Dictionary<string, string>();

        // A saved game's prefs past the story and the tutorials (more keys may follow a comma).
        public const string Played = "\"story1\":1,\"tutorial_index\":2,\"boost_tut\":1,\"manager_tut\":1,\"monster_tut\":1,\"reset_tut\":1";

        // A saved game to start from (the prefs file's JSON), e.g. one whose story was seen.
        public GameRun(string prefs = null)
        {
            if (prefs != null)
                File.WriteAllText(Prefs, prefs);
        }

        public string Play(params string[] commands)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Play.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            info.Environment["GAME_PREFS"] = Prefs;
            foreach (var setting in Env) info.Environment[setting.Key] = setting.Value;
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                foreach (string command in commands)
                    process.StandardInput.WriteLine(command);
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + error.Result;
            }
        }
    }
}
