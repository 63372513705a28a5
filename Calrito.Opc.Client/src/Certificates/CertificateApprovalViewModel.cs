/*
 * Backs the certificate approval dialog: it exposes the chosen validation option and a message for
 * binding, and closes its views through OK or Cancel. Both commands run EndEdit first and only set
 * ShowDialogResult and request closing when it succeeds, true for OK and false for Cancel. The
 * caller reads ShowDialogResult and SelectedCertificateApproval after the dialog closes.
 */
using Microsoft.Practices.Prism.Commands;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Toolkit;

namespace Calrito.Opc.Client.Certificates
{
    public class CertificateApprovalViewModel : BaseViewModel, ICertificateApprovalViewModel
    {
        private CertificateValidationOption _selectedCertificateApproval;
        private string _message;

        /// <summary>
        /// Initializes a new instance of the <see cref="CertificateApprovalViewModel"/> class.
        /// </summary>
        public CertificateApprovalViewModel()
        {
            // Preselects AcceptAlways, so pressing OK without changing the choice returns that
            // option.
            this.SelectedCertificateApproval = CertificateValidationOption.AcceptAlways;
            Title = Resources.ResTexts.CertificateValidationTitle;
            OkCommand = new DelegateCommand<object>(ExecuteOkCommand, CanExecuteOkCommand);
            CancelCommand = new DelegateCommand<object>(ExecuteCancelCommand);
        }

        #region Commands

        public DelegateCommand<object> OkCommand { get; private set; }

        private void ExecuteOkCommand(object argument)
        {
            // If EndEdit returns false the dialog stays open and ShowDialogResult keeps its
            // previous value.
            if (EndEdit())
            {
                ShowDialogResult = true;
                RequestCloseViews();
            }
        }

        private bool CanExecuteOkCommand(object argument)
        {
            // Always true, so the OK button is never disabled.
            return true;
        }

        public DelegateCommand<object> CancelCommand { get; private set; }

        private void ExecuteCancelCommand(object argument)
        {
            // Cancel also goes through EndEdit, so a failed EndEdit keeps the dialog open on
            // cancel too.
            if (EndEdit())
            {
                ShowDialogResult = false;
                RequestCloseViews();
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the selected certificate approval.
        /// </summary>
        /// <value>The selected certificate approval.</value>
        public CertificateValidationOption SelectedCertificateApproval
        {
            get { return _selectedCertificateApproval; }
            set
            {
                // PropertyChanged is raised only when the value really changes, so setting the
                // same option again does not notify the bindings.
                if (_selectedCertificateApproval != value)
                {
                    _selectedCertificateApproval = value;
                    OnPropertyChanged("SelectedCertificateApproval");
                }
            }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            get { return _message; }
            set
            {
                // Strings are compared by value, so assigning an equal text raises no
                // notification.
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }
    }
}
