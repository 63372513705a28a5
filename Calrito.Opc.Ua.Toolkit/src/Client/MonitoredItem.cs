using System;
using System.Collections.Generic;

using Enums = Calrito.Opc.Ua.Enums;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// An item of a subscription: an attribute of a node (data item) or the events of an object
    /// (event item). Connected creates it on the server sampling (or disabled when
    /// ConnectedIsSampling is off); Active makes it report, so its changes arrive through
    /// DataChangesReceived or EventsReceived.
    /// </summary>
    public class MonitoredItem : BaseStateManagement
    {
        private static int s_lastClientHandle;

        private readonly uint m_clientHandle;
        private Enums.AttributeId m_attributeId = Enums.AttributeId.Value;
        private NodeId m_nodeId;
        private string m_indexRange;
        private string m_displayName;
        private MonitoringFilter m_filter;
        private bool m_discardOldest = true;
        private uint m_queueSize = 1;
        private double m_samplingInterval = 1000;
        private bool m_connectedIsSampling = true;
        private NodeId m_dataType;
        private ValueRanks m_valueRank;
        private Calrito.Opc.Ua.StatusCode m_error;
        private Calrito.Opc.Ua.Sdk.Client.MonitoredItem m_coreMonitoredItem;

        /// <summary>
        /// An item of subscription that the subscription does not list; derived classes register
        /// themselves.
        /// </summary>
        protected MonitoredItem(Subscription subscription)
        {
            Parent = subscription;
            m_clientHandle = (uint)System.Threading.Interlocked.Increment(ref s_lastClientHandle);
        }

        /// <summary>
        /// A data item: the attribute of nodeId (the elements in indexRange for arrays).
        /// </summary>
        public MonitoredItem(Subscription subscription, NodeId nodeId, AttributeId attributeId, string indexRange, string displayName)
            : this(subscription)
        {
            if (subscription == null || nodeId == null)
            {
                throw new ArgumentNullException(subscription == null ? "subscription" : "nodeId");
            }

            m_nodeId = nodeId;
            m_attributeId = (Enums.AttributeId)attributeId;
            m_indexRange = indexRange;
            m_displayName = displayName;
            subscription.AddItem(this);
        }

        /// <summary>
        /// An event item: the events nodeId notifies, with the fields eventFilter selects.
        /// </summary>
        public MonitoredItem(Subscription subscription, NodeId nodeId, string displayName, EventFilter eventFilter)
            : this(subscription)
        {
            if (subscription == null || nodeId == null)
            {
                throw new ArgumentNullException(subscription == null ? "subscription" : "nodeId");
            }

            m_nodeId = nodeId;
            m_attributeId = Enums.AttributeId.EventNotifier;
            m_displayName = displayName;
            m_filter = eventFilter;
            m_queueSize = 0;
            subscription.AddItem(this);
        }

        public event EventHandler<DataChangesNotificationEventArgs> DataChangesReceived;

        public event EventHandler<EventsNotificationEventArgs> EventsReceived;

        #region Properties

        public virtual Enums.AttributeId AttributeId
        {
            get { return m_attributeId; }
            set
            {
                CheckDisconnected("AttributeId");
                m_attributeId = value;
            }
        }

        public virtual bool DiscardOldest
        {
            get { return m_discardOldest; }
            set
            {
                m_discardOldest = value;
                ApplySettings();
            }
        }

        public virtual string IndexRange
        {
            get { return m_indexRange; }
            set
            {
                CheckDisconnected("IndexRange");
                m_indexRange = value;
            }
        }

        /// <summary>
        /// The data change or event filter; a connected item takes a new one with ApplyFilter.
        /// </summary>
        public virtual MonitoringFilter Filter
        {
            get { return m_filter; }
            set { m_filter = value; }
        }

        public virtual NodeId NodeId
        {
            get { return m_nodeId; }
            set
            {
                CheckDisconnected("NodeId");
                if (value == null)
                {
                    throw new ArgumentNullException("NodeId");
                }

                m_nodeId = value;
            }
        }

        public virtual uint QueueSize
        {
            get { return m_queueSize; }
            set
            {
                m_queueSize = value;
                ApplySettings();
            }
        }

        public virtual uint RevisedQueueSize
        {
            get { return m_coreMonitoredItem == null ? 0 : m_coreMonitoredItem.RevisedQueueSize; }
        }

        public virtual string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }

        /// <summary>
        /// Why the last connect of the item failed; Good after a successful one.
        /// </summary>
        public virtual Calrito.Opc.Ua.StatusCode Error
        {
            get { return m_error; }
        }

        /// <summary>
        /// The requested sampling interval in milliseconds; a negative value samples at the
        /// publishing interval.
        /// </summary>
        public virtual double SamplingInterval
        {
            get { return m_samplingInterval; }
            set
            {
                m_samplingInterval = value;
                ApplySettings();
            }
        }

        public virtual double RevisedSamplingInterval
        {
            get { return m_coreMonitoredItem == null ? 0 : m_coreMonitoredItem.RevisedSamplingInterval; }
        }

        /// <summary>
        /// Whether a Connected item samples (and reports its queue once Active) or stays
        /// disabled until Active.
        /// </summary>
        public virtual bool ConnectedIsSampling
        {
            get { return m_connectedIsSampling; }
            set
            {
                m_connectedIsSampling = value;
                if (m_coreMonitoredItem != null && CurrentState == State.Connected)
                {
                    SetMonitoringMode(State.Connected);
                }
            }
        }

        public virtual Subscription Subscription
        {
            get { return Parent as Subscription; }
        }

        /// <summary>
        /// The last value read or received for the item.
        /// </summary>
        public virtual DataValue LastValue { get; internal set; }

        public virtual uint ClientHandle
        {
            get { return m_clientHandle; }
        }

        /// <summary>
        /// The id the server assigned; 0 while disconnected.
        /// </summary>
        public virtual uint ServerHandle
        {
            get { return m_coreMonitoredItem == null ? 0 : m_coreMonitoredItem.ServerHandle; }
        }

        /// <summary>
        /// The data type of the node, known after Read or ReadDatatype.
        /// </summary>
        public virtual NodeId DataType
        {
            get { return m_dataType; }
        }

        public virtual ValueRanks ValueRank
        {
            get { return m_valueRank; }
        }

        /// <summary>
        /// A value of the caller's own, e.g. to find its object again from a notification.
        /// </summary>
        public object Handle { get; set; }

        internal virtual Calrito.Opc.Ua.Sdk.Client.MonitoredItem CoreMonitoredItem
        {
            get { return m_coreMonitoredItem; }
        }

        protected bool HasDataChangesReceivedHandler
        {
            get { return DataChangesReceived != null; }
        }

        protected bool HasEventsReceivedHandler
        {
            get { return EventsReceived != null; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reads value, data type and value rank of the items, one read per session; the result
        /// tells for each session whether its read succeeded.
        /// </summary>
        public static Dictionary<Session, StatusCode> Read(List<MonitoredItem> monitoredItems)
        {
            return ReadAttributes(monitoredItems, true);
        }

        /// <summary>
        /// Reads data type and value rank of the items, one read per session.
        /// </summary>
        public static void ReadDatatype(List<MonitoredItem> monitoredItems)
        {
            ReadAttributes(monitoredItems, false);
        }

        /// <summary>
        /// Reads the monitored attribute, the data type and the value rank; LastValue takes the
        /// value.
        /// </summary>
        public virtual DataValue Read()
        {
            Dictionary<Session, StatusCode> results = ReadAttributes(new List<MonitoredItem> { this }, true);
            foreach (StatusCode result in results.Values)
            {
                if (!result.IsGood())
                {
                    throw new BaseException("Monitored item \"" + m_displayName + "\" read error: " + result.Name, result.Code);
                }
            }

            return LastValue;
        }

        public virtual void ReadDatatype()
        {
            ReadAttributes(new List<MonitoredItem> { this }, false);
        }

        /// <summary>
        /// Writes the value to the item's attribute on the server.
        /// </summary>
        public virtual StatusCode Write(DataValue dataValue)
        {
            WriteValue writeValue = new WriteValue();
            writeValue.NodeId = m_nodeId;
            writeValue.AttributeId = (Calrito.Opc.Ua.Toolkit.AttributeId)m_attributeId;
            writeValue.IndexRange = m_indexRange;
            writeValue.Value = dataValue;
            return GetSession().Write(writeValue);
        }

        /// <summary>
        /// Deletes the item on the server and takes it from its subscription.
        /// </summary>
        public virtual void Delete()
        {
            Subscription subscription = Subscription;
            if (subscription == null)
            {
                return;
            }

            subscription.DeleteItems(new List<MonitoredItem> { this });
        }

        /// <summary>
        /// Sends the Filter to the server.
        /// </summary>
        public virtual void ApplyFilter()
        {
            ApplySettings();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Creates the item on the server unless it exists, then sets its monitoring mode for
        /// targetState. Error tells the result.
        /// </summary>
        internal override void InternalConnect(State targetState, bool reconnecting)
        {
            Subscription subscription = Subscription;
            Calrito.Opc.Ua.Sdk.Client.Subscription coreSubscription = subscription == null ? null : subscription.CoreSubscription;
            if (coreSubscription == null)
            {
                m_error = StatusCodes.BadInvalidState;
                throw new BaseException("The subscription of the monitored item is not connected.", StatusCodes.BadInvalidState);
            }

            try
            {
                if (m_coreMonitoredItem == null || reconnecting)
                {
                    m_coreMonitoredItem = coreSubscription.CreateMonitoredItem(
                        m_clientHandle,
                        m_nodeId.Wrapped,
                        (uint)m_attributeId,
                        m_indexRange,
                        Calrito.Opc.Ua.Sdk.MonitoringMode.Disabled,
                        m_samplingInterval,
                        m_queueSize,
                        m_discardOldest,
                        m_filter == null ? null : m_filter.Wrapped);
                }

                SetMonitoringMode(targetState);
                m_error = StatusCodes.Good;
            }
            catch (Exception exception)
            {
                Calrito.Opc.Ua.Sdk.ServiceResultException serviceException = exception as Calrito.Opc.Ua.Sdk.ServiceResultException;
                m_error = serviceException == null ? StatusCodes.Bad : serviceException.StatusCode;
                throw new BaseException("Monitored item \"" + m_displayName + "\" connect error: " + exception.Message, exception);
            }
        }

        internal override void InternalDisconnect(bool reconnecting)
        {
            Calrito.Opc.Ua.Sdk.Client.MonitoredItem core = m_coreMonitoredItem;
            m_coreMonitoredItem = null;
            Subscription subscription = Subscription;
            if (core != null && subscription != null && subscription.CoreSubscription != null && subscription.CoreSubscription.Session.Connected)
            {
                core.Delete();
            }
        }

        /// <summary>
        /// Marks the item as deleted: Disconnected, without a subscription.
        /// </summary>
        internal void InternalDelete()
        {
            m_coreMonitoredItem = null;
            TargetState = State.Disconnected;
            CurrentState = State.Disconnected;
            Parent = null;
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

        private void CheckDisconnected(string propertyName)
        {
            if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
            {
                throw new BaseException("The " + propertyName + " property can be changed only when in the Disconnected state", StatusCodes.BadInvalidState);
            }
        }

        private Session GetSession()
        {
            Subscription subscription = Subscription;
            Session session = subscription == null ? null : subscription.Session;
            if (session == null)
            {
                throw new BaseException("The monitored item has been deleted.", StatusCodes.BadInvalidState);
            }

            return session;
        }

        private void SetMonitoringMode(State state)
        {
            Calrito.Opc.Ua.Sdk.MonitoringMode mode = state == State.Active ? Calrito.Opc.Ua.Sdk.MonitoringMode.Reporting
                : state == State.Connected && m_connectedIsSampling ? Calrito.Opc.Ua.Sdk.MonitoringMode.Sampling
                : Calrito.Opc.Ua.Sdk.MonitoringMode.Disabled;
            m_coreMonitoredItem.SetMonitoringMode(mode);
        }

        private void ApplySettings()
        {
            Calrito.Opc.Ua.Sdk.Client.MonitoredItem core = m_coreMonitoredItem;
            if (core == null)
            {
                return;
            }

            try
            {
                core.Modify(m_samplingInterval, m_queueSize, m_discardOldest, m_filter == null ? null : m_filter.Wrapped);
            }
            catch (Exception exception)
            {
                throw new BaseException("Monitored item \"" + m_displayName + "\" modify error: " + exception.Message, exception);
            }
        }

        /// <summary>
        /// One read per session of the items' data type and value rank, and with withValue of the
        /// monitored attribute, which goes to LastValue.
        /// </summary>
        private static Dictionary<Session, StatusCode> ReadAttributes(List<MonitoredItem> monitoredItems, bool withValue)
        {
            if (monitoredItems == null)
            {
                throw new ArgumentNullException("monitoredItems");
            }

            Dictionary<Session, List<MonitoredItem>> bySession = new Dictionary<Session, List<MonitoredItem>>();
            foreach (MonitoredItem item in monitoredItems)
            {
                Session session = item.GetSession();
                if (!bySession.ContainsKey(session))
                {
                    bySession[session] = new List<MonitoredItem>();
                }

                bySession[session].Add(item);
            }

            Dictionary<Session, StatusCode> results = new Dictionary<Session, StatusCode>();
            int perItem = withValue ? 3 : 2;
            foreach (KeyValuePair<Session, List<MonitoredItem>> entry in bySession)
            {
                List<ReadValueId> nodesToRead = new List<ReadValueId>();
                foreach (MonitoredItem item in entry.Value)
                {
                    nodesToRead.Add(new ReadValueId(item.m_nodeId, Calrito.Opc.Ua.Toolkit.AttributeId.DataType));
                    nodesToRead.Add(new ReadValueId(item.m_nodeId, Calrito.Opc.Ua.Toolkit.AttributeId.ValueRank));
                    if (withValue)
                    {
                        nodesToRead.Add(new ReadValueId(item.m_nodeId, (Calrito.Opc.Ua.Toolkit.AttributeId)item.m_attributeId, item.m_indexRange));
                    }
                }

                try
                {
                    IList<DataValue> values = entry.Key.Read(nodesToRead, 0, TimestampsToReturn.Both);
                    for (int i = 0; i < entry.Value.Count; i++)
                    {
                        MonitoredItem item = entry.Value[i];
                        Calrito.Opc.Ua.Sdk.NodeId dataType = values[i * perItem].Value as Calrito.Opc.Ua.Sdk.NodeId;
                        item.m_dataType = dataType == null ? null : new NodeId(dataType);
                        if (values[i * perItem + 1].Value is int)
                        {
                            item.m_valueRank = (ValueRanks)(int)values[i * perItem + 1].Value;
                        }

                        if (withValue)
                        {
                            item.LastValue = values[i * perItem + 2];
                        }
                    }

                    results[entry.Key] = new StatusCode(StatusCodes.Good);
                }
                catch (Exception exception)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "MonitoredItem.Read", exception.Message, exception);
                    results[entry.Key] = new StatusCode(StatusCodes.Bad);
                }
            }

            return results;
        }

        #endregion
    }
}
