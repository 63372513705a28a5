using System;
using System.Collections.Generic;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// The outcome of a switchover: the handle of the request (the session itself for automatic
    /// switchovers), its result, the state of every session and the primary index after it.
    /// </summary>
    public class RedundantSwitchoverCompleteArgs : EventArgs
    {
        internal RedundantSwitchoverCompleteArgs(object requestHandle, StatusCode result, List<State> sessionStates, int primaryServerIndex)
        {
            RequestHandle = requestHandle;
            Result = result;
            SessionStates = sessionStates;
            PrimaryServerIndex = primaryServerIndex;
        }

        public object RequestHandle { get; private set; }

        public StatusCode Result { get; private set; }

        public List<State> SessionStates { get; private set; }

        public int PrimaryServerIndex { get; private set; }
    }
}
