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

        /// <summary>
        /// The shell sets each collection once and then only adds and removes view models, so
        /// windows are added at the end and removed by their view model.
        /// </summary>
        static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dockSite = (DockSite)d;
            var windows = e.Property == DocumentItemsSourceProperty ? dockSite.Documents : dockSite.ToolWindows;
            var items = (IList)e.NewValue;

            windows.Clear();
            foreach (var item in items)
            {
                windows.Add(CreateWindow(item));
            }

            ((INotifyCollectionChanged)items).CollectionChanged += (sender, args) =>
                {
                    if (args.OldItems != null)
                    {
                        foreach (var item in args.OldItems)
                        {
                            var window = windows.FirstOrDefault(t => t.Content == item);
                            if (window != null)
                            {
                                windows.Remove(window);
                            }
                        }
                    }

                    if (args.NewItems != null)
                    {
                        foreach (var item in args.NewItems)
                        {
                            windows.Add(CreateWindow(item));
                        }
                    }
                };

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
                    ((BaseViewModel)viewModel).RequestCloseViews();
                }
            }
        }

        static DockingWindow CreateWindow(object viewModel)
        {
            var baseViewModel = (BaseViewModel)viewModel;
            return new DockingWindow { Name = baseViewModel.Name, Title = baseViewModel.Title, Content = viewModel };
        }
    }
}
