/*
 * Main-window view model that holds the docked tool panes and document panes and exposes the menu
 * commands for creating, opening, saving and closing projects, toggling panes, showing modal
 * dialogs and cancelling the busy indicator. The constructor builds the pane collections and
 * commands, loads the recent-projects list from an XML file and hooks unhandled UI exceptions.
 * Initialize must run next: it resolves the project structure, dialog and busy-spinner services,
 * creates every pane view model and adds the default ones. Opening a project runs CloseProject,
 * then OpenProject, which loads sessions on a BackgroundWorker; the completion handler hands them
 * to ProjectStructure, opens the events pane when needed, moves the path to the front of the
 * recent list and writes that list back to disk. The project file path is shared between the
 * loader, the completion handler and SaveProject.
 */
namespace Calrito.Opc.Client
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Xml.Linq;

    using Microsoft.Practices.Prism.Commands;
    using Unity;

    using Calrito.Opc.Client.Interfaces.Services;
    using Calrito.Opc.Client.Interfaces.Services.DialogService;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model;
    using Calrito.Opc.Client.Model.Implementations;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Toolkit;

    #endregion

    /// <summary>
    /// Representation of the main window of the application;
    /// A shell View Model is linked to the Main Window to bring the necessary connections between view and view model
    /// </summary>
    public class ShellViewModel : BaseViewModel, IShellViewModel
    {
        #region Fields

        /// <summary>
        /// Placeholder title compared with ProjectStructure.ProjectTitle in SaveProject; while the
        /// project still carries this title it has no file of its own, so a plain Save also shows
        /// the save dialog, as Save As does.
        /// </summary>
        private readonly string NewProject = "<Project name>";

        /// <summary>
        /// Stays null until Initialize resolves it, so open, save and close must not run before
        /// Initialize.
        /// </summary>
        private IDialogService _dialogService = null;

        /// <summary>
        /// Setting of application;
        /// </summary>
        private ApplicationManagement _appSettings = null;

        /// <summary>
        /// Reference to UnityContainer
        /// </summary>
        private IUnityContainer _container;

        /// <summary>
        /// Assigned through the ProjectStructure property in Initialize; every project operation
        /// (new, open, close, save, selection) goes through this one instance.
        /// </summary>
        private ProjectStructure _projectStructure = null;

        /// <summary>
        /// The file path of the opened project.
        /// </summary>
        private string _projectFilePath = null;

        /// <summary>
        /// Tool View of the open project.
        /// </summary>
        private IProjectViewModel _projectViewModel = null;

        /// <summary>
        /// Document View of the open Configuration Browser.
        /// </summary>
        private IConfigurationBrowseViewModel _configurationBrowseViewModel = null;

        /// <summary>
        /// Document View of the open DataAccess.
        /// </summary>
        private IDataAccessDocumentViewModel _dataAccessViewModel = null;

        /// <summary>
        /// Set only in InitializeViews; the properties toggle command reuses that instance instead
        /// of resolving a new one.
        /// </summary>
        private IPropertiesViewModel _propertiesViewModel = null;

        private IMessageLogViewModel _messageLogViewModel = null;

        private IValuesLogViewModel _valuesLogViewModel = null;

        private IEventsLogViewModel _eventsLogViewModel = null;
        
        /// <summary>
        /// Null until Initialize; its PropertyChanged events re-notify the
        /// BusySpinnerControlService property and re-query the cancel command.
        /// </summary>
        private IBusySpinnerControlService _busySpinnerControlService = null;

        /// <summary>
        /// Tools backs the docked tool windows and Documents the document windows; each Is...Open
        /// property is a membership test on one of these two collections.
        /// </summary>
        private ObservableCollection<INotifyPropertyChanged> _tools = null;
        private ObservableCollection<INotifyPropertyChanged> _documents = null;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ShellViewModel(IUnityContainer container)
        {
            // container
            _container = container;

            // Both collections must exist before Initialize, because InitializeViews adds the
            // default panes to them and the Is...Open getters read them.
            Tools = new ObservableCollection<INotifyPropertyChanged>();            
            Documents = new ObservableCollection<INotifyPropertyChanged>();

            // Apart from CancelBusyIndicatorCommand, every CanExecute delegate in this class
            // returns true, so these commands are enabled whenever they are bound.
            NewEmptyProjectCommand = new DelegateCommand<object>(this.ExecuteNewEmptyProjectCommand, this.CanExecuteNewEmptyProjectCommand);
            OpenExistingProjectCommand = new DelegateCommand<object>(ExecuteOpenExistingProjectCommand, CanExecuteOpenExistingProjectCommand);
            SaveProjectCommand = new DelegateCommand<object>(ExecuteSaveProjectCommand, CanExecuteSaveProjectCommand);
            SaveProjectAsCommand = new DelegateCommand<object>(ExecuteSaveProjectAsCommand, CanExecuteSaveProjectAsCommand);
            OpenRecentlyUsedProjectCommand = new DelegateCommand<object>(ExecuteOpenRecentlyUsedProjectCommand, CanExecuteOpenRecentlyUsedProjectCommand);
            ExitCommand = new DelegateCommand<object>(ExecuteExitCommand, CanExecuteExitCommand);

            // The pane toggle commands have no CanExecute delegate, so they stay enabled; their
            // later RaiseCanExecuteChanged calls only make bindings re-query.
            OpenProjectViewCommand = new DelegateCommand<object>(ExecuteOpenProjectViewCommand);
            OpenConfigurationBrowseViewCommand = new DelegateCommand<object>(ExecuteOpenConfigurationBrowseViewCommand);
            OpenDataAccessDocumentViewCommand = new DelegateCommand<object>(ExecuteOpenDataAccessDocumentViewCommand);
            OpenPropertiesViewCommand = new DelegateCommand<object>(ExecuteOpenPropertiesViewCommand);
            OpenMessageLogViewCommand = new DelegateCommand<object>(ExecuteOpenMessageLogViewCommand);
            OpenValuesLogViewCommand = new DelegateCommand<object>(ExecuteOpenValuesLogViewCommand);
            OpenEventsLogViewCommand = new DelegateCommand<object>(ExecuteOpenEventsLogViewCommand);

            CertificatesManagementViewCommand = new DelegateCommand<object>(this.ExecuteCertificatesManagementViewCommand, this.CanExecuteCertificatesManagementViewCommand);
            ApplicationSettingsManagementViewCommand = new DelegateCommand<object>(this.ExecuteApplicationSettingsManagementViewCommand, this.CanExecuteApplicationSettingsManagementViewCommand);

            ShowAboutBoxCommand = new DelegateCommand<object>(ExecuteShowAboutBoxCommand, CanExecuteShowAboutBoxCommand);
            ShowHelpCommand = new DelegateCommand<object>(ExecuteShowHelpCommand, CanExecuteShowHelpCommand);
            
            // The only command that can be disabled; it is re-queried whenever the busy-spinner
            // service raises PropertyChanged.
            CancelBusyIndicatorCommand = new DelegateCommand<object>(this.ExecuteCancelBusyIndicatorCommand, this.CanExecuteCancelBusyIndicatorCommand);

            // Resolved here, in the constructor; later code uses its DockSite to bring document
            // windows to the front and its ShowHelpFile to open help.
            HelpProvider = container.Resolve<HelpProvider>();

            _appSettings = new ApplicationManagement();

            // Runs in the constructor so RecentlyProjects is never null when the File menu binds
            // to it, even if the file is missing or unreadable.
            LoadRecentlyUsedProjects();

            // Hooked for the lifetime of the application, so every exception left unhandled on the
            // UI dispatcher reaches the handler below.
            System.Windows.Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Marks the exception as handled so the dispatcher does not end the application, then logs
        /// its message and object; when the event args or the exception are null, nothing is done.
        /// </summary>
        void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (e != null && e.Exception != null)
            {
                e.Handled = true;
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "ShellViewModel.UnhandledException", e.Exception.Message, e.Exception);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setter raises a change notification; Initialize assigns it once from the container.
        /// </summary>
        public ProjectStructure ProjectStructure
        {
            get { return _projectStructure; }
            set
            {
                _projectStructure = value;
                OnPropertyChanged("ProjectStructure");
            }
        }

        /// <summary>
        /// Read-only and null before Initialize; bindings refresh because
        /// BusySpinnerControlService_PropertyChanged re-raises this property name for any change on
        /// the service.
        /// </summary>
        public IBusySpinnerControlService BusySpinnerControlService
        {
            get { return _busySpinnerControlService; }
        }
        #endregion

        #region Commands
        
        #region NewEmptyProjectCommand

        public DelegateCommand<object> NewEmptyProjectCommand { get; set; }

        /// <summary>
        /// CloseProject may ask to save a modified project; if the user cancels, the save fails or
        /// closing throws, the current project stays loaded and no new one is created.
        /// </summary>
        private void ExecuteNewEmptyProjectCommand(object argument)
        {
            if (!CloseProject())
            {
                return;
            }

            _projectStructure.NewEmptyProject();
        }

        private bool CanExecuteNewEmptyProjectCommand(object argument)
        {
            return true;
        }

        #endregion

        #region OpenExistingProjectCommand
        
        public DelegateCommand<object> OpenExistingProjectCommand { get; set; }

        /// <summary>
        /// The file dialog comes first, so cancelling it leaves the current project alone; only
        /// after a file is chosen is the old project closed, and a cancelled close means the chosen
        /// file is not opened.
        /// </summary>
        private void ExecuteOpenExistingProjectCommand(object argument)
        {
            try
            {
                var dialogDescriptor = new FileDialogDescriptor()
                    {
                    Filter = ResTexts.OpenProjectDialgFilter,
                    Title = ResTexts.OpenProjectDialgTlt
                    };
                if (_dialogService.ShowOpenFileDialog(dialogDescriptor))
                {
                    if (!CloseProject())
                    {
                        return;
                    }
                        
                    // Returns once the background load has started; the project appears later, in
                    // BackgroundWorker_LoadProjectDataCompleted.
                    OpenProject(dialogDescriptor.FileName);
                }
            }
            catch (Exception exc)
            {
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "ShellViewModel.ExecuteOpenExistingProjectCommand", "Open project error: " + exc.Message, exc);
            }
        }

        private bool CanExecuteOpenExistingProjectCommand(object argument)
        {
            return true;
        }
        #endregion

        #region SaveProjectCommand

        public DelegateCommand<object> SaveProjectCommand { get; set; }

        private void ExecuteSaveProjectCommand(object argument)
        {
            SaveProject(false);
        }

        private bool CanExecuteSaveProjectCommand(object argument)
        {
            return true;
        }

        #endregion

        #region SaveProjectAsCommand

        public DelegateCommand<object> SaveProjectAsCommand { get; set; }

        private void ExecuteSaveProjectAsCommand(object argument)
        {
            SaveProject(true);
        }

        private bool CanExecuteSaveProjectAsCommand(object argument)
        {
            return true;
        }

        #endregion

        #region OpenRecentlyUsedProjectCommand

        public DelegateCommand<object> OpenRecentlyUsedProjectCommand { get; set; }

        /// <summary>
        /// The argument is the path carried by the recent-projects menu item; a missing file is
        /// logged and removed only from the in-memory list, and the XML file is rewritten at the
        /// next successful open or save.
        /// </summary>
        private void ExecuteOpenRecentlyUsedProjectCommand(object argument)
        {
            var filePath = (String)argument;

            if (File.Exists(filePath))
            {
                if (!CloseProject())
                {
                    return;
                }

                OpenProject(filePath);
            }
            else
            {
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "ExecuteOpenRecentlyUsedProjectCommand", string.Format("Project file \"{0}\" does not exist", filePath), null);
                this.RecentlyProjects.Remove(filePath);
            }
        }

        private bool CanExecuteOpenRecentlyUsedProjectCommand(object argument)
        {
            return true;
        }


        #endregion

        #region ExitCommand

        public DelegateCommand<object> ExitCommand { get; set; }

        /// <summary>
        /// Closes the main window only when the command is invoked without an argument; any
        /// non-null argument makes it do nothing.
        /// </summary>
        private void ExecuteExitCommand(object argument)
        {
            if (argument == null && System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
            {
                System.Windows.Application.Current.MainWindow.Close();
            }
        }

        private bool CanExecuteExitCommand(object argument)
        {
            return true;
        }
        #endregion

        #region OpenProjectViewCommand

        /// <summary>
        /// Membership test against Tools; it reads true only after InitializeViews or the toggle
        /// command has stored the pane instance in the field.
        /// </summary>
        public bool IsProjectViewOpen
        {
            get { return Tools.Contains(this._projectViewModel); }
        }

        public DelegateCommand<object> OpenProjectViewCommand { get; set; }

        /// <summary>
        /// Each toggle command closes the pane when it is in the collection and adds it otherwise;
        /// the panes are single instances, so Resolve returns the one already in the collection.
        /// </summary>
        private void ExecuteOpenProjectViewCommand(object argument)
        {            
            _projectViewModel = _container.Resolve<IProjectViewModel>();

            if (!this.Tools.Contains(_projectViewModel))
            {
                this.Tools.Add(_projectViewModel);
            }
            else
            {
                this.Tools.Remove(_projectViewModel);
            }

            // Raises both the open flag, for the menu check mark, and Tools, for the dock binding,
            // after every toggle.
            OnPropertyChanged("IsProjectViewOpen");
            OnPropertyChanged("Tools");
            OpenProjectViewCommand.RaiseCanExecuteChanged();
        }

        #endregion
        #region OpenConfigurationBrowseViewCommand

        public bool IsConfigBrowseViewOpen
        {
            get { return Documents.Contains(this._configurationBrowseViewModel); }
        }

        public DelegateCommand<object> OpenConfigurationBrowseViewCommand { get; set; }

        /// <summary>
        /// Same toggle as the project view, but on Documents: it adds the browser when absent and
        /// removes it when present.
        /// </summary>
        private void ExecuteOpenConfigurationBrowseViewCommand(object argument)
        {
            _configurationBrowseViewModel = _container.Resolve<IConfigurationBrowseViewModel>();
            if (!this.Documents.Contains(_configurationBrowseViewModel))
            {
                this.Documents.Add(_configurationBrowseViewModel);
            }
            else
            {
                this.Documents.Remove(_configurationBrowseViewModel);                
            }

            OnPropertyChanged("IsConfigBrowseViewOpen");
            OnPropertyChanged("Documents");
            OpenConfigurationBrowseViewCommand.RaiseCanExecuteChanged();
        }

        #endregion
        #region OpenDataAccessDocumentViewCommand

        public bool IsDataAccessViewOpen
        {
            get { return Documents.Contains(this._dataAccessViewModel); }
        }

        public DelegateCommand<object> OpenDataAccessDocumentViewCommand { get; set; }

        /// <summary>
        /// Same add-or-remove toggle on Documents for the DataAccess document.
        /// </summary>
        private void ExecuteOpenDataAccessDocumentViewCommand(object argument)
        {
            _dataAccessViewModel = _container.Resolve<IDataAccessDocumentViewModel>();
            if (!Documents.Contains(_dataAccessViewModel))
            {
                Documents.Add(_dataAccessViewModel);
            }
            else
            {
                Documents.Remove(_dataAccessViewModel);
            }

            OnPropertyChanged("IsDataAccessViewOpen");
            OnPropertyChanged("Documents");
            OpenDataAccessDocumentViewCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region OpenPropertiesViewCommand

        public bool IsPropertiesViewOpen
        {
            get { return this.Tools.Contains(this._propertiesViewModel); }
        }

        public DelegateCommand<object> OpenPropertiesViewCommand { get; set; }

        /// <summary>
        /// Toggles the instance stored by InitializeViews and refreshes only the flag and Tools.
        /// </summary>
        private void ExecuteOpenPropertiesViewCommand(object argument)
        {
            if (!Tools.Contains(_propertiesViewModel))
            {
                this.Tools.Add(_propertiesViewModel);
            }
            else
            {
                Tools.Remove(_propertiesViewModel);
            }

            OnPropertyChanged("IsPropertiesViewOpen");
            OnPropertyChanged("Tools");
        }
        #endregion

        #region OpenMessageLogViewCommand

        public bool IsMessageViewOpen
        {
            get { return this.Tools.Contains(this._messageLogViewModel); }
        }

        public DelegateCommand<object> OpenMessageLogViewCommand { get; set; }

        /// <summary>
        /// Toggle for the message log; the IsCloseMessageLogView flag is set before Add or Remove,
        /// so the pane already knows the direction of the change when the collection changes.
        /// </summary>
        private void ExecuteOpenMessageLogViewCommand(object argument)
        {
            _messageLogViewModel = _container.Resolve<IMessageLogViewModel>();
            if (!Tools.Contains(_messageLogViewModel))
            {
                //the user can close the MessageLogView by using the Close button from the UI. So it needs to be raised
                _messageLogViewModel.IsCloseMessageLogView = false;

                Tools.Add(_messageLogViewModel);
            }
            else
            {
                //the user can close the MessageLogView by using the Close Menu Item. So it needs to be raised
                _messageLogViewModel.IsCloseMessageLogView = true;

                Tools.Remove(_messageLogViewModel);
            }

            OnPropertyChanged("IsMessageViewOpen");
            OnPropertyChanged("Tools");
        }
        #endregion

        #region OpenValuesLogViewCommand

        public bool IsDataChangesViewOpen
        {
            get { return Documents.Contains(_valuesLogViewModel); }
        }

        public DelegateCommand<object> OpenValuesLogViewCommand { get; set; }

        /// <summary>
        /// Toggle for the values log; when it is added, the matching dock-site document is found by
        /// Title and activated so the new pane comes to the front.
        /// </summary>
        private void ExecuteOpenValuesLogViewCommand(object argument)
        {
            _valuesLogViewModel = _container.Resolve<IValuesLogViewModel>();
            if (!Documents.Contains(_valuesLogViewModel))
            {
                Documents.Add(_valuesLogViewModel);                                
                // The dock-site behaviour has added the document with the same title by the time Add
                // returns.
                HelpProvider.DockSite.Documents.First(t=>  t.Title == _valuesLogViewModel.Title).Activate();

            }
            else
            {
                Documents.Remove(_valuesLogViewModel);
            }

            OnPropertyChanged("IsDataChangesViewOpen");
            OnPropertyChanged("Documents");
            OpenValuesLogViewCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region OpenEventsLogViewCommand

        public bool IsEventsViewOpen
        {
            get { return Documents.Contains(_eventsLogViewModel); }
        }

        public DelegateCommand<object> OpenEventsLogViewCommand { get; set; }

        /// <summary>
        /// Toggle for the events log; the load-completion handler calls it directly, but only when
        /// the pane is closed, so that call always adds.
        /// </summary>
        private void ExecuteOpenEventsLogViewCommand(object argument)
        {
            _eventsLogViewModel = _container.Resolve<IEventsLogViewModel>();
            if (!Documents.Contains(_eventsLogViewModel))
            {
                Documents.Add(_eventsLogViewModel);
            }
            else
            {
                Documents.Remove(_eventsLogViewModel);
            }

            OnPropertyChanged("IsEventsViewOpen");
            OnPropertyChanged("Documents");
            OpenEventsLogViewCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region CertificatesManagementViewCommand

        public DelegateCommand<object> CertificatesManagementViewCommand { get; set; }

        /// <summary>
        /// Resolves the certificate-management window, starts an edit on its view model and shows
        /// it modally; ShowDialog blocks this command until the window closes.
        /// </summary>
        private void ExecuteCertificatesManagementViewCommand(object argument)
        {
            var certificatesManagementView = _container.Resolve<IView<ICertificatesManagementViewModel>>();
            var window = certificatesManagementView as Window;
            if (certificatesManagementView != null)
            {
                certificatesManagementView.ViewModel.BeginEdit();
                window.ShowDialog();
            }
        }

        private bool CanExecuteCertificatesManagementViewCommand(object argument)
        {
            return true;
        }
        #endregion

        #region ApplicationSettingsViewCommand

        public DelegateCommand<object> ApplicationSettingsManagementViewCommand { get; set; }

        /// <summary>
        /// Same modal pattern for the application-settings window: resolve, BeginEdit, ShowDialog.
        /// </summary>
        private void ExecuteApplicationSettingsManagementViewCommand(object argument)
        {
            var applicationSettingsManagementView = _container.Resolve<IView<IApplicationSettingsManagementViewModel>>();
            var window = applicationSettingsManagementView as Window;
            if (applicationSettingsManagementView != null)
            {
                applicationSettingsManagementView.ViewModel.BeginEdit();
                window.ShowDialog();
            }
        }

        private bool CanExecuteApplicationSettingsManagementViewCommand(object argument)
        {
            return true;
        }

        #endregion

        #region CancelBusyIndicatorCommand

        public DelegateCommand<object> CancelBusyIndicatorCommand { get; set; }

        /// <summary>
        /// Forwards the request to the spinner service with the shell as sender; OpenProject sets
        /// ShowCancelOnBusy to false, so while a project loads this command stays disabled.
        /// </summary>
        private void ExecuteCancelBusyIndicatorCommand(object argument)
        {            
            this._busySpinnerControlService.OnCancelProcesses(this);                       
        }

        /// <summary>
        /// Null-safe, because bindings can query CanExecute before Initialize has resolved the
        /// service.
        /// </summary>
        private bool CanExecuteCancelBusyIndicatorCommand(object argument)
        {
            return _busySpinnerControlService!=null && _busySpinnerControlService.ShowCancelOnBusy;
        }
                
        #endregion

        /// <summary>
        /// Re-raises all seven pane flags at once, so menu check marks re-read pane membership
        /// after the collections change outside the toggle commands.
        /// </summary>
        public void ViewsAreOpenPropertiesChanges()
        {
            OnPropertyChanged("IsDataAccessViewOpen");
            OnPropertyChanged("IsDataChangesViewOpen");
            OnPropertyChanged("IsMessageViewOpen");
            OnPropertyChanged("IsEventsViewOpen");
            OnPropertyChanged("IsPropertiesViewOpen");
            OnPropertyChanged("IsProjectViewOpen");
            OnPropertyChanged("IsConfigBrowseViewOpen");

        }
        
        /// <summary>
        /// Reopens whichever of the five default panes (three tools, two documents) is missing;
        /// each command toggles, so the Contains guards make sure every call only adds. The values
        /// and events logs are left as they are.
        /// </summary>
        public void RestoreDocumentsAndTools()
        {
            if (!Tools.Contains(_projectViewModel))
            {
                OpenProjectViewCommand.Execute(null);
            }

            if (!Tools.Contains(_messageLogViewModel))
            {
                OpenMessageLogViewCommand.Execute(null);
            }

            if (!Tools.Contains(_propertiesViewModel))
            {
                OpenPropertiesViewCommand.Execute(null);
            }

            if (!Documents.Contains(_configurationBrowseViewModel))
            {
                OpenConfigurationBrowseViewCommand.Execute(null);
            }

            if (!Documents.Contains(_dataAccessViewModel))
            {
                OpenDataAccessDocumentViewCommand.Execute(null);
            }
        }
        #region ShowAboutBoxCommand

        public DelegateCommand<object> ShowAboutBoxCommand { get; set; }

        private void ExecuteShowAboutBoxCommand(object argument)
        {            
            // The about-box view model gets the file location of the assembly that holds this
            // class, read through reflection.
            var aboutBoxView = _container.Resolve<IView<IAboutBoxViewModel>>();
            aboutBoxView.ViewModel.Initialize(Assembly.GetAssembly(GetType()).Location);
            var window = aboutBoxView as Window;
            if (aboutBoxView != null)
            {
                aboutBoxView.ViewModel.BeginEdit();
                window.ShowDialog();
            }
        }

        public DelegateCommand<object> ShowHelpCommand { get; set; }

        void ExecuteShowHelpCommand(object argument)
        {
            // The fixed keyword picks the help topic before the help file is shown with the shell
            // as owner.
            HelpProvider.HelpKeyword = "Welcome";
            HelpProvider.ShowHelpFile(this);
        }

        private bool CanExecuteShowHelpCommand(object argument)
        {
            return true;
        }

        private bool CanExecuteShowAboutBoxCommand(object argument)
        {
            return true;
        }
        #endregion

        #endregion

        public HelpProvider HelpProvider { get; set; }

        /// <summary>
        /// A list of most recently used projects accessed through the Main Window's File Menu for quick access
        /// </summary>
        public ObservableCollection<string> RecentlyProjects { get; set; }                    

        #region Binding
        /// <summary>
        /// A collection of the tools opened in the main window
        /// </summary>
        public ObservableCollection<INotifyPropertyChanged> Tools                   
        {
            get { return _tools;}
            set
            {
                _tools = value;
                OnPropertyChanged("Tools");
            }
        }
        
        /// <summary>
        /// A collections of the documents opened in the main window dock site
        /// </summary>
        public ObservableCollection<INotifyPropertyChanged> Documents               
        {
            get { return _documents; }
            set
            {
                _documents = value;
                OnPropertyChanged("Documents");
            }
        }
        #endregion

        #region Methods

        #region IShellViewModel

        /// <summary>
        /// Call once after construction. ProjectStructure must be set before the Sessions
        /// subscription at the end, and the dialog and busy services resolved here are used by
        /// open, save and close.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ProjectStructure = _container.Resolve<ProjectStructure>();
            InitializeViews();
                       
            _dialogService = _container.Resolve<IDialogService>();
            _busySpinnerControlService = _container.Resolve<IBusySpinnerControlService>();
            _busySpinnerControlService.PropertyChanged += BusySpinnerControlService_PropertyChanged;
            // Sets up the shared project commands; CloseProject later refreshes them through
            // ProjectCommands.RaiseCanExecuteChanged.
            ProjectCommands.InitializeGlobalCommands(_container);

            _projectStructure.Sessions.CollectionChanged += Sessions_CollectionChanged;
            
        }

        /// <summary>
        /// Only additions matter: when a session is added, the first dock-site document is
        /// activated to bring it to the front; with no documents nothing happens, and other actions
        /// are ignored.
        /// </summary>
        void Sessions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (HelpProvider.DockSite.Documents.Count > 0)
                {
                    HelpProvider.DockSite.Documents[0].Activate();
                } 
            }
        }

        /// <summary>
        /// Resolves all the views of the Main Window and subscribes to their close events;
        /// opens the Project, Messages and Properties tools and the Configuration Browser and DataAccess documents
        /// </summary>
        void InitializeViews()
        {
            _configurationBrowseViewModel = _container.Resolve<IConfigurationBrowseViewModel>();
            _configurationBrowseViewModel.CloseViewRequested += ConfigurationBrowseViewModel_CloseViewRequested;

            _projectViewModel = _container.Resolve<IProjectViewModel>();
            _projectViewModel.CloseViewRequested += ProjectViewModel_CloseViewRequested;

            _messageLogViewModel = _container.Resolve<IMessageLogViewModel>();
            _messageLogViewModel.CloseViewRequested += MessageLogViewModel_CloseViewRequested;

            _dataAccessViewModel = _container.Resolve<IDataAccessDocumentViewModel>();
            _dataAccessViewModel.CloseViewRequested += DataAccessViewModel_CloseViewRequested;

            _valuesLogViewModel = _container.Resolve<IValuesLogViewModel>();
            _valuesLogViewModel.CloseViewRequested += ValuesLogViewModel_CloseViewRequested;

            _propertiesViewModel = _container.Resolve<IPropertiesViewModel>();
            _propertiesViewModel.CloseViewRequested += PropertiesViewModel_CloseViewRequested;

            _eventsLogViewModel = _container.Resolve<IEventsLogViewModel>();
            _eventsLogViewModel.CloseViewRequested += EventsLogViewModel_CloseViewRequested;

            // Certificate validation requests from the toolkit are answered by
            // Application_CertificateValidation, which asks the user on the UI thread.
            Calrito.Opc.Ua.Toolkit.Application.CertificateValidation += Application_CertificateValidation;

           
            // Default layout: project, messages and properties as tools, configuration browser and
            // DataAccess as documents; the values and events logs are resolved and hooked but not
            // shown.
            Tools.Add(_projectViewModel);
            Tools.Add(_messageLogViewModel);
            Tools.Add(_propertiesViewModel);

            Documents.Add(_configurationBrowseViewModel);
            Documents.Add(_dataAccessViewModel);

            // Pushes the new membership to the menu check marks, which were first read while the
            // collections were empty.
            ViewsAreOpenPropertiesChanges();
        }

        /// <summary>
        /// Any change on the spinner service, such as IsBusy or ShowCancelOnBusy, refreshes
        /// bindings on the whole service and re-queries the cancel command's CanExecute.
        /// </summary>
        void BusySpinnerControlService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {                       
            this.OnPropertyChanged("BusySpinnerControlService");
            CancelBusyIndicatorCommand.RaiseCanExecuteChanged();
        }
        #endregion


        /// <summary>
        /// Loads from the local file the paths of the lastly opened projects
        /// </summary>
        private void LoadRecentlyUsedProjects()
        {
            // The collection is created before the file is read, so a missing or broken file
            // leaves an empty list; read and parse errors are logged and not rethrown.
            try
            {
                RecentlyProjects = new ObservableCollection<string>();

                if (File.Exists(ApplicationManagement.FilePathRecentlyUsedProjectsPath))
                {
                    // Takes the text of each Name child of the root in file order; since open and
                    // save insert at index 0, the newest path comes first.
                    var projectsPath = XDocument.Load(ApplicationManagement.FilePathRecentlyUsedProjectsPath).Root.Elements("Name").Select(
                    element => element.Value).ToList();

                    RecentlyProjects.Clear();
                    foreach (var path in projectsPath)
                    {
                        RecentlyProjects.Add(path);
                    }
                }
            }
            catch (Exception ex)
            {
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "ShellViewModel.InitializeRecentlyProjects", ex.Message, ex);
            }
        }

        /// <summary>
        /// Saves in a local file the paths of the lastly opened projects.
        /// </summary>
        private void SaveRecentlyUsedProjects()
        {
            //first we create the file if it doesn't exist yet
            if (!File.Exists(ApplicationManagement.FilePathRecentlyUsedProjectsPath))
            {
                // Creates the folder and an empty file; XDocument.Save below overwrites it with
                // the full list.
                Directory.CreateDirectory(Path.GetDirectoryName(ApplicationManagement.FilePathRecentlyUsedProjectsPath));
                var stream = new FileStream(ApplicationManagement.FilePathRecentlyUsedProjectsPath, FileMode.OpenOrCreate, FileAccess.Write);
                stream.Close();
                stream.Dispose();
            }

            // Removes one entry from the end when the count exceeds five. Example: five entries,
            // open a new project, Insert(0) makes six, the oldest is dropped and five remain; a
            // file already holding more loses only one entry per call.
            if (RecentlyProjects.Count > 5)
            {
                RecentlyProjects.Remove(RecentlyProjects[RecentlyProjects.Count - 1]);
            }

            // Writes a RecentUsedProjects root with one Name element per path, the shape
            // LoadRecentlyUsedProjects reads. Exceptions are not caught here; both callers catch
            // and log them.
            var doc = new XDocument(
            new XElement("RecentUsedProjects", RecentlyProjects.ToArray().Select(dir => new XElement("Name", dir))));
            doc.Save(ApplicationManagement.FilePathRecentlyUsedProjectsPath);
        }

        /// <summary>
        /// The dialog is shown through Dispatcher.Invoke at Send priority, which blocks the raising
        /// thread until the window closes, so e.ValidationOption is set before this handler
        /// returns.
        /// </summary>
        void Application_CertificateValidation(object sender, CertificateValidationEventArgs e)
        {
            try
            {
                var dispatcher = System.Windows.Application.Current.Dispatcher;
                dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send,
                    new ThreadStart(() =>
                    {
                        var certificateApprovalView = _container.Resolve<IView<ICertificateApprovalViewModel>>();
                        certificateApprovalView.ViewModel.Message = e.Certificate.ToString();
                        var window = certificateApprovalView as Window;
                        if (certificateApprovalView != null)
                        {
                            certificateApprovalView.ViewModel.BeginEdit();
                            window.ShowDialog();

                            // Only an OK result (DialogResult true) changes ValidationOption;
                            // cancelling or closing the window leaves the toolkit's value as it
                            // was.
                            if (window.DialogResult != null)
                            {
                                if (window.DialogResult.Value)
                                    // We trust the certificate based on user feedback input
                                    e.ValidationOption = certificateApprovalView.ViewModel.SelectedCertificateApproval;
                            }
                        }
                    })
                );
            }
            catch (Exception ex)
            {
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "SessionConnectViewModel", ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns true when there is no project or the project was closed; returns false when the
        /// user cancels, the save fails or an exception is logged. Yes saves through
        /// SaveProject(false), which still shows the save dialog for a project that has never been
        /// saved; No discards the changes.
        /// </summary>
        internal bool CloseProject()
        {
            try
            {
                if (_projectStructure != null)
                {
                    if (_projectStructure.ProjectIsModified)
                    {
                        DialogResult result = _dialogService.ShowMessageBoxConfirmYesNoCancel(ResTexts.CloseProjectConfirmationQuestion, ResTexts.CloseProjectConfirmationHeader);
                        if (result == DialogResult.Cancel)
                        {
                            return false;
                        }
                        if (result == DialogResult.Yes)
                        {
                            if (!this.SaveProject(false))
                            {
                                return false;
                            }
                        }
                    }

                    // After removing the project, selection is reset with an empty list and the
                    // global commands are re-queried so they reflect that no project is open.
                    _projectStructure.RemoveOldProject();
                    _projectStructure.Select(this, new List<BaseDisplayItem>());
                    ProjectCommands.RaiseCanExecuteChanged();
                }
                return true;
            }
            catch (Exception exc)
            {
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "ShellViewModel.CloseProject", "Close project error: " + exc.Message, exc);
                return false;
            }
        }

        /// <summary>
        /// Shows the busy spinner with cancel hidden and starts the worker with the file path; the
        /// method returns at once, and the spinner is cleared in the completion handler's finally
        /// block.
        /// </summary>
        public void OpenProject(string filePath)
        {
            try
            {
                var backgroundWorker = new BackgroundWorker();
                //doWork - face task-ul iar runWorkerCompleted executa dupa ce metoda doWork s-a terminat
                backgroundWorker.DoWork += BackgroundWorker_LoadProjectData;
                backgroundWorker.RunWorkerCompleted += BackgroundWorker_LoadProjectDataCompleted;

                _busySpinnerControlService.SetBusyMessage(BusyIndicatorMessageType.Load);
                _busySpinnerControlService.ShowCancelOnBusy = false;
                _busySpinnerControlService.IsBusy = true;

                backgroundWorker.RunWorkerAsync(filePath);
            }
            catch (Exception exc)
            {
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "ShellViewModel.OpenProject", "Open project error: " + exc.Message, exc);
            }
        }

        /// <summary>
        /// Runs on a worker thread. _projectFilePath is assigned only after ProjectLoader.Load
        /// succeeds; on failure the result is null and the field keeps its old value.
        /// </summary>
        void BackgroundWorker_LoadProjectData(object sender, DoWorkEventArgs e)
        {
            try
            {
                var projectFile = e.Argument as string;

                var sessions = ProjectLoader.Load(projectFile);

                _projectFilePath = projectFile;

                e.Result = sessions;
            }
            catch (Exception exc)
            {
                e.Result = null;
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "OpenProject error: ", exc.Message, exc);
            }
        }
        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, here the UI thread, so
        /// collections and bindings may be changed directly.
        /// </summary>
        void BackgroundWorker_LoadProjectDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A failed load arrives here as null and changes nothing more: the project stays
                // as CloseProject left it, and the recent list keeps its entries.
                var listSessions = e.Result as List<SessionDisplayItem>;
                if (listSessions == null)
                {
                    return;
                }

                // Hands the loaded path and sessions to ProjectStructure, which becomes the open
                // project.
                _projectStructure.LoadProject(_projectFilePath, listSessions);

                #region If one of the opened sessions contains events, Events viewer is opened
                if (listSessions != null)
                {
                    // A session counts when any of its subscriptions has at least one
                    // EventItemDisplayItem child; the events pane is opened only if it is closed,
                    // because the command toggles.
                    var sessionsWithEvents = listSessions.FirstOrDefault(t => t.Subscriptions.FirstOrDefault(s => s.ChildrenItems.FirstOrDefault(m => m is EventItemDisplayItem) != null) != null);
                    if (sessionsWithEvents != null)
                    {
                        if (!IsEventsViewOpen)
                        {
                            ExecuteOpenEventsLogViewCommand(null);
                        }
                    }
                }
                #endregion

                // Moves the path to the front. Example: list [B, A, C], open A gives [A, B, C];
                // then the list is trimmed to at most five and written to disk.
                if (RecentlyProjects.Contains(_projectFilePath))
                {
                    RecentlyProjects.Remove(_projectFilePath);
                }
                RecentlyProjects.Insert(0, _projectFilePath);
                SaveRecentlyUsedProjects();

                // Selects the first session both on the item (IsSelected) and in ProjectStructure,
                // so the tree and the properties pane agree.
                if (_projectStructure.Sessions.Count > 0)
                {
                    _projectStructure.Sessions[0].IsSelected = true;
                    _projectStructure.Select(this, _projectStructure.Sessions[0]);
                }
            }
            catch (Exception exc)
            {
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "OpenProject error: ", exc.Message, exc);
            }
            finally
            {
                // Runs on success, on failed loads that return early and on exceptions, so the
                // spinner never stays up after a load.
                _busySpinnerControlService.IsBusy = false;
            }
        }

        /// <summary>
        /// rename true is Save As; plain Save also prompts when the project still has the
        /// placeholder title, and otherwise writes to the path it was loaded from or last saved to.
        /// </summary>
        private bool SaveProject(bool rename)
        {
            try
            {
                string projectFile;

                if (rename || this._projectStructure.ProjectTitle == NewProject)
                {
                    // Suggests the default extension and project name from ApplicationManagement,
                    // with the same filter as the open dialog.
                    var saveFileDescriptor = new FileDialogDescriptor()
                                                 {
                        DefaultExt = ApplicationManagement.DefaultExt,
                        FileName = ApplicationManagement.ProjectName,
                        Filter = ResTexts.OpenProjectDialgFilter,
                        Title = ResTexts.MainSaveAsIodDialgTlt
                                                 };

                    if (!_dialogService.ShowSaveFileDialog(saveFileDescriptor))
                    {
                        return false;
                    }

                    projectFile = saveFileDescriptor.FileName;
                }
                else
                {
                    projectFile = this._projectFilePath;
                }

                _projectStructure.Save(projectFile);

                // Remembers the chosen path, so after a Save As the next plain Save writes to the
                // new file.
                _projectFilePath = projectFile;

                // Same move-to-front as after a load, followed by the trim and the write to the
                // XML file.
                if (RecentlyProjects.Contains(projectFile))
                {
                    RecentlyProjects.Remove(projectFile);
                }
                RecentlyProjects.Insert(0, projectFile);

                SaveRecentlyUsedProjects();
            }
            catch (Exception exc)
            {
                Calrito.Opc.Ua.Toolkit.Application.Log(TraceLevels.Error, TraceMasks.UnhandledException, "ShellViewModel.SaveProject", "Save error: " + exc.Message, exc);
                return false;
            }

            // Returns false when the save dialog is cancelled or the save throws (logged), so
            // CloseProject keeps the project open.
            return true;
        }
        
        /// <summary>
        /// Each CloseViewRequested handler only re-raises the matching open flag so the menu check
        /// mark updates; none of them changes Tools or Documents.
        /// </summary>
        void EventsLogViewModel_CloseViewRequested(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsEventsViewOpen");
        }

        void PropertiesViewModel_CloseViewRequested(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsPropertiesViewOpen");
        }

        void DataAccessViewModel_CloseViewRequested(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsDataAccessViewOpen");
        }

        void ValuesLogViewModel_CloseViewRequested(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsDataChangesViewOpen");
        }

        void ConfigurationBrowseViewModel_CloseViewRequested(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsConfigBrowseViewOpen");
        }

        void ProjectViewModel_CloseViewRequested(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsProjectViewOpen");
        }

        void MessageLogViewModel_CloseViewRequested(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsMessageViewOpen");
        }
        #endregion
    }
}
