/*
 * Both file dialogs are built from a descriptor and shown modally over the main window by
 * ShowFileDialog, which writes the chosen path back into the descriptor; the message box maps its
 * result onto the program's own DialogResult.
 */
namespace Calrito.Opc.Client.Model.Implementations
{
    using System.Windows;

    using Microsoft.Win32;

    using Calrito.Opc.Client.Interfaces.Services.DialogService;

    /// <summary>
    /// File dialogs and confirmation boxes over the main window.
    /// </summary>
    public class DialogService : IDialogService
    {
        public bool ShowOpenFileDialog(FileDialogDescriptor descriptor)
        {
            // A null FileName or DefaultExt in the descriptor is passed as empty text.
            var dialog = new OpenFileDialog { Filter = descriptor.Filter, Title = descriptor.Title, FileName = descriptor.FileName ?? string.Empty, DefaultExt = descriptor.DefaultExt ?? string.Empty };
            return ShowFileDialog(dialog, descriptor);
        }

        public bool ShowSaveFileDialog(FileDialogDescriptor descriptor)
        {
            var dialog = new SaveFileDialog { Filter = descriptor.Filter, Title = descriptor.Title, FileName = descriptor.FileName ?? string.Empty, DefaultExt = descriptor.DefaultExt ?? string.Empty };
            return ShowFileDialog(dialog, descriptor);
        }

        public DialogResult ShowMessageBoxConfirmYesNoCancel(string message, string caption)
        {
            // Yes and No map one to one; Cancel, or closing the box without a choice, falls to the
            // default and gives Cancel, so None is never returned.
            switch (MessageBox.Show(Application.Current.MainWindow, message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    return DialogResult.Yes;
                case MessageBoxResult.No:
                    return DialogResult.No;
                default:
                    return DialogResult.Cancel;
            }
        }

        static bool ShowFileDialog(FileDialog dialog, FileDialogDescriptor descriptor)
        {
            // ShowDialog returns a nullable bool; both false and null count as cancelled, and the
            // descriptor keeps its old FileName.
            if (dialog.ShowDialog(Application.Current.MainWindow) != true)
            {
                return false;
            }
            descriptor.FileName = dialog.FileName;
            return true;
        }
    }
}
