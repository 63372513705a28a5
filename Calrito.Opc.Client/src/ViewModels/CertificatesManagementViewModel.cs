/*
 * Manages the toolkit's trusted and rejected certificate stores in a dialog. BeginEdit clears the
 * chosen certificate and the status, then lists the subjects found in both store directories.
 * Opening a file loads the certificate through SetCertificate, which also refreshes
 * CertificateText and the enabled state of Trust and Reject. Store then adds the certificate to
 * one store through the security configuration and reads both lists again.
 */
namespace Calrito.Opc.Client.ViewModels
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;

    using Microsoft.Practices.Prism.Commands;

    using Calrito.Opc.Client.Interfaces.Services.DialogService;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Toolkit;

    /// <summary>
    /// Lists the toolkit's trusted and rejected server certificates and puts a certificate read
    /// from a file into one of the two stores.
    /// </summary>
    public class CertificatesManagementViewModel : BaseViewModel, ICertificatesManagementViewModel
    {
        private readonly IDialogService _dialogService;
        /// <summary>
        /// The certificate loaded from a file, or null; Trust and Reject can run only while it is
        /// set.
        /// </summary>
        private X509Certificate2 _certificate;
        private string _status;

        public CertificatesManagementViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;
            Title = ResTexts.MnuSettingsManageCertificatesTxt.Replace("_", string.Empty);
            OpenCertificateCommand = new DelegateCommand<object>(ExecuteOpenCertificateCommand);
            // WPF asks this predicate again only when SetCertificate raises CanExecuteChanged, so
            // _certificate must change only through SetCertificate.
            TrustCommand = new DelegateCommand<object>(argument => Store(true), argument => _certificate != null);
            RejectCommand = new DelegateCommand<object>(argument => Store(false), argument => _certificate != null);
            // Close has no cancel path because Store changes the stores at once, so there is
            // nothing to undo.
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
        /// Subjects of the certificates in the trusted store.
        /// </summary>
        public List<string> TrustedCertificates { get; private set; }

        /// <summary>
        /// Subjects of the certificates in the rejected store.
        /// </summary>
        public List<string> RejectedCertificates { get; private set; }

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
            // Clears what an earlier showing left before the store lists are read.
            SetCertificate(null);
            Status = string.Empty;
            ReadStores();
        }

        void ExecuteOpenCertificateCommand(object argument)
        {
            var descriptor = new FileDialogDescriptor { Filter = "Certificates|*.der;*.cer;*.crt", Title = Title };
            // A cancelled file dialog keeps the current certificate and status.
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
            // _certificate is non-null here because the commands' predicate requires it, and the
            // certificate stays selected after storing.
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
            // The lists are read again so they show the added certificate.
            ReadStores();
        }

        void ReadStores()
        {
            TrustedCertificates = ReadStore(Application.Configuration.Security.TrustedStorePath);
            RejectedCertificates = ReadStore(Application.Configuration.Security.RejectedStorePath);
            // The list setters raise nothing, so bound lists refresh only through these calls.
            OnPropertyChanged("TrustedCertificates");
            OnPropertyChanged("RejectedCertificates");
        }

        static List<string> ReadStore(string storePath)
        {
            // A store path that is null, empty or not an existing directory gives an empty list.
            if (string.IsNullOrEmpty(storePath) || !Directory.Exists(storePath))
            {
                return new List<string>();
            }
            // Only .der files are listed, and each is loaded to read its subject.
            return Directory.GetFiles(storePath, "*.der").Select(file => new X509Certificate2(file).Subject).ToList();
        }

        /// <summary>
        /// This is the only place _certificate changes, which keeps the text and both commands in
        /// step.
        /// </summary>
        void SetCertificate(X509Certificate2 certificate)
        {
            _certificate = certificate;
            OnPropertyChanged("CertificateText");
            TrustCommand.RaiseCanExecuteChanged();
            RejectCommand.RaiseCanExecuteChanged();
        }
    }
}
