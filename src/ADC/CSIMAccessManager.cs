using System;
using System.Text;
using Microsoft.Phone.InteropServices;
using Microsoft.Devices;
using ADC;

namespace ADC
{
    /// <summary>
    /// class to access SIM Access .NetCOM object 
    /// activities include initializing SimAccess,
    /// Get operator names from .NetCOM object...
    /// </summary>
    public class CSIMAccessManager : ISIMAccessManager
    {
        /// <summary>
        /// Com guid  SIMAccess GUID
        /// </summary>
        private const string ComGuid = "AED29B1C-77FC-49ec-9FD6-5C9507F68393";
        
        /// <summary>
        /// Com Assemple name  SIMAccessCOM Assembly Name
        /// </summary>
        private const string ComAssemblyName = "SIMAccessCOM.dll";

        /// <summary>
        /// SIM Access DLL initialize Error code
        /// </summary>
        private const int COM_RIL_INIT_FAILED = 1;

        /// <summary>
        /// Maximum length of MCC MNC
        /// </summary>
        private const int MAX_MCC_MNC_LEN = 3;

        /// <summary>
        /// Max length StringBuilder 
        /// </summary>
        private const int MAX_STRINGBLDR_LEN = 4;

        /// <summary>
        /// Defines return value of func valid
        /// </summary>
        private const int COM_RETURNS_VALID_RESULT = 1;

        /// <summary>
        /// to hold init status
        /// </summary>
        private bool m_IsInitalizationSuccessful;
        
        /// <summary>
        /// Handle to native SIM Access object
        /// </summary>
        private INativeSIMAccess m_NativeSIMAccess;


        /// <summary>
        ///  Constructor of CSIMAccessManager
        /// </summary>
        public CSIMAccessManager()
        {
            
        }

        /// <summary>
        /// Initialize the SIMAccessCOM  Com interface
        /// </summary>
        public void Init()
        {
            // Reset first, so a failed or skipped Init leaves GetNetworkCodes refusing to read.
            m_IsInitalizationSuccessful = false;
            int ComerrorCode = 0;
            // In case of Emulator SimAccess driver is not present
            if (Microsoft.Devices.Environment.DeviceType == DeviceType.Device)
            {
                // Runs only on a real device. On the emulator nothing is initialized, and
                // GetNetworkCodes then reports SYS_SIM_ERR.
                Microsoft.Phone.InteropServices.Devices.Initialize();

                uint status = ComBridge.RegisterComDll(ComAssemblyName, new Guid(ComGuid));
                // A status of 0 means registration succeeded; any other status is reported without
                // creating the object.
                if (status == 0)
                {
                    try
                    {
                        m_NativeSIMAccess = (INativeSIMAccess)new CNativeSIMAccess();
                        m_NativeSIMAccess.Initialize(out ComerrorCode);
                        // Set the status of Initialization
                        m_IsInitalizationSuccessful = ((ComerrorCode) == COM_RIL_INIT_FAILED) ? false : true;
                    }
                    catch (System.Exception err)
                    {
                        if (errorHandler != null)
                        {
                            // Unlike the other reports, this text begins with the enum member's
                            // name rather than its number, with no ": " separator, so SetErrorText
                            // cannot parse a code from it.
                            errorHandler.ErrorEvent(ErrorCode.SYS_SIM_ERR.ToString() + err.Message);
                        }
                    }
                }
                else
                {
                    if (errorHandler != null)
                    {
                        errorHandler.ErrorEvent(ErrorCode.SYS_SIM_ERR.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// To get the MCC and MNC from SIM Card
        /// </summary>
        /// <param name="MCC">Out value of MCC</param>
        /// <param name="MNC">Out value of MCC</param>
        /// <param name="COMstatus">Call COM return status</param>
        public void GetNetworkCodes(out String MCC, out String MNC, out int COMstatus)
        {
            COMstatus = 0;
            MCC = String.Empty;
            MNC = String.Empty;

            // check initalized called and success. 
            // no need to check for device type emulator and device separately
            // as m_IsInitalizationSuccessful will be false 
            if (m_NativeSIMAccess != null && m_IsInitalizationSuccessful == true)
            {
                try
                {
                    // The capacity is one more than MAX_MCC_MNC_LEN.
                    StringBuilder strMCC = new StringBuilder(MAX_STRINGBLDR_LEN);
                    StringBuilder strMNC = new StringBuilder(MAX_STRINGBLDR_LEN);
                    int retStatus = 0;

                    m_NativeSIMAccess.GetNetworkCodes(strMCC, strMNC, out retStatus);

                    // Any status other than COM_RETURNS_VALID_RESULT is normalized to 0.
                    COMstatus = ( retStatus == COM_RETURNS_VALID_RESULT) ? COM_RETURNS_VALID_RESULT : 0;

                    // validate the output capacity
                    if (COMstatus == COM_RETURNS_VALID_RESULT)
                    {
                        MCC = strMCC.ToString();
                        MNC = strMNC.ToString();
                        // Both codes must be exactly three characters. The values are cleared and
                        // the status zeroed only when an error handler is registered; otherwise
                        // the short codes are returned with status 1.
                        if (MCC.Length != MAX_MCC_MNC_LEN || MNC.Length != MAX_MCC_MNC_LEN)
                        {
                            if (errorHandler != null)
                            {
                                COMstatus = 0;
                                MCC = String.Empty;
                                MNC = String.Empty;
                                errorHandler.ErrorEvent(((int)ErrorCode.SIM_ERR).ToString());
                            }
                        }
                    }
                    else
                    {
                        if (errorHandler != null)
                        {
                            errorHandler.ErrorEvent(((int)ErrorCode.SIM_ERR).ToString());
                        }
                    }
                }
                catch (System.Exception err)
                {
                    if (errorHandler != null)
                    {
                        errorHandler.ErrorEvent(((int)ErrorCode.SYS_SIM_ERR).ToString() + ": " + err.Message);
                    }
                }
            }
            else
            {
                if (errorHandler != null)
                {
                    errorHandler.ErrorEvent(((int)ErrorCode.SYS_SIM_ERR).ToString());
                }
            }

            return;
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

        /// <summary>
        /// InDeinitialize the SIMAccessCOM  Com interface
        /// </summary>
        public void Dispose()
        {
            // Matches Init, which creates the native object only on a device.
            if (Microsoft.Devices.Environment.DeviceType == DeviceType.Device && m_NativeSIMAccess != null)
            {
                m_NativeSIMAccess.DeInitialize();
            }
        }
    }
}
