/*
 * Presents a single subscription to callers while keeping one ordinary Subscription per session of
 * a RedundantSession, one of which is treated as the primary. Reads of state, settings, revised
 * values and the identifier come from the primary. Writes of settings go to every per-session
 * subscription; failures are logged, and only the primary's failure is rethrown, after all the
 * others have been tried. Only notifications from the primary are raised to callers, and data
 * changes and events are re-wrapped so that their monitored item is the RedundantMonitoredItem.
 * ChangePrimarySubscription moves the primary role, the event handlers and the monitored items to
 * another index. Position i in the subscription list matches session i and position i of each
 * redundant item's MonitoredItems list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    public class RedundantSubscription : Subscription
    {

        // Private Fields
        private Subscription m_primarySubscription;

        /// <summary>
        /// Holds one subscription per session, in session order. DeleteItems relies on this order,
        /// taking item i of each redundant item for subscription i, so entries must not be
        /// reordered or removed on their own.
        /// </summary>
        private readonly List<Subscription> m_subscriptions = new List<Subscription>();
        /// <summary>
        /// The redundant items owned by this subscription. Every access in this class locks the
        /// list's ICollection.SyncRoot, so AddItem, RemoveItem, GetChildren and DeleteItems exclude
        /// each other.
        /// </summary>
        private readonly List<RedundantMonitoredItem> m_redundantMonitoredItems = new List<RedundantMonitoredItem>();
        /// <summary>
        /// A ReadOnlyCollection wraps the list rather than copying it, so callers see later
        /// additions and removals through MonitoredItems.
        /// </summary>
        private readonly ReadOnlyCollection<RedundantMonitoredItem> m_readonlyRedundantMonitoredItems;

        /// <summary>
        /// Taken from the session as is, so it can hold
        /// RedundantSession.InvalidRedundantServerIndex even though a subscription at index 0 has
        /// been made primary; it changes only in ChangePrimarySubscription.
        /// </summary>
        private int m_primaryServerIndex;

        // Constructors
        public RedundantSubscription(RedundantSession redundantSession, string displayName)
            : base(redundantSession)
        {
            // The base constructor has already received this argument by the time this check runs.
            if (redundantSession == null)
            {
                throw new ArgumentNullException("redundantSession");
            }

            // The wrapper is created before the registration at the end of the constructor, so
            // MonitoredItems is never null once the object can be reached.
            this.m_readonlyRedundantMonitoredItems = new ReadOnlyCollection<RedundantMonitoredItem>(this.m_redundantMonitoredItems);
            this.m_primaryServerIndex = redundantSession.PrimaryServerIndex;

            Subscription subToAdd;
            Session session;
            // Selects which session's subscription becomes the primary.
            int startIndex = redundantSession.PrimaryServerIndex;

            // no primary server, use the first one
            if (startIndex == RedundantSession.InvalidRedundantServerIndex)
            {
                // For example, with three sessions and no primary server, the subscription for
                // session 0 becomes primary while PrimaryServerIndex still reports the invalid
                // index.
                startIndex = 0;
            }

            // Creates exactly one subscription per session, all with the same display name.
            for (int i = 0, cntSessions = redundantSession.Sessions.Count; i < cntSessions; i++)
            {
                session = redundantSession.Sessions[i];

                if (i == startIndex)
                {
                    // Only the primary gets this class's handlers at creation.
                    // ChangePrimarySubscription later moves them, so at most one per-session
                    // subscription feeds the forwarded events.
                    this.m_primarySubscription = new Subscription(session, displayName);
                    this.m_primarySubscription.StateChanged += this.OnStateChanged;
                    this.m_primarySubscription.DataChangesReceived += this.OnDataChangesReceived;
                    this.m_primarySubscription.EventsReceived += this.OnEventsReceived;
                    subToAdd = this.m_primarySubscription;
                }
                else
                {
                    // Backup subscriptions get no handlers, so their notifications are not
                    // forwarded.
                    subToAdd = new Subscription(session, displayName);
                }

                this.m_subscriptions.Add(subToAdd);
            }


            // Registration happens only after every per-session subscription exists, so the
            // session never sees a partly built redundant subscription.
            redundantSession.AddSubscription(this);
        }

        // Public Properties
        /// <summary>
        /// gets the index of the primary server
        /// </summary>
        public int PrimaryServerIndex
        {
            get
            {
                return this.m_primaryServerIndex;
            }
        }

        /// <summary>
        /// indicates the current state
        /// </summary>
        public override State CurrentState
        {
            get
            {
                // The overall state is whatever the primary reports; backup states do not affect
                // it.
                return this.m_primarySubscription.CurrentState;
            }

            // Writes are ignored because the value is always read from the primary.
            // InternalConnect and InternalDisconnect set CurrentState on each per-session
            // subscription directly instead.
            protected internal set
            {
                // do not do anything
            }
        }

        /// <summary>
        /// indicates the target state
        /// </summary>
        public override State TargetState
        {
            get
            {
                return this.m_primarySubscription.TargetState;
            }

            // The primary takes the requested state unchanged. Backups are kept at Connected
            // unless the request is Disconnected. For example, a request for Active sets the
            // primary to Active and every backup to Connected.
            protected internal set
            {

                // for non primary servers the state should be connected

                State targetStateToApply = value == State.Disconnected ? State.Disconnected : State.Connected;

                foreach (Subscription sub in this.m_subscriptions)
                {
                    if (sub == this.m_primarySubscription)
                    {
                        sub.TargetState = value;
                    }
                    else
                    {
                        sub.TargetState = targetStateToApply;
                    }
                }
            }
        }

        /// <summary>
        /// gets the parent
        /// </summary>
        public RedundantSession RedundantSession
        {
            get
            {
                // Parent cast to RedundantSession, or null when Parent is not one or has been
                // cleared by Delete.
                return this.Parent as RedundantSession;
            }
        }

        /// <summary>
        /// gets the parent session
        /// </summary>
        public override Session Session
        {
            get
            {
                // Reads the same Parent as RedundantSession, but casts it to Session.
                return this.Parent as Session;
            }
        }

        /// <summary>
        /// the publishing interval, gets the requested publishing interval
        /// </summary>
        public override double PublishingInterval
        {
            get
            {
                // Reports the primary's requested value; backups were given the same value by the
                // setter unless their update failed.
                return this.m_primarySubscription.PublishingInterval;
            }

            // Applies the value to every subscription in order. For example, with three
            // subscriptions where backup 2 throws, the error is only logged and no exception
            // escapes. If the primary throws, the others are still updated and the primary's
            // exception is thrown at the end.
            set
            {
                Exception ex = null;

                Subscription sub;

                int i = 0;
                for (int cntSubscriptions = this.m_subscriptions.Count; i < cntSubscriptions; i++)
                {
                    sub = this.m_subscriptions[i];
                    try
                    {
                        sub.PublishingInterval = value;
                    }
                    catch (Exception thrown)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantSubscription.PublishingInterval",
                            "Subscription #" + i + " \"" + sub.DisplayName + "\" modify error: " + thrown.Message,
                            thrown);

                        if (sub == this.m_primarySubscription)
                        {
                            ex = thrown;
                        }
                    }
                }

                if (ex != null)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// the publishing interval, gets the revised publishing interval
        /// </summary>
        public override double RevisedPublishingInterval
        {
            get
            {
                // Only the primary's revision is returned here; GetRevisedPublishingInterval gives
                // the value for any one server.
                return this.m_primarySubscription.RevisedPublishingInterval;
            }
        }

        /// <summary>
        /// the number of consecutive publishing intervals without notifications before the Subscription is deleted
        /// </summary>
        public override uint LifeTimeCount
        {
            get
            {
                return this.m_primarySubscription.LifeTimeCount;
            }

            // Uses the same fan-out as PublishingInterval: every subscription is updated, and only
            // a failure of the primary is rethrown.
            set
            {
                Exception ex = null;

                Subscription sub;

                int i = 0;
                for (int cntSubscriptions = this.m_subscriptions.Count; i < cntSubscriptions; i++)
                {
                    sub = this.m_subscriptions[i];
                    try
                    {
                        sub.LifeTimeCount = value;
                    }
                    catch (Exception thrown)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantSubscription.LifeTimeCount",
                            "Subscription #" + i + " \"" + sub.DisplayName + "\" modify error: " + thrown.Message,
                            thrown);


                        if (sub == this.m_primarySubscription)
                        {
                            ex = thrown;
                        }
                    }
                }

                if (ex != null)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// the number of consecutive publishing intervals without notifications before the Subscription is deleted gets the revised life time count
        /// </summary>
        public override uint RevisedLifeTimeCount
        {
            get
            {
                // The primary's revised value; GetRevisedLifeTimeCount reads another server's
                // value.
                return this.m_primarySubscription.RevisedLifeTimeCount;
            }
        }

        /// <summary>
        /// the number of consecutive publishing intervals without a Publish request from the Client
        /// </summary>
        public override uint MaxKeepAliveCount
        {
            get
            {
                return this.m_primarySubscription.MaxKeepAliveCount;
            }

            // Uses the same fan-out as PublishingInterval: errors from backups are only logged.
            set
            {
                Exception ex = null;

                Subscription sub;

                int i = 0;
                for (int cntSubscriptions = this.m_subscriptions.Count; i < cntSubscriptions; i++)
                {
                    sub = this.m_subscriptions[i];
                    try
                    {
                        sub.MaxKeepAliveCount = value;
                    }
                    catch (Exception thrown)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantSubscription.MaxKeepAliveCount",
                            "Subscription #" + i + " \"" + sub.DisplayName + "\" modify error: " + thrown.Message,
                            thrown);

                        if (sub == this.m_primarySubscription)
                        {
                            ex = thrown;
                        }
                    }
                }

                if (ex != null)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// gets the revised max keep alive count
        /// </summary>
        public override uint RevisedMaxKeepAliveCount
        {
            get
            {
                return this.m_primarySubscription.RevisedMaxKeepAliveCount;
            }
        }

        /// <summary>
        /// the maximum notification message size
        /// </summary>
        public override uint MaxNotificationsPerPublish
        {
            get
            {
                return this.m_primarySubscription.MaxNotificationsPerPublish;
            }

            // Uses the same fan-out as PublishingInterval: the primary's failure is rethrown after
            // all subscriptions have been tried.
            set 
            {
                Exception ex = null;

                Subscription sub;

                int i = 0;
                for (int cntSubscriptions = this.m_subscriptions.Count; i < cntSubscriptions; i++)
                {
                    sub = this.m_subscriptions[i];
                    try
                    {
                        sub.MaxNotificationsPerPublish = value;
                    }
                    catch (Exception thrown)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantSubscription.MaxNotificationsPerPublish",
                            "Subscription #" + i + " \"" + sub.DisplayName + "\" modify error: " + thrown.Message,
                            thrown);

                        if (sub == this.m_primarySubscription)
                        {
                            ex = thrown;
                        }
                    }
                }
                
                if (ex != null)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// the client defined relative sender priority for notification messages, get the priority
        /// </summary>
        public override byte Priority
        {
            get
            {
                return this.m_primarySubscription.Priority;
            }

            // Uses the same fan-out as PublishingInterval for the priority byte.
            set 
            {
                Exception ex = null;

                Subscription sub;

                int i = 0;
                for (int cntSubscriptions = this.m_subscriptions.Count; i < cntSubscriptions; i++)
                {
                    sub = this.m_subscriptions[i];
                    try
                    {
                        sub.Priority = value;
                    }
                    catch (Exception thrown)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantSubscription.Priority",
                            "Subscription #" + i + " \"" + sub.DisplayName + "\" modify error: " + thrown.Message,
                            thrown);

                        if (sub == this.m_primarySubscription)
                        {
                            ex = thrown;
                        }
                    }
                }

                if (ex != null)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// the server assigned identifier for the subscription
        /// </summary>
        public override uint Id
        {
            get
            {
                // Only the primary's server-assigned identifier is exposed, so the value changes
                // after ChangePrimarySubscription.
                return this.m_primarySubscription.Id;
            }
        }

        /// <summary>
        /// the display name for the subscription
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return this.m_primarySubscription.DisplayName;
            }

            set
            {
                // Both checks go through the overridden properties, so they test the primary's
                // current and target states; both must be Disconnected.
                if (this.CurrentState != State.Disconnected ||
                        this.TargetState != State.Disconnected)
                {
                    throw new BaseException("Property DisplayName can be changed only when in the Disconnected state", StatusCodes.BadInvalidState);
                }

                Exception error = null;

                Subscription sub;

                int i = 0;
                // Renames every per-session subscription. A failed rename of a backup is only
                // logged and leaves that backup with its old name.
                for (int cntSubscriptions = this.m_subscriptions.Count; i < cntSubscriptions; i++)
                {
                    sub = this.m_subscriptions[i];
                    try
                    {
                        sub.DisplayName = value;
                    }
                    catch (Exception thrown)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantSubscription.DisplayName",
                            "Subscription #" + i + " \"" + sub.DisplayName + "\" modify error: " + thrown.Message,
                            thrown);

                        if (sub == this.m_primarySubscription)
                        {
                            error = thrown;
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
        /// gets the monitored items
        /// </summary>
        public ReadOnlyCollection<RedundantMonitoredItem> MonitoredItems
        {
            get
            {
                // The same read-only wrapper instance is returned on every call.
                return this.m_readonlyRedundantMonitoredItems;
            }
        }

        /// <summary>
        /// gets the subscriptions for all servers
        /// </summary>
        internal List<Subscription> Subscriptions
        {
            get
            {
                // Returns the live internal list rather than a copy; changing it breaks the index
                // alignment with sessions and monitored items.
                return this.m_subscriptions;
            }
        }

        /// <summary>
        /// gets the primary subscription
        /// </summary>
        internal Subscription PrimarySubscription
        {
            get
            {
                return this.m_primarySubscription;
            }
        }

        /// <summary>
        /// gets the core subscription from the primary subscription
        /// </summary>
        internal override Calrito.Opc.Ua.Sdk.Client.Subscription CoreSubscription
        {
            get
            {
                // Follows the primary, so it refers to a different SDK subscription after
                // ChangePrimarySubscription.
                return this.m_primarySubscription.CoreSubscription;
            }
        }

        // Public Methods
        /// <summary>
        /// gets the revised publishing interval
        /// </summary>
        public double GetRevisedPublishingInterval(int redundantServerIndex)
        {
            // Checks the index against the number of per-session subscriptions, which equals the
            // session count at construction. An out-of-range index is logged and then thrown as
            // IndexOutOfRangeException.
            if (redundantServerIndex < 0 || redundantServerIndex >= this.m_subscriptions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSubscription.GetRevisedPublishingInterval",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);

                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return this.m_subscriptions[redundantServerIndex].RevisedPublishingInterval;
        }

        /// <summary>
        /// gets the revised life time count
        /// </summary>
        public uint GetRevisedLifeTimeCount(int redundantServerIndex)
        {
            // Same range check as GetRevisedPublishingInterval.
            if (redundantServerIndex < 0 || redundantServerIndex >= this.m_subscriptions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSubscription.GetRevisedLifeTimeCount",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);

                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return this.m_subscriptions[redundantServerIndex].RevisedLifeTimeCount;
        }

        /// <summary>
        /// gets the revised max keep alive count
        /// </summary>
        public uint GetRevisedMaxKeepAliveCount(int redundantServerIndex)
        {
            // Same range check, written with the comparison reversed.
            if (redundantServerIndex < 0 || this.m_subscriptions.Count <= redundantServerIndex)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSubscription.GetRevisedMaxKeepAliveCount",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);

                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return this.m_subscriptions[redundantServerIndex].RevisedMaxKeepAliveCount;
        }

        /// <summary>
        /// deletes this subscription from the server and local cache
        /// </summary>
        public override void Delete()
        {
            // Disconnects first. The parent lookups below still need Parent, so clearing it must
            // come last.
            this.Disconnect(true);

            if (this.RedundantSession != null)
            {
                // The null check uses the RedundantSession cast, but removal goes through the
                // Session cast of the same Parent.
                this.Session.RemoveSubscription(this);
            }

            // Deletes each per-session subscription after the redundant one has been removed from
            // its parent.
            foreach (Subscription sub in this.m_subscriptions)
            {
                sub.Delete();
            }

            this.Parent = null;
        }

        /// <summary>
        /// deletes a set of monitored items from the subscription and the server
        /// </summary>
        public override void DeleteItems(IEnumerable<MonitoredItem> monitoredItems)
        {
            // Every item is validated before any server call. One item of the wrong type or owned
            // by another subscription throws ArgumentException, and nothing is deleted.
            if (monitoredItems == null)
            {
                throw new ArgumentNullException("monitoredItems");
            }

            List<RedundantMonitoredItem> mItems = new List<RedundantMonitoredItem>();

            RedundantMonitoredItem redundantItem;
            foreach (MonitoredItem mitem in monitoredItems)
            {
                redundantItem = mitem as RedundantMonitoredItem;
                if (redundantItem == null)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSubscription.DeleteItems",
                        "Not all provided MonitoredItems are of RedundantMonitoredItem type.", null);
                    throw new ArgumentException("Not all provided MonitoredItems are of RedundantMonitoredItem type.");
                }

                if (redundantItem.Parent != this)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSubscription.DeleteItems",
                        "Not all provided RedundantMonitoredItems are children of this RedundantSubscription.", null);
                    throw new ArgumentException("Not all provided RedundantMonitoredItems are children of this RedundantSubscription.");
                }

                mItems.Add(redundantItem);
            }

            {

                Exception error = null;
                List<MonitoredItem> subMonitors;
                Subscription sub;

                int i = 0;
                for (int cntSubscriptions = this.m_subscriptions.Count; i < cntSubscriptions; i++)
                {
                    sub = this.m_subscriptions[i];
                    // Builds the per-session batch by taking item i of each redundant item, which
                    // matches subscription i.
                    subMonitors = new List<MonitoredItem>();
                    foreach (RedundantMonitoredItem mItemToDelete in mItems)
                    {
                        subMonitors.Add(mItemToDelete.MonitoredItems[i]);
                    }

                    try
                    {
                        // A failure here does not stop deletion on the other subscriptions; only
                        // the primary's error is kept for rethrowing.
                        sub.DeleteItems(subMonitors);
                    }
                    catch (Exception thrown)
                    {
                        Application.Log(
                            TraceLevels.Error,
                            TraceMasks.ClientAPI,
                            "RedundantSubscription.DeleteItems",
                            "Subscription #" + i + " \"" + sub.DisplayName + "\" delete items error: " + thrown.Message,
                            thrown);
                        if (sub == this.m_primarySubscription)
                        {
                            error = thrown;
                        }
                    }
                }

                // Local cleanup runs even when some server deletions failed, so the items leave
                // this subscription before the primary's error, if any, is thrown.
                foreach (RedundantMonitoredItem mItemToDelete in mItems)
                {
                    mItemToDelete.InternalDelete();
                    lock(((System.Collections.ICollection)this.m_redundantMonitoredItems).SyncRoot)
                    {
                        this.m_redundantMonitoredItems.Remove(mItemToDelete);
                    }
                }

                if (error != null)
                {
                    throw error;
                }
            }
        }

        // Internal Methods
        /// <summary>
        /// connect or reconnect to the server
        /// </summary>
        internal override void InternalConnect(State targetState, bool reconnecting)
        {
            // Connects every subscription. The primary goes to the requested state and backups
            // only to Connected. An exception escapes only when every subscription failed, and it
            // is the first one caught. For example, with three subscriptions where only the
            // primary fails, the call returns normally after logging.
            Subscription sub;

            Exception error = null;

            int failCnt = 0;

            int i = 0;
            for (int cntSubscriptions = this.m_subscriptions.Count; i < cntSubscriptions; i++)
            {
                sub = this.m_subscriptions[i];
                try
                {
                    if (sub == this.m_primarySubscription)
                    {
                        sub.InternalConnect(targetState, reconnecting);
                        // CurrentState is set only after InternalConnect succeeds, so a failed
                        // subscription keeps its previous state.
                        sub.CurrentState = targetState;
                    }
                    else
                    {
                        // not primary
                        sub.InternalConnect(State.Connected, reconnecting);
                        sub.CurrentState = State.Connected;
                    }
                }
                catch (Exception thrown)
                {
                    failCnt++;
                    Application.Log(
                        TraceLevels.Error,
                        TraceMasks.ClientAPI,
                        "RedundantSubscription.InternalConnect",
                        "Subscription #" + i + " \"" + sub.DisplayName + "\" connect error: " + thrown.Message,
                        thrown);
                    if (error == null)
                    {
                        error = thrown;
                    }
                }
            }

            // A failure count equal to the number of subscriptions means none connected. Any
            // smaller number of failures counts as partial success and is not thrown.
            if (error != null && failCnt == m_subscriptions.Count)
            {
                throw error;
            }
        }

        /// <summary>
        /// disconnect
        /// </summary>
        internal override void InternalDisconnect(bool reconnecting)
        {
            // Disconnects every subscription. Errors are logged and swallowed, so this never
            // throws, and a subscription that failed keeps its previous CurrentState.
            Subscription sub;
            // disconnect all subscriptions
            for (int i = 0, cntSubscriptions = this.m_subscriptions.Count; i < cntSubscriptions; i++)
            {
                sub = this.m_subscriptions[i];
                try
                {
                    sub.InternalDisconnect(reconnecting);
                    sub.CurrentState = State.Disconnected;
                }
                catch (Exception thrown)
                {
                    Application.Log(
                        TraceLevels.Error,
                        TraceMasks.ClientAPI,
                        "RedundantSubscription.InternalDisconnect",
                        "Subscription #" + i + " \"" + sub.DisplayName + "\" disconnect error: " + thrown.Message,
                        thrown);
                }
            }
        }

        /// <summary>
        /// gets all the active children
        /// </summary>
        internal override List<BaseStateManagement> GetChildren()
        {
            // Returns a copy made under the lock, so callers can iterate it while items are added
            // or removed.
            lock (((System.Collections.ICollection)this.m_redundantMonitoredItems).SyncRoot)
            {
                return new List<BaseStateManagement>(this.m_redundantMonitoredItems.ToArray());
            }
        }

        /// <summary>
        /// adds an item to the list of managed monitored items
        /// </summary>
        internal override void AddItem(MonitoredItem redundantMonitoredItem)
        {
            // Only redundant items are accepted; any other MonitoredItem, or null, is logged and
            // rejected with ArgumentException.
            RedundantMonitoredItem redundantItem = redundantMonitoredItem as RedundantMonitoredItem;

            if (redundantItem == null)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantMonitoredItem.AddItem", "Throwing ArgumentException: parameter is not RedundantMonitoredItem", null);
                throw new ArgumentException("Provided redundantMonitoredItem parameter is not of RedundantMonitoredItem type");
            }

            // The local list and the base bookkeeping are updated under one lock, so GetChildren
            // never sees an item in one and not the other.
            lock (((System.Collections.ICollection)this.m_redundantMonitoredItems).SyncRoot)
            {
                this.m_redundantMonitoredItems.Add(redundantItem);
                base.AddItem(redundantMonitoredItem);
            }
        }

        /// <summary>
        /// removes an item from the list of managed monitored items
        /// </summary>
        internal override void RemoveItem(MonitoredItem redundantMonitoredItem)
        {
            // Same type check as AddItem. Removal of an item that is not in the list is passed on
            // to the base as well.
            RedundantMonitoredItem redundantItem = redundantMonitoredItem as RedundantMonitoredItem;
            if (redundantItem == null)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantMonitoredItem.RemoveItem", "Throwing ArgumentException: parameter is not RedundantMonitoredItem", null);
                throw new ArgumentException("Provided redundantMonitoredItem parameter is not of RedundantMonitoredItem type");
            }

            // Keeps the local list and the base bookkeeping consistent under the same lock as
            // AddItem.
            lock (((System.Collections.ICollection)this.m_redundantMonitoredItems).SyncRoot)
            {
                this.m_redundantMonitoredItems.Remove(redundantItem);
                base.RemoveItem(redundantMonitoredItem);
            }
        }

        /// <summary>
        /// change primary subscription
        /// </summary>
        internal void ChangePrimarySubscription(int primarySubscriptionIndex)
        {
            // Any exception, including an index out of range on the next line, is logged and
            // swallowed, so callers are never told of a failed switch.
            try
            {
                Subscription newPrimarySubscription = this.m_subscriptions[primarySubscriptionIndex];
                int oldPrimaryIndex = m_primaryServerIndex;

                // The recorded index moves before any connection work, so it reflects the
                // requested server even if the steps below fail.
                this.m_primaryServerIndex = primarySubscriptionIndex;

                if (newPrimarySubscription != this.m_primarySubscription)
                {
                    // True when exactly one of the old and new primary is Disconnected. For
                    // example, an old Connected and a new Disconnected give true, while two
                    // Connected give false, because the reported state only changes in the first
                    // case.
                    bool needRaiseStateChange = (this.m_primarySubscription.CurrentState == State.Disconnected) != (newPrimarySubscription.CurrentState == State.Disconnected);

                    // The new primary takes over the old primary's target state. When that state
                    // is Active, the second argument to Connect is true.
                    State newSubTargetState = this.m_primarySubscription.TargetState;
                    if (newSubTargetState != State.Disconnected)
                    {
                        try
                        {
                            // A failure to connect is only logged, and the switch continues.
                            newPrimarySubscription.Connect(false, newSubTargetState == State.Active);
                        }
                        catch (Exception thrown)
                        {
                            Application.Log(
                                TraceLevels.Error,
                                TraceMasks.ClientAPI,
                                "RedundantSubscription.ChangePrimarySubscription",
                                "Error connecting/activating new primary subscription #" + primarySubscriptionIndex +
                                    "\"" + this.DisplayName + "\": " + thrown.Message,
                                thrown);
                        }
                    }

                    // Uses the GetChildren snapshot so that every redundant item moves to the same
                    // index as the subscription.
                    foreach (RedundantMonitoredItem redundantItem in GetChildren())
                    {
                        redundantItem.ChangePrimaryMonitoredItem(primarySubscriptionIndex);
                    }

                    // The handlers check the sender against m_primarySubscription, which is
                    // updated only further down, so notifications from the new primary are ignored
                    // until then.
                    newPrimarySubscription.DataChangesReceived += OnDataChangesReceived;
                    newPrimarySubscription.EventsReceived += OnEventsReceived;
                    newPrimarySubscription.StateChanged += OnStateChanged;

                    m_primarySubscription.DataChangesReceived -= OnDataChangesReceived;
                    m_primarySubscription.EventsReceived -= OnEventsReceived;
                    m_primarySubscription.StateChanged -= OnStateChanged;

                    // An old primary that was Active is reconnected with false as the second
                    // argument, the value the new primary gets when its target is not Active.
                    if (m_primarySubscription.TargetState == State.Active)
                    {
                        try
                        {
                            m_primarySubscription.Connect(false, false);
                        }
                        catch (Exception thrown)
                        {
                            Application.Log(
                                TraceLevels.Error,
                                TraceMasks.ClientAPI,
                                "RedundantSubscription.ChangePrimarySubscription",
                                "Error connecting previously active primary subscription #" + oldPrimaryIndex +
                                    "\"" + this.DisplayName + "\": " + thrown.Message,
                                thrown);
                        }
                    }

                    // The primary is replaced only after the handlers have moved and the old
                    // primary has been handled.
                    this.m_primarySubscription = newPrimarySubscription;

                    if (needRaiseStateChange)
                    {
                        // Raised only when the switch changed whether the primary is Disconnected.
                        RaiseOnStateChanged();
                    }
                }
            }
            catch (Exception thrown)
            {
                Application.Log(
                    TraceLevels.Error,
                    TraceMasks.ClientAPI,
                    "RedundantSubscription.ChangePrimarySubscription",
                    "Error changing primary subscription for subscription #" + primarySubscriptionIndex +
                        "\"" + this.DisplayName + "\": " + thrown.Message,
                    thrown);
            }
        }

        // Event Handlers
        /// <summary>
        /// called when the state of the Subscription changes
        /// </summary>
        private void OnStateChanged(object sender, EventArgs e)
        {
            Subscription subscription = sender as Subscription;
            // Even when attached, only the current primary's state changes are forwarded.
            if (subscription == null || subscription != this.m_primarySubscription)
            {
                return;
            }

            this.RaiseOnStateChanged();
        }

        /// <summary>
        /// called any time the list of data changes arrives from the server
        /// </summary>
        private void OnDataChangesReceived(object sender, DataChangesNotificationEventArgs e)
        {
            // Notifications from any subscription other than the current primary are dropped,
            // which also covers the window during ChangePrimarySubscription.
            if (e == null || e.DataChangeNotifications == null || sender != this.m_primarySubscription)
            {
                return;
            }

            // The translated list is built only when someone listens.
            if (this.HasDataChangesReceivedHandler)
            {
                List<DataChangeNotification> changes = new List<DataChangeNotification>();

                foreach (DataChangeNotification change in e.DataChangeNotifications)
                {
                    if (change != null && change.MonitoredItem != null)
                    {
                        // Each new notification shares the same SDK notification object, because
                        // the constructor stores the reference rather than copying it. The item is
                        // replaced by the Handle cast to RedundantMonitoredItem, and is null when
                        // the Handle is some other type. Entries with no monitored item are
                        // skipped.
                        changes.Add(new DataChangeNotification(change.Wrapped, change.MonitoredItem.Handle as RedundantMonitoredItem));
                    }
                }


                this.RaiseDataChangesReceived(new DataChangesNotificationEventArgs(changes));
            }
        }

        /// <summary>
        /// called any time an event notification arrives from the server
        /// </summary>
        private void OnEventsReceived(object sender, EventsNotificationEventArgs e)
        {
            if (e == null || e.EventNotifications == null || sender != this.m_primarySubscription)
            {
                return;
            }

            if (this.HasEventsReceivedHandler)
            {
                List<EventNotification> changes = new List<EventNotification>();

                foreach (EventNotification change in e.EventNotifications)
                {
                    if (change != null && change.MonitoredItem != null)
                    {
                        // Events are re-wrapped the same way, with the item taken from the Handle
                        // cast to RedundantMonitoredItem.
                        changes.Add(new EventNotification(change.Wrapped, change.MonitoredItem.Handle as RedundantMonitoredItem));
                    }
                }

                this.RaiseEventsReceived(new EventsNotificationEventArgs(changes));
            }
        }
    }
}
