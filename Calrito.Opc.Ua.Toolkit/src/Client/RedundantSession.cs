/*
 * Presents one server connection per URL as a single Session. Configuration setters and connect or
 * disconnect fan out to every inner session. Reads, writes, browses and calls go to the current
 * primary unless an index overload picks a session. A one-shot timer reads each connected server's
 * ServiceLevel, proposes the highest through the ServiceLevelChanged event (which may veto it),
 * and queues a switchover request. One background worker drains that queue in order: it swaps the
 * primary, moves publish-error handling and subscriptions over, and raises SwitchoverCompleted.
 * SwitchoverAsync lets callers queue such requests themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Calrito.Opc.Ua.Sdk;
using Calrito.Opc.Ua.Sdk.Client;
using Calrito.Opc.Ua.Toolkit.Client.Nodes;

namespace Calrito.Opc.Ua.Toolkit.Client
{

    /// <summary>
    /// Owns the inner sessions: it creates them, subscribes to their events and disposes them in
    /// Dispose, while its own reported state mirrors whichever of them is primary.
    /// </summary>
    public class RedundantSession : Session
    {
        /// <summary>
        /// Sentinel for "no particular server". A request carrying it makes ChangePrimarySession
        /// use session 0, yet PrimaryServerIndex then reports -1. It is also the index's value
        /// before the first switchover completes.
        /// </summary>
        internal const int InvalidRedundantServerIndex = -1;
        /// <summary>
        /// Starting maximum for ReadServiceLevel. Any byte level, even 0, is greater, so a session
        /// that reports one always replaces it.
        /// </summary>
        private const int InvalidMaxServiceLevel = -1;

        /// <summary>
        /// One inner session per constructor URL, in the same order as m_urls, so an index means
        /// the same server in both lists. The list is filled only in the constructor.
        /// </summary>
        private readonly List<Session> m_sessions = new List<Session>();
        /// <summary>
        /// Inner session that receives forwarded calls and supplies the exposed state and
        /// PublishError. It starts as session 0 and is later replaced only by ChangePrimarySession
        /// on the queue worker.
        /// </summary>
        private Session m_primarySession = null;
        /// <summary>
        /// Read by callers on other threads, hence volatile. It stays -1 until a switchover request
        /// completes, even though session 0 already acts as primary.
        /// </summary>
        private volatile int m_primaryServerIndex = InvalidRedundantServerIndex;
        /// <summary>
        /// Last maximum service level recorded by the monitor. Its only use is the comparison with
        /// InvalidMaxServiceLevel, which forces a first request once a level can be read.
        /// </summary>
        private int m_previousServiceLevel = InvalidMaxServiceLevel;
        private List<string> m_urls = new List<string>();
        private ReadOnlyCollection<string> m_readonlyUrls = null;
        /// <summary>
        /// Pending switchover requests, guarded by the queue's SyncRoot and processed first in,
        /// first out by a single worker thread.
        /// </summary>
        private Queue<SwitchoverRequest> m_requestQueue = new Queue<SwitchoverRequest>();
        /// <summary>
        /// Signalled while the queue holds items. It is set and reset only under the queue lock, so
        /// a successful wait by the worker always finds a request to dequeue.
        /// </summary>
        private ManualResetEvent m_eventSwitchover = new ManualResetEvent(false);
        private List<RedundantSubscription> m_redundantSubscriptions = new List<RedundantSubscription>();
        private ReadOnlyCollection<RedundantSubscription> m_readonlyRedundantSubscriptions = null;
        private object m_switchoverSync = new object();
        /// <summary>
        /// Number of live worker threads, either 0 or 1. It is raised and lowered only under the
        /// queue lock, so at most one worker runs.
        /// </summary>
        private int m_totalThreadCount = 0;
        /// <summary>
        /// One-shot monitor timer, null while no check is pending. Created and disposed only under
        /// m_lockTimer.
        /// </summary>
        private volatile System.Threading.Timer m_switchoverMonitorTimer = null;
        private object m_lockTimer = new object();
        /// <summary>
        /// Delay in milliseconds before a rearmed service-level check; the first check after
        /// connect uses a delay of 0 instead.
        /// </summary>
        private int m_resolveTimerDueTime = 3000;

        public RedundantSession(List<string> urls, MessageSecurityMode securityMode, string securityPolicy,
            MessageEncoding encoding, UserIdentity userIdentity, String[] locales)
        {
            // Needed because the first URL's session becomes the primary below; an empty list
            // would leave no session at index 0.
            if (urls == null || urls.Count == 0)
            {
                throw new ArgumentException("\"urls\" cannot be null or empty.");
            }

            // Urls wraps the snapshot m_urls, filled below, so later changes to the caller's list
            // do not show through it.
            m_readonlyUrls = new ReadOnlyCollection<string>(m_urls);
            // Read-only view over the live list, so Subscriptions reflects later adds and removes.
            m_readonlyRedundantSubscriptions = new ReadOnlyCollection<RedundantSubscription>(m_redundantSubscriptions);

            Session sess;
            // Duplicate URLs are not filtered out; each one gets its own session and its own
            // index.
            foreach (string url in urls)
            {
                m_urls.Add(url);
                sess = new Session(url, securityMode, securityPolicy, encoding, userIdentity, locales, false);
                // Every inner session reports state changes, browse continuation points and call
                // completions here, so events from secondaries reach this object too.
                sess.StateChanged += OnStateChanged;
                sess.ContinuationPointReached += OnContinuationPointReached;
                sess.CallCompleted += OnCallCompleted;
                m_sessions.Add(sess);
            }

            // Session 0 is the primary until the monitor or a caller switches. Only the primary's
            // publish errors are forwarded, and ChangePrimarySession moves this handler along with
            // the role.
            m_primarySession = m_sessions[0];
            m_primarySession.PublishError += OnPublishError;
            // Registered with Application here and unregistered in Dispose.
            Application.RegisterSession(this);
        }

        /// <summary>
        /// Raised with all service levels and the proposed primary index before the monitor or a
        /// disconnect queues a switchover. A handler can set DisableAutoSwitchover to drop the
        /// request.
        /// </summary>
        public event EventHandler<RedundantServiceLevelChangedArgs> ServiceLevelChanged;

        /// <summary>
        /// Raised once per processed or rejected switchover request, carrying the caller's handle,
        /// the result and a snapshot of every inner session's current state.
        /// </summary>
        public event EventHandler<RedundantSwitchoverCompleteArgs> SwitchoverCompleted;

        public int PrimaryServerIndex
        { 
            get { return m_primaryServerIndex; }
        }

        /// <summary>
        /// The wrapper's state is the primary's state. Writes to the setter are ignored, so a
        /// switchover changes this value without any assignment here.
        /// </summary>
        public override State CurrentState
        {
            get { return m_primarySession.CurrentState; }
            protected internal set { /* intentionally left blank */ }
        }

        public override State TargetState
        {
            get { return m_primarySession.TargetState; }
            // Only the primary takes the requested state; secondaries are held at Connected, or
            // Disconnected when that is requested. Example: setting Active leaves the primary
            // Active and every other session Connected.
            protected internal set
            {
                State secondaryState = State.Disconnected;
                if (value != State.Disconnected)
                {
                    secondaryState = State.Connected;
                }

                foreach (Session sess in m_sessions)
                {
                    if (sess == m_primarySession)
                    {
                        sess.TargetState = value;
                    }
                    else
                    {
                        sess.TargetState = secondaryState;
                    }
                }
            }
        }

        public override string SessionName
        {
            get { return m_primarySession.SessionName; }
            set
            {
                // Both the current and target state must be Disconnected, so every inner session
                // gets the new name before any of them connects.
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("The SessionName property can only be changed in Disconnected state", StatusCodes.BadInvalidState);
                }

                Session sess;
                Exception primaryEx = null;

                // Each session is tried even after an earlier one fails. Failures of secondaries
                // are only logged; a failure of the primary is rethrown after the loop. The caller
                // therefore sees an error only when the session that serves requests kept the old
                // value.
                for (int i = 0, n = m_sessions.Count; i < n; i++)
                {
                    sess = m_sessions[i];
                    try
                    {
                        sess.SessionName = value;
                    }
                    catch (Exception ex)
                    {
                        Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                                        "RedundantSession.SessionName",
                                        "Session #" + i + " \"" + sess.SessionName + "\" modify error: " + ex.Message, ex);

                        if (sess == m_primarySession)
                        {
                            primaryEx = ex;
                        }
                    }
                }

                if (primaryEx != null)
                {
                    throw primaryEx;
                }
            }
        }

        public override uint Timeout
        {
            get { return m_primarySession.Timeout; }
            set
            {
                // Same precondition and failure rule as SessionName: every session is updated, and
                // only a primary failure reaches the caller.
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("The Timeout property can only be changed in Disconnected state", StatusCodes.BadInvalidState);
                }

                Session sess;
                Exception primaryEx = null;

                for (int i = 0, n = m_sessions.Count; i < n; i++)
                {
                    sess = m_sessions[i];
                    try
                    {
                        sess.Timeout = value;
                    }
                    catch (Exception ex)
                    {
                        Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                                        "RedundantSession.Timeout",
                                        "Session #" + i + " \"" + sess.SessionName + "\" modify error: " + ex.Message, ex);

                        if (sess == m_primarySession)
                        {
                            primaryEx = ex;
                        }
                    }
                }

                if (primaryEx != null)
                {
                    throw primaryEx;
                }
            }
        }

        public override uint RevisedTimeout
        {
            // Reports the value negotiated by the primary only; secondaries may hold different
            // revised timeouts.
            get { return m_primarySession.RevisedTimeout; }
        }

        public override string Url
        {
            get { return m_primarySession.Url; }
            // Each inner session's URL is fixed at construction, so one URL for the whole set is
            // refused.
            set { throw new BaseException("Cannot set the URL for redundant session."); }
        }

        public ReadOnlyCollection<string> Urls
        {
            get { return m_readonlyUrls; }
        }

        public override MessageSecurityMode SecurityMode
        {
            get { return m_primarySession.SecurityMode; }
            set
            {
                // Disconnected-only, like the other connection settings, so all sessions share the
                // mode before connecting.
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("The SecurityMode property can only be changed in Disconnected state", StatusCodes.BadInvalidState);
                }

                Session sess;
                Exception primaryEx = null;

                for (int i = 0, n = m_sessions.Count; i < n; i++)
                {
                    sess = m_sessions[i];
                    try
                    {
                        sess.SecurityMode = value;
                    }
                    catch (Exception ex)
                    {
                        Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                                        "RedundantSession.SecurityMode",
                                        "Session #" + i + " \"" + sess.SessionName + "\" modify error: " + ex.Message, ex);

                        if (sess == m_primarySession)
                        {
                            primaryEx = ex;
                        }
                    }
                }

                if (primaryEx != null)
                {
                    throw primaryEx;
                }
            }
        }

        public override UserIdentity UserIdentity
        {
            get { return m_primarySession.UserIdentity; }
            set
            {
                // The identity is changed on every session while disconnected; a later identity
                // change while connected goes through Update instead.
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("The UserIdentity property can only be changed in Disconnected state", StatusCodes.BadInvalidState);
                }

                Session sess;
                Exception primaryEx = null;

                for (int i = 0, n = m_sessions.Count; i < n; i++)
                {
                    sess = m_sessions[i];
                    try
                    {
                        sess.UserIdentity = value;
                    }
                    catch (Exception ex)
                    {
                        Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                                        "RedundantSession.UserIdentity",
                                        "Session #" + i + " \"" + sess.SessionName + "\" modify error: " + ex.Message, ex);

                        if (sess == m_primarySession)
                        {
                            primaryEx = ex;
                        }
                    }
                }

                if (primaryEx != null)
                {
                    throw primaryEx;
                }
            }
        }

        public override String[] Locales
        {
            get { return m_primarySession.Locales; }
            // Unlike the neighbouring setters, this one makes no Disconnected check. Each session
            // takes the value, and only the primary's failure is rethrown.
            set
            {
                Session sess;
                Exception primaryEx = null;

                for (int i = 0, n = m_sessions.Count; i < n; i++)
                {
                    sess = m_sessions[i];
                    try
                    {
                        sess.Locales = value;
                    }
                    catch (Exception ex)
                    {
                        Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                                        "RedundantSession.Locales",
                                        "Session #" + i + " \"" + sess.SessionName + "\" modify error: " + ex.Message, ex);

                        if (sess == m_primarySession)
                        {
                            primaryEx = ex;
                        }
                    }
                }

                if (primaryEx != null)
                {
                    throw primaryEx;
                }
            }
        }

        public override string SecurityPolicy 
        {
            get { return m_primarySession.SecurityPolicy; }
            set
            {
                // Disconnected-only, with the same loop and primary-only rethrow as SecurityMode.
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("The SecurityPolicy property can only be changed in Disconnected state", StatusCodes.BadInvalidState);
                }

                Session sess;
                Exception primaryEx = null;

                for (int i = 0, n = m_sessions.Count; i < n; i++)
                {
                    sess = m_sessions[i];
                    try
                    {
                        sess.SecurityPolicy = value;
                    }
                    catch (Exception ex)
                    {
                        Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                                        "RedundantSession.SecurityPolicy",
                                        "Session #" + i + " \"" + sess.SessionName + "\" modify error: " + ex.Message, ex);

                        if (sess == m_primarySession)
                        {
                            primaryEx = ex;
                        }
                    }
                }

                if (primaryEx != null)
                {
                    throw primaryEx;
                }
            }
        }

        public override MessageEncoding Encoding
        { 
            get { return m_primarySession.Encoding; } 
            set
            {
                // Disconnected-only, with the same loop and primary-only rethrow as SecurityMode.
                if (CurrentState != State.Disconnected || TargetState != State.Disconnected)
                {
                    throw new BaseException("The Encoding property can only be changed in Disconnected state", StatusCodes.BadInvalidState);
                }

                Session sess;
                Exception primaryEx = null;

                for (int i = 0, n = m_sessions.Count; i < n; i++)
                {
                    sess = m_sessions[i];
                    try
                    {
                        sess.Encoding = value;
                    }
                    catch (Exception ex)
                    {
                        Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                                        "RedundantSession.Encoding",
                                        "Session #" + i + " \"" + sess.SessionName + "\" modify error: " + ex.Message, ex);

                        if (sess == m_primarySession)
                        {
                            primaryEx = ex;
                        }
                    }
                }

                if (primaryEx != null)
                {
                    throw primaryEx;
                }
            }
        }

        public override bool CheckDomain 
        { 
            get { return m_primarySession.CheckDomain; } 
            set
            {
                // Applied to every session without catching, so an exception stops the loop and
                // leaves later sessions unchanged.
                foreach (Session sess in m_sessions)
                {
                    sess.CheckDomain = value;
                }
            }
        }

        public override string ApplicationName 
        { 
            get { return m_primarySession.ApplicationName; }
        }

        public override NodeId Id
        {
            get { return m_primarySession.Id; }
        }

        public ReadOnlyCollection<RedundantSubscription> Subscriptions 
        { 
            get { return m_readonlyRedundantSubscriptions; } 
        }

        public override ReadOnlyCollection<Method> Methods 
        { 
            get { return m_primarySession.Methods; } 
        }

        public override BrowseOptions BrowseOptions 
        {
            get { return m_primarySession.BrowseOptions; } 
            set 
            {
                // Same uncaught loop as CheckDomain; the getter reads the value back from the
                // primary only.
                foreach (Session sess in m_sessions)
                {
                    sess.BrowseOptions = value;
                }
            }
        }

        public override BrowseHandler BrowseHandler 
        { 
            get { return m_primarySession.BrowseHandler; } 
        }

        public override EncodeableFactory Factory 
        { 
            get { return m_primarySession.Factory; } 
        }

        public override List<string> NamespaceUris 
        { 
            get { return m_primarySession.NamespaceUris; } 
        }

        public override int KeepAliveInterval 
        { 
            get { return m_primarySession.KeepAliveInterval; }
            set 
            {
                // Checked once here so a negative value reaches no session; the loop itself
                // catches nothing.
                if (value < 0)
                {
                    throw new ArgumentException("The value must be non-negative.");
                }

                foreach (Session sess in m_sessions)
                {
                    sess.KeepAliveInterval = value;
                }
            }
        }

        /// <summary>
        /// Exposes the live list itself, in constructor URL order, for other classes in the
        /// assembly.
        /// </summary>
        internal List<Session> Sessions { get { return m_sessions; } }

        internal Session PrimarySession
        {
            get { return m_primarySession; }
        }

        /// <summary>
        /// Follows the primary, so the returned core session changes with each completed
        /// switchover.
        /// </summary>
        internal override Calrito.Opc.Ua.Sdk.Client.Session CoreSession
        {
            get { return m_primarySession.CoreSession; }
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override void InitializeWithDiscoveryEndpointDescription(EndpointDescription description)
        {
            // Inner sessions are created from URLs in the constructor, so initialising from one
            // endpoint description is refused.
            throw new BaseException("The RedundantSession cannot be initialized with an endpoint description.");
        }

        /// <summary>
        /// Returns Good once the request is queued; the actual outcome arrives later through
        /// SwitchoverCompleted, raised from the worker thread. A rejected request raises
        /// SwitchoverCompleted synchronously on the caller's thread as well as returning a bad
        /// code.
        /// </summary>
        public StatusCode SwitchoverAsync(object requestHandle, int primaryServerIndex)
        {
            // Example with three URLs: index 3 is rejected here, while indexes 0 to 2 pass.
            if (primaryServerIndex > m_urls.Count - 1)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.SwitchoverAsync",
                    "Primary server index larger than number of redundant sessions: " + primaryServerIndex, null);
                StatusCode badOutOfRange = new StatusCode(StatusCodes.Bad);
                RaiseSwitchoverCompleted(requestHandle, badOutOfRange);
                return badOutOfRange;
            }

            // -1 passes and asks for session 0; any other negative value is rejected.
            if (primaryServerIndex < 0 && primaryServerIndex != InvalidRedundantServerIndex)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.SwitchoverAsync",
                    "Primary server index negative number: " + primaryServerIndex, null);
                StatusCode badOutOfRange = new StatusCode(StatusCodes.Bad);
                RaiseSwitchoverCompleted(requestHandle, badOutOfRange);
                return badOutOfRange;
            }
            // The target state is read under StateTransitionSync; a Disconnected target rejects
            // the request before anything is queued.
            lock (StateTransitionSync)
            {
                if (TargetState == State.Disconnected)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.SwitchoverAsync",
                        "Redundant session is disconnected.", null);
                    StatusCode badInvalidState = new StatusCode(StatusCodes.Bad);
                    RaiseSwitchoverCompleted(requestHandle, badInvalidState);
                    return badInvalidState;
                }
            }

            SwitchoverRequest request = new SwitchoverRequest();
            request.PrimaryServerIndex = primaryServerIndex;
            request.RequestHandle = requestHandle;
            ScheduleSwitchoverRequest(request);
            return new StatusCode(StatusCodes.Good);
        }

        /// <summary>
        /// Identity and locales are pushed to every session. Secondaries' failures are logged, and
        /// only the primary's failure is rethrown.
        /// </summary>
        public override void Update(UserIdentity identity, String[] locales)
        {
            Session sess;
            Exception primaryEx = null;

            for (int i = 0, n = m_sessions.Count; i < n; i++)
            {
                sess = m_sessions[i];
                try
                {
                    sess.Update(identity, locales);
                }
                catch (Exception ex)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                                    "RedundantSession.Update",
                                    "Session #" + i + " \"" + sess.SessionName + "\" update locales error: " + ex.Message, ex);

                    if (sess == m_primarySession)
                    {
                        primaryEx = ex;
                    }
                }
            }

            if (primaryEx != null)
            {
                throw primaryEx;
            }
        }

        public override void DeleteSubscription(Subscription redundantSubscription)
        {
            RedundantSubscription verifyRedundantSubscription = redundantSubscription as RedundantSubscription;
            if (verifyRedundantSubscription == null)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.DeleteSubscription",
                    "Throwing ArgumentException: parameter is not RedundantSubscription", null);
                throw new ArgumentException("Provided redundantSubscription parameter is not of RedundantSubscription type");
            }

            // The list changes only under its SyncRoot, which GetChildren and the add and remove
            // paths also take.
            lock (((ICollection)m_redundantSubscriptions).SyncRoot)
            {
                if (!m_redundantSubscriptions.Remove(verifyRedundantSubscription))
                {
                    throw new BaseException("Provided redundantSubscription was not found in current redundantSession.");
                }
            }

            // Disconnect and clearing Parent run outside the lock, after removal, so later
            // GetChildren snapshots no longer include this subscription.
            verifyRedundantSubscription.Disconnect(true);
            verifyRedundantSubscription.Parent = null;
        }

        /// <summary>
        /// The plain overloads serve the primary. Each indexed overload below serves the session at
        /// that constructor position, whichever session is primary.
        /// </summary>
        public override DataValue Read(ReadValueId nodeToRead)
        {
            return m_primarySession.Read(nodeToRead);
        }

        public DataValue Read(ReadValueId nodeToRead, int redundantServerIndex)
        {
            // The index follows constructor URL order and is checked before any session is
            // touched.
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.Read",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_sessions[redundantServerIndex].Read(nodeToRead);
        }

        public override IList<DataValue> Read(IList<ReadValueId> nodesToRead, double maxAge,
            TimestampsToReturn timestampsToReturn)
        {
            return m_primarySession.Read(nodesToRead, maxAge, timestampsToReturn);
        }

        public IList<DataValue> Read(IList<ReadValueId> nodesToRead, double maxAge,
            TimestampsToReturn timestampsToReturn, int redundantServerIndex)
        {
            // Same range rule as the single-value read; the whole batch goes to one session.
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.Read",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_sessions[redundantServerIndex].Read(nodesToRead, maxAge, timestampsToReturn);
        }

        public override Nodes.BaseNode ReadNode(NodeId nodeId)
        {
            return m_primarySession.ReadNode(nodeId);
        }

        public Nodes.BaseNode ReadNode(NodeId nodeId, int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.ReadNode",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_sessions[redundantServerIndex].ReadNode(nodeId);
        }

        public override IList<ReferenceDescription> Browse(NodeId nodeId, object cookie)
        {
            return m_primarySession.Browse(nodeId, cookie);
        }

        public IList<ReferenceDescription> Browse(NodeId nodeId, object cookie, int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.Browse",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_sessions[redundantServerIndex].Browse(nodeId, cookie);
        }

        public override IList<ReferenceDescription> Browse(NodeId nodeId, BrowseOptions browseOptions, object cookie)
        {
            return m_primarySession.Browse(nodeId, browseOptions, cookie);
        }

        public IList<ReferenceDescription> Browse(NodeId nodeId, BrowseOptions browseOptions, object cookie, int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.Browse",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_sessions[redundantServerIndex].Browse(nodeId, browseOptions, cookie);
        }

        /// <summary>
        /// Failure is logged with the current primary index, which is -1 before the first
        /// switchover, and rethrown wrapped in BaseException. The completion later arrives through
        /// OnCallCompleted with this wrapper as sender.
        /// </summary>
        public override void CallAsync(NodeId objectId, NodeId methodId, IList<object> inputArgs, object cookie)
        {
            try
            {
                m_primarySession.CallAsync(objectId, methodId, inputArgs, cookie);
            }
            catch (Exception ex)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                    "RedundantSession.CallAsync", "For primary session with index: " + m_primaryServerIndex, ex);
                throw new BaseException("Redundant session CallAsync failed", ex);
            }
        }

        public void CallAsync(NodeId objectId, NodeId methodId, int redundantServerIndex, IList<object> inputArgs, object cookie)
        {
            // Range-checked like the other indexed overloads, and failures are wrapped as in the
            // primary overload.
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.CallAsync",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            try
            {
                m_sessions[redundantServerIndex].CallAsync(objectId, methodId, inputArgs, cookie);
            }
            catch (Exception ex)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                    "RedundantSession.CallAsync", "For redundant session index: " + redundantServerIndex, ex);
                throw new BaseException("Redundant session CallAsync failed", ex);
            }
        }

        /// <summary>
        /// Synchronous; exceptions from the primary reach the caller unwrapped, unlike CallAsync.
        /// </summary>
        public override StatusCode Call(NodeId objectId, NodeId methodId, IList<object> inputArgs, out IList<object> outputArgs)
        {
            return m_primarySession.Call(objectId, methodId, inputArgs, out outputArgs);
        }

        public StatusCode Call(NodeId objectId, NodeId methodId, int redundantServerIndex, IList<object> inputArgs, out IList<object> outputArgs)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.Call",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_sessions[redundantServerIndex].Call(objectId, methodId, inputArgs, out outputArgs);
        }

        public override void GetMethodArguments(NodeId methodId, out List<Argument> inputArguments,
            out List<Argument> outputArguments)
        {
            m_primarySession.GetMethodArguments(methodId, out inputArguments, out outputArguments);
        }

        public void GetMethodArguments(NodeId methodId, int redundantServerIndex, out List<Argument> inputArguments,
            out List<Argument> outputArguments)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.GetMethodArguments",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            m_sessions[redundantServerIndex].GetMethodArguments(methodId, out inputArguments, out outputArguments);
        }

        public override StatusCode Write(WriteValue valueToWrite)
        {
            return m_primarySession.Write(valueToWrite);
        }

        public StatusCode Write(WriteValue valueToWrite, int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.Write",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_sessions[redundantServerIndex].Write(valueToWrite);
        }


        public override IList<StatusCode> Write(List<WriteValue> valuesToWrite)
        {
            return m_primarySession.Write(valuesToWrite);
        }

        public IList<StatusCode> Write(List<WriteValue> valuesToWrite, int redundantServerIndex)
        {
            if (redundantServerIndex < 0 || redundantServerIndex >= m_sessions.Count)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.Write",
                    "Throwing IndexOutOfRangeException: \"redundantServerIndex\" parameter was out of range", null);
                throw new IndexOutOfRangeException("Redundant server index was out of range.");
            }

            return m_sessions[redundantServerIndex].Write(valuesToWrite);
        }

        /// <summary>
        /// Connects every session, each under its own StateTransitionSync: the primary to
        /// targetState and the secondaries to Connected. A failure on one session does not stop the
        /// others.
        /// </summary>
        internal override void InternalConnect(State targetState, bool reconnecting)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("RedundantSession");
            }

            Exception errorConnect = null;
            int errorSessionCount = 0;
            Session sess;
            for (int i = 0, n = m_sessions.Count; i < n; i++)
            {
                sess = m_sessions[i];
                try
                {
                    lock (sess.StateTransitionSync)
                    {
                        // Only a fresh connect disables the inner reconnect handlers; a reconnect
                        // leaves them as they are.
                        if (!reconnecting)
                        {
                            sess.DisableReconnectHandler();
                        }
                        if (sess == m_primarySession)
                        {
                            sess.InternalConnect(targetState, reconnecting);
                            sess.CurrentState = targetState;
                        }
                        else
                        {
                            sess.InternalConnect(State.Connected, reconnecting);
                            sess.CurrentState = State.Connected;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ++errorSessionCount;
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.InternalConnect",
                        "Session #" + i + " \"" + sess.SessionName + "\" connect error: " + ex.Message, ex);

                    if (errorConnect == null)
                    {
                        errorConnect = ex;
                    }
                }
            }

            //Start switchover monitor
            EnableSwitchoverMonitor(0);

            // The error is thrown only when every session failed. Example: with three sessions and
            // two failures, no exception escapes, the first failure stays in the log, and the
            // monitor started above with no delay reads levels from whatever did connect.
            if (errorConnect != null && errorSessionCount == m_sessions.Count)
            {
                throw errorConnect;
            }

        }

        /// <summary>
        /// Disconnects each session under its own lock and logs failures. It then stops the monitor
        /// and pushes a request for index -1 through SwitchoverRequest. That path skips
        /// SwitchoverAsync's Disconnected check, so the worker still makes session 0 the primary.
        /// </summary>
        internal override void InternalDisconnect(bool reconnecting)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("RedundantSession");
            }

            List<DataValue> serviceLevels = new List<DataValue>();

            Session sess;
            for (int i = 0, n = m_sessions.Count; i < n; i++)
            {
                sess = m_sessions[i];
                try
                {
                    lock (sess.StateTransitionSync)
                    {
                        sess.InternalDisconnect(reconnecting);
                        sess.CurrentState = State.Disconnected;
                        // One null service level is added per session that disconnected without
                        // error; a session that threw adds no entry.
                        serviceLevels.Add(null);
                    }
                }
                catch (Exception ex)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.InternalDisconnect",
                        "Session #" + i + " \"" + sess.SessionName + "\" disconnect error: " + ex.Message, ex);
                }
            }

            //Stop monitoring switchover
            DisableSwitchoverMonitor();

            // The handle is this session itself, as in the requests the monitor makes.
            SwitchoverRequest request = new SwitchoverRequest();
            request.PrimaryServerIndex = InvalidRedundantServerIndex;
            request.RequestHandle = this;
            SwitchoverRequest(request, serviceLevels);
        }

        internal override void DisableReconnectHandler()
        {
            foreach (Session sess in m_sessions)
            {
                sess.DisableReconnectHandler();
            }
        }

        internal override void EnableReconnectHandler()
        {
            foreach (Session sess in m_sessions)
            {
                sess.EnableReconnectHandler();
            }
        }

        internal override void SetModified() { }

        /// <summary>
        /// Copies the list under its lock, so callers can iterate while subscriptions are added or
        /// removed.
        /// </summary>
        internal override List<BaseStateManagement> GetChildren()
        {
            lock (((ICollection)m_redundantSubscriptions).SyncRoot)
            {
                return new List<BaseStateManagement>(m_redundantSubscriptions.ToArray());
            }
        }

        internal override void AddSubscription(Subscription redundantSubscription)
        {
            RedundantSubscription verifyRedundantSubscription = redundantSubscription as RedundantSubscription;
            if (verifyRedundantSubscription == null)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.AddSubscription",
                    "Throwing ArgumentException: parameter is not RedundantSubscription", null);
                throw new ArgumentException("Provided parameter is not of RedundantSubscription type");
            }

            // base.AddSubscription runs inside the same lock, so the local list and the base
            // registration change together.
            lock (((ICollection)m_redundantSubscriptions).SyncRoot)
            {
                m_redundantSubscriptions.Add(verifyRedundantSubscription);
                base.AddSubscription(redundantSubscription);
            }
        }

        internal override void RemoveSubscription(Subscription redundantSubscription)
        {
            RedundantSubscription verifyRedundantSubscription = redundantSubscription as RedundantSubscription;
            if (verifyRedundantSubscription == null)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.RemoveSubscription",
                    "Throwing ArgumentException: parameter is not RedundantSubscription", null);
                throw new ArgumentException("Provided parameter is not of RedundantSubscription type");
            }

            lock (((ICollection)m_redundantSubscriptions).SyncRoot)
            {
                // Removal is silent when the subscription is absent, unlike DeleteSubscription,
                // and the base registration is updated under the same lock.
                m_redundantSubscriptions.Remove(verifyRedundantSubscription);
                base.RemoveSubscription(redundantSubscription);
            }
        }

        /// <summary>
        /// m_disposed makes repeated calls no-ops. Each inner session is disposed even if an
        /// earlier one throws. The monitor is stopped and the wrapper unregistered only on the
        /// disposing path, while m_disposed is set either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed) return;

            if (disposing)
            {
                Session sess;
                for (int i = 0, n = m_sessions.Count; i < n; i++)
                {
                    sess = m_sessions[i];
                    try
                    {
                        sess.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.Dispose",
                            "Disposed error for session \"" + sess.SessionName + "\": " + ex.Message, ex);
                    }
                }

                DisableSwitchoverMonitor();
                Application.UnregisterSession(this);
            }
            m_disposed = true;
        }

        /// <summary>
        /// Runs only on the queue worker, so switchovers never overlap. It always ends by raising
        /// SwitchoverCompleted: with a default StatusCode on success, including when the requested
        /// session already was primary, and with Bad when any step threw.
        /// </summary>
        private void ChangePrimarySession(SwitchoverRequest request)
        {
            try
            {
                int primaryIndex = request.PrimaryServerIndex;
                // -1 means no preferred server. Session 0 is used for the lookup, while
                // PrimaryServerIndex below keeps the request's -1.
                if (primaryIndex == InvalidRedundantServerIndex)
                {
                    //Select first session
                    primaryIndex = 0;
                }

                Session newSession = m_sessions[primaryIndex];

                int oldIndex = m_primaryServerIndex;
                // The index is published before the swap, so it already holds the new value even
                // if a later step throws.
                m_primaryServerIndex = request.PrimaryServerIndex;

                // Asking for the current primary changes nothing but still reports completion.
                if (newSession != m_primarySession)
                {
                    // Captured before the swap. A state-change event is raised when the primary
                    // goes from disconnected to a connected server or back, because the exposed
                    // CurrentState follows the primary.
                    bool useStateChanged = (m_primarySession.CurrentState == State.Disconnected) != (newSession.CurrentState == State.Disconnected);

                    // The old primary's target decides how far the new one is brought up:
                    // Connect's second argument is true only when that target was Active.
                    State target = m_primarySession.TargetState;

                    if (target != State.Disconnected)
                    {
                        // A failed connect is only logged and the swap goes ahead, leaving the new
                        // primary in whatever state the failure left it.
                        try
                        {
                            //connect new primary session;
                            newSession.Connect(false, target == State.Active);
                        }
                        catch (Exception ex)
                        {
                            Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.ChangePrimarySession",
                                "Error connecting/activating new primary session #" + primaryIndex + "\"" + SessionName + "\": " + ex.Message, ex);
                        }
                    }

                    // The handler is added to the new primary before it is removed from the old
                    // one, so there is no moment in which neither session forwards publish errors.
                    newSession.PublishError += OnPublishError;
                    m_primarySession.PublishError -= OnPublishError;

                    // An old primary whose target was Active is reconnected with the second
                    // argument false, the same call a non-Active target gets above.
                    if (m_primarySession.TargetState == State.Active)
                    {
                        try
                        {
                            m_primarySession.Connect(false, false);
                        }
                        catch (Exception ex)
                        {
                            Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.ChangePrimarySession",
                                "Error connecting previously active primary session #" + oldIndex + "\"" + SessionName + "\": " + ex.Message, ex);
                        }
                    }

                    // From here on, forwarded calls, CurrentState and CoreSession all follow the
                    // new session.
                    m_primarySession = newSession;

                    //Change subscriptions, from a copy taken under the list's lock
                    foreach (RedundantSubscription sub in GetChildren())
                    {
                        // Each subscription gets the resolved index, 0 for a -1 request, which
                        // matches the session now in m_primarySession.
                        sub.ChangePrimarySubscription(primaryIndex);
                    }

                    // Raised after the swap, so handlers that read CurrentState see the new
                    // primary's state.
                    if (useStateChanged)
                    {
                        RaiseOnStateChanged();
                    }

                    Application.Log(TraceLevels.Information, TraceMasks.ClientAPI, "RedundantSession.ChangePrimarySession",
                        "Changed primary session item for session #" + m_primaryServerIndex + "\"" + SessionName, null);
                }

                RaiseSwitchoverCompleted(request.RequestHandle, new StatusCode());
            }
            catch (Exception ex)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.ChangePrimarySession",
                    "Error changing primary session item for session #" 
                            + m_primaryServerIndex + "\"" + SessionName + "\": " + ex.Message, ex);
                RaiseSwitchoverCompleted(request.RequestHandle, new StatusCode(StatusCodes.Bad));
            }
        }

        /// <summary>
        /// Does nothing without subscribers. States are captured in session order at raise time,
        /// next to the published primary index. A throwing handler is logged rather than passed
        /// back to the worker or caller.
        /// </summary>
        private void RaiseSwitchoverCompleted(object requestHandle, StatusCode statusCode)
        {
            if (SwitchoverCompleted == null)
            {
                return;
            }

            List<State> states = new List<State>();
            foreach (Session sess in m_sessions)
            {
                states.Add(sess.CurrentState);
            }

            // The index passed is m_primaryServerIndex as it stands now, so a rejected request
            // reports the primary that remains in place.
            RedundantSwitchoverCompleteArgs args = new RedundantSwitchoverCompleteArgs(requestHandle, statusCode, states, m_primaryServerIndex);
            try
            {
                SwitchoverCompleted(this, args);
            }
            catch (Exception ex)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI,
                    "RedundantSession.RaiseSwitchoverCompleted",
                    ex.Message, ex);
            }
        }

        /// <summary>
        /// Enqueueing, signalling and the thread check share the queue lock with the worker's exit
        /// test, so no request is stranded. Example: the worker times out, finds the queue empty,
        /// drops the count to 0 and leaves; the next call here sees 0 and starts a fresh thread.
        /// </summary>
        private void ScheduleSwitchoverRequest(SwitchoverRequest request)
        {
            if (request == null)
            {
                return;
            }

            lock (((ICollection)m_requestQueue).SyncRoot)
            {
                m_requestQueue.Enqueue(request);
                Application.Log(TraceLevels.Information, TraceMasks.ClientAPI, "RedundantSession.ScheduleSwitchoverRequest",
                    "Schedule request, primary server index: " + request.PrimaryServerIndex, null);
                m_eventSwitchover.Set();
                if (m_totalThreadCount == 0)
                {
                    ++m_totalThreadCount;
                    // A background thread, so a waiting worker does not keep the process running.
                    Thread changeSessionThread = new Thread(DoProcessRequestQueue);
                    changeSessionThread.IsBackground = true;
                    changeSessionThread.Start(null);
                }
            }
        }

        /// <summary>
        /// The worker drains the queue in order. After 10 seconds with no request it looks at the
        /// queue under the lock and, if it is still empty, decrements the counter and exits, so the
        /// next request starts a new thread. The event is reset only when the queue is empty, so a
        /// remaining item keeps the wait signalled.
        /// </summary>
        private void DoProcessRequestQueue(object dummy)
        {
            SwitchoverRequest request = null;

            while (true)
            {
                try
                {
                    Application.Log(TraceLevels.Debug, TraceMasks.ClientAPI, "RedundantSession.DoProcessRequestQueue",
                        "Waiting for start event.", null);
                    // Waits up to 10 seconds. A true result means the queue was non-empty when the
                    // event was last set, and since only this worker dequeues, the Dequeue below
                    // finds an item.
                    if (m_eventSwitchover.WaitOne(10000, false))
                    {
                        lock (((ICollection)m_requestQueue).SyncRoot)
                        {
                            request = m_requestQueue.Dequeue();
                            Application.Log(TraceLevels.Information, TraceMasks.ClientAPI, "RedundantSession.DoProcessRequestQueue",
                                "Dequeued request, primary server index: " + request.PrimaryServerIndex, null);
                            if (m_requestQueue.Count == 0)
                            {
                                m_eventSwitchover.Reset();
                                Application.Log(TraceLevels.Debug, TraceMasks.ClientAPI, "RedundantSession.DoProcessRequestQueue",
                                    "Reset event." + request.PrimaryServerIndex, null);
                            }
                        }
                        Application.Log(TraceLevels.Debug, TraceMasks.ClientAPI, "RedundantSession.DoProcessRequestQueue",
                            "Before ChangePrimarySession." + request.PrimaryServerIndex, null);
                        // Runs outside the queue lock, so new requests can be queued while a
                        // switchover is in progress.
                        ChangePrimarySession(request);
                        Application.Log(TraceLevels.Debug, TraceMasks.ClientAPI, "RedundantSession.DoProcessRequestQueue",
                            "After ChangePrimarySession." + request.PrimaryServerIndex, null);
                    }
                    else
                    {
                        Application.Log(TraceLevels.Debug, TraceMasks.ClientAPI, "RedundantSession.DoProcessRequestQueue",
                            "Start event waiting expired.", null);

                        lock (((ICollection)m_requestQueue).SyncRoot)
                        {
                            // An item enqueued between the timeout and this lock keeps the worker
                            // alive. continue leaves the lock, and the still-set event makes the
                            // next wait return at once.
                            if (m_requestQueue.Count > 0) continue;
                            --m_totalThreadCount;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and the loop goes on, so the thread count stays 1 for as
                    // long as this worker lives.
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.DoProcessRequestQueue",
                        "Unexpected error processing switchover request.", ex);
                }
            }
        }

        /// <summary>
        /// Does nothing while a check is already pending, so repeated state changes do not push
        /// that check further out. The timer fires once, and InternalMonitorSwitchover decides
        /// whether to rearm it.
        /// </summary>
        private void EnableSwitchoverMonitor(int dueTime)
        {
            lock (m_lockTimer)
            {
                if (m_switchoverMonitorTimer == null)
                {
                    Application.Log(TraceLevels.Debug, TraceMasks.ClientAPI, "RedundantSession.EnableSwitchoverMonitor",
                        "Enable switchover monitor.", null);
                    m_switchoverMonitorTimer = new System.Threading.Timer(InternalMonitorSwitchover, null, dueTime, System.Threading.Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Does nothing when no timer exists. Nulling the field lets the next Enable call create a
        /// new timer.
        /// </summary>
        private void DisableSwitchoverMonitor()
        {
            lock (m_lockTimer)
            {
                if (m_switchoverMonitorTimer != null)
                {
                    Application.Log(TraceLevels.Debug, TraceMasks.ClientAPI, "RedundantSession.DisableSwitchoverMonitor",
                        "Disable switchover monitor.", null);
                    m_switchoverMonitorTimer.Dispose();
                    m_switchoverMonitorTimer = null;
                }
            }
        }

        /// <summary>
        /// Clears the fired timer first, so the field is null and can be recreated, then picks a
        /// request from the service levels. Examples with the primary at index 0: levels [200, 255,
        /// null] ask for index 1; [255, 200] on the first pass ask for index 0; [255, 200] on later
        /// passes send nothing; all null ask for -1.
        /// </summary>
        private void InternalMonitorSwitchover(object target)
        {

            DisableSwitchoverMonitor();

            List<DataValue> serviceLevels;
            int maxServiceLevel;
            Session maxServiceLevelSession = ReadServiceLevel(out serviceLevels, out maxServiceLevel);

            SwitchoverRequest request = new SwitchoverRequest();
            request.RequestHandle = this;

            // The highest level belongs to a session other than the primary, so a switch to its
            // index is requested.
            if (maxServiceLevelSession != null && maxServiceLevelSession != m_primarySession)
            {
                m_previousServiceLevel = maxServiceLevel;
                // FindIndex gives the position in m_sessions, the same numbering the indexed
                // overloads and SwitchoverAsync use.
                request.PrimaryServerIndex = m_sessions.FindIndex(s => s == maxServiceLevelSession);
                SwitchoverRequest(request, serviceLevels);
            }
            else if (maxServiceLevelSession != null && m_previousServiceLevel == InvalidMaxServiceLevel)
            {
                // The primary is highest but no level was recorded yet, as on the first pass or
                // after a round with no readable levels. A request for the primary itself is still
                // sent, so listeners get ServiceLevelChanged and PrimaryServerIndex can leave -1.
                m_previousServiceLevel = maxServiceLevel;
                request.PrimaryServerIndex = m_sessions.FindIndex(s => s == maxServiceLevelSession);
                SwitchoverRequest(request, serviceLevels);
            }
            else if (maxServiceLevelSession == null)
            {
                // No session gave a readable level. maxServiceLevel is still -1, which resets the
                // record so the next readable round sends a request again.
                m_previousServiceLevel = maxServiceLevel;
                request.PrimaryServerIndex = InvalidRedundantServerIndex;
                SwitchoverRequest(request, serviceLevels);
                // The monitor is not rearmed here; the next OnStateChanged or InternalConnect
                // starts it again.
                return;
            }

            // Rearms for the next check after m_resolveTimerDueTime milliseconds.
            EnableSwitchoverMonitor(m_resolveTimerDueTime);
        }

        /// <summary>
        /// Without ServiceLevelChanged subscribers, the request is queued at once. Otherwise
        /// handlers first see the levels and the proposed index and may set DisableAutoSwitchover
        /// to drop it. If a handler throws, the error is logged and the request is not queued.
        /// </summary>
        private void SwitchoverRequest(SwitchoverRequest request, List<DataValue> serviceLevels)
        {
            if (ServiceLevelChanged == null)
            {
                ScheduleSwitchoverRequest(request);
            }
            else
            {
                try
                {
                    RedundantServiceLevelChangedArgs args =
                        new RedundantServiceLevelChangedArgs(serviceLevels, request.PrimaryServerIndex);
                    ServiceLevelChanged(this, args);
                    if (!args.DisableAutoSwitchover)
                    {
                        ScheduleSwitchoverRequest(request);
                    }
                }
                catch (Exception ex)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.SwitchoverRequest", 
                        "Unhandled exception while executing the OnServiceLevelChanged event: ", ex);
                }
            }
        }

        /// <summary>
        /// Returns the connected session with the highest ServiceLevel byte, or null if none gave
        /// one. serviceLevels gets exactly one entry per session, in m_sessions order. Only a
        /// strictly greater value replaces the maximum, so ties go to the earlier session: for
        /// [255, 255], session 0 wins.
        /// </summary>
        private Session ReadServiceLevel(out List<DataValue> serviceLevels, out int maxServiceLevel)
        {
            serviceLevels = new List<DataValue>();
            var serviceLevel = new ReadValueId { AttributeId = AttributeId.Value, NodeId = new NodeId(VariableIds.Server_ServiceLevel) };
            maxServiceLevel = InvalidMaxServiceLevel;
            Session maxServiceLevelSession = null;
            DataValue serviceLevelValue = null;
            foreach (Session session in m_sessions)
            {
                if (session.CurrentState != State.Disconnected)
                {
                    try
                    {
                        // Cleared before each read so that a throwing Read does not reuse the
                        // previous session's value.
                        serviceLevelValue = null;
                        serviceLevelValue = session.Read(serviceLevel);
                    }
                    catch (Exception ex)
                    {
                        Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, "RedundantSession.ReadServiceLevel",
                            "Could not read service level for session: " + session.Url, ex);
                    }

                    if (serviceLevelValue == null)
                    {
                        Application.Log(TraceLevels.Warning, TraceMasks.ClientAPI, "RedundantSession.ReadServiceLevel",
                            "ServiceLevel value is NULL. ", null);
                    }
                    else
                    {
                        // Only a byte value counts; a value of any other type is logged and
                        // recorded as null below.
                        if (serviceLevelValue.Value is byte)
                        {
                            if ((byte) serviceLevelValue.Value > maxServiceLevel)
                            {
                                maxServiceLevel = (byte) serviceLevelValue.Value;
                                maxServiceLevelSession = session;
                            }

                            serviceLevels.Add(serviceLevelValue);
                            // continue skips the null appended at the loop's end, which covers
                            // disconnected sessions, failed reads, null values and non-byte
                            // values.
                            continue;
                        }

                        Application.Log(TraceLevels.Warning, TraceMasks.ClientAPI, "RedundantSession.ReadServiceLevel",
                            "ServiceLevel value is not byte: " + serviceLevelValue.Value, null);
                    }
                } else 
                {
                    Application.Log(TraceLevels.Warning, TraceMasks.ClientAPI, "RedundantSession.ReadServiceLevel",
                        "Session is disconnected: " + session.Url, null);
                }

                serviceLevels.Add(null);
            }

            // Builds the text only for the log line below; for example, levels 200, none and 255
            // log as " 200 NULL 255".
            string serviceLevelsText = string.Empty;
            foreach (DataValue dataValue in serviceLevels)
            {
                if (dataValue == null)
                {
                    serviceLevelsText += " NULL";
                }
                else
                {
                    serviceLevelsText += " " + dataValue.Value;
                }
            }

            Application.Log(TraceLevels.Information, TraceMasks.ClientAPI, "RedundantSession.ReadServiceLevel",
                "Finished reading service levels: " + serviceLevelsText, null);
            return maxServiceLevelSession;
        }

        private void OnStateChanged(object sender, EventArgs e)
        {
            Session sess = sender as Session;
            if (sess == null)
            {
                return;
            }

            // A session that is not disconnected, or the primary in any state, starts a
            // service-level check after m_resolveTimerDueTime unless one is already pending. A
            // secondary dropping to Disconnected does not, since disconnected sessions are skipped
            // when levels are read.
            if (sess.CurrentState != State.Disconnected || sess == m_primarySession)
            {
                EnableSwitchoverMonitor(m_resolveTimerDueTime);
            }

            // Only the primary's changes are raised again, because the wrapper's CurrentState is
            // the primary's.
            if (sess == m_primarySession)
            {
                RaiseOnStateChanged();
            }
        }

        private void OnContinuationPointReached(object sender, BrowseEventArgs e)
        {
            // Continuation points from every inner session, primary or not, are passed on
            // unchanged.
            RaiseContinuationPointReached(e);
        }

        private void OnCallCompleted(object sender, MethodExecutionArgs e)
        {
            // Completions from any session, including calls sent to a secondary by index, are
            // raised with this wrapper as the sender.
            RaiseCallCompleted(this, e);
        }

        private void OnPublishError(object sender, PublishErrorEventArgs e)
        {
            // Attached only to the current primary, so publish errors from secondaries are not
            // raised again.
            RaisePublishError(e);
        }
    }
}
