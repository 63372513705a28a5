namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// Pairs one SDK notification with the toolkit MonitoredItem it belongs to.
    /// </summary>
    public class DataChangeNotification
    {
        // Private Fields
        /// <summary>
        /// the last value coming from the server for the monitored item
        /// </summary>
        private DataValue m_value = null;

        /// <summary>
        /// the monitored item related to this data change
        /// </summary>
        private MonitoredItem m_monitoredItem;

        // Constructors
        /// <summary>
        /// constructor for DataChangeNotification
        /// </summary>
        public DataChangeNotification()
        {
            this.Wrapped = new Calrito.Opc.Ua.Sdk.MonitoredItemNotification();
        }

        /// <summary>
        /// constructor for DataChangeNotification
        /// </summary>
        internal DataChangeNotification(Calrito.Opc.Ua.Sdk.MonitoredItemNotification monitoredItemNotification, MonitoredItem monitoredItem)
        {
            // A null notification is replaced by an empty one, so Wrapped is never null through
            // this constructor.
            if (monitoredItemNotification != null)
            {
                this.Wrapped = monitoredItemNotification;
            }
            else 
            {
                this.Wrapped = new Calrito.Opc.Ua.Sdk.MonitoredItemNotification();
            }

            this.m_monitoredItem = monitoredItem;
        }

        // Properties
        /// <summary>
        /// the server side monitored item for which this datachange was computed
        /// </summary>
        public virtual MonitoredItem MonitoredItem
        {
            get
            {
                return this.m_monitoredItem;
            }
        }

        /// <summary>
        /// the client provided handle for the monitored item for whom this notification was generated
        /// </summary>
        public uint ClientHandle
        {
            get
            {
                return this.Wrapped.ClientHandle;
            }
        }

        /// <summary>
        /// the data value for the data change
        /// </summary>
        public DataValue Value
        {
            get
            {
                // Cached wrapper that is rebuilt whenever the SDK value object changes identity.
                // It stays null while the SDK value is null, and a stale wrapper is replaced.
                if (((m_value != null) && (this.Wrapped != null) && (m_value.Wrapped != this.Wrapped.Value)) || ((m_value == null) && (this.Wrapped != null) && (this.Wrapped.Value != null)))
                {
                    m_value = new DataValue(this.Wrapped.Value);
                }
                return m_value;
            }
            set
            {
                m_value = value;
                // Writes through, so the SDK notification and the cache always refer to the same
                // value.
                this.Wrapped.Value = value == null ? null : value.Wrapped;
            }
        }

        /// <summary>
        /// the sequence number for the data change, gets the sequence number
        /// </summary>
        public uint SequenceNo
        {
            get
            {
                if (this.Wrapped.Message != null)
                {
                    return this.Wrapped.Message.SequenceNumber;
                }

                // 0 means no message is attached and is not a real sequence number.
                return 0;
            }
        }

        /// <summary>
        /// a SDK monitored item notification wrapped into this class
        /// </summary>
        internal Calrito.Opc.Ua.Sdk.MonitoredItemNotification Wrapped { get; set; }
    }
}
