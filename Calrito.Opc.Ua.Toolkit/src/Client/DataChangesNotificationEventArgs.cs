/*
 * Carries a list of data change notifications from the client to event handlers. The list is
 * passed to the internal constructor and read back through a get-only property, so handlers cannot
 * replace the list.
 */
namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// DataChangesNotificationEventArgs.
    /// </summary>
    public class DataChangesNotificationEventArgs : System.EventArgs
    {
        #region Properties
        /// <summary>
        /// Data change notifications.
        /// </summary>
        public System.Collections.Generic.IList<DataChangeNotification> DataChangeNotifications
        {
            get
            {
                return this.m_dataChangeNotifications;
            }
        }
        #endregion

        #region Private members
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="dataChangeNotifications">Data change notifications.</param>
        internal DataChangesNotificationEventArgs(System.Collections.Generic.IList<DataChangeNotification> dataChangeNotifications)
        {
            // The reference is kept without a copy or null check. Later changes to the caller's
            // list show through the property, and a null list is returned as null.
            this.m_dataChangeNotifications = dataChangeNotifications;
        }

        /// <summary>
        /// Data change notifications.
        /// </summary>
        private System.Collections.Generic.IList<DataChangeNotification> m_dataChangeNotifications;
        #endregion
    }
}
