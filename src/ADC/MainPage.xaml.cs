/*
 * Drives the main page: it builds the SIM, configuration-data and DM managers, joins them into one
 * settings manager and hands that to the app model and view model, publishing the view model as
 * App.ViewModel for the test page. The profile picker starts dimmed and locked on a single
 * placeholder while a progress bar spins. On Loaded the managers are initialised and the operator
 * list is fetched; any selection locks the picker again until UpdateCompleted releases it. The
 * SelectionChanged handler detaches itself after each use and a tap reattaches it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ADC.Resources;

namespace ADC
{
    /*
    * The UI for the "Main"-page.
    *
    * This class exercises:
    * - the setup of model and view-model interfaces of the project from "Main"-page.
    * - the setup of view-model interfaces for the attached unit tests.
    * - the setup of the model with the client interfaces required during runtime.
    */
    public partial class MainPage : PhoneApplicationPage
	{
        private CMainViewModel mViewModel;
        /// <summary>
        /// Static, so every new MainPage replaces the model and settings manager that all instances
        /// share.
        /// </summary>
        private static CAppModel model;
        private static CSettingsManager settingMgr;
        private CSIMAccessManager simAccessMgr;
        private CConfigDataManager confDataMgr;
        private CDMProcessConfig dmProcessConf;
        /// <summary>
        /// Item count from GetItemSource, or 1 once the placeholder is shown; UpdateCompleted keeps
        /// the picker locked when it is 1.
        /// </summary>
        private Int32 listCount;
        private List<Operators> noOperator = new List<Operators>();

        // Constructor
        public MainPage()
        {
            // Single placeholder entry shown before operators load and after an error.
            noOperator.Add(new Operators { Name = L10n.text_adc_no_network_profile});
            InitializeComponent();
            simAccessMgr = new CSIMAccessManager();
            confDataMgr = new CConfigDataManager();
            dmProcessConf = new CDMProcessConfig();
            settingMgr = new CSettingsManager( simAccessMgr, confDataMgr, dmProcessConf );
            ProfileUpdateProgress.IsIndeterminate = true;
            LP_ProfileNames.IsHitTestVisible = false;
            LP_ProfileNames.Opacity = 0.25;
            model = new CAppModel( settingMgr );
            mViewModel = new CMainViewModel( this, model );
            App.ViewModel = mViewModel;
            this.Loaded += new RoutedEventHandler(Init);
            LP_ProfileNames.ItemsSource = noOperator;
            // Menu item: About -page
            ApplicationBarMenuItem menuItemAboutPage = new ApplicationBarMenuItem();
            menuItemAboutPage.Text = L10n.text_adc_menu_about;
            this.ApplicationBar.MenuItems.Add(menuItemAboutPage);
            menuItemAboutPage.Click += new EventHandler(MenuItemAboutPage_Click);

        }
        // Called when the hosting page has been loaded
        public void Init(object sender, EventArgs args)
        {
            // Unsubscribes so setup runs only on the first load; a new delegate for the same
            // method still removes the original subscription.
            this.Loaded -= new RoutedEventHandler(Init);
            // Setup is done here due to the init order 
            simAccessMgr.Init();
            dmProcessConf.Init();
            // Index 0 is pushed explicitly so the first profile is applied without waiting for
            // user input.
            if (mViewModel.GetOperatorList())
            {
                LP_ProfileNames.IsHitTestVisible = false;
                LP_ProfileNames.ItemsSource = mViewModel.GetItemSource(out listCount);
                //For enabling SelectionChanged
                mViewModel.ProfileNamesSelectionChanged( 0 );

            }
            else {
                // On failure the progress stops and the picker is undimmed but stays locked on the
                // placeholder.
                ProfileUpdateProgress.IsIndeterminate = false;
                LP_ProfileNames.IsHitTestVisible = false;
                LP_ProfileNames.Opacity = 1;
                }
        }
        // Menu-item: About
        private void MenuItemAboutPage_Click(object sender, EventArgs e)
        {
            MessageBox.Show(mViewModel.GetAboutText());
        }
        private void LP_ProfileNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ProfileUpdateProgress.IsIndeterminate = true;
            LP_ProfileNames.IsHitTestVisible = false;
            LP_ProfileNames.Opacity = 0.25;
            mViewModel.ProfileNamesSelectionChanged( LP_ProfileNames.SelectedIndex );
            // Detaching here keeps the ItemsSource swap below, or other programmatic changes, from
            // re-entering this handler; the next tap reattaches it.
            LP_ProfileNames.SelectionChanged -= new SelectionChangedEventHandler(LP_ProfileNames_SelectionChanged);
            if (model.ErrorText != null)
            {
                LP_ProfileNames.IsHitTestVisible = false;
                LP_ProfileNames.ItemsSource = noOperator;
                listCount = 1;
            }
        }
        public void UpdateCompleted()
        {
            ProfileUpdateProgress.IsIndeterminate = false;
            // With one entry, the placeholder or a single operator, there is nothing to choose, so
            // the picker stays locked.
            LP_ProfileNames.IsHitTestVisible = listCount == 1 ? false : true;
            LP_ProfileNames.Opacity = 1;
        }
        private void LP_ProfileNames_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Removing before adding keeps at most one subscription however many taps arrive.
            LP_ProfileNames.SelectionChanged -= new SelectionChangedEventHandler(LP_ProfileNames_SelectionChanged);
            LP_ProfileNames.SelectionChanged += new SelectionChangedEventHandler(LP_ProfileNames_SelectionChanged);
        }
    }
}
