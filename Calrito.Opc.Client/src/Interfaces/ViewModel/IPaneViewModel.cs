namespace Calrito.Opc.Client.Interfaces.ViewModel
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// A view model shown as a tool or document pane of the main window; CloseViewRequested is
    /// raised when its pane was closed.
    /// </summary>
    public interface IPaneViewModel : INotifyPropertyChanged
    {
        event EventHandler CloseViewRequested;
    }

    public interface IProjectViewModel : IPaneViewModel
    {
    }

    public interface IConfigurationBrowseViewModel : IPaneViewModel
    {
    }

    public interface IDataAccessDocumentViewModel : IPaneViewModel
    {
    }

    public interface IPropertiesViewModel : IPaneViewModel
    {
    }

    public interface IEventsLogViewModel : IPaneViewModel
    {
    }

    public interface IMessageLogViewModel : IPaneViewModel
    {
        /// <summary>
        /// True when the pane is closed from the View menu, false when it is opened again.
        /// </summary>
        bool IsCloseMessageLogView { get; set; }
    }

    public interface IValuesLogViewModel : IPaneViewModel
    {
        string Title { get; }
    }
}
