/*
 * Declares the contracts that link the page, view model, app model and the managers beneath them,
 * plus the error codes and query kinds they exchange. The app model and view model are tied
 * together through RegisterViewModel, and each manager reports failures to an IErrorEvent handed
 * over by RegisterErrorEventHandler. Two interfaces are COM imports bound by GUID to native
 * components rather than implemented in managed code.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Collections.Generic;
using System.Windows.Controls;


namespace ADC
{
    public enum ErrorCode
    {
        /// <summary>
        /// Codes are grouped by hundreds: 1xx for SIM access, 2xx for configuration data and 3xx
        /// for DM configuration, whose query, delete and write failures each take their own 30x
        /// value.
        /// </summary>
        SYS_SIM_ERR            = 100,
        SIM_ERR                = 105,
        SYS_CONFDATA_ERR       = 200,
        SYS_DMCONF_ERR         = 300,
        SYS_DMCONF_QUERY_ERR   = 301,
        SYS_DMCONF_DELETE_ERR  = 302,
        SYS_DMCONF_WRITE_ERR   = 303,

    }

    public interface IAppModel
    {
        List<Operators> Source { get; set; }
        String MCCText { get; set; }
        String MNCText { get; set; }
        String OpLists { get; set; }
        String AboutText { get; set; }
        Boolean AfterInit { get; set; }
        String ErrorText { get; set; }
        Boolean GetOperators();
        void RegisterViewModel(IViewModel viewModel);
        void SetSelectedProfileName(int selectedIndex);
        String ReturnTestData(String strMCC, String strMNC);
        void GetVersionString();
        String GetAppAttribute(String attributeName);
        void DoneDmProcessConfig();
    }

    public interface IConfigDataManager
    {
        String GetSettingsValue(String provxml);
        List<Operators> GetOperatorName(byte[] mcc, byte[] mnc);
        void RegisterErrorEventHandler(IErrorEvent errorEventHandler);
    }

    public interface IDMProcessConfig
    {
        void Init();
        void ProcessConfigXML(CSettingsManager settMgr, String configXml);
        void RegisterErrorEventHandler(IErrorEvent errorEventHandler);
        String QueryConfigParameter(QueryType query);

    }

    public interface IErrorEvent
    {
        void ErrorEvent(String error);
    }

    /// <summary>
    /// As an IUnknown-based COM import, its methods are called by their position in the native
    /// vtable, so their order and signatures must not change.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("98A035AF-5C07-4b03-A6D5-EBC330E6D242")]
    interface INativeSIMAccess
    {
        void Initialize(out int initStatus);

        /// <summary>
        /// The StringBuilder arguments are marshalled as writable buffers, so the caller must give
        /// them enough capacity before the call; the outcome comes back in COMstatus.
        /// </summary>
        void GetNetworkCodes( StringBuilder MCC, StringBuilder MNC, out int COMstatus );

        void DeInitialize();

    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("387219F6-DA5A-45e2-9A26-820B4F852339")]
    interface  IDMConfigInterface
    {
        void ProcessConfigXML( String configXml );
        /// <summary>
        /// buffSize tells the native side how large queryBuff is, and actualSize carries back the
        /// size it reports.
        /// </summary>
        void QueryConfigParameter( String queryStr, StringBuilder queryBuff, int buffSize, out int actualSize );
    }

    public interface ISIMAccessManager
    {
        void Init();
        void GetNetworkCodes(out String MCC, out String MNC, out int COMstatus);
        void RegisterErrorEventHandler(IErrorEvent errorEventHandler);
    }

    public interface IViewModel
    {
        List<Operators> GetItemSource(out int listCount);
        String GetAboutText();
        void SetErrorText(String errText);
        void ProfileNamesSelectionChanged(int index);
        String SetTestData(String mcc, String mnc);
        void DoneDmProcessConfig();
        String ChangePageClicked(object sender, EventArgs e);
    }

    public enum QueryType
    {
        /// <summary>
        /// Zero is InvalidType, so an unset or default QueryType never names a real query.
        /// </summary>
        InvalidType = 0,
        Internet = 1,
        MMS = 2,
        MMSProxy = 3,
        MMSApplication = 4,
        Cellular = 5,
    }

}
