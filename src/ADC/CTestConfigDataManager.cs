using System.Xml.Linq;
using System.Windows;
using System.Collections.Generic;

namespace ADC
{
    /// <summary>
    /// base class to get test data for emulator simulation
    /// this class is factory for other classes used to handle 
    /// configuration xml.
    /// </summary>
    public class CTestConfigDataManager : IConfigDataManager
    {
        /// <summary>
        /// method to return xml as they exit in application package as resource
        /// </summary>
        /// <param name="provxml">application resource xml</param>
        /// <returns>xml document if work out or zero</returns>
        public string GetSettingsValue(string provxml)
        {

            // Unlike CConfigDataManager, load errors are not caught here and propagate to the
            // caller.
            XDocument settings = XDocument.Load("Database/" + provxml);
            return settings.ToString();

        }

        /// <summary>
        /// method to return excepted operator names
        /// </summary>
        /// <param name="mcc">UICC Mobile Country Code</param>
        /// <param name="mnc">UICC Mobile Network Code</param>
        /// <returns>operator name or list of names</returns>
        public List<Operators> GetOperatorName(byte[] mcc, byte[] mnc)
        {
            // The codes are ignored. The second entry has a null ProvFile, so selecting it makes
            // GetSettingsValue load "Database/", which throws.
            return new List<Operators>{
            new Operators(){Name = "Carrier One", ProvFile="Test.xml"},
            new Operators(){Name = "Carrier Two", ProvFile=null}
            };
        }

        /// <summary>
        /// Error event handling interface property
        /// </summary>
        private IErrorEvent errorHandler = null;
        /// <summary>
        /// Method to register the interface error handling
        /// </summary>
        /// <param name="errorEventHandler">interface </param>
        public void RegisterErrorEventHandler(IErrorEvent errorEventHandler)
        {
            errorHandler = errorEventHandler;
        }
    }
}
