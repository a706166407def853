using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The card tests share port 8080 and the phone tests the console: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ADC.Tests
{
    /// <summary>
    /// Starts the repository's built programs with dotnet, as the README does.
    /// </summary>
    static class Programs
    {
        static readonly DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/', '\\'));

        public static string Dll(string project, string dll)
        {
            DirectoryInfo root = output;
            while (!File.Exists(Path.Combine(root.FullName, "ADC.slnx")))
                root = root.Parent;
            return Path.Combine(root.FullName, project, "bin", output.Parent.Name, output.Name, dll);
        }

        /// <summary>
        /// Starts the program with the environment given; a null value unsets the variable.
        /// </summary>
        public static Process Start(string dll, string args, params (string Name, string Value)[] environment)
        {
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "\"" + dll + "\" " + args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            foreach (var variable in environment)
                info.Environment[variable.Name] = variable.Value;
            return Process.Start(info);
        }
    }
}
