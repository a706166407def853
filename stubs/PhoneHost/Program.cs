// Stand-in for the phone's shell, the host program that starts the app; it does the shell's part and
// no more. It creates the App, raises Launching, navigates the frame to the manifest's
// NavigationPage, all on one UI thread whose SynchronizationContext brings the app's background
// work back to it, as on the phone. Then it reads the user's actions from standard input, one a
// line, and after each, once pending work has finished, prints the page. An unhandled exception goes
// to Application.UnhandledException; when the app doesn't handle it, the app closes.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    class Program
    {
        const string Actions = "tap NAME | select NAME INDEX | type NAME TEXT | click NAME | menu TEXT | go URI | back";

        static readonly UiThread ui = new UiThread();
        static ADC.App app;

        static int Main()
        {
            // The app reads its database and manifest from its install folder.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            SynchronizationContext.SetSynchronizationContext(ui);
            string page = (string)XDocument.Load("WMAppManifest.xml").Descendants("DefaultTask").First().Attribute("NavigationPage");
            PhoneApplicationService service = null;
            Run(() =>
            {
                app = new ADC.App();
                service = app.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().First();
                service.RaiseLaunching();
                app.RootFrame.Navigate(new Uri("/" + page, UriKind.Relative));
            });
            Print();
            Console.WriteLine("Actions: " + Actions);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                string[] words = line.Trim().Split(' ', 2);
                if (words[0] == "back" && !app.RootFrame.CanGoBack)
                    break;
                Run(() => Act(words[0], words.Length > 1 ? words[1] : ""));
                Print();
            }
            Run(() => service.RaiseClosing());
            return 0;
        }

        static void Act(string verb, string argument)
        {
            var page = (PhoneApplicationPage)app.RootFrame.Content;
            string[] parts = argument.Split(' ', 2);
            string rest = parts.Length > 1 ? parts[1] : "";
            switch (verb)
            {
                case "tap":
                    Touch<UIElement>(page, parts[0])?.RaiseTap();
                    break;
                case "select":
                    ListPicker picker = Touch<ListPicker>(page, parts[0]);
                    if (picker != null)
                        picker.SelectedIndex = int.Parse(rest);
                    break;
                case "type":
                    TextBox box = Touch<TextBox>(page, parts[0]);
                    if (box != null)
                        box.Text = rest;
                    break;
                case "click":
                    Touch<Button>(page, parts[0])?.RaiseClick();
                    break;
                case "menu":
                    page.ApplicationBar?.MenuItems.OfType<ApplicationBarMenuItem>().FirstOrDefault(item => item.Text == argument)?.RaiseClick();
                    break;
                case "go":
                    app.RootFrame.Navigate(new Uri(argument, UriKind.Relative));
                    break;
                case "back":
                    app.RootFrame.GoBack();
                    break;
                default:
                    Console.WriteLine("Actions: " + Actions);
                    break;
            }
        }

        /// <summary>
        /// The named element, when it is of the type and takes touch.
        /// </summary>
        static T Touch<T>(PhoneApplicationPage page, string name) where T : UIElement
        {
            var element = page.FindName(name) as T;
            if (element == null)
                Console.WriteLine($"No {typeof(T).Name} named {name}");
            else if (!element.IsHitTestVisible)
            {
                Console.WriteLine($"{name} takes no touch");
                return null;
            }
            return element;
        }

        /// <summary>
        /// Runs the action, then the work that it left pending; an exception goes to the app.
        /// </summary>
        static void Run(Action action)
        {
            try
            {
                action();
                ui.RunPending();
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException)
                    ex = ex.InnerException;
                var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
                app?.RaiseUnhandledException(args);
                if (!args.Handled)
                {
                    Console.WriteLine("Unhandled exception, the app closes: " + ex);
                    Environment.Exit(1);
                }
                ui.RunPending();
            }
        }

        static void Print()
        {
            var page = (PhoneApplicationPage)app.RootFrame.Content;
            Console.WriteLine($"[{page.GetType().Name}]");
            foreach (var named in page.NamedElements)
            {
                string shown;
                switch (named.Value)
                {
                    case TextBlock block: shown = block.Text; break;
                    case TextBox box: shown = "[" + box.Text + "]"; break;
                    case Button button: shown = "(" + button.Content + ")"; break;
                    case ProgressBar bar: shown = bar.IsIndeterminate ? "progress running" : "progress stopped"; break;
                    case ListPicker picker: shown = picker.Header + " " + Items(picker); break;
                    default: continue;
                }
                Console.WriteLine($"  {named.Key}: {shown}{(((UIElement)named.Value).IsHitTestVisible ? "" : " (takes no touch)")}");
            }
        }

        /// <summary>
        /// The picker's items as its item template shows them, by their Name; the selected one marked.
        /// </summary>
        static string Items(ListPicker picker)
        {
            return string.Join(" | ", picker.ItemsSource.Cast<object>().Select((item, index) =>
                (index == picker.SelectedIndex ? "*" : "") + index + " " + (item.GetType().GetProperty("Name")?.GetValue(item) ?? item)));
        }
    }

    /// <summary>
    /// The UI thread's queue: work posted to it runs when the host runs what is pending, and
    /// RunPending waits for the operations still running elsewhere, such as a BackgroundWorker's.
    /// </summary>
    class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int operations;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public override SynchronizationContext CreateCopy() => this;

        public void RunPending()
        {
            while (queue.TryTake(out Action work, Volatile.Read(ref operations) > 0 ? 50 : 0) || Volatile.Read(ref operations) > 0 || queue.Count > 0)
                work?.Invoke();
        }
    }
}
