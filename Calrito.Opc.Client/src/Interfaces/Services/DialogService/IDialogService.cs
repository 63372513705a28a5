namespace Calrito.Opc.Client.Interfaces.Services.DialogService
{
    public enum DialogResult
    {
        None,
        Yes,
        No,
        Cancel,
    }

    /// <summary>
    /// What a file dialog shows; FileName holds the chosen file after the dialog.
    /// </summary>
    public class FileDialogDescriptor
    {
        public string Filter { get; set; }

        public string Title { get; set; }

        public string FileName { get; set; }

        public string DefaultExt { get; set; }
    }

    public interface IDialogService
    {
        bool ShowOpenFileDialog(FileDialogDescriptor descriptor);

        bool ShowSaveFileDialog(FileDialogDescriptor descriptor);

        DialogResult ShowMessageBoxConfirmYesNoCancel(string message, string caption);
    }
}
