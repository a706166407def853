/*
 * Test page that sends typed MCC and MNC values to the view model taken from App.ViewModel and
 * shows the settings text it returns, so MainPage must already have been constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace ADC
{
    /*
    * The test UI used for variable content unit-tests. 
    */
    public partial class TestPage : PhoneApplicationPage
    {
        //Test model instance
        private CMainViewModel mViewModel;

        // Constructor
        public TestPage()
        {
            InitializeComponent();
            mViewModel = App.ViewModel;
            SettingData.Text = "";

        }

        private void TestButton_Click(object sender, RoutedEventArgs e)
        {
            SettingData.Text = "";
            // Only exactly empty fields are rejected; whitespace-only input passes through.
            if (MCCInputText.Text == "" || MNCInputText.Text == "")
            {
                MessageBox.Show("Input MCC and MNC values");
                return;
            }
            // The returned text replaces the output, then both inputs are cleared for the next
            // pair.
            SettingData.Text = mViewModel.SetTestData( MCCInputText.Text, MNCInputText.Text );
            
            //empty textbox...put both MCC & MNC values on the textbox..
            MCCInputText.Text = "";
            MNCInputText.Text = "";
        }

        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }
    }
}
