namespace Calrito.Opc.Client.ViewModels
{
    using System.Security.Cryptography.X509Certificates;

    using Microsoft.Practices.Prism.Commands;

    using Calrito.Opc.Client.Interfaces.Services.DialogService;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Toolkit;

    /// <summary>
    /// Puts a server certificate read from a file into the toolkit's trusted or rejected store.
    /// </summary>
    public class CertificatesManagementViewModel : BaseViewModel, ICertificatesManagementViewModel
    {
        private readonly IDialogService _dialogService;
        private X509Certificate2 _certificate;
        private string _status;

        public CertificatesManagementViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;
            Title = ResTexts.MnuSettingsManageCertificatesTxt.Replace("_", string.Empty);
            OpenCertificateCommand = new DelegateCommand<object>(ExecuteOpenCertificateCommand);
            TrustCommand = new DelegateCommand<object>(argument => Store(true), argument => _certificate != null);
            RejectCommand = new DelegateCommand<object>(argument => Store(false), argument => _certificate != null);
            CloseCommand = new DelegateCommand<object>(argument =>
                {
                    ShowDialogResult = true;
                    RequestCloseViews();
                });
        }

        public DelegateCommand<object> OpenCertificateCommand { get; private set; }

        public DelegateCommand<object> TrustCommand { get; private set; }

        public DelegateCommand<object> RejectCommand { get; private set; }

        public DelegateCommand<object> CloseCommand { get; private set; }

        /// <summary>
        /// Subject, issuer and validity of the certificate read, or empty.
        /// </summary>
        public string CertificateText
        {
            get { return _certificate != null ? _certificate.ToString() : string.Empty; }
        }

        public string Status
        {
            get { return _status; }
            private set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public override void BeginEdit()
        {
            base.BeginEdit();
            SetCertificate(null);
            Status = string.Empty;
        }

        void ExecuteOpenCertificateCommand(object argument)
        {
            var descriptor = new FileDialogDescriptor { Filter = "Certificates|*.der;*.cer;*.crt", Title = Title };
            if (!_dialogService.ShowOpenFileDialog(descriptor))
            {
                return;
            }
            try
            {
                SetCertificate(new X509Certificate2(descriptor.FileName));
                Status = string.Empty;
            }
            catch (System.Security.Cryptography.CryptographicException exc)
            {
                SetCertificate(null);
                Status = exc.Message;
            }
        }

        void Store(bool trusted)
        {
            if (trusted)
            {
                Application.Configuration.Security.AddCertificateToTrustStore(_certificate);
                Status = "Trusted: " + _certificate.Subject;
            }
            else
            {
                Application.Configuration.Security.AddCertificateToRejectedStore(_certificate);
                Status = "Rejected: " + _certificate.Subject;
            }
        }

        void SetCertificate(X509Certificate2 certificate)
        {
            _certificate = certificate;
            OnPropertyChanged("CertificateText");
            TrustCommand.RaiseCanExecuteChanged();
            RejectCommand.RaiseCanExecuteChanged();
        }
    }
}
