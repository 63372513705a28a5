/*
 * Holds the name and selection flag shared by the project tree elements and announces each change
 * through PropertyChanged; ProjectStructure listens to it for IsSelected.
 */
namespace Calrito.Opc.Client.Model.Implementations
{
    using System.ComponentModel;

    /// <summary>
    /// An element of the project tree: a session, a subscription or one of its items.
    /// </summary>
    public abstract class BaseDisplayItem : INotifyPropertyChanged
    {
        private string _name;
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return _name; }
            set
            {
                // PropertyChanged is raised on every set, even when the value is unchanged.
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means one removed between the null check and the call
            // never leaves a null to invoke.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
