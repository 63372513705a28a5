/*
 * Carries a list of event notifications from the client to event handlers. The list is set once by
 * the internal constructor and exposed through a get-only property.
 */
namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// EventsNotificationEventArgs.
    /// </summary>
    public class EventsNotificationEventArgs : System.EventArgs
    {
        #region Properties
        /// <summary>
        /// Event notifications.
        /// </summary>
        public System.Collections.Generic.IList<EventNotification> EventNotifications
        {
            get
            {
                return this.m_eventNotifications;
            }
        }
        #endregion

        #region Private members
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="eventNotifications">Event notifications.</param>
        internal EventsNotificationEventArgs(System.Collections.Generic.IList<EventNotification> eventNotifications)
        {
            // The list is stored by reference with no copy or null check, so the property returns
            // the caller's own list, null included.
            this.m_eventNotifications = eventNotifications;
        }

        /// <summary>
        /// Event notifications.
        /// </summary>
        private System.Collections.Generic.IList<EventNotification> m_eventNotifications;
        #endregion
    }
}
