// What the phone SDK generates from MainPage.xaml when it builds; no XAML compiler runs here.
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace ADC
{
    public partial class MainPage
    {
        internal ProgressBar ProfileUpdateProgress;
        internal ListPicker LP_ProfileNames;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/ADC;component/MainPage.xaml", UriKind.Relative));
            this.ProfileUpdateProgress = (ProgressBar)this.FindName("ProfileUpdateProgress");
            this.LP_ProfileNames = (ListPicker)this.FindName("LP_ProfileNames");
        }
    }
}
