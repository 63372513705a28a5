namespace Calrito.Opc.Client.UIModel.MVVM
{
    #region Using Directives

    using System;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Base of the view models: property change notification, the title and name its view shows,
    /// the edit cycle of a dialog and the request that closes its views.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private string _title;

        private bool? _showDialogResult;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by RequestCloseViews; a dialog view closes itself, a pane is reported closed.
        /// </summary>
        public event EventHandler CloseViewRequested;

        /// <summary>
        /// The name of the view; a docking window carries it, so layouts find the view again.
        /// </summary>
        public string Name { get; protected set; }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// The result a dialog view closes with: true for OK, false for Cancel, null while open.
        /// </summary>
        public bool? ShowDialogResult
        {
            get { return _showDialogResult; }
            set
            {
                _showDialogResult = value;
                OnPropertyChanged("ShowDialogResult");
            }
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Starts an edit in a dialog; the result of a previous one is cleared.
        /// </summary>
        public virtual void BeginEdit()
        {
            ShowDialogResult = null;
        }

        /// <summary>
        /// Ends the edit and applies it; false keeps the dialog open.
        /// </summary>
        public virtual bool EndEdit()
        {
            return true;
        }

        public void RequestCloseViews()
        {
            var handler = CloseViewRequested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
