namespace Calrito.Opc.Client.UIModel.ActiPro
{
    #region Using Directives

    using System.Collections;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;

    using ActiproSoftware.Windows.Controls.Docking;

    using Calrito.Opc.Client.UIModel.MVVM;

    #endregion

    /// <summary>
    /// Keeps the documents and tool windows of a DockSite in step with two view model collections:
    /// each view model gets a window named and titled after it, removing it removes the window, and
    /// a window the user closes takes its view model out of the collection.
    /// </summary>
    public static class DockSiteViewModelBehavior
    {
        public static readonly DependencyProperty DocumentItemsSourceProperty = DependencyProperty.RegisterAttached(
            "DocumentItemsSource", typeof(IList), typeof(DockSiteViewModelBehavior), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty ToolItemsSourceProperty = DependencyProperty.RegisterAttached(
            "ToolItemsSource", typeof(IList), typeof(DockSiteViewModelBehavior), new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// True while a layout is loaded: windows it closes leave their view models in place, the
        /// shell aligns the collections after the load.
        /// </summary>
        public static bool IsLoadLayout { get; set; }

        public static IList GetDocumentItemsSource(DependencyObject dockSite)
        {
            return (IList)dockSite.GetValue(DocumentItemsSourceProperty);
        }

        public static void SetDocumentItemsSource(DependencyObject dockSite, IList value)
        {
            dockSite.SetValue(DocumentItemsSourceProperty, value);
        }

        public static IList GetToolItemsSource(DependencyObject dockSite)
        {
            return (IList)dockSite.GetValue(ToolItemsSourceProperty);
        }

        public static void SetToolItemsSource(DependencyObject dockSite, IList value)
        {
            dockSite.SetValue(ToolItemsSourceProperty, value);
        }

        static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dockSite = (DockSite)d;
            var windows = e.Property == DocumentItemsSourceProperty ? dockSite.Documents : dockSite.ToolWindows;

            var oldItems = e.OldValue as INotifyCollectionChanged;
            if (oldItems != null)
            {
                oldItems.CollectionChanged -= Synchronizer.Get(dockSite, windows).OnCollectionChanged;
            }

            var synchronizer = Synchronizer.Get(dockSite, windows);
            synchronizer.Reset((IList)e.NewValue);
            var newItems = e.NewValue as INotifyCollectionChanged;
            if (newItems != null)
            {
                newItems.CollectionChanged += synchronizer.OnCollectionChanged;
            }

            dockSite.WindowClosed -= DockSite_WindowClosed;
            dockSite.WindowClosed += DockSite_WindowClosed;
        }

        static void DockSite_WindowClosed(object sender, DockingWindowEventArgs e)
        {
            if (IsLoadLayout)
            {
                return;
            }

            var dockSite = (DockSite)sender;
            var viewModel = e.Window.Content;
            foreach (var items in new[] { GetDocumentItemsSource(dockSite), GetToolItemsSource(dockSite) })
            {
                if (items != null && items.Contains(viewModel))
                {
                    items.Remove(viewModel);
                    var baseViewModel = viewModel as BaseViewModel;
                    if (baseViewModel != null)
                    {
                        baseViewModel.RequestCloseViews();
                    }
                }
            }
        }

        static DockingWindow CreateWindow(object viewModel)
        {
            var baseViewModel = viewModel as BaseViewModel;
            return new DockingWindow
                {
                    Name = baseViewModel != null ? baseViewModel.Name : string.Empty,
                    Title = baseViewModel != null ? baseViewModel.Title : viewModel.ToString(),
                    Content = viewModel
                };
        }

        /// <summary>
        /// Mirrors one view model collection into one window collection of a dock site.
        /// </summary>
        class Synchronizer
        {
            private static readonly DependencyProperty DocumentsSynchronizerProperty = DependencyProperty.RegisterAttached(
                "DocumentsSynchronizer", typeof(Synchronizer), typeof(DockSiteViewModelBehavior));

            private static readonly DependencyProperty ToolsSynchronizerProperty = DependencyProperty.RegisterAttached(
                "ToolsSynchronizer", typeof(Synchronizer), typeof(DockSiteViewModelBehavior));

            private readonly System.Collections.ObjectModel.ObservableCollection<DockingWindow> _windows;

            Synchronizer(System.Collections.ObjectModel.ObservableCollection<DockingWindow> windows)
            {
                _windows = windows;
            }

            internal static Synchronizer Get(DockSite dockSite, System.Collections.ObjectModel.ObservableCollection<DockingWindow> windows)
            {
                var property = windows == dockSite.Documents ? DocumentsSynchronizerProperty : ToolsSynchronizerProperty;
                var synchronizer = (Synchronizer)dockSite.GetValue(property);
                if (synchronizer == null)
                {
                    synchronizer = new Synchronizer(windows);
                    dockSite.SetValue(property, synchronizer);
                }
                return synchronizer;
            }

            internal void Reset(IList items)
            {
                _windows.Clear();
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        _windows.Add(CreateWindow(item));
                    }
                }
            }

            internal void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    Reset((IList)sender);
                    return;
                }

                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        var window = _windows.FirstOrDefault(t => t.Content == item);
                        if (window != null)
                        {
                            _windows.Remove(window);
                        }
                    }
                }

                if (e.NewItems != null)
                {
                    var index = e.NewStartingIndex;
                    foreach (var item in e.NewItems)
                    {
                        var window = CreateWindow(item);
                        if (index >= 0 && index <= _windows.Count)
                        {
                            _windows.Insert(index++, window);
                        }
                        else
                        {
                            _windows.Add(window);
                        }
                    }
                }
            }
        }
    }
}
