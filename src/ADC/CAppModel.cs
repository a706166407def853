using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using ADC.Resources;

namespace ADC
{
    /// <summary>
    /// class to wrap all applications related methods and fields.
    /// application and ui layers use this class.
    /// </summary>
    public class CAppModel : IAppModel
    {
        /// <summary>
        /// field to store settings manager class
        /// </summary>
        private CSettingsManager mSettingsMgr;
        
        /// <summary>
        /// Must be registered before ErrorText is set or DoneDmProcessConfig is called, since both
        /// dereference it without a null check.
        /// </summary>
        private IViewModel mViewModel;

        
        /// <summary>
        /// convenience method to register  view model class with app layer
        /// </summary>
        /// <param name="viewModel">view model class to be registered</param>
        public void RegisterViewModel(IViewModel viewModel)
        {
            mViewModel = viewModel;
        }
        
        /// <summary>
        /// field to store available operator names list
        /// </summary>
        private List<Operators> opList = null;

        /// <summary>
        /// field to hold operator name or names as combo box displaying names
        /// </summary>
        public string OpLists { get; set; }

        /// <summary>
        /// Property to return available operator names list
        /// </summary>
        public List<Operators> Source { get; set; }
        
        /// <summary>
        /// Property to get the Version Info from xap package
        /// </summary>
        public string AboutText { get; set; }

        /// <summary>
        /// field to hold error text. Used by UI layer to show error
        /// </summary>
        private string _errorText = null;

