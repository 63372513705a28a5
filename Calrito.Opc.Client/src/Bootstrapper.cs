/*
 * Builds the application's Unity container and its main window through Prism's UnityBootstrapper.
 * Run calls CreateShell, which registers the view models and views, shows a splash screen while
 * the shell is resolved and makes the shell the main window. InitializeModules then loads the
 * modules listed in the configuration catalog before initializing the shell's view model.
 * SingleInstances holds the registrations that must resolve to one shared object, while the dialog
 * registrations yield a new object on each Resolve. StartWithProject is called by App after Run,
 * once the container is filled.
 */
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;
using Calrito.Opc.Client.Certificates;
using Calrito.Opc.Client.Interfaces.Services;
using Calrito.Opc.Client.Interfaces.Services.DialogService;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model.Implementations;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Client.ViewModels;
using Calrito.Opc.Client.Views;

namespace Calrito.Opc.Client
{
    public class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// Set in CreateShell and read in InitializeModules; Prism calls CreateShell first, so it
        /// is not null there.
        /// </summary>
        Shell _shell;
        protected override DependencyObject CreateShell()
        {
            // Stays visible while the registrations run and the shell is built, and is closed just
            // before the shell is shown.
            var splash = new CalritoSplash();
            splash.Show();

            Container.RegisterType<IShellViewModel, ShellViewModel>(new ContainerControlledLifetimeManager());
            // Unity 5 keeps the lifetime of a mapping apart from the concrete type: without this
            // line Resolve<Shell>() would build a second ShellViewModel.
            Container.RegisterType<ShellViewModel>(new ContainerControlledLifetimeManager());
            // CreateShell resolves the concrete Shell, so this mapping serves code that asks for
            // the shell through its view interface.
            Container.RegisterType<IView<IShellViewModel>, Shell>(new ContainerControlledLifetimeManager());

            // No lifetime manager is given, so Unity builds a new view model and view on each
            // Resolve.
            Container.RegisterType<ICertificateApprovalViewModel, CertificateApprovalViewModel>();
            Container.RegisterType<IView<ICertificateApprovalViewModel>, CertificateApprovalView>();

            // Run before the shell is resolved, so any of these services the shell view model
            // takes are already singletons when it is built.
            SingleInstances.Register(Container);

            // The dialogs are built anew each time they are shown.
            Container.RegisterType<ICertificatesManagementViewModel, CertificatesManagementViewModel>();
            Container.RegisterType<IView<ICertificatesManagementViewModel>, CertificatesManagementView>();
            Container.RegisterType<IApplicationSettingsManagementViewModel, ApplicationSettingsManagementViewModel>();
            Container.RegisterType<IView<IApplicationSettingsManagementViewModel>, ApplicationSettingsManagementView>();
            Container.RegisterType<IAboutBoxViewModel, AboutBoxViewModel>();
            Container.RegisterType<IView<IAboutBoxViewModel>, AboutBoxView>();

            // Resolving Shell runs its constructor, which loads the XAML and binds it to the
            // singleton ShellViewModel.
            _shell = Container.Resolve<Shell>();

            // Making the shell the main window lets App's ShutdownMode.OnMainWindowClose end the
            // application when it closes.
            Application.Current.MainWindow = _shell;
            splash.Close();
            _shell.Show();
            return _shell;
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            // The module list comes from the application configuration file instead of being coded
            // here.
            return new ConfigurationModuleCatalog();
        }

        protected override void InitializeModules()
        {
            // The base call loads and initializes the modules first, so the view model's
            // Initialize runs once they are available.
            base.InitializeModules();
            _shell.ShellViewModel.Initialize();
        }

        /// <summary>
        /// The project, the panes and the services exist once; the shell's toggles and the
        /// panes rely on Resolve returning the same instance.
        /// </summary>
        public static class SingleInstances
        {
            /// <summary>
            /// Each type is registered with ContainerControlledLifetimeManager: the first Resolve
            /// builds it and every later Resolve returns that object.
            /// </summary>
            public static void Register(IUnityContainer container)
            {
                container.RegisterType<ProjectStructure>(new ContainerControlledLifetimeManager());
                container.RegisterType<HelpProvider>(new ContainerControlledLifetimeManager());
                container.RegisterType<IDialogService, DialogService>(new ContainerControlledLifetimeManager());
                container.RegisterType<IBusySpinnerControlService, BusySpinnerControlService>(new ContainerControlledLifetimeManager());
                container.RegisterType<IProjectViewModel, ProjectViewModel>(new ContainerControlledLifetimeManager());
                container.RegisterType<IConfigurationBrowseViewModel, ConfigurationBrowseViewModel>(new ContainerControlledLifetimeManager());
                container.RegisterType<IDataAccessDocumentViewModel, DataAccessDocumentViewModel>(new ContainerControlledLifetimeManager());
                container.RegisterType<IPropertiesViewModel, PropertiesViewModel>(new ContainerControlledLifetimeManager());
                container.RegisterType<IMessageLogViewModel, MessageLogViewModel>(new ContainerControlledLifetimeManager());
                container.RegisterType<IValuesLogViewModel, ValuesLogViewModel>(new ContainerControlledLifetimeManager());
                container.RegisterType<IEventsLogViewModel, EventsLogViewModel>(new ContainerControlledLifetimeManager());
            }
        }

        /// <summary>
        /// Opens a project on startup of the application
        /// </summary>
        /// <param name="projectPath">The path to the project file</param>
        internal void StartWithProject(string projectPath)
        {
            // Uses the container filled during Run, so this call only works after Run has
            // finished.
            var shellViewModel = Container.Resolve<IShellViewModel>();

            shellViewModel.OpenProject(projectPath);
        }
    }
}
