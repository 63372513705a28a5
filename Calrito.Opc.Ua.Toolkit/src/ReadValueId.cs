namespace Calrito.Opc.Ua.Toolkit
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Keeps the toolkit NodeId next to the SDK request, so the NodeId getter returns the same
    /// object that was assigned.
    /// </summary>
    public class ReadValueId
    {
        private Calrito.Opc.Ua.Sdk.ReadValueId m_coreReadValueId;

        private NodeId m_NodeId;

        //
        // Summary:
        //     Initializes the object.
        public ReadValueId()
        {
            // m_NodeId stays null here, whatever node id the new SDK object holds.
            this.m_coreReadValueId = new Calrito.Opc.Ua.Sdk.ReadValueId();
        }


        //
        // Summary:
        //     Initializes the object with values.
        //
        // Parameters:
        //   nodeId:
        //     The node Id.
        //
        //   attribute:
        //     The attribute to read.
        public ReadValueId(NodeId nodeId, AttributeId attribute)
        {
            // The SDK object must exist before the property setters run, because they write into
            // it.
            this.m_coreReadValueId = new Calrito.Opc.Ua.Sdk.ReadValueId();
            this.NodeId = nodeId;
            this.AttributeId = attribute;
        }

        //
        // Summary:
        //     Initializes the object with values.
        //
        // Parameters:
        //   nodeId:
        //     The node Id.
        //
        //   attribute:
        //     The attribute to read.
        //
        //   indexRange:
        //     Index Ranger as string
        public ReadValueId(NodeId nodeId, AttributeId attribute, string indexRange)
        {
            this.m_coreReadValueId = new Calrito.Opc.Ua.Sdk.ReadValueId();
            this.NodeId = nodeId;
            this.AttributeId = attribute;
            this.IndexRange = indexRange;
        }

        //
        // Summary:
        //     The Identifier of the node for which the value is being read.
        //
        // Returns:
        //     The node Id.
        public NodeId NodeId
        {
            get
            {
                return this.m_NodeId;
            }
            set
            {
                // A null value also clears the SDK node id, so the two stay in step.
                if (value != null)
                {
                    this.m_coreReadValueId.NodeId = value.Wrapped;
                }
                else
                {
                    this.m_coreReadValueId.NodeId = null;
                }
                this.m_NodeId = value;
            }
        }

        //
        // Summary:
        //     The Identifier for the attribute being read.
        //
        // Returns:
        //     A attribute Id.
        public AttributeId AttributeId
        {
            get
            {
                // The raw SDK value is cast to the enum without checking it against the enum
                // members.
                return (AttributeId)this.m_coreReadValueId.AttributeId;
            }
            set
            {
                this.m_coreReadValueId.AttributeId = (uint)value;
            }
        }

        //
        // Summary:
        //     The Url Encoding of the Index ranger.
        //
        // Returns:
        //     The Url encoding of the index ranger.
        public string IndexRange
        {
            get
            {
                return this. m_coreReadValueId.IndexRange;
            }
            set
            {
                this.m_coreReadValueId.IndexRange = value;
            }
        }

        /// <summary>
        /// Returns the live SDK request, which reflects every setter call above.
        /// </summary>
        internal Calrito.Opc.Ua.Sdk.ReadValueId Wrapped
        {
            get { return m_coreReadValueId; }
        }
    }
}
