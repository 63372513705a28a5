/*
 * Hosts the main window around the docking site and binds it to the shared ShellViewModel. On load
 * it applies the saved docking layout, falling back to a default layout embedded in the assembly,
 * and then makes the view model's document and tool lists match the windows that layout produced.
 * On closing it asks the view model to close the project, cancelling the close if that fails, and
 * saves the layout. Restoring the default first resets the view model's documents and tools, then
 * reloads the embedded layout. Layout errors are logged and never rethrown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using Calrito.Opc.Client.ControlLibrary;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.ActiPro;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Toolkit;

namespace Calrito.Opc.Client
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window, IView<IShellViewModel>
    {
        /// <summary>
        /// The same object is returned by ShellViewModel and by both IView.ViewModel properties.
        /// </summary>
        ShellViewModel _shellViewModel;
        DockSiteLayoutSerializer layoutSerializer;

        public Shell(ShellViewModel shellViewModel)
        {
            this._shellViewModel = shellViewModel;
            InitializeComponent();
            this.Icon = BitmapFrame.Create(new Uri("pack://application:,,,/Calrito.Opc.Client.Images;component/ImagesForModules/Calrito.ico", UriKind.RelativeOrAbsolute));
            this.DataContext = shellViewModel;
            // The help provider gets the docking site in the constructor, before the window is
            // loaded.
            shellViewModel.HelpProvider.DockSite = dockSite;
            Loaded += OnLoaded;
        }

        public ShellViewModel ShellViewModel
        {
            get
            {
                return _shellViewModel;
            }
        }

        IShellViewModel IView<IShellViewModel>.ViewModel
        {
            get { return _shellViewModel; }
        }

        object IView.ViewModel
        {
            get { return _shellViewModel; }
        }

        /// <summary>
        /// load shell
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            //load layout form
            LoadLayout(Model.ApplicationManagement.FilePathLayout);

            // Queued on the dispatcher so the first document is activated after the Loaded
            // handling and layout load have finished; nothing happens if the layout has no
            // documents.
            Dispatcher.BeginInvoke(DispatcherPriority.Send,
                new DispatcherOperationCallback(arg =>
                {
                    if (this.dockSite.Documents.Count > 0)
                    {
                        this.dockSite.Documents[0].Activate();
                    }
                    return null;
                }),
                null);
        }

        /// <summary>
        /// Cancel is set from CloseProject's result, but the layout is saved even when the close is
        /// cancelled.
        /// </summary>
        void CancelEventHandler(object sender, System.EventArgs e)
        {
            ((CancelEventArgs)e).Cancel = !_shellViewModel.CloseProject();

            //save layout form
            SaveLayout(Model.ApplicationManagement.FilePathLayout);
        }

        void RestoreToDefault_Click(object sender, RoutedEventArgs e)
        {
            // The view model restores its collections first; passing null makes LoadLayout use the
            // embedded default layout.
            _shellViewModel.RestoreDocumentsAndTools();

            // load layout form
            LoadLayout(null);
        }

        private void LoadLayout(string filePath)
        {
            try
            {
                if (layoutSerializer == null)
                {
                    layoutSerializer = new DockSiteLayoutSerializer();
                }

                // The flag is raised only while the serializer runs and is cleared in finally,
                // even when loading throws.
                DockSiteViewModelBehavior.IsLoadLayout = true;
                try
                {
                    // A null, empty or missing path falls back to the layout embedded in the
                    // assembly.
                    if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath))
                    {
                        layoutSerializer.LoadFromFile(filePath, dockSite);

                    }
                    else
                    {
                        using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Calrito.Opc.Client.DefaultLayout.xml"))
                        {
                            layoutSerializer.LoadFromStream(stream, this.dockSite);
                        }
                    }
                }
                finally
                {
                    DockSiteViewModelBehavior.IsLoadLayout = false;
                }

                //sinchronize documents from view model with documents from layout
                if (this.dockSite.Documents.Count < _shellViewModel.Documents.Count)
                {
                    bool found;
                    foreach (var item in _shellViewModel.Documents.ToList())
                    {
                        found = false;
                        foreach (DockingWindow window in this.dockSite.Documents)
                        {
                            if (window.Name == (item as BaseViewModel).Name)
                            {
                                found = true;
                            }
                        }
                        if (!found)
                        {
                            _shellViewModel.Documents.Remove(item);
                        }

                    }

                }

                //  sinchronize tools from view model with tools from layout
                for (int i = this.dockSite.ToolWindows.Count - 1; i >= 0; i--)
                {
                    // Walks backwards so removing an entry does not shift indexes still to be
                    // visited; Tools and ToolWindows are removed at the same index. Example: four
                    // tools with index 1 closed removes index 1 from both, then index 0 is
                    // checked.
                    if (!this.dockSite.ToolWindows[i].IsOpen)
                    {
                        this.dockSite.ToolWindows.Remove(this.dockSite.ToolWindows[i]);

                        _shellViewModel.Tools.RemoveAt(i);
                    }
                }

                // Called after both lists are reconciled, so the view model reports the open state
                // the layout left.
                _shellViewModel.ViewsAreOpenPropertiesChanges();
            }
            catch (Exception ex)
            {
                // A failed load is only logged; the window keeps whatever layout was applied
                // before the error.
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.External, "ShellViewModel.LoadLayout", "Load layout error: " + ex.Message, ex);
            }
        }

        private void SaveLayout(string filePath)
        {
            try
            {
                if (layoutSerializer == null)
                {
                    layoutSerializer = new DockSiteLayoutSerializer();
                }
                // Serialization behaviour is set to All before saving.
                layoutSerializer.SerializationBehavior = DockSiteSerializationBehavior.All;

                // A missing file gets its directory and an empty file created first, then the
                // serializer writes the layout into it.
                if (!File.Exists(filePath))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    FileStream file = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write);
                    file.Close();
                    file.Dispose();
                }

                layoutSerializer.SaveToFile(filePath, dockSite);
            }
            catch (Exception ex)
            {
                // A failed save is only logged, so closing the window goes on.
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.External, "ShellViewModel.SaveLayout", "Save layout error: " + ex.Message, ex);
            }
        }
    }
}
