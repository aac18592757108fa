using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ViperionBootstrapper.Tests
{
    // Starts a copy of a built program's apphost in a fresh temp folder, never the program in this process:
    // its self-deletion then deletes only that copy.
    static class ProgramRunner
    {
        public static readonly string RepoRoot = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

        public static string NewFolder()
        {
            return Directory.CreateTempSubdirectory("viperion-test-").FullName;
        }

        public static (string Output, string Executable) Run(string program, string input, Dictionary<string, string> environment = null)
        {
            string folder = NewFolder();
            foreach (string ending in new[] { "", ".dll", ".runtimeconfig.json", ".deps.json" })
            {
                File.Copy(Path.Combine(AppContext.BaseDirectory, program + ending), Path.Combine(folder, program + ending));
            }

            string executable = Path.Combine(folder, program);
            ProcessStartInfo startInfo = new ProcessStartInfo(executable) { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = folder };
            foreach (var setting in environment ?? new Dictionary<string, string>())
            {
                startInfo.Environment[setting.Key] = setting.Value;
            }

            using Process process = Process.Start(startInfo);
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (output, executable);
        }
    }
}
