using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using System.ComponentModel;
using Microsoft.Phone.InteropServices;

namespace ADC
{
    /// <summary>
    /// class to access DM interface,activities include
    /// deleting current settingss,query device settings,
    /// add new settings.
    /// </summary>
    public class CDMProcessConfig : IDMProcessConfig
    {
        /// <summary>
        /// field to hold reference to DM Interface object
        /// </summary>
        private IDMConfigInterface dmConfigInterface = null;
        /// <summary>
        /// Com dll name
        /// </summary>
        private const string ComDllName = "DMConfigCOM.dll";
        /// <summary>
        /// Com Dll Clsid
        /// </summary>
        private const string ComDllClsid = "D023153B-1F27-41bd-9E09-29979F2F9763";
        /// <summary>
        /// Error event handling interface property
        /// </summary>
        private IErrorEvent errorHandler = null;
        /// <summary>
        /// Configuration xml data
        /// object passed from method ProcessConfigXML
        /// but used in BackgroundWorker_DoWork method
        /// </summary>
        private string configXmlData;
        /// <summary>
        /// Settings manager class instance
        /// object passed from method ProcessConfigXML
        /// but used in BackgroundWorker_DoWork method
        /// </summary>
        private CSettingsManager settingsMgr;
        /// <summary>
        /// Background worker to do the calling to ProcessConfigXML interface
        /// method in separate thread
        /// </summary>
        private BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// to store error events occured in backgrounded worker
        /// </summary>
        private List<string> errorEventList = new List<string>();


        /// <summary>
        /// constructor for CDMProcessConfig
        /// </summary>
        public CDMProcessConfig()
        {
            // hooked once, so that each profile is processed once however often one is chosen
            bw.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
        }
        /// <summary>
        /// method to initialize DMConfigCOM data
        /// This method is done after CDMProcessConfig is constructed
        /// and before any other methods are called
        /// 
        /// initializes the COM interface and initializes object that
        /// has reference to IDMConfigInterface
        /// 
        /// </summary>
        public void Init()
        {
            Microsoft.Phone.InteropServices.Devices.Initialize();
            // Registration must precede creating CDMConfigCOM. Its return value is ignored, so a
            // failed registration shows up only as an exception in the try below.
            ComBridge.RegisterComDll(CDMProcessConfig.ComDllName, new Guid(CDMProcessConfig.ComDllClsid));
            try
            {
                // On failure dmConfigInterface stays null; later processing then records
                // SYS_DMCONF_ERR instead of throwing.
                dmConfigInterface = (IDMConfigInterface)new CDMConfigCOM();

            }
            catch (System.Exception err)
            {
                if (errorHandler != null)
                {
                    errorHandler.ErrorEvent(((int)ErrorCode.SYS_DMCONF_ERR).ToString() + ": " + err.Message);
                }
            }
        }

        /// <summary>
        /// asynchronouly process config xml
        /// delete current settings
        /// send configuration xml to driver layer
        /// </summary>
        /// <param name="settMgr">Settings manager class instance</param>
        /// <param name="configXml">Configuration xml</param>        
        public void ProcessConfigXML(CSettingsManager settMgr, string configXml)
        {
            // store input prameters for asynchronous background work
            configXmlData = configXml;
            // These fields are read on the worker thread. RunWorkerAsync throws
            // InvalidOperationException while the worker is still busy, by which time both fields
            // have already been overwritten.
            settingsMgr = settMgr;

            // configure background worker
            bw.WorkerSupportsCancellation = true;

            // start background working
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Method to register the interface error handling
        /// </summary>
        /// <param name="errorEventHandler">interface </param>
        public void RegisterErrorEventHandler(IErrorEvent errorEventHandler)
        {
            errorHandler = errorEventHandler;
        }

        /// <summary>
        /// Query for existing configs for the passed query type
        /// </summary>
        /// <param name="query">Config XML type to query</param>
        /// <returns>NULL on failure</returns>
        public string QueryConfigParameter(QueryType query)
        {
            string queryResult = null;
            // The zero value of QueryType is treated as "no query" and yields null.
            if (dmConfigInterface != null && query != 0)
            {
                queryResult = QueryDevice(query);

            }
            return queryResult;
        }


        /// <summary>
        /// mehod to do background work
        /// </summary>
        /// <param name="sender">sender of method call</param>
        /// <param name="e">DoWork event arguments</param>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            //Check for cancellation

            if (worker.CancellationPending)
            {
                // Cancellation is checked only once, before anything is deleted or written.
                e.Cancel = true;
                return;
            }

            // delete current settings
            if (dmConfigInterface != null && configXmlData != null)
            {
                // The old cellular entries and proxies are removed before the new document is
                // written. A delete failure is recorded but does not stop the write.
                DeleteCurrentSettings();
                // send config xml to driver layer
                try
                {
                    dmConfigInterface.ProcessConfigXML(configXmlData);
                }
                catch (System.Exception err)
                {
                    // Runs on the worker thread, so errors are collected and reported later from
                    // RunWorkerCompleted. That event is raised on the starting thread's context,
                    // where UI calls such as MessageBox are allowed.
                    errorEventList.Add(((int)ErrorCode.SYS_DMCONF_WRITE_ERR).ToString() + ": " + err.Message); 
                }
            }
            else
            {
                if (dmConfigInterface == null || configXmlData == null)
                {
                    // The inner check always holds in this branch, so a missing interface or
                    // missing document always records this error.
                    errorEventList.Add(((int)ErrorCode.SYS_DMCONF_ERR).ToString() + ": " + "Unable to configure settings");
                }

            }
        }

