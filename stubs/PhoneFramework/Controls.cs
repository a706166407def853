// Stand-in for the phone's Silverlight framework: the controls that the app's pages use, with the
// toolkit's ListPicker. They hold their state; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public class Button : Control
    {
        public object Content { get; set; }

        public event RoutedEventHandler Click;

        internal void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList RemovedItems { get; }

        public IList AddedItems { get; }
    }
}

namespace Microsoft.Phone.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// The toolkit's picker: new items select the first one, and every change of the selection,
    /// by code or by the user, raises SelectionChanged.
    /// </summary>
    public class ListPicker : Control
    {
        private IList items = new List<object>();
        private int selectedIndex = -1;

        public object Header { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// ItemsSource here returns the stub's own copy of the items, taken when it is set, so
        /// later changes to an observable source are never seen, and setting null throws;
        /// Silverlight keeps the source itself, follows its changes and accepts null.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return items; }
            set
            {
                object removed = SelectedItem;
                items = new List<object>();
                foreach (object item in value)
                    items.Add(item);
                selectedIndex = items.Count > 0 ? 0 : -1;
                if (!Equals(removed, SelectedItem))
                    RaiseSelectionChanged(removed);
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < -1 || value >= items.Count)
                    throw new ArgumentOutOfRangeException(nameof(value));
                if (value == selectedIndex)
                    return;
                object removed = SelectedItem;
                selectedIndex = value;
                RaiseSelectionChanged(removed);
            }
        }

        public object SelectedItem => selectedIndex < 0 ? null : items[selectedIndex];

        private void RaiseSelectionChanged(object removed)
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(
                removed == null ? new object[0] : new[] { removed },
                SelectedItem == null ? new object[0] : new[] { SelectedItem }));
        }
    }
}
