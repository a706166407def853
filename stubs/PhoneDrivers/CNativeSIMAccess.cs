// Stand-in for CNativeSIMAccess, the COM class of the phone's SIM driver (SIMAccessCOM.dll), a
// device. The SIM answers the MCC and MNC set in the environment variables ADC_SIM_MCC and
// ADC_SIM_MNC; when they are unset there is no SIM, and GetNetworkCodes reports status 0.
using System;
using System.Text;

namespace ADC
{
    internal class CNativeSIMAccess : INativeSIMAccess
    {
        public void Initialize(out int initStatus)
        {
            initStatus = 0;
        }

        public void GetNetworkCodes(StringBuilder MCC, StringBuilder MNC, out int COMstatus)
        {
            string mcc = Environment.GetEnvironmentVariable("ADC_SIM_MCC");
            string mnc = Environment.GetEnvironmentVariable("ADC_SIM_MNC");
            COMstatus = 0;
            if (string.IsNullOrEmpty(mcc) || string.IsNullOrEmpty(mnc))
                return;
            MCC.Append(mcc);
            MNC.Append(mnc);
            COMstatus = 1;
        }

        public void DeInitialize()
        {
        }
    }
}
