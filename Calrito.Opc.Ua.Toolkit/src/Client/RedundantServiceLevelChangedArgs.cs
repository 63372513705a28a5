using System;
using System.Collections.Generic;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// The service levels read from every server of a redundant session (null where none was
    /// read) and the index of the server proposed as primary. A handler that sets
    /// DisableAutoSwitchover keeps the current primary.
    /// </summary>
    public class RedundantServiceLevelChangedArgs : EventArgs
    {
        internal RedundantServiceLevelChangedArgs(List<DataValue> serviceLevels, int primaryServerIndex)
        {
            ServiceLevels = serviceLevels;
            PrimaryServerIndex = primaryServerIndex;
        }

        public List<DataValue> ServiceLevels { get; private set; }

        public int PrimaryServerIndex { get; private set; }

        public bool DisableAutoSwitchover { get; set; }
    }
}
