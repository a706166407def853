// What the phone SDK generates from App.xaml when it builds; no XAML compiler runs here.
using System;
using System.Windows;

namespace ADC
{
    public partial class App
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/ADC;component/App.xaml", UriKind.Relative));
        }
    }
}
