namespace Calrito.Opc.Client.Interfaces.Services
{
    using System.ComponentModel;

    public enum BusyIndicatorMessageType
    {
        Load,
    }

    /// <summary>
    /// State of the busy indicator the main window shows over its views.
    /// </summary>
    public interface IBusySpinnerControlService : INotifyPropertyChanged
    {
        bool IsBusy { get; set; }

        bool ShowCancelOnBusy { get; set; }

        string BusyMessage { get; }

        void SetBusyMessage(BusyIndicatorMessageType messageType);

        /// <summary>
        /// Cancels what the indicator waits for: the indicator is taken down.
        /// </summary>
        void OnCancelProcesses(object sender);
    }
}
