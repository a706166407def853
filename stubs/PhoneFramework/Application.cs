// Stand-in for the phone's Silverlight framework, a host that doesn't run here: only the types and
// members that the app and its XAML use. No layout, styles or drawing; a message box prints to the
// console. The phone's shell (stubs/PhoneHost) raises what the user does through the internal members.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class UIElement
    {
        public double Opacity { get; set; } = 1;

        public bool IsHitTestVisible { get; set; } = true;

        public event EventHandler<System.Windows.Input.GestureEventArgs> Tap;

        internal void RaiseTap() => Tap?.Invoke(this, new System.Windows.Input.GestureEventArgs());
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>
        /// The elements that the XAML names, in the order of the document.
        /// </summary>
        internal readonly List<KeyValuePair<string, object>> NamedElements = new List<KeyValuePair<string, object>>();

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            foreach (var named in NamedElements)
                if (named.Key == name)
                    return named.Value;
            return null;
        }

        internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }

    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
        }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e) => UnhandledException?.Invoke(this, e);

        /// <summary>
        /// Reads the component's XAML from its assembly and fills the component from it.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel,
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel,
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine($"MessageBox [{caption}]: {messageBoxText}");
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}
