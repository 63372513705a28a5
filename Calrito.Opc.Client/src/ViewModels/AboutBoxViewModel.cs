namespace Calrito.Opc.Client.ViewModels
{
    using System.Diagnostics;
    using System.Reflection;

    using Microsoft.Practices.Prism.Commands;

    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;

    /// <summary>
    /// The program's name, version and copyright, read from its assembly file.
    /// </summary>
    public class AboutBoxViewModel : BaseViewModel, IAboutBoxViewModel
    {
        public AboutBoxViewModel()
        {
            Title = ResTexts.MnuHelpAboutTxt.Replace("_", string.Empty);
            OkCommand = new DelegateCommand<object>(argument =>
                {
                    // This is set before the close request because the dialog closer reads
                    // ShowDialogResult: a value of true makes it set the window's DialogResult
                    // instead of simply closing the window.
                    ShowDialogResult = true;
                    RequestCloseViews();
                });
        }

        public DelegateCommand<object> OkCommand { get; private set; }

        public string ProductName { get; private set; }

        public string Version { get; private set; }

        public string Copyright { get; private set; }

        public void Initialize(string assemblyPath)
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(assemblyPath);
            // An empty product name in the file falls back to the shell title.
            ProductName = string.IsNullOrEmpty(versionInfo.ProductName) ? ResTexts.ShellTitle : versionInfo.ProductName;
            Version = AssemblyName.GetAssemblyName(assemblyPath).Version.ToString();
            Copyright = versionInfo.LegalCopyright;
            // The setters are private and raise nothing, so a null property name tells the
            // bindings that every property changed.
            OnPropertyChanged(null);
        }
    }
}
