namespace Calrito.Opc.Client.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Threading;

    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Toolkit;

    /// <summary>
    /// Tool pane with the tree of the project's sessions, subscriptions and items.
    /// </summary>
    public class ProjectViewModel : BaseViewModel, IProjectViewModel
    {
        public ProjectViewModel(ProjectStructure projectStructure)
        {
            Name = "ProjectView";
            Title = ResTexts.MnuViewProjectTxt.Replace("_", string.Empty);
            ProjectStructure = projectStructure;
        }

        public ProjectStructure ProjectStructure { get; private set; }
    }

    /// <summary>
    /// Tool pane with the items selected in the project.
    /// </summary>
    public class PropertiesViewModel : BaseViewModel, IPropertiesViewModel
    {
        public PropertiesViewModel(ProjectStructure projectStructure)
        {
            Name = "PropertiesView";
            Title = ResTexts.MnuViewPropertiesTxt.Replace("_", string.Empty);
            ProjectStructure = projectStructure;
        }

        public ProjectStructure ProjectStructure { get; private set; }
    }

    /// <summary>
    /// Tool pane with the messages the toolkit traces, the application's own logged errors among
    /// them, as far as the trace level and mask of the toolkit configuration let them through.
    /// </summary>
    public class MessageLogViewModel : BaseViewModel, IMessageLogViewModel
    {
        private readonly SynchronizationContext _context;
        private bool _isCloseMessageLogView;

        public MessageLogViewModel()
        {
            Name = "MessageLogView";
            Title = ResTexts.MnuViewLogTxt.Replace("_", string.Empty);
            Messages = new ObservableCollection<string>();
            _context = SynchronizationContext.Current;
            Application.TraceEvent += Application_TraceEvent;
        }

        public ObservableCollection<string> Messages { get; private set; }

        public bool IsCloseMessageLogView
        {
            get { return _isCloseMessageLogView; }
            set
            {
                _isCloseMessageLogView = value;
                OnPropertyChanged("IsCloseMessageLogView");
            }
        }

        /// <summary>
        /// Trace events arrive on worker threads; the line is added on the thread that built the
        /// view model.
        /// </summary>
        void Application_TraceEvent(object sender, TraceEventArgs e)
        {
            var line = string.Format("{0:HH:mm:ss.fff} {1} {2}: {3}", e.Time, e.TraceLevel, e.ObjectId, e.Message);
            if (_context != null)
            {
                _context.Post(state => Messages.Add(line), null);
            }
            else
            {
                Messages.Add(line);
            }
        }
    }

    /// <summary>
    /// Document with the sessions of the project and the endpoints they browse.
    /// </summary>
    public class ConfigurationBrowseViewModel : BaseViewModel, IConfigurationBrowseViewModel
    {
        public ConfigurationBrowseViewModel(ProjectStructure projectStructure)
        {
            Name = "ConfigurationBrowseView";
            Title = ResTexts.MnuViewConfigurationTxt.Replace("_", string.Empty);
            ProjectStructure = projectStructure;
        }

        public ProjectStructure ProjectStructure { get; private set; }
    }

    /// <summary>
    /// Document with the monitored items of the project.
    /// </summary>
    public class DataAccessDocumentViewModel : BaseViewModel, IDataAccessDocumentViewModel
    {
        public DataAccessDocumentViewModel(ProjectStructure projectStructure)
        {
            Name = "DataAccessView";
            Title = ResTexts.MnuViewDataAccessTxt.Replace("_", string.Empty);
            ProjectStructure = projectStructure;
        }

        public ProjectStructure ProjectStructure { get; private set; }
    }

    /// <summary>
    /// Document pane of the value change log; it starts closed and is opened from the View menu.
    /// </summary>
    public class ValuesLogViewModel : BaseViewModel, IValuesLogViewModel
    {
        public ValuesLogViewModel()
        {
            Name = "ValuesLogView";
            Title = ResTexts.MnuViewValuesLogTxt.Replace("_", string.Empty);
        }
    }

    /// <summary>
    /// Document pane of the events log; it opens by itself when a loaded project has event items.
    /// </summary>
    public class EventsLogViewModel : BaseViewModel, IEventsLogViewModel
    {
        public EventsLogViewModel()
        {
            Name = "EventsLogView";
            Title = ResTexts.MnuViewEventsLogTxt.Replace("_", string.Empty);
        }
    }
}
