using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;


namespace ADC
{
    /// <summary>
    /// base class to  handle configuration xml
    /// this class is factory for other classes used to handle 
    /// configuration xml.
    /// </summary>
    public class CConfigDataManager : IConfigDataManager
    {
        /// <summary>
        /// method to get settings values xml document
        /// </summary>
        /// <param name="provxml">xml database file name</param>
        /// <returns>xml document if work out or zero</returns>
        public string GetSettingsValue(string provxml)
        {
            // Any load or parse failure is reported as the SYS_CONFDATA_ERR number followed by ":
            // " and the message, and the method returns null. Callers treat null as nothing to
            // write.
            try
            {
                XDocument settings = XDocument.Load("Database/" + provxml);
                // XDocument.ToString re-serializes the document without its XML declaration.
                return settings.ToString();
            }
            catch (System.Exception err)
            {
                if (errorHandler != null)
                {
                    errorHandler.ErrorEvent(((int)ErrorCode.SYS_CONFDATA_ERR).ToString() + ": " + err.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// method to get operator list or names
        /// </summary>
        /// <param name="mcc">UICC Mobile Country Code</param>
        /// <param name="mnc">UICC Mobile Network Code</param>
        /// <returns>operator name or list of names</returns>
        public List<Operators> GetOperatorName(byte[] mcc, byte[] mnc)
        {
            List<XElement> results = new List<XElement>();
            List<Operators> operators = new List<Operators>();

            results = GetOperatorElementList(mcc, mnc);

            // Every matched operator element needs both name and provdoc children; reading .Value
            // on a missing one throws, and nothing here catches it.
            if (results != null && results.Count() > 0)
            {
                // returns the settings and operator names in a list
                foreach (XElement result in results)
                {
                    operators.Add(new Operators() { Name = result.Element("name").Value, ProvFile = result.Element("provdoc").Value});
                }
            }
            return operators;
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
        /// method to return operator element list
        /// </summary>
        /// <param name="mcc">UICC Mobile Country Code</param>
        /// <param name="mnc">UICC Mobile Country Code</param>
        /// <returns>Return operator settings list</returns>
        private List<XElement> GetOperatorElementList(byte[] mcc, byte[] mnc)
        {
            // The database is reloaded on every call, and load errors propagate to the caller.
            XDocument operatorElement = XDocument.Load("Database/nwp_adc_db.xml");
            List<XElement> resultsList = new List<XElement>();
           
            UTF8Encoding enc = new UTF8Encoding();
            // A three-digit MNC also matches entries stored as its first two digits. SIM MNC "410"
            // matches database mnc 410 or 41. MNCs are compared numerically through Int16, so "01"
            // and "1" are equal. A non-numeric value on either side throws FormatException. The
            // MCC must match as an exact string.
            if (mnc.Length == 3)
            {
                // Takes the first two bytes of the UTF-8 form, which are the first two characters
                // only while the digits are single-byte.
                byte[] twoDigitMnc = { mnc[0], mnc[1]};

                resultsList = (from operators in operatorElement.Elements("adc_database").Elements("operator")
                               where operators.Element("mcc").Value == enc.GetString(mcc, 0, mcc.Length) &&
                               (Convert.ToInt16(operators.Element("mnc").Value) == Convert.ToInt16(enc.GetString(mnc, 0, mnc.Length)) ||
                               Convert.ToInt16(operators.Element("mnc").Value) == Convert.ToInt16(enc.GetString(twoDigitMnc, 0, twoDigitMnc.Length)))
                               select operators).ToList();
            }
            else
            {
                
                resultsList = (from operators in operatorElement.Elements("adc_database").Elements("operator")
                               where operators.Element("mcc").Value == enc.GetString(mcc, 0, mcc.Length) && Convert.ToInt16(operators.Element("mnc").Value) == Convert.ToInt16(enc.GetString(mnc, 0, mnc.Length))
                               select operators).ToList();
            }

            return resultsList;

        }

    }
}
