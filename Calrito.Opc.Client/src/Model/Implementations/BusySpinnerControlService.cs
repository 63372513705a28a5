/*
 * Holds the busy indicator's state for binding: each setter raises PropertyChanged with its
 * property's name, SetBusyMessage picks the shown text from the resources, and OnCancelProcesses
 * takes the indicator down.
 */
namespace Calrito.Opc.Client.Model.Implementations
{
    using System.ComponentModel;

    using Calrito.Opc.Client.Interfaces.Services;
    using Calrito.Opc.Client.Resources;

    public class BusySpinnerControlService : IBusySpinnerControlService
    {
        private bool _isBusy;
        private bool _showCancelOnBusy;
        private string _busyMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // PropertyChanged is raised on every set, also when the value is unchanged.
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public bool ShowCancelOnBusy
        {
            get { return _showCancelOnBusy; }
            set
            {
                _showCancelOnBusy = value;
                OnPropertyChanged("ShowCancelOnBusy");
            }
        }

        public string BusyMessage
        {
            get { return _busyMessage; }
            // The setter is private, so the message can only be chosen through SetBusyMessage.
            private set
            {
                _busyMessage = value;
                OnPropertyChanged("BusyMessage");
            }
        }

        public void SetBusyMessage(BusyIndicatorMessageType messageType)
        {
            // Load is the only case, so any other value leaves the current message as it is.
            switch (messageType)
            {
                case BusyIndicatorMessageType.Load:
                    BusyMessage = ResTexts.CalritoOPCClientIsBusyPleaseWait;
                    break;
            }
        }

        public void OnCancelProcesses(object sender)
        {
            // The cancel button is hidden before IsBusy drops, so the two notifications arrive in
            // that order; sender is not used.
            ShowCancelOnBusy = false;
            IsBusy = false;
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
