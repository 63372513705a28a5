namespace Calrito.Opc.Ua.Toolkit
{
    public class DataChangeFilter : MonitoringFilter
    {
        /// <summary>
        /// the wrapped SDK filter
        /// </summary>
        private Calrito.Opc.Ua.Sdk.DataChangeFilter m_wrapped;

        // Constructors
        /// <summary>
        /// constructor of DataChangeFilter
        /// </summary>
        public DataChangeFilter()
		{
            this.m_wrapped = new Calrito.Opc.Ua.Sdk.DataChangeFilter();

            // The default trigger is StatusValue and not the SDK default; the three-argument
            // constructor overwrites it afterwards.
            this.m_wrapped.Trigger = Calrito.Opc.Ua.Sdk.DataChangeTrigger.StatusValue;
		}

        /// <summary>
        /// constructor of DataChangeFilter
        /// </summary>
        public DataChangeFilter(DataChangeTrigger trigger, DeadbandType deadbandType, double deadbandValue)
            : this()
        {
            this.Trigger = trigger;
            this.DeadbandType = deadbandType;
            this.DeadbandValue = deadbandValue;
        }

        // Public Properties
        /// <summary>
        /// indicates that conditions on the value which should trigger data change notification
        /// </summary>
        public DataChangeTrigger Trigger
        {
            get
            {
                return
                    (DataChangeTrigger)m_wrapped.Trigger;
            }
            set
            {
                this.m_wrapped.Trigger = (Calrito.Opc.Ua.Sdk.DataChangeTrigger)value;
            }
        }

        /// <summary>
        /// type of the DeadbandType that is used in a filter
        /// </summary>
        public DeadbandType DeadbandType
        {
            get
            {
                return (DeadbandType)m_wrapped.DeadbandType;
            }

            set
            {
                // Stored as uint by the SDK; the getter casts it back, so values outside the enum
                // survive the round trip unchanged.
                this.m_wrapped.DeadbandType = (uint)value;
            }
        }

        /// <summary>
        /// deadband value
        /// </summary>
        public double DeadbandValue
        {
            get
            {
                return m_wrapped.DeadbandValue;
            }

            set
            {
                this.m_wrapped.DeadbandValue = value;
            }
        }

        /// <summary>
        /// gets the wrapped
        /// </summary>
        internal override Sdk.MonitoringFilter Wrapped
        {
            get { return m_wrapped; }
        }

        // Public Methods
        /// <summary>
        /// string representation of the filter
        /// </summary>
        public override string ToString()
        {
            return this.m_wrapped.ToString();
        }
    }
}
