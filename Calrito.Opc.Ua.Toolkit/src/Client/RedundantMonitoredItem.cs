#region Using Directives

using System;
using System.Collections.Generic;

using Calrito.Opc.Ua;
using Calrito.Opc.Ua.Sdk.Client;
using Enums = Calrito.Opc.Ua.Enums;

#endregion

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// <para>
    /// The RedundantMonitoredItem class represents a monitored item that is replicated on more servers
    /// connected by a common <see cref="RedundantSubscription" />.
    /// </para>
    /// <para>
    /// The user cannot update any properties while the monitored items is in the <see cref="State.Connected" />, 
    /// <see cref="State.Active" /> or <see cref="State.Sampling" /> state on any of the redundant servers.
    /// </para>
    /// <para>
    /// Write requests are sent on all servers. In order to manage the return values of write requests 
    /// (for example <see cref="Write(DataValue)"/> returns only one StatusCode), 
    /// consider using low level <see cref="MonitoredItem"/> objects.
    /// </para>
    /// <para>
    /// The callbacks (e.g. on <see cref="MonitoredItem.DataChangesReceived" />) contain results from the monitored items that
    /// sent the request first.
    /// </para>
    /// </summary>
    public class RedundantMonitoredItem : MonitoredItem
    {
        #region Constructors
        /// <summary>
        /// Creates a new instance of the RedundantMonitoredItem class with the specified parameters.
        /// </summary>
        /// <param name="redundantSubscription">The <see cref="RedundantSubscription" /> that creates this item.</param>
        /// <param name="nodeId">The node identifier of the OPC UA Variable to monitor.</param>
        /// <param name="attributeId">The OPC UA attribute used for monitoring. The default value is <see cref="AttributeId.Value" />.</param>
        /// <param name="indexRange">The range of array elements which are to be monitored (default, "" indicates to monitor entire array).</param>
        /// <param name="displayName">The display name of the item.</param>
        public RedundantMonitoredItem(
            RedundantSubscription       redundantSubscription, 
            NodeId                      nodeId, 
            AttributeId                 attributeId,
            string                      indexRange,
            string                      displayName) :
            base(redundantSubscription)
        {
            if (redundantSubscription == null || nodeId == null)
            {
                throw new ArgumentNullException(redundantSubscription == null ? "redundantSubscription" : "nodeId");
            }

            // set properties based on primary server subscription

            m_primaryServerIndex = redundantSubscription.PrimaryServerIndex;

            MonitoredItem monitoredItem;
            Subscription subscription;

            int primaryIndex = redundantSubscription.PrimaryServerIndex;
            // -1 means no primary server has been chosen yet; copy 0 then acts as primary so
            // m_primaryMonitoredItem is never left null when at least one subscription exists.
            // With no subscriptions it stays null and most getters would throw.
            if (primaryIndex == RedundantSession.InvalidRedundantServerIndex)
            {
                primaryIndex = 0;
            }

            for (int i = 0, count = redundantSubscription.Subscriptions.Count; i < count; i++)
            {
                subscription = redundantSubscription.Subscriptions[i];
                // The list index equals the server index of the redundant subscription, which is
                // what ChangePrimaryMonitoredItem and the per-server methods rely on.
                if (i == primaryIndex)
                {
                    m_primaryMonitoredItem = new MonitoredItem(
                        subscription, nodeId, attributeId, indexRange, displayName);

                    // Only the primary is subscribed to, so callers see one stream of
                    // notifications rather than one per server.
                    m_primaryMonitoredItem.StateChanged += OnStateChanged;
                    m_primaryMonitoredItem.DataChangesReceived += OnDataChangesReceived;
                    m_primaryMonitoredItem.EventsReceived += OnEventsReceived;

                    monitoredItem = m_primaryMonitoredItem;
                }
                else
                {
                    monitoredItem = new MonitoredItem(
                        subscription, nodeId, attributeId, indexRange, displayName);
                }
                
                // Every copy points back to this item through Handle, so code holding a copy can
                // find its redundant owner.
                monitoredItem.Handle = this;
                m_monitoredItems.Add(monitoredItem);
            }

            // Registered last, once the copy list is complete, so the subscription never sees a
            // half-built item.
            redundantSubscription.AddItem(this);
        }

        /// <summary>
        /// Creates a new instance of the RedundantMonitoredItem class with the specified parameters.
        /// </summary>
        /// <param name="redundantSubscription">The <see cref="RedundantSubscription" /> that creates this item.</param>
        /// <param name="nodeId">The node identifier of the OPC UA Object to monitor.</param>
        /// <param name="eventFilter">The OPC UA event filter for monitoring.</param>
        /// <param name="displayName">The display name of the item.</param>
        public RedundantMonitoredItem(
            RedundantSubscription       redundantSubscription, 
            NodeId                      nodeId,
            string                      displayName,
            EventFilter                 eventFilter) :
            base(redundantSubscription)
        {
            if (redundantSubscription == null || nodeId == null)
            {
                throw new ArgumentNullException(redundantSubscription == null ? "redundantSubscription" : "nodeId");
            }

            // set properties based on primary server subscription

            m_primaryServerIndex = redundantSubscription.PrimaryServerIndex;

            MonitoredItem monitoredItem;
            Subscription subscription;

            int primaryIndex = redundantSubscription.PrimaryServerIndex;
            // Same rule as in the other constructor: -1 means no primary yet and copy 0 is used.
            if (primaryIndex == RedundantSession.InvalidRedundantServerIndex)
            {
                primaryIndex = 0;
            }

            for (int i = 0, count = redundantSubscription.Subscriptions.Count; i < count; i++)
            {
                subscription = redundantSubscription.Subscriptions[i];
                if (i == primaryIndex)
                {
                    m_primaryMonitoredItem = new MonitoredItem(
                        subscription, nodeId, displayName, eventFilter);

                    m_primaryMonitoredItem.StateChanged += OnStateChanged;
                    m_primaryMonitoredItem.DataChangesReceived += OnDataChangesReceived;
                    m_primaryMonitoredItem.EventsReceived += OnEventsReceived;

                    monitoredItem = m_primaryMonitoredItem;
                }
                else
                {
                    monitoredItem = new MonitoredItem(
                        subscription, nodeId, displayName, eventFilter);
                }

                monitoredItem.Handle = this;
                m_monitoredItems.Add(monitoredItem);
            }

            redundantSubscription.AddItem(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the index of the primary monitored item.
        /// </summary>
        /// <value>
        /// The index of the primary monitored item.
        /// </value>
        public int PrimaryServerIndex
        {
            get
            {
                return m_primaryServerIndex;
            }
        }

        /// <summary>
        /// Gets the last connection state of the primary monitored item.
        /// </summary>
        public override State CurrentState
        {
            get
            {
                return m_primaryMonitoredItem.CurrentState;
            }
            // Ignored on purpose: CurrentState is always read from the primary item, so the base
            // class cannot set a separate value here.
            protected internal set
            {
               // no action
            }
        }

        /// <summary>
        /// Gets the connection state of the monitored item.
        /// </summary>
        public override State TargetState
        {
            get
            {
                return m_primaryMonitoredItem.TargetState;
            }
            protected internal set
            {
                // connect/activate primary monitored item
                // connect all other monitored items
                State otherState = (value == State.Disconnected) ? State.Disconnected : State.Connected;
                foreach (var item in m_monitoredItems)
                {
                    if (item == m_primaryMonitoredItem)
                    {
                        item.TargetState = value;
                    }
                    else
                    {
                        item.TargetState = otherState;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the attribute id of the monitored item. By default is set to <see cref="Enums.AttributeId.Value">Value</see> attribute.
        /// </summary>
        /// <remarks>
        /// Property settings are a mandatory part of the monitored item creation process. They may be specified in the constructor, as well 
        /// as by updating the instance's properties after its construction. The stored values may be sent and applied immediately 
        /// to the OPC/Business server (or not, see <see cref="MonitoredItem.AutoCommit">AutoCommit</see> for more details). 
        /// 
        /// For a detailed description of properties, please see the OPC/Business documentation.
        /// </remarks>
        /// <exception cref="BaseException">If monitored item is not in Disconnected state.</exception>
        public override Enums.AttributeId AttributeId
        {
            get
            {
                return m_primaryMonitoredItem.AttributeId;
            }
            set
            {
                // Both states are checked, so a change is refused while a connect is pending as
                // well as while connected.
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("The AttributeId property can be changed only when in the Disconnected state", Ua.StatusCodes.BadInvalidState);
                }

                // propagate error from primary monitored item
                Exception error = null;
                MonitoredItem monitoredItem;
                for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
                {
                    monitoredItem = m_monitoredItems[i];
                    try
                    {
                        monitoredItem.AttributeId = value;
                    }
                    catch (Exception exception)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantMonitoredItem.AttributeId",
                            "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" modify error: " + exception.Message,
                            exception);
                        if (monitoredItem == m_primaryMonitoredItem)
                        {
                            error = exception;
                        }
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether older values are discarded if the queue to transmit the item's
        /// values fills up because new values arrive before publishing takes place.
        /// </summary>
        public override bool DiscardOldest
        {
            get
            {
                return m_primaryMonitoredItem.DiscardOldest;
            }
            set
            {
                // propagate error from primary monitored item
                Exception error = null;
                MonitoredItem monitoredItem;
                for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
                {
                    monitoredItem = m_monitoredItems[i];
                    try
                    {
                        monitoredItem.DiscardOldest = value;
                    }
                    catch (Exception exception)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantMonitoredItem.DiscardOldest",
                            "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" modify error: " + exception.Message,
                            exception);
                        if (monitoredItem == m_primaryMonitoredItem)
                        {
                            error = exception;
                        }
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gets or sets the index range of the monitored item.
        /// </summary>
        /// <remarks>
        /// This parameter is used to identify a single element of an array, or a single range of indexes for arrays. 
        /// </remarks>
        /// <exception cref="BaseException">If monitored item is not in Disconnected state.</exception>
        public override string IndexRange
        {
            get
            {
                return m_primaryMonitoredItem.IndexRange;
            }
            set
            {
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("The IndexRange property can be changed only when in the Disconnected state", Ua.StatusCodes.BadInvalidState);
                }
                // propagate error from primary monitored item
                Exception error = null;
                MonitoredItem monitoredItem;
                for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
                {
                    monitoredItem = m_monitoredItems[i];
                    try
                    {
                        monitoredItem.IndexRange = value;
                    }
                    catch (Exception exception)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantMonitoredItem.IndexRange",
                            "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" modify error: " + exception.Message,
                            exception);
                        if (monitoredItem == m_primaryMonitoredItem)
                        {
                            error = exception;
                        }
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gets or sets the filter to use to determine which changes are of interest and should trigger a 
        /// Publish service response.
        /// </summary>
        /// <exception cref="BaseException">If monitored item is not in Disconnected state and the new filter if of different type (DataChangeFilter or EventFilter).</exception>
        public override MonitoringFilter Filter
        {
            get
            {
                return m_primaryMonitoredItem.Filter;
            }
            set
            {
                // Only the EventFilter to non-EventFilter direction is blocked here; other changes
                // are left to each copy, and there is no Disconnected check, unlike NodeId or
                // IndexRange.
                if (m_primaryMonitoredItem.Filter is EventFilter && !(value is EventFilter))
                {
                    throw new BaseException("Filter property update error: EventFilter type expected");
                }
                // propagate error from primary monitored item
                Exception error = null;
                MonitoredItem monitoredItem;
                for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
                {
                    monitoredItem = m_monitoredItems[i];
                    try
                    {
                        monitoredItem.Filter = value;
                    }
                    catch (Exception exception)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantMonitoredItem.Filter",
                            "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" modify error: " + exception.Message,
                            exception);
                        if (monitoredItem == m_primaryMonitoredItem)
                        {
                            error = exception;
                        }
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gets or sets the node identifier of the Variable or Object that the instance is monitoring.
        /// </summary>
        /// <exception cref="BaseException">If monitored item is not in Disconnected state.</exception>
        /// <exception cref="ArgumentNullException">If nodeId is null.</exception>
        public override NodeId NodeId
        {
            get
            {
                return m_primaryMonitoredItem.NodeId;
            }
            set
            {
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("The NodeId property can be changed only when in the Disconnected state", Ua.StatusCodes.BadInvalidState);
                }
                // Checked after the state check, so a null value on a connected item reports the
                // state error first.
                if (value == null)
                {
                    throw new ArgumentNullException("NodeId");
                }

                // propagate error from primary monitored item
                Exception error = null;
                MonitoredItem monitoredItem;
                for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
                {
                    monitoredItem = m_monitoredItems[i];
                    try
                    {
                        monitoredItem.NodeId = value;
                    }
                    catch (Exception exception)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantMonitoredItem.NodeId",
                            "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" modify error: " + exception.Message,
                            exception);
                        if (monitoredItem == m_primaryMonitoredItem)
                        {
                            error = exception;
                        }
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gets or sets the requested size of the queue used to buffer values between sampling and publishing for the monitored item.
        /// The default value is 1.
        /// </summary>
        public override uint QueueSize
        {
            get
            {
                return m_primaryMonitoredItem.QueueSize;
            }
            set
            {
                // propagate error from primary monitored item
                Exception error = null;
                MonitoredItem monitoredItem;
                for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
                {
                    monitoredItem = m_monitoredItems[i];
                    try
                    {
                        monitoredItem.QueueSize = value;
                    }
                    catch (Exception exception)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantMonitoredItem.QueueSize",
                            "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" modify error: " + exception.Message,
                            exception);
                        if (monitoredItem == m_primaryMonitoredItem)
                        {
                            error = exception;
                        }
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gets the revised queue size. The server sets this value in order to confirm the queue size to be in fact used.
        /// </summary>
        public override uint RevisedQueueSize
        {
            get
            {
                return m_primaryMonitoredItem.RevisedQueueSize;
            }
        }

        /// <summary>
        /// Gets or sets the display name of the monitored item.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return m_primaryMonitoredItem.DisplayName;
            }
            set
            {
                // update name for all monitored items
                foreach (var item in m_monitoredItems)
                {
                    item.DisplayName = value;
                }
            }
        }

        /// <summary>
        /// Gets the error code value.
        /// </summary>
        public override Ua.StatusCode Error
        {
            get
            {
                return m_primaryMonitoredItem.Error;
            }
        }

        /// <summary>
        /// Gets or sets the requested sampling interval. The default value is 1000ms.
        /// </summary>
        /// <remarks>
        /// 
        /// The sampling interval defines the interval in milliseconds how often the server samples the monitored item. The value defines the time field 
        /// change detection interval. 
        /// 
        /// </remarks>
        public override double SamplingInterval
        {
            get
            {
                return m_primaryMonitoredItem.SamplingInterval;
            }
            set
            {
                // propagate error from primary monitored item
                Exception error = null;
                MonitoredItem monitoredItem;
                for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
                {
                    monitoredItem = m_monitoredItems[i];
                    try
                    {
                        monitoredItem.SamplingInterval = value;
                    }
                    catch (Exception exception)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantMonitoredItem.SamplingInterval",
                            "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" modify error: " + exception.Message,
                            exception);
                        if (monitoredItem == m_primaryMonitoredItem)
                        {
                            error = exception;
                        }
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gets the revised sampling interval for the monitored item.
        /// </summary>
        public override double RevisedSamplingInterval
        {
            get
            {
                return m_primaryMonitoredItem.RevisedSamplingInterval;
            }
        }

        /// <summary>
        /// Controls whether or not the OPC/Business server starts sampling a monitored item immediately when the subscription
        /// is in the Connected state. The default value is true - so the monitored item may sample while Connected. 
        /// If <b>false</b>, the monitored item may not sample whilst the subscription is connected, and so the monitored item 
        /// only starts sampling when the subscription is configured as Active.
        /// </summary>
        public override bool ConnectedIsSampling
        {
            get
            {
                return m_primaryMonitoredItem.ConnectedIsSampling;
            }
            set
            {
                // propagate error from primary monitored item
                Exception error = null;
                MonitoredItem monitoredItem;
                for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
                {
                    monitoredItem = m_monitoredItems[i];
                    try
                    {
                        monitoredItem.ConnectedIsSampling = value;
                    }
                    catch (Exception exception)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantMonitoredItem.ConnectedIsSampling",
                            "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" modify error: " + exception.Message,
                            exception);
                        if (monitoredItem == m_primaryMonitoredItem)
                        {
                            error = exception;
                        }
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// Gets the parent for this monitored item.
        /// </summary>
        public override Subscription Subscription
        {
            get
            {
                // Parent is the redundant subscription, so this cast gives null unless it also
                // derives from Subscription.
                return Parent as Subscription;
            }
        }

        /// <summary>
        /// Gets the parent for this monitored item.
        /// </summary>
        public RedundantSubscription RedundantSubscription
        {
            get
            {
                return Parent as RedundantSubscription;
            }
        }

        /// <summary>
        /// Gets the last value that was read for the monitored item.
        /// Only applies to attributes other than Value. 
        /// </summary>
        /// <remarks>
        /// 
        /// In order to get the value attribute of the item, use the <see cref="Read" /> method.
        /// 
        /// </remarks>
        public override DataValue LastValue
        {
            get
            {
                return m_primaryMonitoredItem.LastValue;
            }
            internal set
            {
                // Only the primary's cached value is set; secondaries keep their own.
                m_primaryMonitoredItem.LastValue = value;
            }
        }

        /// <summary>
        /// Gets the client generated ID for the monitored item.
        /// </summary>
        public override uint ClientHandle
        {
            get
            {
                return m_primaryMonitoredItem.ClientHandle;
            }
        }

        /// <summary>
        /// Gets the server generated ID for the monitored item.
        /// </summary>
        public override uint ServerHandle
        {
            get
            {
                return m_primaryMonitoredItem.ServerHandle;
            }
        }

        /// <summary>
        /// Gets the data type of the monitored item.
        /// </summary>
        public override NodeId DataType
        {
            get
            {
                return m_primaryMonitoredItem.DataType;
            }
        }

        /// <summary>
        /// Gets the value rank of the monitored item.
        /// </summary>
        public override ValueRanks ValueRank
        {
            get
            {
                return m_primaryMonitoredItem.ValueRank;
            }
        }

        /// <summary>
        /// Gets the list of monitored items.
        /// </summary>
        internal List<MonitoredItem> MonitoredItems
        {
            get
            {
                return m_monitoredItems;
            }
        }

        /// <summary>
        /// Gets the primary monitored item.
        /// </summary>
        internal MonitoredItem PrimaryMonitoredItem
        {
            get
            {
                return m_primaryMonitoredItem;
            }
        }

        /// <summary>
        /// Gets the core monitored item.
        /// </summary>
        internal override Calrito.Opc.Ua.Sdk.Client.MonitoredItem CoreMonitoredItem
        {
            get
            {
                return m_primaryMonitoredItem.CoreMonitoredItem;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sends a Read service request to all supplied <see cref="RedundantSession"/> in order to retrieve the value
        /// and type definition of the monitored item.
        /// </summary>
        /// <param name="redundantMonitoredItems">The redundant monitored items.</param>
        /// <returns>
        /// Returns a connection result for each session involved in the update operation.
        /// </returns>
        public static Dictionary<RedundantSession, StatusCode> Read(IEnumerable<RedundantMonitoredItem> redundantMonitoredItems)
        {
            // Only primary copies are read; the result maps each primary session back to its
            // redundant session.
            var items = new List<RedundantMonitoredItem>(redundantMonitoredItems);

            var primaryItems = new List<MonitoredItem>();
            var primarySessions = new Dictionary<Session, RedundantSession>();

            RedundantSession redundantSession;

            foreach (var item in items)
            {
                // Assumes the parent's parent is a RedundantSession; any other parent makes
                // redundantSession null and the next line throws.
                redundantSession = item.Parent.Parent as RedundantSession;

                primaryItems.Add(item.PrimaryMonitoredItem);
                // Several items can share a session; the map keeps one entry per primary session,
                // overwriting earlier entries with the same value.
                primarySessions[redundantSession.PrimarySession] = redundantSession;
            }

            var results = MonitoredItem.Read(primaryItems);

            var redundantResults = new Dictionary<RedundantSession, StatusCode>();

            foreach (var item in results)
            {
                // Throws KeyNotFoundException if a result comes back for a session not in the map.
                redundantResults.Add(primarySessions[item.Key], item.Value);
            }

            return redundantResults;
        }

        /// <summary>
        /// Sends a Read service request to all supplied <see cref="RedundantSession"/> with attributeId 
        /// set to DataType in order to retrieve the type definition for the monitored item.
        /// </summary>
        /// <param name="redundantMonitoredItems">The redundant monitored items.</param>
        public static void ReadDatatype(IEnumerable<RedundantMonitoredItem> redundantMonitoredItems)
        {
            var items = new List<RedundantMonitoredItem>(redundantMonitoredItems);

            var primaryItems = new List<MonitoredItem>();

            foreach (var item in items)
            {
                primaryItems.Add(item.PrimaryMonitoredItem);
            }

            MonitoredItem.ReadDatatype(primaryItems);
        }

        /// <summary>
        /// Sends a Read service request to all supplied <see cref="RedundantSession"/> with the specified <paramref name="redundantServerIndex"/>
        /// and with attributeId set to DataType in order to retrieve the type definition for the monitored item.
        /// </summary>
        /// <param name="redundantMonitoredItems">The redundant monitored items.</param>
        /// <param name="redundantServerIndex">Index of the redundant server.</param>
        public static void ReadDatatype(IEnumerable<RedundantMonitoredItem> redundantMonitoredItems, int redundantServerIndex)
        {
            var items = new List<RedundantMonitoredItem>(redundantMonitoredItems);

            var serverItems = new List<MonitoredItem>();

            foreach (var item in items)
            {
                // The index is checked per item because items may belong to subscriptions with
                // different copy counts; one bad item throws before any read is sent.
                if (redundantServerIndex < 0 || redundantServerIndex >= item.m_monitoredItems.Count)
                {
                    Application.Log(
                        TraceLevels.Error,
                        TraceMasks.ClientAPI,
                        "RedundantMonitoredItem.ReadDatatype",
                        "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                    throw new IndexOutOfRangeException("Redundant server index was out of range.");
                }

                // These are the copies on the chosen server, not necessarily the primaries.
                serverItems.Add(item.m_monitoredItems[redundantServerIndex]);
            }

            MonitoredItem.ReadDatatype(serverItems);
        }

        /// <summary>
        /// Sends a Read service request to the primary <see cref="Session"/> in order to retrieve the value
        /// and type definition of the monitored item.
        /// </summary>
        /// <returns>
        /// Returns the value of the monitored item.
        /// </returns>
        public override DataValue Read()
        {
            return m_primaryMonitoredItem.Read();
        }

        /// <summary>
        /// Sends a Read service request to the <see cref="Session"/> with the specified <paramref name="redundantServerIndex"/> 
        /// in order to retrieve the value and type definition of the monitored item.
        /// </summary>
        /// <param name="redundantServerIndex">Index of the redundant server.</param>
        /// <returns>
        /// Returns the value of the monitored item.
        /// </returns>
        public DataValue Read(int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_monitoredItems.Count)
            {
                Application.Log(
                    TraceLevels.Error,
                    TraceMasks.ClientAPI,
                    "RedundantMonitoredItem.Read",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_monitoredItems[redundantServerIndex].Read();
        }

        /// <summary>
        /// Sends a Read service request to the primary <see cref="Session"/> with attributeId 
        /// set to DataType in order to retrieve the type definition for the monitored item.
        /// </summary>
        public override void ReadDatatype()
        {
            m_primaryMonitoredItem.ReadDatatype();
        }

        /// <summary>
        /// Sends a Read service request to <see cref="Session"/> with attributeId 
        /// set to DataType in order to retrieve the type definition for the monitored item.
        /// </summary>
        /// <param name="redundantServerIndex">Index of the redundant server.</param>
        public void ReadDatatype(int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_monitoredItems.Count)
            {
                Application.Log(
                    TraceLevels.Error,
                    TraceMasks.ClientAPI,
                    "RedundantMonitoredItem.ReadDatatype",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            m_monitoredItems[redundantServerIndex].ReadDatatype();
        }

        /// <summary>
        /// Sends a Write service request to the primary <see cref="Session"/> with the specified <see cref="DataValue"/> 
        /// and Timestamp type as AttributeWriteMask.ArrayDimensions.
        /// </summary>
        /// <param name="dataValue">The data value.</param>
        /// <returns>
        /// Returns the result from the write service request.
        /// </returns>
        public override StatusCode Write(DataValue dataValue)
        {
            // Only the primary server is written to.
            return m_primaryMonitoredItem.Write(dataValue);
        }

        /// <summary>
        /// Sends a Write service request to the <see cref="Session"/> with the specified <paramref name="redundantServerIndex"/>
        /// and with the specified <see cref="DataValue"/> and Timestamp type as AttributeWriteMask.ArrayDimensions.
        /// </summary>
        /// <param name="dataValue">The data value.</param>
        /// <param name="redundantServerIndex">Index of the redundant server.</param>
        /// <returns>
        /// Returns the result from the write service request.
        /// </returns>
        public StatusCode Write(DataValue dataValue, int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_monitoredItems.Count)
            {
                Application.Log(
                    TraceLevels.Error,
                    TraceMasks.ClientAPI,
                    "RedundantMonitoredItem.Write",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_monitoredItems[redundantServerIndex].Write(dataValue);
        }

        /// <summary>
        /// Gets the revised queue size for the item on the <see cref="Session" /> with <paramref name="redundantServerIndex"/> index.
        /// The server sets this value in order to confirm the queue size to be in fact used.
        /// </summary>
        /// <param name="redundantServerIndex">Index of the redundant server.</param>
        /// <returns>
        /// The revised queue size.
        /// </returns>
        public uint GetRevisedQueueSize(int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_monitoredItems.Count)
            {
                Application.Log(
                    TraceLevels.Error,
                    TraceMasks.ClientAPI,
                    "RedundantMonitoredItem.GetRevisedQueueSize",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_monitoredItems[redundantServerIndex].RevisedQueueSize;
        }

        /// <summary>
        /// Gets the revised sampling interval for the item on the <see cref="Session" /> with <paramref name="redundantServerIndex"/> index.
        /// </summary>
        /// <param name="redundantServerIndex">Index of the redundant server.</param>
        /// <returns>
        /// The revised sampling interval.
        /// </returns>
        public double GetRevisedSamplingInterval(int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_monitoredItems.Count)
            {
                Application.Log(
                    TraceLevels.Error,
                    TraceMasks.ClientAPI,
                    "RedundantMonitoredItem.GetRevisedSamplingInterval",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_monitoredItems[redundantServerIndex].RevisedSamplingInterval;
        }

        /// <summary>
        /// Deletes the monitored item from the monitored items list and from all servers.
        /// </summary>
        public override void Delete()
        {
            // delete (disconnect/deactivate) monitored items
            MonitoredItem monitoredItem;
            for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
            {
                monitoredItem = m_monitoredItems[i];
                try
                {
                    // One failing copy does not stop the rest from being deleted; errors are only
                    // logged.
                    monitoredItem.Delete();
                }
                catch (Exception exception)
                {
                    Application.Log(
                        TraceLevels.Error,
                        TraceMasks.ClientAPI,
                        "RedundantMonitoredItem.Delete",
                        "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" delete error: " + exception.Message,
                        exception);
                }
            }

            // remove item from server subscription and from redundant subscription
            if (Subscription != null)
            {
                Subscription.RemoveItem(this);
            }

            // Cleared last so that Subscription above could still find the parent.
            Parent = null;
        }

        /// <summary>
        /// Sends a <b>SetMonitoringMode</b> service request to all nested monitored items in order to set filter.
        /// </summary>
        public override void ApplyFilter()
        {
            MonitoredItem monitoredItem;
            Exception error = null;
            for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
            {
                monitoredItem = m_monitoredItems[i];
                try
                {
                    monitoredItem.ApplyFilter();
                }
                catch (Exception exception)
                {
                    Application.Log(
                        TraceLevels.Error,
                        TraceMasks.ClientAPI,
                        "RedundantMonitoredItem.ApplyFilter",
                        "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" apply filter error: " + exception.Message,
                        exception);
                    // As with the property setters, only the primary's failure is rethrown.
                    if (monitoredItem == m_primaryMonitoredItem)
                    {
                        error = exception;
                    }
                }
            }

            if (error != null)
            {
                throw error;
            }
                
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Connects all child monitored items.
        /// </summary>
        /// <param name="targetState">The target state of the monitored item.</param>
        /// <param name="reconnecting">if set to <c>true</c> [reconnecting].</param>
        internal override void InternalConnect(State targetState, bool reconnecting)
        {
            MonitoredItem monitoredItem;
            Exception error = null;
            int errorCount = 0;
            for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
            {
                monitoredItem = m_monitoredItems[i];
                try
                {
                    // Only the primary goes to the requested state; secondaries are held at
                    // Connected so they are ready to become primary without sampling into the
                    // client.
                    if (monitoredItem == m_primaryMonitoredItem)
                    {
                        monitoredItem.InternalConnect(targetState, reconnecting);
                        // CurrentState is set by hand right after InternalConnect; if
                        // InternalConnect throws, the state of that copy is not changed.
                        monitoredItem.CurrentState = targetState;
                    }
                    else
                    {
                        monitoredItem.InternalConnect(State.Connected, reconnecting);
                        monitoredItem.CurrentState = State.Connected;
                    }      
                }
                catch (Exception exception)
                {
                    ++errorCount;
                    Application.Log(
                        TraceLevels.Error,
                        TraceMasks.ClientAPI,
                        "RedundantMonitoredItem.InternalConnect",
                        "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" connect error: " + exception.Message,
                        exception);
                    if (error == null)
                    {
                        error = exception;
                    }
                }
            }

            // The connect succeeds as long as at least one server copy connected; the first error
            // is rethrown only when every copy failed. Example: 3 copies, 2 failures, nothing
            // thrown; 3 failures, the first exception is thrown.
            if (error != null && errorCount == m_monitoredItems.Count)
            {
                throw error;
            }
        }

        /// <summary>
        /// Disconnects all child monitored items.
        /// </summary>
        /// <param name="reconnecting">if set to <c>true</c> [reconnecting].</param>
        internal override void InternalDisconnect(bool reconnecting)
        {
            // disconnect all monitored items
            MonitoredItem monitoredItem;
            for (int i = 0, count = m_monitoredItems.Count; i < count; i++)
            {
                monitoredItem = m_monitoredItems[i];
                try
                {
                    // Errors per copy are logged and skipped so one unreachable server never stops
                    // the others from disconnecting; this method never throws.
                    monitoredItem.InternalDisconnect(reconnecting);
                    monitoredItem.CurrentState = State.Disconnected;
                }
                catch (Exception exception)
                {
                    Application.Log(
                        TraceLevels.Error,
                        TraceMasks.ClientAPI,
                        "RedundantMonitoredItem.InternalDisconnect",
                        "Monitored item #" + i + " \"" + monitoredItem.DisplayName + "\" disconnect error: " + exception.Message,
                        exception);
                }
            }
        }

        /// <summary>
        /// Changes the primary monitored item.
        /// </summary>
        /// <param name="primaryMonitoredItemIndex">Index of the primary monitored item.</param>
        internal void ChangePrimaryMonitoredItem(int primaryMonitoredItemIndex)
        {
            try
            {
                // An index outside the list throws here and is caught by the outer handler, which
                // logs it and leaves both the index and the primary item unchanged.
                var primaryMonitoredItem = m_monitoredItems[primaryMonitoredItemIndex];

                // Kept only for the log message below; m_primaryServerIndex is updated before any
                // connect call, so it changes even if a later step fails and the outer catch
                // swallows the error.
                int previousPrimaryMonitoredItemIndex = m_primaryServerIndex;
                m_primaryServerIndex = primaryMonitoredItemIndex;

                // Only a real change of primary does work; choosing the current primary again only
                // updates m_primaryServerIndex. The order below matters: the new item is connected
                // and subscribed before the old one is unsubscribed and stepped down, so there is
                // no moment with no item forwarding notifications.
                if (primaryMonitoredItem != m_primaryMonitoredItem)
                {
                    // update connection state if needed
                    bool raiseEvent = (m_primaryMonitoredItem.CurrentState == State.Disconnected 
                        && primaryMonitoredItem.CurrentState != State.Disconnected);

                    // The target state is taken from the outgoing primary, so the new primary
                    // inherits whatever the user last asked for (Connected or Active) rather than
                    // its own secondary target of Connected.
                    State targetState = m_primaryMonitoredItem.TargetState;
                    
                    // connect/activate new primary monitored item
                    if (targetState != State.Disconnected)
                    {
                        try
                        {
                            // A failure here is only logged; the switch still goes ahead, so the
                            // new primary may be left below the requested state while handlers and
                            // m_primaryMonitoredItem already point at it.
                            primaryMonitoredItem.Connect(false, targetState == State.Active);
                        }
                        catch (Exception exception)
                        {
                            Application.Log(
                                TraceLevels.Error,
                                TraceMasks.ClientAPI,
                                "RedundantMonitoredItem.ChangePrimaryMonitoredItem",
                                "Error connecting/activating new primary monitored item #" 
                                + primaryMonitoredItemIndex + "\"" + DisplayName + "\": " + exception.Message,
                                exception);
                        }
                    }

                    // update event handlers
                    primaryMonitoredItem.DataChangesReceived += OnDataChangesReceived;
                    primaryMonitoredItem.EventsReceived += OnEventsReceived;
                    primaryMonitoredItem.StateChanged += OnStateChanged;

                    // Unsubscribing after subscribing the new item means a notification already in
                    // flight from the old primary may still be forwarded; afterwards only the new
                    // primary feeds this item's events.
                    m_primaryMonitoredItem.DataChangesReceived -= OnDataChangesReceived;
                    m_primaryMonitoredItem.EventsReceived -= OnEventsReceived;
                    m_primaryMonitoredItem.StateChanged -= OnStateChanged;

                    // disconnect/deactivate previous primary monitored item
                    if (m_primaryMonitoredItem.TargetState == State.Active)
                    {
                        try
                        {
                            m_primaryMonitoredItem.Connect(false, false);
                        }
                        catch (Exception exception)
                        {
                            Application.Log(
                                TraceLevels.Error,
                                TraceMasks.ClientAPI,
                                "RedundantMonitoredItem.ChangePrimaryMonitoredItem",
                                "Error connecting previously active primary monitored item #"
                                + previousPrimaryMonitoredItemIndex + "\"" + DisplayName + "\": " + exception.Message,
                                exception);
                        }
                    }

                    // From here every property getter, Read, Write and CurrentState refer to the
                    // new primary.
                    m_primaryMonitoredItem = primaryMonitoredItem;

                    // update state if needed
                    if (raiseEvent)
                    {
                        RaiseOnStateChanged();
                    }
                }
            }
            catch (Exception exception)
            {
                Application.Log(
                    TraceLevels.Error,
                    TraceMasks.ClientAPI,
                    "RedundantMonitoredItem.ChangePrimaryMonitoredItem",
                    "Error changing primary monitored item for monitored item #" + primaryMonitoredItemIndex + " \""
                    + DisplayName + "\": " + exception.Message,
                    exception);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Called when [state changed] on the primary monitored item.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnStateChanged(object sender, EventArgs e)
        {
            var monitoredItem = sender as MonitoredItem;
            // A sender that is not a MonitoredItem is ignored.
            if (monitoredItem != null)
            {
                RaiseOnStateChanged();
            }
        }

        /// <summary>
        /// Called when [data changes received] for the primary monitored item.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataChangesNotificationEventArgs"/> instance containing the event data.</param>
        private void OnDataChangesReceived(object sender, DataChangesNotificationEventArgs e)
        {
            var monitoredItem = sender as MonitoredItem;
            // Null arguments or a non-item sender are dropped without raising anything.
            if (e == null || e.DataChangeNotifications == null || monitoredItem == null)
            {
                return;
            }

            // Wrapping is skipped when nobody listens, to avoid building lists for no reader.
            if (HasDataChangesReceivedHandler)
            {
                var dataChangeNotifications = new List<DataChangeNotification>();
                foreach (var notification in e.DataChangeNotifications)
                {
                    // Each notification is rewrapped with this item as owner so handlers see the
                    // redundant item, not the per-server copy.
                    dataChangeNotifications.Add(new DataChangeNotification(notification.Wrapped, this));
                }

                RaiseDataChangesReceived(new DataChangesNotificationEventArgs(dataChangeNotifications));
            }
        }

        /// <summary>
        /// Called when [events received] for the primary monitored item.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventsNotificationEventArgs"/> instance containing the event data.</param>
        private void OnEventsReceived(object sender, EventsNotificationEventArgs e)
        {
            var monitoredItem = sender as MonitoredItem;
            if (e == null || e.EventNotifications == null || monitoredItem == null)
            {
                return;
            }

            if (HasEventsReceivedHandler)
            {
                var eventNotifications = new List<EventNotification>();
                foreach (var notification in e.EventNotifications)
                {
                    // Same rewrapping as for data changes: handlers receive this item as the
                    // owner.
                    eventNotifications.Add(new EventNotification(notification.Wrapped, this));
                }

                RaiseEventsReceived(new EventsNotificationEventArgs(eventNotifications));
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// The primary monitored item.
        /// </summary>
        private MonitoredItem m_primaryMonitoredItem;

        /// <summary>
        /// The primary server index.
        /// </summary>
        private int m_primaryServerIndex;

        /// <summary>
        /// A list of all monitored items associated with the same client monitored item
        /// from the redundant subscription.
        /// </summary>
        private readonly List<MonitoredItem> m_monitoredItems = new List<MonitoredItem>();
        #endregion
    }
}
