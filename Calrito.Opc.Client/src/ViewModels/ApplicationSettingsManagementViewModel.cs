/*
 * Edits two toolkit settings in a dialog. BeginEdit copies the trace level and the discovery
 * timeout from the toolkit configuration into properties the view binds. OK runs EndEdit and
 * writes the values back only if it succeeds, and Cancel closes without writing anything.
 */
namespace Calrito.Opc.Client.ViewModels
{
    using System;
    using System.Linq;

    using Microsoft.Practices.Prism.Commands;

    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.Resources;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Toolkit;

    /// <summary>
    /// The program settings kept in the toolkit configuration: the trace level and the timeout of
    /// discovery calls. BeginEdit reads them, OK writes them back, Cancel leaves them.
    /// </summary>
    public class ApplicationSettingsManagementViewModel : BaseViewModel, IApplicationSettingsManagementViewModel
    {
        /// <summary>
        /// These are edited copies; the configuration changes only in EndEdit.
        /// </summary>
        private TraceLevels _traceLevel;
        private int _discoveryOperationTimeout;

        public ApplicationSettingsManagementViewModel()
        {
            Title = ResTexts.MnuSettingsSettingsTxt.Replace("_", string.Empty);
            // Every TraceLevels value is offered as a choice for the trace level.
            TraceLevelsList = Enum.GetValues(typeof(TraceLevels)).Cast<TraceLevels>().ToList();
            OkCommand = new DelegateCommand<object>(argument =>
                {
                    // When EndEdit refuses, no result is set and nothing closes, so the dialog
                    // stays open for correction.
                    if (EndEdit())
                    {
                        ShowDialogResult = true;
                        RequestCloseViews();
                    }
                });
            CancelCommand = new DelegateCommand<object>(argument =>
                {
                    // Cancel skips EndEdit, so the configuration keeps its values.
                    ShowDialogResult = false;
                    RequestCloseViews();
                });
        }

        public DelegateCommand<object> OkCommand { get; private set; }

        public DelegateCommand<object> CancelCommand { get; private set; }

        public System.Collections.Generic.List<TraceLevels> TraceLevelsList { get; private set; }

        public TraceLevels TraceLevel
        {
            get { return _traceLevel; }
            set
            {
                _traceLevel = value;
                // The notification lets bound controls refresh when BeginEdit loads the values.
                OnPropertyChanged("TraceLevel");
            }
        }

        /// <summary>
        /// Timeout of discovery calls, in milliseconds.
        /// </summary>
        public int DiscoveryOperationTimeout
        {
            get { return _discoveryOperationTimeout; }
            set
            {
                _discoveryOperationTimeout = value;
                OnPropertyChanged("DiscoveryOperationTimeout");
            }
        }

        /// <summary>
        /// This must run before the dialog shows, and base clears the previous result. Without it
        /// the timeout stays 0, and OK is refused.
        /// </summary>
        public override void BeginEdit()
        {
            base.BeginEdit();
            TraceLevel = Application.Configuration.Trace.Tracelevel;
            DiscoveryOperationTimeout = Application.Configuration.Client.DiscoveryOperationTimeout;
        }

        /// <summary>
        /// Writes the settings back; a timeout that is not positive is refused.
        /// </summary>
        public override bool EndEdit()
        {
            // For example, 0 or -500 returns false and leaves both settings unwritten, while 5000
            // passes.
            if (DiscoveryOperationTimeout <= 0)
            {
                return false;
            }
            Application.Configuration.Trace.Tracelevel = TraceLevel;
            Application.Configuration.Client.DiscoveryOperationTimeout = DiscoveryOperationTimeout;
            return true;
        }
    }
}
