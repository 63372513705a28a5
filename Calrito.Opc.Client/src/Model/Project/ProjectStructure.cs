/*
 * Keeps the open project as an observable list of sessions with a title and a modified flag, and
 * tracks the selection for the properties view. LoadProject and RemoveOldProject swap the sessions
 * through ReplaceSessions, which keeps the flag from being set; any other add or remove of a
 * session marks the project modified. WatchSelection hooks each session reaching Sessions, and
 * each subscription and item later added below it, so selecting it calls Select. Save writes the
 * XML ProjectLoader reads and resets title and flag.
 */
namespace Calrito.Opc.Client.Model.Project
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using Calrito.Opc.Client.Model.Implementations;

    /// <summary>
    /// The open project: its sessions, its title, whether it changed since it was loaded or saved,
    /// and the items selected in it.
    /// </summary>
    public class ProjectStructure : INotifyPropertyChanged
    {
        /// <summary>
        /// Title of a project that has no file yet.
        /// </summary>
        private const string NewProjectTitle = "<Project name>";

        /// <summary>
        /// The project starts untitled; LoadProject and Save replace the title with the file's
        /// name.
        /// </summary>
        private string _projectTitle = NewProjectTitle;
        private bool _projectIsModified;
        /// <summary>
        /// Set only inside ReplaceSessions, so the collection handler can tell a load from an edit.
        /// </summary>
        private bool _isLoading;
        private List<BaseDisplayItem> _selectedItems = new List<BaseDisplayItem>();

        public ProjectStructure()
        {
            Sessions = new ObservableCollection<SessionDisplayItem>();
            Sessions.CollectionChanged += (sender, e) =>
                {
                    // Only adding, removing or clearing sessions sets the flag here; changes
                    // inside a session do not pass through this handler.
                    if (!_isLoading)
                    {
                        ProjectIsModified = true;
                    }

                    // NewItems is null for a Remove and for the Reset that Clear raises, and
                    // WatchSelection returns on null.
                    WatchSelection(e.NewItems);
                };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<SessionDisplayItem> Sessions { get; private set; }

        public string ProjectTitle
        {
            get { return _projectTitle; }
            private set
            {
                _projectTitle = value;
                OnPropertyChanged("ProjectTitle");
            }
        }

        public bool ProjectIsModified
        {
            get { return _projectIsModified; }
            set
            {
                _projectIsModified = value;
                OnPropertyChanged("ProjectIsModified");
            }
        }

        /// <summary>
        /// The items last selected, shown by the properties view.
        /// </summary>
        public List<BaseDisplayItem> SelectedItems
        {
            get { return _selectedItems; }
        }

        public void NewEmptyProject()
        {
            RemoveOldProject();
        }

        /// <summary>
        /// Empties the project; it is untitled and unmodified afterwards.
        /// </summary>
        public void RemoveOldProject()
        {
            ReplaceSessions(null);
            ProjectTitle = NewProjectTitle;
            ProjectIsModified = false;
        }

        /// <summary>
        /// Puts the loaded sessions in place of the current ones, keeping the same Sessions collection.
        /// </summary>
        public void LoadProject(string filePath, List<SessionDisplayItem> sessions)
        {
            ReplaceSessions(sessions);
            // For example "Plant.iod" gives the title "Plant".
            ProjectTitle = Path.GetFileNameWithoutExtension(filePath);
            ProjectIsModified = false;
        }

        public void Select(object sender, List<BaseDisplayItem> items)
        {
            // The caller's list is stored by reference, so later changes the caller makes to it
            // show in SelectedItems; sender is not used.
            _selectedItems = items;
            OnPropertyChanged("SelectedItems");
        }

        public void Select(object sender, SessionDisplayItem session)
        {
            Select(sender, new List<BaseDisplayItem> { session });
        }

        /// <summary>
        /// Writes the project file read by ProjectLoader.
        /// </summary>
        public void Save(string filePath)
        {
            // One element is built per session, subscription and item in collection order; null
            // names and endpoint URLs become empty attributes, which load back as empty text
            // rather than null.
            var document = new XDocument(
                new XElement(ProjectLoader.ProjectElement,
                    Sessions.Select(session => new XElement(ProjectLoader.SessionElement,
                        new XAttribute(ProjectLoader.NameAttribute, session.Name ?? string.Empty),
                        new XAttribute(ProjectLoader.EndpointUrlAttribute, session.EndpointUrl ?? string.Empty),
                        session.Subscriptions.Select(subscription => new XElement(ProjectLoader.SubscriptionElement,
                            new XAttribute(ProjectLoader.NameAttribute, subscription.Name ?? string.Empty),
                            new XAttribute(ProjectLoader.PublishingIntervalAttribute, subscription.PublishingInterval),
                            subscription.ChildrenItems.Select(SaveItem)))))));
            // The title and flag change only after the file is written, so a save that throws
            // leaves both as they were.
            document.Save(filePath);

            ProjectTitle = Path.GetFileNameWithoutExtension(filePath);
            ProjectIsModified = false;
        }

        static XElement SaveItem(BaseDisplayItem item)
        {
            var eventItem = item as EventItemDisplayItem;
            // Any item that is not an EventItemDisplayItem is written as a MonitoredItem element,
            // and the cast below throws InvalidCastException for an item of another type.
            var element = new XElement(eventItem != null ? ProjectLoader.EventItemElement : ProjectLoader.MonitoredItemElement,
                new XAttribute(ProjectLoader.NameAttribute, item.Name ?? string.Empty));
            var nodeId = eventItem != null ? eventItem.NodeId : ((MonitoredItemDisplayItem)item).NodeId;
            element.Add(new XAttribute(ProjectLoader.NodeIdAttribute, nodeId ?? string.Empty));
            return element;
        }

        void ReplaceSessions(List<SessionDisplayItem> sessions)
        {
            // The finally block clears the flag even if a CollectionChanged handler throws, so
            // later edits still mark the project modified.
            _isLoading = true;
            try
            {
                // Clear raises a Reset event; each Add below raises its own Add event, which hooks
                // the new session through WatchSelection.
                Sessions.Clear();
                if (sessions != null)
                {
                    foreach (var session in sessions)
                    {
                        Sessions.Add(session);
                    }
                }
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// The project view binds each item's IsSelected: an item the user selects, or any added
        /// below it later, is handed to Select, so the properties view shows it.
        /// </summary>
        void WatchSelection(IEnumerable items)
        {
            if (items == null)
            {
                return;
            }

            foreach (BaseDisplayItem item in items)
            {
                item.PropertyChanged += Item_PropertyChanged;
                var session = item as SessionDisplayItem;
                var subscription = item as SubscriptionDisplayItem;
                // A session's children are its subscriptions and a subscription's are its items;
                // monitored and event items have none.
                var children = session != null ? session.Subscriptions : subscription != null ? (IEnumerable)subscription.ChildrenItems : null;
                if (children != null)
                {
                    ((INotifyCollectionChanged)children).CollectionChanged += (sender, e) => WatchSelection(e.NewItems);
                    // Hooks the children already present; the handler above covers those added
                    // later, so a subscription added to a loaded session is watched too.
                    WatchSelection(children);
                }
            }
        }

        void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = (BaseDisplayItem)sender;
            // Only a change to true selects; deselecting an item leaves SelectedItems as it was.
            if (e.PropertyName == "IsSelected" && item.IsSelected)
            {
                Select(sender, new List<BaseDisplayItem> { item });
            }
        }

        void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
