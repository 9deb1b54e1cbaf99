// Runs the phone stand-in (stubs/AndroidHost) with the app as a user does: typed commands in, the printed screen and events out.
using System;
using System.Diagnostics;
using System.IO;

namespace EasyEntry.Tests
{
    public class Phone
    {
        /// <summary>
        /// A fresh temporary folder for each instance. Every Run passes it as the data folder, so
        /// later runs on the same instance see the settings that earlier runs saved.
        /// </summary>
        public readonly string Data = Directory.CreateTempSubdirectory("easyentry-").FullName;
        readonly string server;

        public Phone(string server) => this.server = server;

        public string Run(string flags, params string[] commands)
        {
            // Climbs from the test output folder to the folder that holds the solution file.
            var bin = AppContext.BaseDirectory.TrimEnd('/');
            var root = bin;
            while (!File.Exists(Path.Combine(root, "EasyEntry.sln"))) root = Path.GetDirectoryName(root);
            // For …/bin/Debug/net10.0/ the trailing slash is trimmed first, so the parent folder's
            // name, Debug, is the configuration.
            var config = Path.GetFileName(Path.GetDirectoryName(bin));
            var host = Path.Combine(root, "stubs/AndroidHost/bin", config, "net10.0/AndroidHost.dll");
            var psi = new ProcessStartInfo("dotnet", $"\"{host}\" --data \"{Data}\" {flags}")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            psi.Environment["EVLANEX_API_SITE"] = server;
            using var p = Process.Start(psi);
            // Standard error is read and discarded so that a full pipe can't stall the host.
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            // Each command goes on its own line, followed by quit, and closing input ends the
            // session.
            p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            p.StandardInput.Close();
            // Output is read while the process runs. After 60 seconds the whole process tree is
            // killed, and whatever was printed is returned.
            var output = p.StandardOutput.ReadToEndAsync();
            if (!p.WaitForExit(60000)) p.Kill(true);
            return output.Result;
        }
    }
}
