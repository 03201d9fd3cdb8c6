using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Tests
{
    /// <summary>Runs the host on a scene with commands on its standard input.</summary>
    public static class HostRun
    {
        /// <summary>A run in a fresh data folder, removed afterwards.</summary>
        public static string Run(string scene, params string[] commands)
        {
            var data = NewDataFolder();
            try
            {
                return RunIn(data, scene, commands);
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        /// <summary>A new data folder holding this save (the game's Data file).</summary>
        public static string SavedGame(object save)
        {
            var data = NewDataFolder();
            File.WriteAllText(Path.Combine(data, "Data"), JObject.FromObject(save).ToString());
            return data;
        }

        /// <summary>The save that the game left in the data folder.</summary>
        public static JObject Save(string data) => JObject.Parse(File.ReadAllText(Path.Combine(data, "Data")));

        public static string NewDataFolder() =>
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>A run on the data folder given, as a later launch of the same phone.</summary>
        public static string RunIn(string data, string scene, params string[] commands) => RunIn(data, scene, commands, null);

        /// <summary>The same on a phone whose system language is that one (GAME_LANGUAGE; null: the host's default).</summary>
        public static string RunIn(string data, string scene, string[] commands, string language)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + " " + scene)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["GAME_DATA"] = data;
            start.Environment["GAME_LANGUAGE"] = language;
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", commands) + "\n");
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output + error.Result;
            }
        }
    }
}
