using System;
using Microsoft.Phone.InteropServices;
using Microsoft.Devices;
using ADC;

namespace ADC
{
    /// <summary>
    /// class to mock SIM Access .NetCOM object 
    /// activities include initializing SimAccess,
    /// Get operator names from .NetCOM object...
    /// </summary>
    public class CTestSIMAccessManager : ISIMAccessManager
    {
        
        /// <summary>
        ///  Constructor of CTestSIMAccessManager
        /// </summary>
        public CTestSIMAccessManager()
        {
            
        }

        /// <summary>
        /// Initialize the InSimAccessCom
        /// </summary>
        public void Init()
        {

        }

        /// <summary>
        /// To get the MCC and MNC from SIM Card
        /// </summary>
        /// <param name="MCC">Out value of MCC</param>
        /// <param name="MNC">Out value of MCC</param>
        /// <param name="COMstatus">Call COM return status</param>
        public void GetNetworkCodes(out String MCC, out String MNC, out int COMstatus)
        {
            // Both codes are three characters, so they pass the length check in GetCarrierNames,
            // and the three-digit MNC also takes the two-digit fallback.
            MCC = "310";
            MNC = "410";
            // 1 equals COM_RETURNS_VALID_RESULT in the real manager.
            COMstatus = 1;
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
