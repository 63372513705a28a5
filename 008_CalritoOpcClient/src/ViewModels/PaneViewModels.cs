namespace Calrito.Opc.Client.ViewModels
{
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Model.Project;
    using Calrito.Opc.Client.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;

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
    /// Tool pane with the messages the application logs.
    /// </summary>
    public class MessageLogViewModel : BaseViewModel, IMessageLogViewModel
    {
        private bool _isCloseMessageLogView;

        public MessageLogViewModel()
        {
            Name = "MessageLogView";
            Title = ResTexts.MnuViewLogTxt.Replace("_", string.Empty);
        }

        public bool IsCloseMessageLogView
        {
            get { return _isCloseMessageLogView; }
            set
            {
                _isCloseMessageLogView = value;
                OnPropertyChanged("IsCloseMessageLogView");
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
    /// Document with the value changes received.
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
    /// Document with the events received.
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
