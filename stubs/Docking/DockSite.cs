// Stand-in for the docking library's DockSite: tool windows in a tab group on the left, documents in a tab group filling the rest.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    public class DockSite : DockPanel
    {
        private readonly TabControl _toolTabs = new TabControl { Width = 260 };
        private readonly TabControl _documentTabs = new TabControl();

        public DockSite()
        {
            Documents = new ObservableCollection<DockingWindow>();
            ToolWindows = new ObservableCollection<DockingWindow>();
            Documents.CollectionChanged += Windows_CollectionChanged;
            ToolWindows.CollectionChanged += Windows_CollectionChanged;

            SetDock(_toolTabs, Dock.Left);
            Children.Add(_toolTabs);
            Children.Add(_documentTabs);
        }

        /// <summary>
        /// The open documents; a closed document leaves this collection.
        /// </summary>
        public ObservableCollection<DockingWindow> Documents { get; private set; }

        /// <summary>
        /// The tool windows, open or closed; a closed tool window stays here with IsOpen false.
        /// </summary>
        public ObservableCollection<DockingWindow> ToolWindows { get; private set; }

        /// <summary>
        /// Raised after a window was closed, by its close button, by IsOpen or by a layout.
        /// </summary>
        public event EventHandler<DockingWindowEventArgs> WindowClosed;

        void Windows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var tabs = sender == Documents ? _documentTabs : _toolTabs;
            if (e.OldItems != null)
            {
                foreach (DockingWindow window in e.OldItems)
                {
                    window.DockSite = null;
                    tabs.Items.Remove(window);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                tabs.Items.Clear();
            }
            if (e.NewItems != null)
            {
                foreach (DockingWindow window in e.NewItems)
                {
                    window.DockSite = this;
                    if (window.IsOpen)
                    {
                        tabs.Items.Add(window);
                        window.IsSelected = true;
                    }
                }
            }
        }

        internal void OnWindowOpenChanged(DockingWindow window)
        {
            var tabs = Documents.Contains(window) ? _documentTabs : _toolTabs;
            if (window.IsOpen)
            {
                if (!tabs.Items.Contains(window))
                {
                    tabs.Items.Add(window);
                }
                return;
            }

            tabs.Items.Remove(window);
            Documents.Remove(window);
            var handler = WindowClosed;
            if (handler != null)
            {
                handler(this, new DockingWindowEventArgs(window));
            }
        }
    }

    public class DockingWindowEventArgs : EventArgs
    {
        public DockingWindowEventArgs(DockingWindow window)
        {
            Window = window;
        }

        public DockingWindow Window { get; private set; }
    }
}
