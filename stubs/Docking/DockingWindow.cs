// Stand-in for the docking library's DockingWindow: a tab with a title and a close button, open or closed in its DockSite.
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    public class DockingWindow : TabItem
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(DockingWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(DockingWindow), new PropertyMetadata(true, OnIsOpenChanged));

        public DockingWindow()
        {
            var title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            title.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Title") { Source = this });
            var close = new Button { Content = "x", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0) };
            close.Click += (sender, e) => IsOpen = false;
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(title);
            header.Children.Add(close);
            Header = header;
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        internal DockSite DockSite { get; set; }

        /// <summary>
        /// Opens the window if it is closed and brings it to the front of its tab group.
        /// </summary>
        public void Activate()
        {
            IsOpen = true;
            IsSelected = true;
        }

        static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (DockingWindow)d;
            if (window.DockSite != null)
            {
                window.DockSite.OnWindowOpenChanged(window);
            }
        }
    }
}
