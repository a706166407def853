/*
 * Runs the built adc program in its own dotnet process and checks, from its console log, the card
 * parameters it sends and whether it waits for each channel's data file. One test starts the card
 * program from stubs/ADCard first, and the other two run adc with no card and expect its error
 * path. xUnit builds a new instance for each test, so each test gets its own temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ADC.Tests
{
    public class CaptureCardTests : IDisposable
    {
        static readonly string adc = Programs.Dll("src/ADCard", "adc.dll");

        static string RunAdc(string args)
        {
            using (Process process = Programs.Start(adc, args))
            {
                // Reading all output before waiting keeps a full output pipe from stalling adc, so
                // the 30-second wait fails the test rather than hanging it.
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(30000));
                return output;
            }
        }

        /// <summary>
        /// The test's own folder for the channel files, removed after it.
        /// </summary>
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "adc-test-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CaptureSetsUpTheCardAndWaitsForEveryChannelFile()
        {
            using (Process card = Programs.Start(Programs.Dll("stubs/ADCard", "ADCardStandIn.dll"), ""))
            {
                try
                {
                    // The test waits for the card program's first line, so adc starts only once
                    // the card is listening.
                    Assert.Contains("listening", card.StandardOutput.ReadLine());
                    long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    string log = RunAdc($"-s {now} -c 0 -t 0 -d 30 -f 150 -m 0 -h 3 -l 1 -o {folder}/run_FR");

                    Assert.Contains("File all exists", log);
                    for (int channel = 1; channel <= 3; channel++)
                        Assert.True(File.Exists(Path.Combine(folder, $"run_FR_ch{channel}_iq.dat")));
                    card.Kill();
                    string received = card.StandardOutput.ReadToEnd();
                    // Only what the card program printed from its setCardParam line on is checked,
                    // so the parameters it received are matched.
                    string setCardParam = received.Substring(received.IndexOf("setCardParam:"));
                    Assert.Contains("\"clockMode\":1,\"triggerMode\":1,\"ddcFreq\":70.0", setCardParam);
                    // -h 3 arrives as chEnable 7, binary 111, one bit per channel; -h 2 gives 3
                    // and -h 6 gives 63 in the tests below.
                    Assert.Contains("\"chEnable\":7", setCardParam);
                    Assert.Contains("\"dataType\":2", setCardParam);
                    Assert.Contains("startRun: {\"mode\":1,\"launchTime\":" + now, received);
                }
                finally
                {
                    if (!card.HasExited)
                        card.Kill();
                }
            }
        }

        [Fact]
        public void WithoutTheCardTheLastRepeatedFlagCountsAndTheMissingFilesAreLogged()
        {
            var watch = Stopwatch.StartNew();
            // -l is given twice, 20 and then 1, and the expected capSize of 1 shows that the last
            // one counts.
            string log = RunAdc($"-s {DateTimeOffset.UtcNow.ToUnixTimeSeconds()} -c 2 -t 1 -d 30 -f 150 -m 1 -h 2 -l 20 -o {folder}/run_FR -l 1");

            // No card answers, yet adc must end within 20 seconds, well inside RunAdc's 30.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20));
            Assert.Contains("\"clockMode\":2,\"triggerMode\":0,", log);
            Assert.Contains("\"chEnable\":3,\"path\":\"" + folder + "/run_FR\",\"capSize\":1,\"capMode\":1,\"type\":0,\"dataType\":0}", log);
            Assert.Contains("startRun：Error:", log);
            Assert.Contains("[ERROR] 等待3秒后文件仍没有落盘，" + folder + "/run_FR", log);
            Assert.DoesNotContain("File all exists", log);
        }

        [Fact]
        public void TheFieldExamplesClockModeAndSixChannelsReachTheCard()
        {
            string log = RunAdc($"-s {DateTimeOffset.UtcNow.ToUnixTimeSeconds()} -c 3 -t 0 -d 30 -f 150 -m 0 -h 6 -l 5 -o {folder}/run_FR -l 1");

            Assert.Contains("\"clockMode\":3,", log);
            Assert.Contains("\"chEnable\":63,", log);
            Assert.Contains("[ERROR] 等待3秒后文件仍没有落盘，" + folder + "/run_FR", log);
        }
    }
}
