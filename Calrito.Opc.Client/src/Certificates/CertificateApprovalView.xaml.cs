using System.Windows;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client.Certificates
{
    /// <summary>
    /// Asks the user whether to trust a server certificate; OK closes it with DialogResult true,
    /// Cancel with false.
    /// </summary>
    public partial class CertificateApprovalView : Window, IView<ICertificateApprovalViewModel>
    {
        private readonly ICertificateApprovalViewModel _viewModel;

        public CertificateApprovalView(ICertificateApprovalViewModel viewModel)
        {
            _viewModel = viewModel;
            InitializeComponent();
            DialogViewCloser.Attach(this, viewModel);
        }

        public ICertificateApprovalViewModel ViewModel
        {
            get { return _viewModel; }
        }

        object IView.ViewModel
        {
            get { return _viewModel; }
        }
    }
}
