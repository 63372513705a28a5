/*
 * Wraps an SDK subscription object for one session, keeping the requested settings and the list of
 * monitored items on the client side. InternalConnect builds the server subscription from the
 * stored settings, hooks OnNotification to it and sets the publishing mode. InternalDisconnect
 * takes down the children first and then the server subscription. While a server subscription
 * exists, each settings change is sent to it through ApplySettings. Each publish is matched to
 * items by client handle and raised first on the subscription and then on each item that has
 * notifications in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// A subscription of a session. Connected creates it on the server with publishing off;
    /// Active turns publishing on, so the data changes and events of its active monitored items
    /// arrive through DataChangesReceived and EventsReceived.
    /// </summary>
    public class Subscription : BaseStateManagement
    {
        private string m_displayName;
        /// <summary>
        /// Defaults are sent at creation; the server may revise them, and the Revised properties
        /// report what it granted.
        /// </summary>
        private double m_publishingInterval = 1000;
        private uint m_lifeTimeCount = 1000;
        private uint m_maxKeepAliveCount = 10;
        private uint m_maxNotificationsPerPublish;
        private byte m_priority;
        /// <summary>
        /// Null while disconnected; set in InternalConnect and cleared in InternalDisconnect, so Id
        /// and the Revised properties read 0 whenever it is null.
        /// </summary>
        private Calrito.Opc.Ua.Sdk.Client.Subscription m_coreSubscription;
        /// <summary>
        /// Guarded by locking its ICollection.SyncRoot; readers outside the lock work on snapshots
        /// from GetChildren.
        /// </summary>
        private readonly List<MonitoredItem> m_monitoredItems = new List<MonitoredItem>();

        /// <summary>
        /// A subscription of session that the session does not list; derived classes register
        /// themselves.
        /// </summary>
        protected Subscription(Session session)
        {
            // Parent is set before any null check; the public constructor checks session only
            // after this runs.
            Parent = session;
        }

        /// <summary>
        /// A subscription of session, listed as one of its children.
        /// </summary>
        public Subscription(Session session, string displayName)
            : this(session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            m_displayName = displayName;
            // Only this constructor lists the subscription in the session.
            session.AddSubscription(this);
        }

        public event EventHandler<DataChangesNotificationEventArgs> DataChangesReceived;

        public event EventHandler<EventsNotificationEventArgs> EventsReceived;

        #region Properties

        public virtual Session Session
        {
            // Null once Delete has cleared Parent, and InternalConnect then refuses to connect.
            get { return Parent as Session; }
        }

        /// <summary>
        /// The requested publishing interval in milliseconds; a connected subscription takes a
        /// new value at once.
        /// </summary>
        public virtual double PublishingInterval
        {
            get { return m_publishingInterval; }
            set
            {
                // The field is stored before the server call, so the new value stays even if
                // ApplySettings throws.
                m_publishingInterval = value;
                // ApplySettings sends all five settings, not just this one, and does nothing while
                // disconnected.
                ApplySettings();
            }
        }

        public virtual double RevisedPublishingInterval
        {
            get { return m_coreSubscription == null ? 0 : m_coreSubscription.RevisedPublishingInterval; }
        }

        public virtual uint LifeTimeCount
        {
            get { return m_lifeTimeCount; }
            set
            {
                m_lifeTimeCount = value;
                ApplySettings();
            }
        }

        public virtual uint RevisedLifeTimeCount
        {
            get { return m_coreSubscription == null ? 0 : m_coreSubscription.RevisedLifetimeCount; }
        }

        public virtual uint MaxKeepAliveCount
        {
            get { return m_maxKeepAliveCount; }
            set
            {
                m_maxKeepAliveCount = value;
                ApplySettings();
            }
        }

        public virtual uint RevisedMaxKeepAliveCount
        {
            get { return m_coreSubscription == null ? 0 : m_coreSubscription.RevisedMaxKeepAliveCount; }
        }

        /// <summary>
        /// The most notifications in one publish; 0 for no limit.
        /// </summary>
        public virtual uint MaxNotificationsPerPublish
        {
            get { return m_maxNotificationsPerPublish; }
            set
            {
                m_maxNotificationsPerPublish = value;
                ApplySettings();
            }
        }

        public virtual byte Priority
        {
            get { return m_priority; }
            set
            {
                m_priority = value;
                ApplySettings();
            }
        }

        /// <summary>
        /// The id the server assigned; 0 while disconnected.
        /// </summary>
        public virtual uint Id
        {
            get { return m_coreSubscription == null ? 0 : m_coreSubscription.Id; }
        }

        public virtual string DisplayName
        {
            get { return m_displayName; }
            set
            {
                // Both states must be Disconnected, so a rename is refused while a connect is
                // still pending.
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("Property DisplayName can be changed only when in the Disconnected state", StatusCodes.BadInvalidState);
                }

                m_displayName = value;
            }
        }

        internal virtual Calrito.Opc.Ua.Sdk.Client.Subscription CoreSubscription
        {
            get { return m_coreSubscription; }
        }

        protected bool HasDataChangesReceivedHandler
        {
            // Lets derived classes skip building event data when nobody listens.
            get { return DataChangesReceived != null; }
        }

        protected bool HasEventsReceivedHandler
        {
            get { return EventsReceived != null; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Deletes the subscription with its items on the server and takes it from its session.
        /// </summary>
        public virtual void Delete()
        {
            // Server-side teardown comes before unregistering, so the session still owns the
            // subscription while it disconnects.
            Disconnect(true);

            Session session = Session;
            if (session != null)
            {
                session.RemoveSubscription(this);
            }

            // With Parent cleared, Session returns null and a later InternalConnect throws the
            // deleted-subscription error.
            Parent = null;
        }

        /// <summary>
        /// Deletes items of this subscription on the server and takes them from it.
        /// </summary>
        public virtual void DeleteItems(IEnumerable<MonitoredItem> monitoredItems)
        {
            if (monitoredItems == null)
            {
                throw new ArgumentNullException("monitoredItems");
            }

            // The input is enumerated once into a list, and every entry is checked before any is
            // touched, so one null or foreign item throws ArgumentException with nothing deleted.
            List<MonitoredItem> items = new List<MonitoredItem>(monitoredItems);
            foreach (MonitoredItem item in items)
            {
                if (item == null || item.Parent != this)
                {
                    throw new ArgumentException("Not all provided MonitoredItems are children of this Subscription.");
                }
            }

            // Only the first failure is kept; the loop goes on so that every item is still deleted
            // locally.
            Exception error = null;
            foreach (MonitoredItem item in items)
            {
                try
                {
                    // The item's transition lock keeps this disconnect from interleaving with the
                    // item's own state changes.
                    lock (item.StateTransitionSync)
                    {
                        item.InternalDisconnect(false);
                    }
                }
                catch (Exception exception)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "Subscription.DeleteItems",
                        "Monitored item \"" + item.DisplayName + "\" delete error: " + exception.Message, exception);
                    if (error == null)
                    {
                        error = exception;
                    }
                }

                // Runs even when the server disconnect failed, so the item always leaves the list.
                item.InternalDelete();
                RemoveItem(item);
            }

            if (error != null)
            {
                throw error;
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Creates the subscription on the server unless it exists, then sets publishing on for
        /// Active and off for Connected.
        /// </summary>
        internal override void InternalConnect(State targetState, bool reconnecting)
        {
            Session session = Session;
            if (session == null)
            {
                throw new BaseException("The subscription has been deleted.", StatusCodes.BadInvalidState);
            }

            // A core session is needed both to create the subscription and to check whether the
            // existing one belongs to it.
            Calrito.Opc.Ua.Sdk.Client.Session coreSession = session.GetConnectedCoreSession();

            try
            {
                // If the stored core subscription was made on a different core session object, a
                // new one is created on the current one from the stored settings.
                if (m_coreSubscription == null || m_coreSubscription.Session != coreSession)
                {
                    Calrito.Opc.Ua.Sdk.Client.Subscription core = coreSession.CreateSubscription(
                        m_publishingInterval, m_lifeTimeCount, m_maxKeepAliveCount, m_maxNotificationsPerPublish, m_priority);
                    core.Notification += OnNotification;
                    m_coreSubscription = core;
                }

                // Publishing is on only for the Active target; for Connected it is turned off, on
                // an existing or a new subscription alike.
                m_coreSubscription.SetPublishingMode(targetState == State.Active);
            }
            catch (Exception exception)
            {
                // Any SDK failure is rethrown as a BaseException carrying the display name.
                throw new BaseException("Subscription \"" + m_displayName + "\" connect error: " + exception.Message, exception);
            }
        }

        /// <summary>
        /// Deletes the subscription on the server; its items go with it.
        /// </summary>
        internal override void InternalDisconnect(bool reconnecting)
        {
            // Children are disconnected first, each under its own lock, and are marked
            // Disconnected here.
            foreach (BaseStateManagement child in GetChildren())
            {
                lock (child.StateTransitionSync)
                {
                    child.InternalDisconnect(reconnecting);
                    child.CurrentState = State.Disconnected;
                }
            }

            Calrito.Opc.Ua.Sdk.Client.Subscription core = m_coreSubscription;
            // The field is cleared before Delete, so Id and the Revised values read 0 even if the
            // server call throws.
            m_coreSubscription = null;
            if (core != null)
            {
                // Unhooking stops late publishes from reaching OnNotification.
                core.Notification -= OnNotification;
                // The server delete is sent only while the core session is connected; otherwise
                // the object is just dropped locally.
                if (core.Session.Connected)
                {
                    core.Delete();
                }
            }
        }

        internal override List<BaseStateManagement> GetChildren()
        {
            lock (((ICollection)m_monitoredItems).SyncRoot)
            {
                // A copy taken under the lock, so callers can iterate while items are added or
                // removed.
                return new List<BaseStateManagement>(m_monitoredItems.ToArray());
            }
        }

        internal virtual void AddItem(MonitoredItem monitoredItem)
        {
            lock (((ICollection)m_monitoredItems).SyncRoot)
            {
                // Adding an item twice leaves a single entry.
                if (!m_monitoredItems.Contains(monitoredItem))
                {
                    m_monitoredItems.Add(monitoredItem);
                }
            }
        }

        internal virtual void RemoveItem(MonitoredItem monitoredItem)
        {
            lock (((ICollection)m_monitoredItems).SyncRoot)
            {
                // Removing an item that is not listed does nothing.
                m_monitoredItems.Remove(monitoredItem);
            }
        }

        protected internal void RaiseDataChangesReceived(DataChangesNotificationEventArgs e)
        {
            Raise(DataChangesReceived, this, e, "RaiseDataChangesReceived");
        }

        protected internal void RaiseEventsReceived(EventsNotificationEventArgs e)
        {
            Raise(EventsReceived, this, e, "RaiseEventsReceived");
        }

        #endregion

        #region Private methods

        private void ApplySettings()
        {
            Calrito.Opc.Ua.Sdk.Client.Subscription core = m_coreSubscription;
            // Without a core subscription the values are only stored, and InternalConnect uses
            // them when it creates one.
            if (core == null)
            {
                return;
            }

            try
            {
                // All five current values go in one Modify call, so every setter sends the full
                // set.
                core.Modify(m_publishingInterval, m_lifeTimeCount, m_maxKeepAliveCount, m_maxNotificationsPerPublish, m_priority);
            }
            catch (Exception exception)
            {
                throw new BaseException("Subscription \"" + m_displayName + "\" modify error: " + exception.Message, exception);
            }
        }

        /// <summary>
        /// Hands each publish to the subscription's handlers and to the items it is for.
        /// </summary>
        private void OnNotification(object sender, Calrito.Opc.Ua.Sdk.Client.NotificationEventArgs e)
        {
            // The map is built from a snapshot of the children; if two items share a client
            // handle, the later one in the list wins.
            Dictionary<uint, MonitoredItem> items = new Dictionary<uint, MonitoredItem>();
            foreach (BaseStateManagement child in GetChildren())
            {
                MonitoredItem item = (MonitoredItem)child;
                items[item.ClientHandle] = item;
            }

            List<DataChangeNotification> dataChanges = new List<DataChangeNotification>();
            foreach (Calrito.Opc.Ua.Sdk.MonitoredItemNotification notification in e.DataChanges)
            {
                MonitoredItem item;
                // A notification whose handle matches no current item, for example one deleted
                // since the publish was sent, is dropped.
                if (items.TryGetValue(notification.ClientHandle, out item))
                {
                    // LastValue is updated before any handler runs, so handlers already see the
                    // new value.
                    item.LastValue = new DataValue(notification.Value);
                    dataChanges.Add(new DataChangeNotification(notification, item));
                }
            }

            List<EventNotification> events = new List<EventNotification>();
            foreach (Calrito.Opc.Ua.Sdk.EventFieldList notification in e.Events)
            {
                MonitoredItem item;
                if (items.TryGetValue(notification.ClientHandle, out item))
                {
                    events.Add(new EventNotification(notification, item));
                }
            }

            if (dataChanges.Count > 0)
            {
                // With two changes for item A and one for B, the subscription handlers get one
                // args object with all 3, then A gets 2 and B gets 1.
                RaiseDataChangesReceived(new DataChangesNotificationEventArgs(dataChanges));
                foreach (MonitoredItem item in items.Values)
                {
                    // FindAll scans every notification once for each item, so the cost grows with
                    // items times notifications.
                    List<DataChangeNotification> own = dataChanges.FindAll(n => n.MonitoredItem == item);
                    if (own.Count > 0)
                    {
                        item.RaiseDataChangesReceived(new DataChangesNotificationEventArgs(own));
                    }
                }
            }

            // Events follow the data changes and use the same fan-out, but they set no LastValue.
            if (events.Count > 0)
            {
                RaiseEventsReceived(new EventsNotificationEventArgs(events));
                foreach (MonitoredItem item in items.Values)
                {
                    List<EventNotification> own = events.FindAll(n => n.MonitoredItem == item);
                    if (own.Count > 0)
                    {
                        item.RaiseEventsReceived(new EventsNotificationEventArgs(own));
                    }
                }
            }
        }

        #endregion
    }
}
