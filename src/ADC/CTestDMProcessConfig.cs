using Microsoft.Phone.InteropServices;

namespace ADC
{
    /// <summary>
    /// class to mock DM interface,activities include
    /// deleting current settingss,query device settings,
    /// add new settings.
    /// </summary>
    public class CTestDMProcessConfig : IDMProcessConfig
    {
        
        /// <summary>
        /// constructor for CTestDMProcessConfig
        /// </summary>
        public CTestDMProcessConfig()
        {

        }
        /// <summary>
        /// method to initialize DMConfigCOM data
        /// </summary>
        public void Init()
        {
        }
        /// <summary>
        /// mock of configuration xml processing, does nothing
        /// </summary>
        /// <param name="settMgr">Settings manager class instance</param>
        /// <param name="configXml">Configuration xml</param>       
        public void ProcessConfigXML(CSettingsManager settMgr, string configXml)
        {

        }

        /// <summary>
        /// Method to register the interface error handling
        /// </summary>
        /// <param name="errorEventHandler">interface </param>
        public void RegisterErrorEventHandler(IErrorEvent errorEventHandler)
        {
        }

        /// <summary>
        /// Query for existing configs for the passed query type
        /// </summary>
        /// <param name="query">Config XML type to query</param>
        /// <returns>NULL on failure</returns>
        public string QueryConfigParameter(QueryType query)
        {
            // Always null, the same value the real class returns without an interface.
            // ProcessConfigXML in this class does nothing, so completion is never signalled for a
            // written profile.
            return null;
        }


    }
}
