/*
 * Runs the phone host with the SIM codes set in its environment, feeds it a test's actions as
 * input lines and checks what it prints: profile lists, message boxes and the documents passed to
 * the device's ProcessConfigXML. After cuts out what one action printed, using the prompt line the
 * host echoes before that action, and Count counts a literal text within it. Each test starts a
 * new host process, so no device state carries over.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

namespace ADC.Tests
{
    /// <summary>
    /// The app's jobs, each through the phone's host stand-in as the README starts it.
    /// </summary>
    public class PhoneAppTests
    {
        static string RunPhone(string mcc, string mnc, params string[] actions)
        {
            using (Process host = Programs.Start(Programs.Dll("stubs/PhoneHost", "PhoneHost.dll"), "", ("ADC_SIM_MCC", mcc), ("ADC_SIM_MNC", mnc)))
            {
                foreach (string action in actions)
                    host.StandardInput.WriteLine(action);
                // Closing input marks the end of the actions, so the host can finish and exit with
                // code 0.
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(30000));
                Assert.Equal(0, host.ExitCode);
                return output;
            }
        }

        /// <summary>
        /// What the host printed after the action, up to the next one.
        /// </summary>
        static string After(string output, string action)
        {
            // The echoed prompt is skipped: two characters for "> ", then the action, then one for
            // the line break, so "menu Help" skips 12 characters. Only the first echo is found, so
            // tests pass only actions that appear once.
            string rest = output.Substring(output.IndexOf("> " + action + "\n") + action.Length + 3);
            // The next action's echo ends the text, and the last action keeps everything to the
            // end.
            int next = rest.IndexOf("\n> ");
            return next < 0 ? rest : rest.Substring(0, next);
        }

        /// <summary>
        /// Escaping keeps the brackets in text such as MessageBox [MS-ADC] literal.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void StartListsTheSimsProfilesAndAppliesTheFirst()
        {
            string output = RunPhone("999", "015");

            // Profiles are listed by index with a star on the active one, and with no action the
            // first profile is applied.
            Assert.Contains("  LP_ProfileNames: Active network profile: *0 Example Mobile 1 | 1 Example Mobile 2 | 2 Example Business\n", output);
            Assert.Contains("  ProfileUpdateProgress: progress stopped\n", output);
            Assert.Contains("<characteristic type=\"Example Internet@WAP\">", output);
            Assert.DoesNotContain("MessageBox", output);
        }

        [Fact]
        public void ChoosingAProfileReplacesTheDevicesSettings()
        {
            string output = RunPhone("999", "015", "tap LP_ProfileNames", "select LP_ProfileNames 2", "tap LP_ProfileNames", "select LP_ProfileNames 0");

            string business = After(output, "select LP_ProfileNames 2");
            // There are two calls: one removes the entries of the profile applied at start, and
            // one writes the business profile.
            Assert.Equal(2, Count(business, "DM ProcessConfigXML"));
            Assert.Contains("<nocharacteristic type=\"Example Internet@WAP\" />", business);
            Assert.Contains("<nocharacteristic type=\"Example Internet-PX\" />", business);
            Assert.Contains("<characteristic type=\"Example Business@WAP\">", business);
            Assert.Contains("*2 Example Business\n", business);
            // The device holds the business profile alone: only its entries are deleted next.
            string internet = After(output, "select LP_ProfileNames 0");
            Assert.Contains("<nocharacteristic type=\"Example Business-PX\" />", internet);
            Assert.DoesNotContain("<nocharacteristic type=\"Example Internet@WAP\" />", internet);
        }

        [Fact]
        public void ASelectionWithoutATapAppliesNothing()
        {
            string output = RunPhone("999", "015", "select LP_ProfileNames 1");

            Assert.DoesNotContain("DM ProcessConfigXML", After(output, "select LP_ProfileNames 1"));
        }

        [Fact]
        public void HelpShowsTheVersionAndTheSupportAddress()
        {
            string output = RunPhone("999", "015", "menu Help");

            // The help text ends with the app's version and then the support address, each on its
            // own line.
            Assert.Contains("press save.\n1.0.0.0\nhttp://www.support.example/global/contact\n", After(output, "menu Help"));
        }

        [Fact]
        public void TestPageShowsTheProvisioningFilesOfTheCodesTyped()
        {
            string output = RunPhone("999", "015", "go /TestPage.xaml", "click TestButton",
                "type MCCInputText 999", "type MNCInputText 01", "click TestButton",
                "type MCCInputText 999", "type MNCInputText 77", "click TestButton", "click DoneButton",
                "tap LP_ProfileNames", "select LP_ProfileNames 1");

            // When Test is clicked with both fields empty, the page asks for the codes in a box
            // with an empty title.
            Assert.Contains("MessageBox []: Input MCC and MNC values", output);
            Assert.Contains("  SettingData: example_mobile_internet.xml\nexample_mobile_mms.xml\nexample_business.xml\n", output);
            // The codes 999 and 77 match no provisioning file.
            Assert.Contains("  SettingData: No network profile\n", output);
            // Done leads back to the main page, whose name heads what is printed next.
            Assert.StartsWith("[MainPage]", After(output, "click DoneButton"));
            // The codes typed leave the SIM's profiles to choose from.
            Assert.Contains("<characteristic type=\"Example MMS@WAP\">", After(output, "select LP_ProfileNames 1"));
        }

        [Fact]
        public void WithoutASimTheSimErrorShowsAndNoProfile()
        {
            // With both codes unset the app reads no SIM, shows the SIM error, and lists one
            // placeholder profile that ignores taps.
            string output = RunPhone(null, null, "tap LP_ProfileNames");

            Assert.Contains("MessageBox [MS-ADC]: ERROR: Cannot read SIM card, switch to automatic settings mode.", output);
            Assert.Contains("  LP_ProfileNames: Active network profile: *0 No network profile (takes no touch)\n", output);
            Assert.Contains("LP_ProfileNames takes no touch", After(output, "tap LP_ProfileNames"));
        }

        [Fact]
        public void AMissingProvisioningFileShowsTheSystemErrorAndLeavesTheDevice()
        {
            string output = RunPhone("999", "045");

            // For 045 the error shows exactly once, no document reaches the device, and the
            // Withdrawn Net profile is still listed but takes no touch.
            Assert.Equal(1, Count(output, "MessageBox [MS-ADC]: ERROR: Internal application error, switch to automatic settings mode."));
            Assert.DoesNotContain("DM ProcessConfigXML", output);
            Assert.Contains("  ProfileUpdateProgress: progress stopped\n", output);
            Assert.Contains("  LP_ProfileNames: Active network profile: *0 Withdrawn Net (takes no touch)\n", output);
        }
    }
}
