/*
 * Wraps one SDK client session and keeps its connection settings in fields until InternalConnect
 * builds an endpoint description from them and opens the core session. Read, ReadNode, Browse,
 * Call and Write reach the server only through GetConnectedCoreSession, and Fail logs every
 * failure and turns it into a BaseException. Subscriptions are kept in a list guarded by its
 * SyncRoot lock and returned as a snapshot by GetChildren, which the connect, disconnect and
 * reconnect code walks. While a core session is open, a timer runs OnKeepAlive, which notices a
 * lost connection, marks the whole tree Disconnected and, with the reconnect handler on, opens a
 * new core session and brings each child back to its target state. Dispose disconnects the session
 * and unregisters it from Application.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// A session with one OPC UA server. The connection settings can change only while the
    /// session is Disconnected; Connect opens the session on the server at Url, Disconnect closes
    /// it. Subscriptions created on the session are its children.
    /// </summary>
    public class Session : BaseStateManagement, IDisposable
    {
        /// <summary>
        /// The session timeout requested when the caller sets none: 60000 ms is one minute.
        /// </summary>
        private const uint DefaultTimeout = 60000;
        /// <summary>
        /// Used as both the first delay and the period of the keep-alive timer: 5000 ms makes
        /// OnKeepAlive run every five seconds.
        /// </summary>
        private const int DefaultKeepAliveInterval = 5000;

        private string m_url;
        private string m_sessionName = "Session";
        private uint m_timeout = DefaultTimeout;
        private MessageSecurityMode m_securityMode = MessageSecurityMode.None;
        private string m_securityPolicy;
        private MessageEncoding m_encoding = MessageEncoding.Binary;
        private UserIdentity m_userIdentity;
        /// <summary>
        /// Null means no locales; the value goes unchanged to the core session on create and on
        /// update.
        /// </summary>
        private string[] m_locales;
        private bool m_checkDomain = true;
        /// <summary>
        /// Starts as forward browsing over hierarchical references and their subtypes, with no
        /// limit on the number of references; Browse uses it when no options are passed.
        /// </summary>
        private BrowseOptions m_browseOptions = new BrowseOptions();
        private readonly BrowseHandler m_browseHandler = new BrowseHandler();
        private readonly ReadOnlyCollection<Method> m_methods = new ReadOnlyCollection<Method>(new List<Method>());
        /// <summary>
        /// A value of 0 makes InternalConnect create no timer, so no keep-alive checks and no
        /// automatic reconnect happen.
        /// </summary>
        private int m_keepAliveInterval = DefaultKeepAliveInterval;
        /// <summary>
        /// Read only by OnKeepAlive; when off, a lost session is marked Disconnected but not opened
        /// again.
        /// </summary>
        private bool m_reconnectEnabled = true;
        /// <summary>
        /// Created by InternalConnect and disposed by InternalDisconnect; it lives across
        /// reconnects made by OnKeepAlive, since that path does not dispose it.
        /// </summary>
        private Timer m_keepAliveTimer;
        /// <summary>
        /// Null while no session is open; CloseCoreSession clears it before it disposes the old
        /// core session, and InternalConnect sets it only after the new one is created.
        /// </summary>
        private Calrito.Opc.Ua.Sdk.Client.Session m_coreSession;
        /// <summary>
        /// Every access locks the list's SyncRoot; no subscription appears in it twice.
        /// </summary>
        private readonly List<Subscription> m_subscriptions = new List<Subscription>();

        /// <summary>
        /// Set once Dispose has run.
        /// </summary>
        protected bool m_disposed;

        /// <summary>
        /// For derived classes that hold other sessions; it registers nothing.
        /// </summary>
        protected Session()
        {
        }

        /// <summary>
        /// A session to the server at url. It is added to Application.CurrentSessions when
        /// registerWithApplication is set.
        /// </summary>
        public Session(string url, MessageSecurityMode securityMode, string securityPolicy, MessageEncoding encoding,
            UserIdentity userIdentity, string[] locales, bool registerWithApplication)
        {
            // An empty string is refused in the same way as null.
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            m_url = url;
            m_securityMode = securityMode;
            m_securityPolicy = securityPolicy;
            m_encoding = encoding;
            m_userIdentity = userIdentity;
            m_locales = locales;

            // Registration comes last, so the session is only registered once all of its settings
            // are stored.
            if (registerWithApplication)
            {
                Application.RegisterSession(this);
            }
        }

        /// <summary>
        /// Raised on the browsing thread, once for each continuation point; an exception thrown by
        /// a handler ends the browse.
        /// </summary>
        public event EventHandler<BrowseEventArgs> ContinuationPointReached;

        /// <summary>
        /// Raised on a thread pool thread, once for each CallAsync work item, whether the call
        /// succeeded or failed.
        /// </summary>
        public event EventHandler<MethodExecutionArgs> CallCompleted;

        /// <summary>
        /// Forwarded from the PublishError event of the open core session.
        /// </summary>
        public event EventHandler<PublishErrorEventArgs> PublishError;

        #region Properties

        public virtual string SessionName
        {
            get { return m_sessionName; }
            set
            {
                // CheckDisconnected also refuses a change while a transition is pending, that is,
                // when the target state is not Disconnected even though the current state is.
                CheckDisconnected("SessionName");
                m_sessionName = value;
            }
        }

        /// <summary>
        /// The requested session timeout in milliseconds.
        /// </summary>
        public virtual uint Timeout
        {
            get { return m_timeout; }
            set
            {
                CheckDisconnected("Timeout");
                m_timeout = value;
            }
        }

        /// <summary>
        /// The timeout the server granted; 0 while no session is open.
        /// </summary>
        public virtual uint RevisedTimeout
        {
            get
            {
                // The field is read once into a local, so a CloseCoreSession on another thread
                // cannot null it between the check and the use; the other getters follow the same
                // pattern.
                Calrito.Opc.Ua.Sdk.Client.Session core = CoreSession;
                return core == null ? 0 : (uint)core.SessionTimeout;
            }
        }

        public virtual string Url
        {
            get { return m_url; }
            set
            {
                CheckDisconnected("Url");
                m_url = value;
            }
        }

        public virtual MessageSecurityMode SecurityMode
        {
            get { return m_securityMode; }
            set
            {
                CheckDisconnected("SecurityMode");
                m_securityMode = value;
            }
        }

        public virtual UserIdentity UserIdentity
        {
            get { return m_userIdentity; }
            set
            {
                CheckDisconnected("UserIdentity");
                m_userIdentity = value;
            }
        }

        /// <summary>
        /// Can change in any state; an open session takes the new locales at once.
        /// </summary>
        public virtual string[] Locales
        {
            get { return m_locales; }
            set
            {
                m_locales = value;
                // The field is stored before the push, so if the open session refuses the change,
                // the new locales still stay for the next connect.
                SetModified();
            }
        }

        public virtual string SecurityPolicy
        {
            get { return m_securityPolicy; }
            set
            {
                CheckDisconnected("SecurityPolicy");
                m_securityPolicy = value;
            }
        }

        public virtual MessageEncoding Encoding
        {
            get { return m_encoding; }
            set
            {
                CheckDisconnected("Encoding");
                m_encoding = value;
            }
        }

        /// <summary>
        /// When set, a connect on a secured endpoint refuses a server certificate that does not
        /// name the host of Url.
        /// </summary>
        public virtual bool CheckDomain
        {
            get { return m_checkDomain; }
            // No state check is made here; the value is read only in InternalConnect, so it takes
            // effect on the next connect.
            set { m_checkDomain = value; }
        }

        /// <summary>
        /// The application name of the connected server; null while disconnected.
        /// </summary>
        public virtual string ApplicationName
        {
            get
            {
                Calrito.Opc.Ua.Sdk.Client.Session core = CoreSession;
                return core == null ? null : core.ServerApplicationName;
            }
        }

        /// <summary>
        /// The session id the server assigned; null while disconnected.
        /// </summary>
        public virtual NodeId Id
        {
            get
            {
                Calrito.Opc.Ua.Sdk.Client.Session core = CoreSession;
                // A new wrapper is built on each get.
                return core == null ? null : new NodeId(core.SessionId);
            }
        }

        public virtual ReadOnlyCollection<Method> Methods
        {
            get { return m_methods; }
        }

        public virtual BrowseOptions BrowseOptions
        {
            get { return m_browseOptions; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("BrowseOptions");
                }

                m_browseOptions = value;
            }
        }

        public virtual BrowseHandler BrowseHandler
        {
            get { return m_browseHandler; }
        }

        public virtual EncodeableFactory Factory
        {
            get
            {
                Calrito.Opc.Ua.Sdk.Client.Session core = CoreSession;
                // A new wrapper over the core factory is built on each get.
                return core == null ? null : new EncodeableFactory(core.Factory);
            }
        }

        public virtual List<string> NamespaceUris
        {
            get
            {
                List<string> uris = new List<string>();
                Calrito.Opc.Ua.Sdk.Client.Session core = CoreSession;
                if (core != null)
                {
                    Calrito.Opc.Ua.Sdk.NamespaceTable table = core.NamespaceUris;
                    // Indices are walked from 0 until GetString returns null: a table with three
                    // URIs yields indices 0, 1 and 2 and stops at 3, so nothing after a gap is
                    // listed.
                    for (uint i = 0; table.GetString(i) != null; i++)
                    {
                        uris.Add(table.GetString(i));
                    }
                }

                return uris;
            }
        }

        /// <summary>
        /// The interval in milliseconds at which an open session checks that its server is
        /// still there.
        /// </summary>
        public virtual int KeepAliveInterval
        {
            get { return m_keepAliveInterval; }
            set
            {
                // 0 is accepted. On a running timer, Change(0, 0) fires one check at once and then
                // no more; at the next connect, 0 creates no timer.
                if (value < 0)
                {
                    throw new ArgumentException("The value must be non-negative.");
                }

                m_keepAliveInterval = value;
                // OnKeepAlive holds the same lock while it works. A null timer means none is
                // running, and the new interval then applies when InternalConnect creates one.
                lock (StateTransitionSync)
                {
                    if (m_keepAliveTimer != null)
                    {
                        m_keepAliveTimer.Change(value, value);
                    }
                }
            }
        }

        internal virtual Calrito.Opc.Ua.Sdk.Client.Session CoreSession
        {
            get { return m_coreSession; }
        }

        #endregion

        #region Public methods

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Takes the URL of an endpoint found by discovery.
        /// </summary>
        public virtual void InitializeWithDiscoveryEndpointDescription(EndpointDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // This goes through the Url setter, so it throws unless the session is Disconnected
            // with Disconnected as its target.
            Url = description.EndpointUrl;
        }

        /// <summary>
        /// Changes the user identity and the locales; an open session takes them at once.
        /// </summary>
        public virtual void Update(UserIdentity identity, string[] locales)
        {
            m_userIdentity = identity;
            m_locales = locales;
            // Unlike the UserIdentity setter, this makes no state check; an open session receives
            // the new identity and locales through SetModified.
            SetModified();
        }

        /// <summary>
        /// Deletes the subscription on the server and removes it from this session.
        /// </summary>
        public virtual void DeleteSubscription(Subscription subscription)
        {
            if (subscription == null)
            {
                throw new ArgumentNullException("subscription");
            }

            // The lock covers only the membership test; Delete runs after the lock is released.
            lock (((ICollection)m_subscriptions).SyncRoot)
            {
                if (!m_subscriptions.Contains(subscription))
                {
                    throw new BaseException("Provided subscription was not found in current session.");
                }
            }

            subscription.Delete();
        }

        public virtual DataValue Read(ReadValueId nodeToRead)
        {
            if (nodeToRead == null)
            {
                throw new ArgumentNullException("nodeToRead");
            }

            // A single-element request gives a single result; it is read with maxAge 0 and both
            // timestamps.
            return Read(new List<ReadValueId> { nodeToRead }, 0, TimestampsToReturn.Both)[0];
        }

        public virtual IList<DataValue> Read(IList<ReadValueId> nodesToRead, double maxAge, TimestampsToReturn timestampsToReturn)
        {
            if (nodesToRead == null)
            {
                throw new ArgumentNullException("nodesToRead");
            }

            // Wrapping happens before the try, so a null element fails here without going through
            // Fail.
            List<Calrito.Opc.Ua.Sdk.ReadValueId> request = new List<Calrito.Opc.Ua.Sdk.ReadValueId>();
            foreach (ReadValueId nodeToRead in nodesToRead)
            {
                request.Add(nodeToRead.Wrapped);
            }

            try
            {
                List<DataValue> results = new List<DataValue>();
                // The connection check is inside the try, so a not-connected BaseException is
                // logged by Fail and rethrown unchanged; results keep the order of the request.
                foreach (Calrito.Opc.Ua.Sdk.DataValue value in GetConnectedCoreSession().Read(request, maxAge, (int)timestampsToReturn))
                {
                    results.Add(new DataValue(value));
                }

                return results;
            }
            catch (Exception exception)
            {
                throw Fail("Session.Read", exception);
            }
        }

        /// <summary>
        /// Reads the base attributes of a node.
        /// </summary>
        public virtual Nodes.BaseNode ReadNode(NodeId nodeId)
        {
            if (nodeId == null)
            {
                throw new ArgumentNullException("nodeId");
            }

            try
            {
                // Create picks the node class from the runtime type of the SDK node.
                return Nodes.BaseNode.Create(GetConnectedCoreSession().ReadNode(nodeId.Wrapped));
            }
            catch (Exception exception)
            {
                throw Fail("Session.ReadNode", exception);
            }
        }

        /// <summary>
        /// Browses with the session's BrowseOptions.
        /// </summary>
        public virtual IList<ReferenceDescription> Browse(NodeId nodeId, object cookie)
        {
            return Browse(nodeId, BrowseOptions, cookie);
        }

        /// <summary>
        /// Returns the references of nodeId. When the server stops at MaxReferencesReturned and
        /// hands back a continuation point, ContinuationPointReached is raised: unless a handler
        /// sets Cancel, the browse goes on with the next part.
        /// </summary>
        public virtual IList<ReferenceDescription> Browse(NodeId nodeId, BrowseOptions browseOptions, object cookie)
        {
            if (nodeId == null)
            {
                throw new ArgumentNullException("nodeId");
            }

            if (browseOptions == null)
            {
                // Null falls back to the session's BrowseOptions property.
                browseOptions = BrowseOptions;
            }

            List<ReferenceDescription> results = new List<ReferenceDescription>();
            try
            {
                Calrito.Opc.Ua.Sdk.Client.Session core = GetConnectedCoreSession();
                byte[] continuationPoint;
                // The first call returns the first batch, and continuationPoint is set when the
                // server has more.
                IList<Calrito.Opc.Ua.Sdk.ReferenceDescription> references = core.Browse(
                    nodeId.Wrapped,
                    (int)browseOptions.BrowseDirection,
                    browseOptions.ReferenceTypeId == null ? null : browseOptions.ReferenceTypeId.Wrapped,
                    browseOptions.IncludeSubtypes,
                    browseOptions.MaxReferencesReturned,
                    out continuationPoint);

                // If the server returns 100 references per call for a node with 250 references,
                // the loop adds 100, raises the event, fetches 100, raises it again, then fetches
                // 50 with no continuation point: 250 results and two events.
                while (true)
                {
                    foreach (Calrito.Opc.Ua.Sdk.ReferenceDescription reference in references)
                    {
                        results.Add(new ReferenceDescription(reference));
                    }

                    if (continuationPoint == null)
                    {
                        break;
                    }

                    BrowseEventArgs args = new BrowseEventArgs();
                    RaiseContinuationPointReached(args);
                    if (args.Cancel)
                    {
                        // Passing true releases the continuation point on the server; the
                        // references gathered so far are returned.
                        core.BrowseNext(ref continuationPoint, true);
                        break;
                    }

                    // continuationPoint is updated by reference, either to the next point or to
                    // null for the last batch.
                    references = core.BrowseNext(ref continuationPoint, false);
                }
            }
            catch (Exception exception)
            {
                // On any failure, the partial results are dropped and only the exception reaches
                // the caller.
                throw Fail("Session.Browse", exception);
            }

            return results;
        }

        /// <summary>
        /// Calls the method on a worker thread; CallCompleted carries the result and the cookie.
        /// </summary>
        public virtual void CallAsync(NodeId objectId, NodeId methodId, IList<object> inputArgs, object cookie)
        {
            if (objectId == null || methodId == null)
            {
                throw new ArgumentNullException(objectId == null ? "objectId" : "methodId");
            }

            // The connection is checked on the caller's thread, so a closed session throws here
            // rather than reporting through CallCompleted.
            GetConnectedCoreSession();

            // The worker turns any exception into a Bad result with null outputs, so the event is
            // raised exactly once in either case.
            ThreadPool.QueueUserWorkItem(delegate
            {
                IList<object> outputArgs = null;
                StatusCode result;
                try
                {
                    result = Call(objectId, methodId, inputArgs, out outputArgs);
                }
                catch (Exception exception)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "Session.CallAsync", exception.Message, exception);
                    result = new StatusCode(StatusCodes.Bad);
                }

                // The outputs are copied into a new list before being handed to handlers.
                RaiseCallCompleted(this, new MethodExecutionArgs(outputArgs == null ? null : new List<object>(outputArgs), result, cookie));
            });
        }

        public virtual StatusCode Call(NodeId objectId, NodeId methodId, IList<object> inputArgs, out IList<object> outputArgs)
        {
            if (objectId == null || methodId == null)
            {
                throw new ArgumentNullException(objectId == null ? "objectId" : "methodId");
            }

            List<object> inputs = new List<object>();
            if (inputArgs != null)
            {
                foreach (object inputArg in inputArgs)
                {
                    // Each input is unwrapped to its underlying value; a null inputArgs sends an
                    // empty input list.
                    inputs.Add(Argument.GetUnderlyingValue(inputArg));
                }
            }

            try
            {
                List<object> outputs;
                Calrito.Opc.Ua.Sdk.StatusCode result = GetConnectedCoreSession().Call(objectId.Wrapped, methodId.Wrapped, inputs, out outputs);
                outputArgs = outputs;
                return new StatusCode(result);
            }
            catch (Exception exception)
            {
                throw Fail("Session.Call", exception);
            }
        }

        /// <summary>
        /// Reads the InputArguments and OutputArguments properties of a method; a missing
        /// property gives an empty list.
        /// </summary>
        public virtual void GetMethodArguments(NodeId methodId, out List<Argument> inputArguments, out List<Argument> outputArguments)
        {
            if (methodId == null)
            {
                throw new ArgumentNullException("methodId");
            }

            inputArguments = new List<Argument>();
            outputArguments = new List<Argument>();

            // IncludeSubtypes stays true and MaxReferencesReturned stays 0, as set by the
            // BrowseOptions constructor; only the reference type is changed to HasProperty.
            BrowseOptions options = new BrowseOptions();
            options.BrowseDirection = BrowseDirection.Forward;
            options.ReferenceTypeId = new NodeId(Calrito.Opc.Ua.Sdk.ReferenceTypeIds.HasProperty);

            // This browse also raises ContinuationPointReached, so a handler that cancels can
            // leave the lists incomplete.
            foreach (ReferenceDescription reference in Browse(methodId, options, null))
            {
                List<Argument> target;
                // Only the name part of the browse name is compared; its namespace index is
                // ignored.
                if (reference.BrowseName.Name == "InputArguments")
                {
                    target = inputArguments;
                }
                else if (reference.BrowseName.Name == "OutputArguments")
                {
                    target = outputArguments;
                }
                else
                {
                    continue;
                }

                // Each matching property is read with a separate Read call.
                DataValue value = Read(new ReadValueId(new NodeId(reference.NodeId), AttributeId.Value));
                // A value that is not a sequence is skipped, and so is any element that is not an
                // SDK Argument.
                IEnumerable arguments = value.Value as IEnumerable;
                if (arguments == null)
                {
                    continue;
                }

                foreach (object argument in arguments)
                {
                    Calrito.Opc.Ua.Sdk.Argument coreArgument = argument as Calrito.Opc.Ua.Sdk.Argument;
                    if (coreArgument != null)
                    {
                        target.Add(new Argument(coreArgument));
                    }
                }
            }
        }

        public virtual StatusCode Write(WriteValue valueToWrite)
        {
            if (valueToWrite == null)
            {
                throw new ArgumentNullException("valueToWrite");
            }

            return Write(new List<WriteValue> { valueToWrite })[0];
        }

        public virtual IList<StatusCode> Write(List<WriteValue> valuesToWrite)
        {
            if (valuesToWrite == null)
            {
                throw new ArgumentNullException("valuesToWrite");
            }

            List<Calrito.Opc.Ua.Sdk.WriteValue> request = new List<Calrito.Opc.Ua.Sdk.WriteValue>();
            foreach (WriteValue valueToWrite in valuesToWrite)
            {
                request.Add(valueToWrite.Wrapped);
            }

            try
            {
                List<StatusCode> results = new List<StatusCode>();
                // The status codes keep the order of valuesToWrite.
                foreach (Calrito.Opc.Ua.Sdk.StatusCode result in GetConnectedCoreSession().Write(request))
                {
                    results.Add(new StatusCode(result));
                }

                return results;
            }
            catch (Exception exception)
            {
                throw Fail("Session.Write", exception);
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Opens the session on the server unless one is open, on the endpoint of the security
        /// mode, policy and encoding, with the user identity; Connected and Active are the same
        /// for a session.
        /// </summary>
        internal override void InternalConnect(State targetState, bool reconnecting)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("Session");
            }

            // An open, connected core session is kept as it is, and its children are not touched.
            if (m_coreSession != null && m_coreSession.Connected)
            {
                return;
            }

            // A core session that exists but is no longer connected is disposed before a new one
            // is made.
            CloseCoreSession();

            Calrito.Opc.Ua.Sdk.EndpointDescription endpoint = new Calrito.Opc.Ua.Sdk.EndpointDescription();
            endpoint.EndpointUrl = m_url;
            endpoint.SecurityMode = (Calrito.Opc.Ua.Sdk.MessageSecurityMode)m_securityMode;
            endpoint.SecurityPolicyUri = m_securityPolicy;
            // Only Xml selects XML encoding; every other value of MessageEncoding connects with
            // binary encoding.
            endpoint.XmlEncoding = m_encoding == MessageEncoding.Xml;

            Calrito.Opc.Ua.Sdk.Client.Session core;
            try
            {
                core = Calrito.Opc.Ua.Sdk.Client.Session.Create(
                    Application.ApplicationInstance.ApplicationConfiguration,
                    endpoint,
                    m_checkDomain,
                    m_sessionName,
                    m_timeout,
                    m_userIdentity == null ? null : m_userIdentity.InternalUserIdentity,
                    m_locales);
            }
            catch (Exception exception)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "Session.InternalConnect",
                    "Cannot connect to \"" + m_url + "\": " + exception.Message, exception);
                // The failure is logged and wrapped; m_coreSession stays null because
                // CloseCoreSession ran first.
                throw new BaseException("Cannot connect to \"" + m_url + "\": " + exception.Message, exception);
            }

            // The handler is attached before the session is stored, so publish errors are
            // forwarded from the start.
            core.PublishError += OnCorePublishError;
            m_coreSession = core;

            if (reconnecting)
            {
                // The server objects of the children went with the lost session.
                foreach (BaseStateManagement child in GetChildren())
                {
                    // ReconnectChild skips children whose target is Disconnected and recreates the
                    // others with reconnecting set; a MonitoredItem then creates its server item
                    // again.
                    ReconnectChild(child);
                }
            }

            // Only one timer is created; it keeps running across reconnects and is removed only by
            // InternalDisconnect.
            if (m_keepAliveTimer == null && m_keepAliveInterval > 0)
            {
                m_keepAliveTimer = new Timer(OnKeepAlive, null, m_keepAliveInterval, m_keepAliveInterval);
            }
        }

        internal override void InternalDisconnect(bool reconnecting)
        {
            // The timer goes first, so no further keep-alive ticks are scheduled while the
            // children are taken down.
            if (m_keepAliveTimer != null)
            {
                m_keepAliveTimer.Dispose();
                m_keepAliveTimer = null;
            }

            // Each child is disconnected under its own lock and marked Disconnected; target states
            // are left as they are.
            foreach (BaseStateManagement child in GetChildren())
            {
                lock (child.StateTransitionSync)
                {
                    child.InternalDisconnect(reconnecting);
                    child.CurrentState = State.Disconnected;
                }
            }

            // The core session is closed last, after the children have run their own disconnect
            // while it was still there.
            CloseCoreSession();
        }

        internal virtual void DisableReconnectHandler()
        {
            m_reconnectEnabled = false;
        }

        internal virtual void EnableReconnectHandler()
        {
            m_reconnectEnabled = true;
        }

        /// <summary>
        /// Tells an open session that the settings changed; a closed one takes them on the next
        /// connect.
        /// </summary>
        internal virtual void SetModified()
        {
            // The field is copied to a local so a concurrent close cannot null it between the
            // check and Update; failures go through Fail.
            Calrito.Opc.Ua.Sdk.Client.Session core = m_coreSession;
            if (core != null)
            {
                try
                {
                    core.Update(m_userIdentity == null ? null : m_userIdentity.InternalUserIdentity, m_locales);
                }
                catch (Exception exception)
                {
                    throw Fail("Session.SetModified", exception);
                }
            }
        }

        internal override List<BaseStateManagement> GetChildren()
        {
            lock (((ICollection)m_subscriptions).SyncRoot)
            {
                // A copy is returned so callers can iterate outside the lock while subscriptions
                // are added or removed.
                return new List<BaseStateManagement>(m_subscriptions.ToArray());
            }
        }

        internal virtual void AddSubscription(Subscription subscription)
        {
            lock (((ICollection)m_subscriptions).SyncRoot)
            {
                if (!m_subscriptions.Contains(subscription))
                {
                    m_subscriptions.Add(subscription);
                }
            }
        }

        internal virtual void RemoveSubscription(Subscription subscription)
        {
            lock (((ICollection)m_subscriptions).SyncRoot)
            {
                // Removing a subscription that is not listed does nothing.
                m_subscriptions.Remove(subscription);
            }
        }

        /// <summary>
        /// The open core session, or BaseException when there is none.
        /// </summary>
        internal Calrito.Opc.Ua.Sdk.Client.Session GetConnectedCoreSession()
        {
            // Only a missing core session is refused; one that exists but has lost its connection
            // is returned, and the call then fails inside the SDK.
            Calrito.Opc.Ua.Sdk.Client.Session core = CoreSession;
            if (core == null)
            {
                throw new BaseException("The session is not connected.", StatusCodes.BadInvalidState);
            }

            return core;
        }

        protected void RaiseContinuationPointReached(BrowseEventArgs e)
        {
            // The handler is copied to a local and invoked directly, so an exception from it
            // propagates into Browse and through Fail.
            EventHandler<BrowseEventArgs> handler = ContinuationPointReached;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected void RaiseCallCompleted(object sender, MethodExecutionArgs e)
        {
            Raise(CallCompleted, sender, e, "RaiseCallCompleted");
        }

        protected void RaisePublishError(PublishErrorEventArgs e)
        {
            Raise(PublishError, this, e, "RaisePublishError");
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing.
            if (m_disposed)
            {
                return;
            }

            if (disposing)
            {
                try
                {
                    // Disconnect errors are logged rather than thrown, so the session is
                    // unregistered either way.
                    Disconnect(true);
                }
                catch (Exception exception)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "Session.Dispose", exception.Message, exception);
                }

                Application.UnregisterSession(this);
            }

            m_disposed = true;
        }

        #endregion

        #region Private methods

        private void CheckDisconnected(string propertyName)
        {
            // This is the same rule as in MonitoredItem: both the current and the target state
            // must be Disconnected.
            if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
            {
                throw new BaseException("The " + propertyName + " property can only be changed in Disconnected state", StatusCodes.BadInvalidState);
            }
        }

        private BaseException Fail(string objectId, Exception exception)
        {
            Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, objectId, exception.Message, exception);
            BaseException baseException = exception as BaseException;
            // A BaseException passes through unchanged; any other exception, say a timeout in
            // Read, becomes a BaseException with the message "Session.Read failed: " followed by
            // the original message.
            return baseException ?? new BaseException(objectId + " failed: " + exception.Message, exception);
        }

        private void CloseCoreSession()
        {
            Calrito.Opc.Ua.Sdk.Client.Session core = m_coreSession;
            // The field is cleared and the handler detached before Dispose, so other threads see
            // null and the old session raises nothing into this object.
            m_coreSession = null;
            if (core != null)
            {
                core.PublishError -= OnCorePublishError;
                core.Dispose();
            }
        }

        /// <summary>
        /// After a lost connection the object and its children are Disconnected; their target
        /// states stay for the reconnect.
        /// </summary>
        private static void MarkDisconnected(BaseStateManagement target)
        {
            // The walk is depth-first: descendants are marked before their parent.
            foreach (BaseStateManagement child in target.GetChildren())
            {
                MarkDisconnected(child);
            }

            target.CurrentState = State.Disconnected;
        }

        private static void ReconnectChild(BaseStateManagement child)
        {
            lock (child.StateTransitionSync)
            {
                // A child that targets Disconnected is skipped, and so are its descendants.
                if (child.TargetState == State.Disconnected)
                {
                    return;
                }

                child.InternalConnect(child.TargetState, true);
                // Reached only if InternalConnect did not throw; an exception leaves the state as
                // it was and ends the walk.
                child.CurrentState = child.TargetState;
            }

            // Grandchildren are handled after their parent, outside its lock, so the parent's
            // server object exists before they are created.
            foreach (BaseStateManagement grandChild in child.GetChildren())
            {
                ReconnectChild(grandChild);
            }
        }

        /// <summary>
        /// Runs on a timer thread while the session is open: a lost server makes the session
        /// Disconnected, and with the reconnect handler on it is opened again once the server
        /// answers.
        /// </summary>
        private void OnKeepAlive(object state)
        {
            // If a state transition holds the lock, this tick is skipped rather than blocking a
            // timer thread; the next tick checks again.
            if (!Monitor.TryEnter(StateTransitionSync))
            {
                return;
            }

            try
            {
                if (TargetState == State.Disconnected)
                {
                    return;
                }

                if (m_coreSession != null && m_coreSession.Connected)
                {
                    return;
                }

                // On a lost connection the core session is closed and the tree is marked
                // Disconnected; target states stay, so the reconnect knows what to restore.
                if (m_coreSession != null)
                {
                    Application.Log(TraceLevels.Warning, TraceMasks.ClientAPI, "Session.OnKeepAlive",
                        "Connection to \"" + m_url + "\" lost.", null);
                    CloseCoreSession();
                    MarkDisconnected(this);
                }

                if (m_reconnectEnabled)
                {
                    // If this throws, m_coreSession stays null, so each later tick skips the
                    // lost-connection step and only retries the connect.
                    InternalConnect(TargetState, true);
                    CurrentState = TargetState;
                }
            }
            catch (Exception exception)
            {
                // Logged at Debug level, since a server that stays down fails on every tick.
                Application.Log(TraceLevels.Debug, TraceMasks.ClientAPI, "Session.OnKeepAlive", exception.Message, exception);
            }
            finally
            {
                // The lock is released on every path that entered it, including the early returns.
                Monitor.Exit(StateTransitionSync);
            }
        }

        private void OnCorePublishError(object sender, Calrito.Opc.Ua.Sdk.Client.PublishErrorEventArgs e)
        {
            // The SDK arguments are wrapped before PublishError is raised.
            RaisePublishError(new PublishErrorEventArgs(e));
        }

        #endregion
    }
}
