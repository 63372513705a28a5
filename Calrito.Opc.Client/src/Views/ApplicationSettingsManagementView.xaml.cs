/*
 * Dialog window for the settings view model. It keeps the view model for both IView members and
 * lets DialogViewCloser set it as DataContext and close the window on request.
 */
using System.Windows;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Views
{
    public partial class ApplicationSettingsManagementView : Window, IView<IApplicationSettingsManagementViewModel>
    {
        private readonly IApplicationSettingsManagementViewModel _viewModel;

        public ApplicationSettingsManagementView(IApplicationSettingsManagementViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            // The window closes with the view model's ShowDialogResult as its DialogResult, for
            // example false after Cancel.
            DialogViewCloser.Attach(this, viewModel);
        }

        public IApplicationSettingsManagementViewModel ViewModel
        {
            get { return _viewModel; }
        }

        object IView.ViewModel
        {
            get { return _viewModel; }
        }
    }
}
