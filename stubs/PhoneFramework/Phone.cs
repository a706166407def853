// Stand-in for the phone's Silverlight framework: the phone's pages, frame and navigation, the
// application bar and lifetime service, and the device and interop helpers that the app calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; }

        public Uri Uri { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }

    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public void GoBack() => frame.GoBack();
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public ApplicationBar ApplicationBar { get; set; }

        public NavigationService NavigationService { get; internal set; }
    }

    /// <summary>
    /// Shows one page at a time: Navigate makes the page that the XAML at the URI names in its
    /// x:Class, GoBack shows the page before it again. Each page shown raises Navigated, then the
    /// page's Loaded.
    /// </summary>
    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Stack<KeyValuePair<Uri, object>> backStack = new Stack<KeyValuePair<Uri, object>>();
        private Uri source;

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        public object Content { get; private set; }

        public bool CanGoBack => backStack.Count > 0;

        public bool Navigate(Uri uri)
        {
            PhoneApplicationPage page;
            try
            {
                Assembly assembly = Application.Current.GetType().Assembly;
                XElement xaml = XamlLoader.Read(assembly, uri);
                page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType((string)xaml.Attribute(XamlLoader.X + "Class"), true));
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException)
                    ex = ex.InnerException;
                var failed = new NavigationFailedEventArgs(uri, ex);
                NavigationFailed?.Invoke(this, failed);
                if (!failed.Handled)
                    throw ex;
                return false;
            }
            if (Content != null)
                backStack.Push(new KeyValuePair<Uri, object>(source, Content));
            Show(uri, page);
            return true;
        }

        public void GoBack()
        {
            var previous = backStack.Pop();
            Show(previous.Key, previous.Value);
        }

        private void Show(Uri uri, object content)
        {
            var page = (PhoneApplicationPage)content;
            source = uri;
            Content = page;
            page.NavigationService = new NavigationService(this);
            Navigated?.Invoke(this, new NavigationEventArgs(page, uri));
            page.RaiseLoaded();
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum ApplicationBarMode
    {
        Default,
        Minimized,
    }

    public class ApplicationBar
    {
        public bool IsVisible { get; set; } = true;

        public bool IsMenuEnabled { get; set; } = true;

        public ApplicationBarMode Mode { get; set; }

        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public event EventHandler Click;

        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Tells the app of its lifetime; the shell raises the events.
    /// </summary>
    public class PhoneApplicationService
    {
        public event EventHandler<LaunchingEventArgs> Launching;

        // The host stand-in never switches the app away, so these two are never raised.
#pragma warning disable CS0067
        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;
#pragma warning restore CS0067

        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());

        internal void RaiseClosing() => Closing?.Invoke(this, new ClosingEventArgs());
    }
}

namespace Microsoft.Devices
{
    public enum DeviceType
    {
        Emulator,
        Device,
    }

    public static class Environment
    {
        /// <summary>
        /// The app runs as on a phone, with its drivers.
        /// </summary>
        public static DeviceType DeviceType => DeviceType.Device;
    }
}

namespace Microsoft.Phone.InteropServices
{
    public static class Devices
    {
        public static void Initialize()
        {
        }
    }

    /// <summary>
    /// The drivers' classes are compiled into the app here, so registering one always succeeds.
    /// </summary>
    public static class ComBridge
    {
        public static uint RegisterComDll(string componentDllName, Guid classId) => 0;
    }
}