        /// <summary>
        /// method to do after background work completed
        /// caller settings manager service class asynchoriously
        /// </summary>
        /// <param name="sender">sender of method call</param>
        /// <param name="e">completion event arguments</param>                
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // an exception thrown in the background work is reported as the others
            if (e.Error != null)
            {
                // Exceptions that escape DoWork, such as a malformed query result in
                // ConstructDeleteXml, arrive here as e.Error.
                errorEventList.Add(((int)ErrorCode.SYS_DMCONF_ERR).ToString() + ": " + e.Error.Message);
            }
            // call setting manager method to deal with rest of processes 
            settingsMgr.DoneDmProcessConfig();

            // Completion is signalled before any error is raised, so the page updates first and
            // the messages follow, one per entry.
            if(errorHandler != null)
            {
                // The list is cleared only when a handler is registered; without one, errors
                // accumulate across runs.
                if (errorEventList.Count > 0)
                {
                    for (int index = 0; index < errorEventList.Count; index++)
                    {
                        errorHandler.ErrorEvent(errorEventList[index]);
                    }
                    errorEventList.Clear();
                }
            }
        }

        /// <summary>
        /// method to delete the current cellular and proxy settings
        /// </summary>
        private void DeleteCurrentSettings()
        {
            // The Cellular query covers both CM_CellularEntries and PXLOGICAL, so the delete
            // document can remove entries and proxies together.
            string queryResult = QueryDevice(QueryType.Cellular);
            if (queryResult != null && queryResult.Length > 0)
            {
                string deleteXml = ConstructDeleteXml(queryResult);

                if (deleteXml.Length > 0)
                {
                    try
                    {
                        dmConfigInterface.ProcessConfigXML(deleteXml);
                    }
                    catch (System.Exception err)
                    {
                        errorEventList.Add(((int)ErrorCode.SYS_DMCONF_DELETE_ERR).ToString() + ": " + err.Message);
                    }
                }
            }
        }
        /// <summary>
        /// method to query devices
        /// </summary>
        /// <param name="query">config type</param>
        /// <returns>returns xml </returns>
        private string QueryDevice(QueryType query)
        {
            // The first call uses a 17 KB builder. The interface reports the size it needs in
            // bufferSize.
            StringBuilder QueryResult = new StringBuilder(17*1024);
            int bufferSize = default(int);
            string devQueryResult = null;
            string queryString = GetQueryString(query);
                
                
                

            // Returns null when there is no interface or the query type has no query string.
            if (dmConfigInterface != null && queryString != null)
            {
                // fist call with buffer size of acceptable result to get the 
                // required buffer size if the acceptable result is not sufficent
                try
                {
                    dmConfigInterface.QueryConfigParameter(queryString, QueryResult, QueryResult.Capacity, out bufferSize);
                }
                catch (System.Exception err)
                {
                    errorEventList.Add(((int)ErrorCode.SYS_DMCONF_QUERY_ERR).ToString() + ": " + err.Message);
                }
                // do that if required buffer size is bigger than accepted buffer size
                if (bufferSize > QueryResult.Length)
                {
                    // acceptable result doesn't have enough size. get buffer size
                    QueryResult = new StringBuilder(bufferSize);
                    // The retry uses a builder sized to the reported requirement. A failure here
                    // is recorded, and whatever the builder holds is still used below.
                    try
                    {
                        // call query with new buffer size
                        dmConfigInterface.QueryConfigParameter(queryString, QueryResult, QueryResult.Capacity, out bufferSize);
                    }
                    catch (System.Exception err)
                    {
                        errorEventList.Add(((int)ErrorCode.SYS_DMCONF_QUERY_ERR).ToString() + ": " + err.Message);
                    }
                }
                // if query result has items return xml
                if (QueryResult.Length > 0)
                {
                    // An empty result yields null rather than an empty string.
                    devQueryResult = QueryResult.ToString();
                }

            }
            return devQueryResult;
        }

