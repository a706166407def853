using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace ADC
{
    /// <summary>
    /// class  to manage librarices of this application including
    /// shared data access layer libraries and isolated datalayer access components
    /// </summary>
    public class CSettingsManager : IErrorEvent
    {
        /// <summary>
        /// field to hold reference to ISIMAccess abstraction object
        /// This is responsibility of Data Access Layer.
        /// </summary>
        private ISIMAccessManager simAccessMgr = null;

        /// <summary>
        /// field to hold reference to CSettingsAccessManager object
        /// </summary>
        private IConfigDataManager configDataMgr = null;

        /// <summary>
        /// field to hold reference to IDMProcessConfig object
        /// </summary>
        private IDMProcessConfig dmProcessConf = null;

        /// <summary>
        /// Reference to application model
        /// </summary>
        private IAppModel mAppModel;

        /// <summary>
        /// common object for CSIMAccess and ConfigDataMgr
        /// field to hold reference to  CDataConfigUtils object
        /// </summary>
        private CDataConfigUtils dataConfigUtils = null;

        /// <summary>
        /// field to hold list of operators got from settings access manager
        /// </summary>
        List<Operators> operatorList;

        /// <summary>
        /// Constructor for CSettingsManager class .
        /// </summary>
        public CSettingsManager()
        {
            
        }

        /// <summary>
        /// Constructor for CSettingsManager class for ICF.
        /// </summary>
        /// <param name="simAccMgr">abstraction class to handle sim access</param>
        /// <param name="confDataMgr">abstraction class to handle configuration data</param>
        /// <param name="dmConf">abstraction class to handle dm interface</param>
        public CSettingsManager(ISIMAccessManager simAccMgr, IConfigDataManager confDataMgr, IDMProcessConfig dmConf)
        {
            simAccessMgr = simAccMgr;
            configDataMgr = confDataMgr;
            dmProcessConf = dmConf;

            // This manager is the error sink for all three components. ErrorEvent dereferences
            // mAppModel, so RegisterAppModel, which CAppModel's constructor performs, must happen
            // before any error is raised.
            simAccessMgr.RegisterErrorEventHandler(this);
            confDataMgr.RegisterErrorEventHandler(this);
            dmProcessConf.RegisterErrorEventHandler(this);

        }

        /// <summary>
        /// method to register application model  to settings manager
        /// </summary>
        /// <param name="appModel">interface class to wrap application layer method</param>
        public void RegisterAppModel(IAppModel appModel)
        {
            mAppModel = appModel;
        }



        /// <summary>
        /// method to get data from configuration manager
        /// </summary>
        public List<Operators> GetCarrierNames()
        {
            // Also needed by the test-data overload below, which reads dataConfigUtils without
            // creating it.
            dataConfigUtils = new CDataConfigUtils();
            string mcc;
            string mnc;
            int COMstatus;
            
            byte[] utf8MCC = new byte[dataConfigUtils.CodeLength];
            byte[] utf8MNC = new byte[dataConfigUtils.CodeLength];
            // CSIMAccessManager returns empty codes on failure, so the length check below then
            // skips the lookup.
            simAccessMgr.GetNetworkCodes(out mcc, out mnc, out COMstatus);
            // check lenght of mcc is three
            if (mcc.Length == dataConfigUtils.CodeLength && mnc.Length == dataConfigUtils.CodeLength)
            {   
                UTF8Encoding enc = new UTF8Encoding();
                // get byte array from strings as per expecting parameter
                utf8MCC = enc.GetBytes(mcc);
                utf8MNC = enc.GetBytes(mnc);

                // When the check fails, operatorList keeps its previous value, which is null on
                // the first call.
                operatorList = configDataMgr.GetOperatorName(utf8MCC, utf8MNC);
            }
            return operatorList;
        }

        /// <summary>
        /// method to get updated of selected config file from configuration manager
        /// and do further processing
        /// </summary>
        public bool UpdateConfigData(int selectedIndex)
        {
            string configXml = null;
            // selectedIndex addresses the same list CAppModel holds, whose display names keep this
            // order. An out-of-range index throws ArgumentOutOfRangeException. A null ProvFile
            // makes the load path "Database/", which fails.
            configXml = configDataMgr.GetSettingsValue(operatorList[selectedIndex].ProvFile);
            if (configXml != null)
            {
                // A terminating NUL character is appended before the document is handed to DM
                // processing.
                configXml = configXml + "\0";
                // process update operations
                dmProcessConf.ProcessConfigXML(this, configXml);
                return true;
            }
            // nothing to write: the update ends here
            DoneDmProcessConfig();
            // Completion is signalled even when nothing was written, so the page always leaves its
            // waiting state.
            return false;
        }

        /// <summary>
        /// method to get operator names as test data
        /// </summary>
        /// <param name="strMCC">MCC test data </param>
        /// <param name="strMNC">MNC test data</param>
        /// <returns>operator name list</returns>
        public List<Operators> GetCarrierNames(string strMCC, string strMNC)
        {
            // Depends on dataConfigUtils from the parameterless overload having run first. No
            // length check here: a three-character MNC takes the two-digit fallback, and any other
            // length is matched exactly.
            byte[] utf8MCC = new byte[dataConfigUtils.CodeLength];
            byte[] utf8MNC = new byte[dataConfigUtils.CodeLength];
            UTF8Encoding enc = new UTF8Encoding();
            // get byte array from strings as per expecting parameter
            utf8MCC = enc.GetBytes(strMCC);
            utf8MNC = enc.GetBytes(strMNC);
            
            // the SIM's list stays, for the profile chosen on the main page is taken from it
            return configDataMgr.GetOperatorName(utf8MCC, utf8MNC);
        }
        /// <summary>
        /// interface methoodo to recieve callback from DMProcessConfig
        /// callback is issued from backgroundworker do work complete event handler,
        /// or by UpdateConfigData when there is no config xml to process
        /// 
        /// the method calls Init() routine in application constructor
        /// </summary>
        public void DoneDmProcessConfig()
        {
            // Passes completion through to the application model, and from there to the view model
            // and page.
            mAppModel.DoneDmProcessConfig();

        }

        /// <summary>
        /// Error event callback from classes to application layer its handing error messge
        /// message codes are in the ErrorCode enum
        /// </summary>
        /// <param name="error">error text</param>
        public void ErrorEvent(string error)
        {
            // Setting ErrorText both shows the error and clears it again.
            mAppModel.ErrorText = error;
        }
    }
}
