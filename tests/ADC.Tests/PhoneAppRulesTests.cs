/*
 * Checks the app's rules by calling its classes directly: numbering repeated operator names,
 * matching SIM codes to provisioning files, building the delete document, answering a query by its
 * type, and mapping error codes to messages. Private members are reached by reflection, and
 * message boxes are read back from the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

namespace ADC.Tests
{
    /// <summary>
    /// The rules that the app's jobs rest on, called in this process.
    /// </summary>
    public class PhoneAppRulesTests
    {
        public PhoneAppRulesTests()
        {
            // The app reads Database/ from its folder, as the host starts it.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        }

        static List<Operators> Named(params string[] names) => names.Select(name => new Operators { Name = name }).ToList();

        [Fact]
        public void RepeatedNamesAreNumberedInTheirOrder()
        {
            var model = new CAppModel(new CSettingsManager());

            model.CreateOperatorList(Named("Alpha", "Beta", "Alpha", "Gamma", "Alpha"));

            // Only names that repeat get numbers, counted from 1 in list order, while Beta and
            // Gamma stay as they are.
            Assert.Equal(new[] { "Alpha 1", "Beta", "Alpha 2", "Gamma", "Alpha 3" }, model.Source.Select(op => op.Name));
        }

        /// <summary>
        /// The codes go in as UTF-8 bytes, and the provisioning file of each matching operator
        /// comes back in the order found.
        /// </summary>
        static string[] Files(string mcc, string mnc) =>
            new CConfigDataManager().GetOperatorName(Encoding.UTF8.GetBytes(mcc), Encoding.UTF8.GetBytes(mnc)).Select(op => op.ProvFile).ToArray();

        [Fact]
        public void MncMatchesWithThreeDigitsOrItsFirstTwo()
        {
            // A three-digit MNC from the SIM matches the database's two-digit 01 by its first two digits.
            Assert.Equal(new[] { "example_mobile_internet.xml", "example_mobile_mms.xml", "example_business.xml" }, Files("999", "015"));
            Assert.Equal(new[] { "sample_net.xml" }, Files("999", "123"));
            // A two-digit MNC, as the test page takes it, matches by its value.
            Assert.Equal(3, Files("999", "01").Length);
            // The same MNC under another MCC matches nothing, so both codes must match.
            Assert.Empty(Files("998", "015"));
        }

        [Fact]
        public void TheDeleteDocumentRemovesTheWapAndProxyEntriesOnly()
        {
            // The method is private, so reflection finds it by name among the non-public instance
            // methods.
            MethodInfo construct = typeof(CDMProcessConfig).GetMethod("ConstructDeleteXml", BindingFlags.Instance | BindingFlags.NonPublic);
            string query = "<wap-provisioningdoc><characteristic type=\"CM_CellularEntries\">" +
                "<characteristic type=\"One@WAP\" mwid=\"1\"/><characteristic type=\"Kept\"/></characteristic>" +
                "<characteristic type=\"PXLOGICAL\"><characteristic type=\"One-PX\"/><characteristic type=\"Two-PRXY\"/></characteristic>" +
                "</wap-provisioningdoc>";

            string delete = (string)construct.Invoke(new CDMProcessConfig(), new object[] { query });

            // A CMPolicy delete comes first. Of CM_CellularEntries only the @WAP entry stays, as a
            // nocharacteristic that keeps its mwid, and Kept is dropped. In PXLOGICAL both the -PX
            // and -PRXY entries become deletes. The comparison is exact, with line breaks and
            // spacing included.
            Assert.Equal("<wap-provisioningdoc>\n<nocharacteristic type=\"CMPolicy\"/>\n" +
                "<characteristic type=\"CM_CellularEntries\">\n<nocharacteristic type=\"One@WAP\" mwid=\"1\"/>\n</characteristic>\n" +
                "<characteristic type=\"PXLOGICAL\">\n<nocharacteristic type=\"One-PX\" />\n<nocharacteristic type=\"Two-PRXY\" />\n</characteristic>\n" +
                "</wap-provisioningdoc>\n", delete);
        }

        [Fact]
        public void AQueryAsksForItsOwnType()
        {
            var config = new CDMProcessConfig();
            config.Init();
            // The device-management driver's store, shared in this process.
            object device = Activator.CreateInstance(typeof(CDMProcessConfig).Assembly.GetType("ADC.CDMConfigCOM"), true);
            // The store is filled with one NAPDEF entry and one PXLOGICAL entry, so each query
            // type has an entry of its own.
            device.GetType().GetMethod("ProcessConfigXML").Invoke(device, new object[] {
                "<wap-provisioningdoc><characteristic type=\"NAPDEF\"><characteristic type=\"Query Net\"/></characteristic>" +
                "<characteristic type=\"PXLOGICAL\"><characteristic type=\"Query Net-PX\"/></characteristic></wap-provisioningdoc>" });

            string internet = config.QueryConfigParameter(QueryType.Internet);

            // An Internet query returns the NAPDEF entry and leaves PXLOGICAL out, while a
            // Cellular query returns the proxy entry.
            Assert.Contains("<characteristic type=\"Query Net\" />", internet);
            Assert.DoesNotContain("PXLOGICAL", internet);
            Assert.Contains("<characteristic type=\"Query Net-PX\" />", config.QueryConfigParameter(QueryType.Cellular));
        }

        [Fact]
        public void EachErrorCodeShowsItsMessage()
        {
            var viewModel = new CMainViewModel(null, new CAppModel(new CSettingsManager()));
            TextWriter console = Console.Out;
            var shown = new StringWriter();
            // Message boxes are printed to the console, so it is captured here and restored in
            // finally, even if a call throws, for the tests that follow.
            Console.SetOut(shown);
            try
            {
                viewModel.SetErrorText("105");
                viewModel.SetErrorText("301: query failed");
                viewModel.SetErrorText("303: write failed");
            }
            finally
            {
                Console.SetOut(console);
            }

            // 105 gives the SIM message, 301 the application error and 303 the internal error, and
            // the text after each colon is not shown.
            Assert.Equal("MessageBox [MS-ADC]: ERROR: Cannot read SIM card, switch to automatic settings mode.\n" +
                "MessageBox [MS-ADC]: Application error.\n" +
                "MessageBox [MS-ADC]: ERROR: Internal application error, switch to automatic settings mode.\n", shown.ToString());
        }
    }
}
