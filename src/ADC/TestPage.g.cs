// What the phone SDK generates from TestPage.xaml when it builds; no XAML compiler runs here.
using System;
using System.Windows;
using System.Windows.Controls;

namespace ADC
{
    public partial class TestPage
    {
        internal TextBox MCCInputText;
        internal TextBox MNCInputText;
        internal TextBlock SettingData;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/ADC;component/TestPage.xaml", UriKind.Relative));
            this.MCCInputText = (TextBox)this.FindName("MCCInputText");
            this.MNCInputText = (TextBox)this.FindName("MNCInputText");
            this.SettingData = (TextBlock)this.FindName("SettingData");
        }
    }
}