        /// <summary>
        /// method to get query string as required type of xml
        /// </summary>
        /// <param name="type">Config type of xml</param>
        /// <returns>returns string of xml</returns>
        private string GetQueryString(QueryType type)
        {
            string query = null;
           
            switch(type)
            {
                // Internet and MMS send identical NAPDEF queries.
                case QueryType.Internet:
                    query = "<wap-provisioningdoc>\n" +
                            "    <characteristic-query type=\"NAPDEF\" />\n" +
                            "</wap-provisioningdoc>";
                    break;

                case QueryType.MMS:
                    query = "<wap-provisioningdoc>\n" +
                            "    <characteristic-query type=\"NAPDEF\" />\n" +
                            "</wap-provisioningdoc>";
                    break;

                case QueryType.MMSApplication:
                    query = "<wap-provisioningdoc>\n" +
                            "    <characteristic-query type=\"Application\" />\n" +
                            "</wap-provisioningdoc>";
                    break;

                case QueryType.MMSProxy:
                    query = "<wap-provisioningdoc>\n" +
                            "    <characteristic-query type=\"PXLOGICAL\" />\n" +
                            "</wap-provisioningdoc>";
                    break;

                // the cellular entries with their proxies, as DeleteCurrentSettings deletes both
                case QueryType.Cellular:
                    query = "<wap-provisioningdoc>\n" +
                            "    <characteristic-query type=\"CM_CellularEntries\" />\n" +
                            "    <characteristic-query type=\"PXLOGICAL\" />\n" +
                            "</wap-provisioningdoc>";
                    break;

                // Unknown types give a null query, which QueryDevice turns into a null result.
                default:
                    break;

            }
            return query;
        }

        /// <summary>
        /// method to construct a xml to delete settings
        /// </summary>
        /// <param name="queryResult">query result xml</param>
        /// <returns>returns xml string contains no characteristic of existing settings</returns>
        private string ConstructDeleteXml(string queryResult)
        {
            // XDocument.Parse throws XmlException on malformed input. The caller has no try around
            // this, so the exception ends the background work.
            XDocument deleteXml = XDocument.Parse(queryResult);
            string replace = "<wap-provisioningdoc>\n";
            // CMPolicy is always removed, even when the query returned no characteristics.
            replace += "<nocharacteristic type=\"CMPolicy\"/>\n";
            foreach(XElement item in deleteXml.Elements("wap-provisioningdoc").Elements("characteristic"))
            {
                 // Each top-level characteristic is repeated as a wrapper. Only its children whose
                 // type contains "@WAP", "-PX" or "-PRXY" are marked for removal; other children
                 // are left out of the document.
                 replace += "<characteristic type=\"" + item.Attribute("type").Value + "\">\n";
                    foreach(XElement newItem in item.Elements("characteristic"))
                    {
                        if(newItem.Attribute("type").Value.Contains("@WAP") ||
                        newItem.Attribute("type").Value.Contains("-PX") ||
                        newItem.Attribute("type").Value.Contains("-PRXY"))
                        {
                            // An XAttribute concatenates as name="value". A child without mwid
                            // adds nothing, and a child without a type attribute throws.
                            replace += "<nocharacteristic type=\"" + newItem.Attribute("type").Value + "\" " + newItem.Attribute("mwid") + "/>\n";
                        }
                    }
                replace += "</characteristic>\n";
            }
            replace += "</wap-provisioningdoc>\n";

            return replace;
        }
    }

}
