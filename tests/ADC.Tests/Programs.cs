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

        public static Process Start(string dll, string args)
        {
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "\"" + dll + "\" " + args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            return Process.Start(info);
        }
    }
}