        /// <summary>
        /// Property to inform application loaded
        /// </summary>
        public bool AfterInit { get; set; }
        /// <summary>
        /// Property to return error text.
        /// </summary>
        public string ErrorText 
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                // The error is forwarded at once and then cleared, so the getter returns null
                // after any set and each error reaches the view model exactly once.
                mViewModel.SetErrorText(_errorText);
                // as error text is sent to ui layer make it to null
                _errorText = null;
            }
        }

        
        /// <summary>
        /// application model class constructor
        /// </summary>
        /// <param name="settingsMgr">Application Model instance lead to settings manager class instance</param>
        public CAppModel(CSettingsManager settingsMgr)
        {
            mSettingsMgr = settingsMgr;
            // The settings manager routes errors and completion back through this reference, so
            // this constructor must run before any settings call can raise an error.
            mSettingsMgr.RegisterAppModel(this);
        }

        /// <summary>
        /// method to get available operator name or names
        /// </summary>
        /// <returns>true if list or names available</returns>
        public bool GetOperators()
        {
            /**
             * OpList is the list of appropriate provisioning documents that has to be processed 
             * for all plmns matching the sim MCC/MNC combination
             */
            opList = mSettingsMgr.GetCarrierNames();

            // A null or empty list means no profile matches the SIM codes; Source then keeps
            // whatever it held before.
            if (opList == null || opList.Count == 0)
            {
                return false;
            }

            // A single entry is published unchanged, with no number suffix.
            if (opList.Count == 1)
            {
                Source = opList;
            }
            else if (opList.Count > 1)
            {
                CreateOperatorList(opList);
            }

            return true;
        }
        
        /// <summary>
        /// Builds display names in the same order as the input, so an index picked in Source
        /// addresses the same entry in the settings manager's list. Every duplicated name gets a
        /// suffix by position: ["A", "B", "A"] becomes ["A 1", "B", "A 2"]. Each name is compared
        /// against all others, so cost grows with the square of the count.
        /// </summary>
        public void CreateOperatorList(List<Operators> opList)
        {
            List<Operators> newList = new List<Operators>();
            int outerLoop, innerLoop;
            int numberCounter = 1;
            for (outerLoop = 0; outerLoop < opList.Count; outerLoop++)
            {
                numberCounter = 1;
                bool reCounter = false;
                for (innerLoop = 0; innerLoop < opList.Count; innerLoop++)
                {
                    // string.Compare is culture-sensitive and case-sensitive by default, so only
                    // names equal under those rules count as duplicates.
                    int compare = string.Compare(opList[outerLoop].Name, opList[innerLoop].Name);
                    
                    if (outerLoop != innerLoop && compare == 0)
                    {
                        reCounter = true;
                        if (innerLoop < outerLoop)
                        {
                            // Only earlier duplicates are counted, so the first occurrence gets 1,
                            // the second 2, and so on.
                            numberCounter++;
                        }
                    }
                }
                // reCounter is set whenever a duplicate exists anywhere in the list, so the first
                // copy is numbered too; numberCounter above 1 always implies reCounter.
                if (numberCounter > 1 || reCounter)
                {
                    newList.Add(new Operators { Name = opList[outerLoop].Name + " " + numberCounter.ToString()});
                }
                else
                {
                    newList.Add(new Operators { Name = opList[outerLoop].Name });
                }
            }
            Source = newList;
        }

        /// <summary>
        /// method to get selected profile name or index of selected profiles
        /// </summary>
        /// <param name="selectedIndex">index of selected profile</param>
        public void SetSelectedProfileName(int selectedIndex)
        {
            // opList is null until GetOperators has run, so a selection made before that is
            // ignored. The index is passed on unchecked.
            if (opList != null)
            {
                mSettingsMgr.UpdateConfigData(selectedIndex);
            }
        }
        
        /// <summary>
        /// method to get Application Version Info
        /// </summary>
        public void GetVersionString()
        {
            string strVersionInfo = null;
            string strSupportContact = "\nhttp://www.support.example/global/contact";

            // GetAppAttribute returns null when the attribute is absent; appending to null yields
            // just the contact line.
            strVersionInfo = GetAppAttribute("Version");
            strVersionInfo += strSupportContact;

            // The localized about text is a format string whose first placeholder receives the
            // version and contact lines.
            AboutText = string.Format(L10n.text_adc_about, strVersionInfo);
        }
        
        /// <summary>
        /// Method to get the Version number "Version" is attribute name in the WMAppManifest.xml file
        /// </summary>
        public string GetAppAttribute(string attributeName)
        {
            string returnString;
            // XDocument.Load throws if the manifest is missing or malformed; that exception is not
            // caught here.
            XDocument xmlDoc = XDocument.Load("WMAppManifest.xml");

            if (xmlDoc != null)
            {

                using (System.Xml.XmlReader reader = xmlDoc.CreateReader())
                {

                    // Moves to the first element named App. If there is none, the reader ends up
                    // past the content, IsStartElement is false and a FormatException is thrown.
                    reader.ReadToDescendant("App");

                    if (!reader.IsStartElement())
                    {

                        throw new FormatException("WMAppManifest.xml is missing.");

                    }
                    // Null when the App element lacks the requested attribute.
                    returnString = reader.GetAttribute(attributeName);

                }
            }
            else
            {
                return null;
            }

            return returnString;
        }

        /// <summary>
        /// method called by settings manager to inform application that configuration
        /// is done.
        /// </summary>
        public void DoneDmProcessConfig()
        {
            mViewModel.DoneDmProcessConfig();
        }



        /// <summary>
        /// Property to get MCC Text value
        /// </summary>
        public string MCCText { get; set; }
        /// <summary>
        /// Property to get MNC Text value
        /// </summary>
        public string MNCText { get; set; }

        /// <summary>
        /// method to get the testing data
        /// </summary>
        /// <param name="strMCC">MCC text the text value is read from UI</param>
        /// <param name="strMNC">MNC text the text value is read from UI</param>
        /// <returns>list of operators</returns>
        public string ReturnTestData(string strMCC, string strMNC)
        {
            List<Operators> itemssource;
            string list = null;

            MCCText = strMCC;
            MNCText = strMNC;
            itemssource = mSettingsMgr.GetCarrierNames(strMCC, strMNC);

            // The list is never null because GetOperatorName returns an empty list when nothing
            // matches.
            if (itemssource.Count == 0)
            {
                list = L10n.text_adc_no_network_profile;
            }
            else
            {
                for (int i = 0; i < itemssource.Count; i++)
                {
                    // One provisioning file name per line; two matches give "a.xml\nb.xml\n".
                    // Appending to the initial null behaves like appending to an empty string.
                    list = list + itemssource[i].ProvFile + "\n";
                }
            }
            return list;
        }
    }


}
