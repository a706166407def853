using System;
using System.Windows;
using System.Collections.Generic;
using ADC.Resources;

namespace ADC
{
    /// <summary>
    /// interface class required to implement a bind of observer pattern
    /// </summary>
    public class CMainViewModel : IViewModel
    {
        /// <summary>
        /// field for Application Model
        /// </summary>
        public IAppModel appModel;
        /// <summary>
        /// view class is left public for data binding
        /// </summary>
        public object appView;


        private MainPage mainPage;


        /// <summary>
        /// view model constructor
        /// </summary>
        /// <param name="mPage">Main page class instance lead to view model</param>
        /// <param name="model">Application model class instance lead to view model</param>
        public CMainViewModel(MainPage mPage, IAppModel model)
        {
            mainPage = mPage;
            appModel = model;
            // This view model becomes the callback target for errors and completion; model must
            // not be null.
            appModel.RegisterViewModel(this);
        }

        /// <summary>
        /// view model method to lead to further operator list operations in app layer
        /// through application model class
        /// </summary>
        /// <returns>true if opearator list available, otherwise false</returns>
        public bool GetOperatorList()
        {
            return appModel.GetOperators();
        }

        /// <summary>
        /// Method to return global list to ui layer
        /// </summary>
        /// <param name="listCount">Out return variable count of list returned</param>
        /// <returns>List of operators</returns>
        public List<Operators> GetItemSource(out int listCount)
        {
            // Source stays null until GetOperators has returned true, so calling this earlier
            // throws.
            listCount = appModel.Source.Count;
            return appModel.Source;
        }

        /// <summary>
        /// method to get version info, details app layer Version info to app layer
        /// </summary>
        /// <returns>version info string</returns>
        public string GetAboutText()
        {
            // application layer method to get app version and other text to display about
            appModel.GetVersionString();
            return appModel.AboutText;

        }

        /// <summary>
        /// method to set error text in app layer
        /// </summary>
        /// <param name="errText">text to be set as error text</param>
        public void SetErrorText(string errText)
        {
            short errorCode = 0;
            if (errText != null && errText.Length >= 3)
            {
                // Error texts start with their numeric code. If the first three characters do not
                // parse, errorCode stays 0 and the generic system message is shown; a text like
                // "12: x" therefore never matches a case.
                Int16.TryParse(errText.Substring(0, 3), out errorCode);
            }

            switch(errorCode)
            {
                // The cases compare the short code with the enum's int value.
                case (int) ErrorCode.SIM_ERR:
                    MessageBox.Show(L10n.text_adc_sim_card_read_error, L10n.text_adc_app_title, MessageBoxButton.OK);
                    break;

                case (int) ErrorCode.SYS_DMCONF_QUERY_ERR:
                    MessageBox.Show(L10n.text_adc_driver_error, L10n.text_adc_app_title, MessageBoxButton.OK);
                    break;

                default:
                    MessageBox.Show(L10n.text_adc_system_error, L10n.text_adc_app_title, MessageBoxButton.OK);
                    break;

            }
        }

        /// <summary>
        /// method to configure apps profile selection 
        /// </summary>
        /// <param name="index">current index of selection</param>
        public void ProfileNamesSelectionChanged(int index)
        {
            appModel.SetSelectedProfileName(index);
        }

        /// <summary>
        /// to call Ui operation as app layer completed dm configuration
        /// process
        /// </summary>
        public void DoneDmProcessConfig()
        {
             // Reached either from RunWorkerCompleted or synchronously from UpdateConfigData when
             // there was nothing to write.
             mainPage.UpdateCompleted();
        }

        /// <summary>
        /// method to call test mode and diplay test data
        /// </summary>
        /// <param name="mcc">UICC Mobile Country Code</param>
        /// <param name="mnc">UICC Mobile Network Code</param>
        /// <returns>test data operator name and provisioning file information</returns>
        public string SetTestData(string mcc, string mnc)
        {
           return appModel.ReturnTestData(mcc, mnc);
        }

        /// <summary>
        /// interface method to get the page to navigate to
        /// </summary>
        /// <param name="sender">sender of interface method</param>
        /// <param name="e">event arguments</param>
        /// <returns>returns xaml page need to navigated</returns>
        public string ChangePageClicked(object sender, EventArgs e)
        {
            // The target page is fixed and does not depend on sender or e.
            return "/ADC;component/TestPage.xaml";
        }
    }
}
