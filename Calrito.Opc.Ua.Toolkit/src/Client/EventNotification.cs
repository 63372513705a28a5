using System.Collections.Generic;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// One event reported for an event monitored item: the values of the filter's select
    /// clauses, in their order.
    /// </summary>
    public class EventNotification
    {
        internal EventNotification(Calrito.Opc.Ua.Sdk.EventFieldList eventFieldList, MonitoredItem monitoredItem)
        {
            Wrapped = eventFieldList ?? new Calrito.Opc.Ua.Sdk.EventFieldList();
            MonitoredItem = monitoredItem;
        }

        public MonitoredItem MonitoredItem { get; private set; }

        public IList<object> EventFields
        {
            get { return Wrapped.EventFields; }
        }

        internal Calrito.Opc.Ua.Sdk.EventFieldList Wrapped { get; private set; }
    }
}
