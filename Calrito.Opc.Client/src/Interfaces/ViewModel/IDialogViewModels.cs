namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    using Calrito.Opc.Ua.Toolkit;

    public interface ICertificateApprovalViewModel
    {
        string Message { get; set; }

        CertificateValidationOption SelectedCertificateApproval { get; }

        void BeginEdit();
    }

    public interface ICertificatesManagementViewModel
    {
        void BeginEdit();
    }

    public interface IApplicationSettingsManagementViewModel
    {
        void BeginEdit();
    }

    public interface IAboutBoxViewModel
    {
        /// <summary>
        /// Reads the program's name, version and copyright from the assembly file at the given path.
        /// </summary>
        void Initialize(string assemblyPath);

        void BeginEdit();
    }
}
