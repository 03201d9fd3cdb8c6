using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>Runs the host on a scene with commands on its standard input, in a fresh data folder.</summary>
    public static class HostRun
    {
        public static string Run(string scene, params string[] commands)
        {
            var data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll") + " " + scene)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["GAME_DATA"] = data;
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", commands) + "\n");
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (Directory.Exists(data))
                {
                    Directory.Delete(data, true);
                }
                return output + error.Result;
            }
        }
    }
}
