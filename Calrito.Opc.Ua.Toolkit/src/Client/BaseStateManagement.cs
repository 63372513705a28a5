using System;
using System.Collections.Generic;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// Common base of sessions, subscriptions and monitored items: a Disconnected / Connected /
    /// Active state machine. TargetState is what the caller asked for, CurrentState what was
    /// reached. Children (subscriptions of a session, items of a subscription) follow their parent
    /// when Connect or Disconnect is called with recursive set.
    /// </summary>
    public abstract class BaseStateManagement
    {
        private State m_currentState = State.Disconnected;
        private State m_targetState = State.Disconnected;
        private readonly object m_stateTransitionSync = new object();

        /// <summary>
        /// Raised whenever CurrentState changes.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// The state reached. Setting a different value raises StateChanged.
        /// </summary>
        public virtual State CurrentState
        {
            get { return m_currentState; }
            protected internal set
            {
                if (m_currentState == value)
                {
                    return;
                }

                m_currentState = value;
                RaiseOnStateChanged();
            }
        }

        /// <summary>
        /// The state requested by the last Connect or Disconnect.
        /// </summary>
        public virtual State TargetState
        {
            get { return m_targetState; }
            protected internal set { m_targetState = value; }
        }

        /// <summary>
        /// The owner: the session of a subscription, the subscription of a monitored item.
        /// </summary>
        public BaseStateManagement Parent { get; internal set; }

        internal object StateTransitionSync
        {
            get { return m_stateTransitionSync; }
        }

        /// <summary>
        /// Brings the object to Connected, or to Active when activate is set; with recursive set
        /// the children follow. A failure is logged and thrown as BaseException; CurrentState then
        /// stays where it was.
        /// </summary>
        public void Connect(bool recursive, bool activate)
        {
            State targetState = activate ? State.Active : State.Connected;

            lock (StateTransitionSync)
            {
                TargetState = targetState;
                try
                {
                    InternalConnect(targetState, false);
                }
                catch (Exception exception)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, GetType().Name + ".Connect", exception.Message, exception);
                    if (exception is BaseException)
                    {
                        throw;
                    }

                    throw new BaseException("Connect failed: " + exception.Message, exception);
                }

                CurrentState = targetState;

                // The connect is complete: a session's reconnect handler goes on (a redundant
                // session turns off those of its sessions while it connects them).
                Session session = this as Session;
                if (session != null)
                {
                    session.EnableReconnectHandler();
                }
            }

            if (recursive)
            {
                foreach (BaseStateManagement child in GetChildren())
                {
                    child.Connect(true, activate);
                }
            }
        }

        /// <summary>
        /// Brings the object to Disconnected; with recursive set the children are disconnected
        /// first.
        /// </summary>
        public void Disconnect(bool recursive)
        {
            if (recursive)
            {
                foreach (BaseStateManagement child in GetChildren())
                {
                    child.Disconnect(true);
                }
            }

            lock (StateTransitionSync)
            {
                TargetState = State.Disconnected;
                try
                {
                    InternalDisconnect(false);
                }
                catch (Exception exception)
                {
                    Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, GetType().Name + ".Disconnect", exception.Message, exception);
                }

                CurrentState = State.Disconnected;
            }
        }

        /// <summary>
        /// Does the work of a connect to targetState; the caller sets CurrentState afterwards.
        /// </summary>
        internal abstract void InternalConnect(State targetState, bool reconnecting);

        /// <summary>
        /// Does the work of a disconnect; the caller sets CurrentState afterwards.
        /// </summary>
        internal abstract void InternalDisconnect(bool reconnecting);

        internal virtual List<BaseStateManagement> GetChildren()
        {
            return new List<BaseStateManagement>();
        }

        protected internal void RaiseOnStateChanged()
        {
            EventHandler handler = StateChanged;
            if (handler == null)
            {
                return;
            }

            try
            {
                handler(this, EventArgs.Empty);
            }
            catch (Exception exception)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, GetType().Name + ".RaiseOnStateChanged", exception.Message, exception);
            }
        }

        /// <summary>
        /// Calls the handlers of an event; an exception of a handler is logged, not thrown.
        /// </summary>
        internal void Raise<T>(EventHandler<T> handler, object sender, T e, string method)
        {
            if (handler == null)
            {
                return;
            }

            try
            {
                handler(sender, e);
            }
            catch (Exception exception)
            {
                Application.Log(TraceLevels.Error, TraceMasks.ClientAPI, GetType().Name + "." + method, exception.Message, exception);
            }
        }
    }
}
