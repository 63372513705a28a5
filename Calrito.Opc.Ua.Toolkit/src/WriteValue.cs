/*
 * Wraps an SDK WriteValue: attribute id and index range pass straight through, while node id and
 * data value keep cached toolkit wrappers that are rebuilt whenever the wrapped SDK object holds a
 * different instance.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public class WriteValue
    {
        /// <summary>
        /// Cached wrappers; each getter checks its cache against the SDK object before returning
        /// it.
        /// </summary>
        private NodeId m_nodeId;
        private DataValue m_value;

        public WriteValue()
        {
            Wrapped = new Sdk.WriteValue();
        }

        internal Sdk.WriteValue Wrapped { get; set; }

        public NodeId NodeId
        {
            get
            {
                // Two cases, since && binds before ||: the cache wraps a different object than
                // Wrapped.NodeId, or nothing is cached yet but Wrapped.NodeId is set; the object
                // casts make both tests reference comparisons.
                if (m_nodeId != null && Wrapped != null && (object) m_nodeId.Wrapped != (object) Wrapped.NodeId || m_nodeId == null && Wrapped != null && (object) Wrapped.NodeId != null)
                {
                    m_nodeId = new NodeId(Wrapped.NodeId);
                }
                return m_nodeId;
            }
            set
            {
                m_nodeId = value;
                // Setting null clears both the cache and the SDK field.
                Wrapped.NodeId = value == null ? null : value.Wrapped;
            }
        }

        public AttributeId AttributeId
        {
            get
            {
                return (AttributeId) Wrapped.AttributeId;
            }
            set
            {
                Wrapped.AttributeId = (uint) value;
            }
        }

        public string IndexRange
        {
            get
            {
                return Wrapped.IndexRange;
            }
            set
            {
                Wrapped.IndexRange = value;
            }
        }

        public DataValue Value
        {
            get
            {
                if (m_value != null && Wrapped != null && (object) m_value.Wrapped != (object) Wrapped.Value || m_value == null && Wrapped != null && (object) Wrapped.Value != null)
                {
                    m_value = new DataValue(Wrapped.Value);
                }
                return m_value;
            }
            set
            {
                m_value = value;
                Wrapped.Value = value == null ? null : value.Wrapped;
            }
        }
    }
}
