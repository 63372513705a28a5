using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Calrito.Opc.Client.Certificates;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.UIModel.MVVM;

namespace Calrito.Opc.Client
{
    public class Bootstrapper : UnityBootstrapper
    {
        Shell _shell;
        protected override DependencyObject CreateShell()
        {
            var splash = new CalritoSplash();
            splash.Show();

            Container.RegisterType<IShellViewModel, ShellViewModel>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IView<IShellViewModel>, Shell>(new ContainerControlledLifetimeManager());

            Container.RegisterType<ICertificateApprovalViewModel, CertificateApprovalViewModel>();
            Container.RegisterType<IView<ICertificateApprovalViewModel>, CertificateApprovalView>();

            _shell = Container.Resolve<Shell>();

            Application.Current.MainWindow = _shell;
            splash.Close();
            _shell.Show();
            return _shell;
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            return new ConfigurationModuleCatalog();
        }

        protected override void InitializeModules()
        {
            base.InitializeModules();
            _shell.ShellViewModel.Initialize();
        }

        /// <summary>
        /// Opens a project on startup of the application
        /// </summary>
        /// <param name="projectPath">The path to the project file</param>
        internal void StartWithProject(string projectPath)
        {
            var dataAccesModel = Container.Resolve<IShellViewModel>();

            dataAccesModel.OpenProject(projectPath);
        }
    }
}
