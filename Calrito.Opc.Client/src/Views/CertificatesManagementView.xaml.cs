/*
 * Dialog window for the certificates view model, wired like the other dialogs: its DataContext,
 * owner and closing all come from DialogViewCloser.Attach.
 */
using System.Windows;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Views
{
    public partial class CertificatesManagementView : Window, IView<ICertificatesManagementViewModel>
    {
        private readonly ICertificatesManagementViewModel _viewModel;

        public CertificatesManagementView(ICertificatesManagementViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            DialogViewCloser.Attach(this, viewModel);
        }

        public ICertificatesManagementViewModel ViewModel
        {
            get { return _viewModel; }
        }

        /// <summary>
        /// The non-generic IView member returns the same instance as ViewModel.
        /// </summary>
        object IView.ViewModel
        {
            get { return _viewModel; }
        }
    }
}
