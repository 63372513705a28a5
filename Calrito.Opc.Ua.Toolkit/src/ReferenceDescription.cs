using System.Xml.Serialization;
using System.ComponentModel;

namespace Calrito.Opc.Ua.Toolkit
{
    /// <summary>
    /// Wraps the SDK reference description and caches one toolkit wrapper per field. A cached
    /// wrapper is rebuilt only when the SDK field no longer holds the same instance (compared by
    /// reference).
    /// </summary>
    public class ReferenceDescription
    {
        private NodeId m_referenceTypeId;
        private ExpandedNodeId m_nodeId;
        private QualifiedName m_browseName;
        private LocalizedText m_displayName;
        private ExpandedNodeId m_typeDefinition;

        /// <summary>
        /// An empty reference.
        /// </summary>
        public ReferenceDescription() 
        {
            this.Wrapped = new global::Calrito.Opc.Ua.Sdk.ReferenceDescription();
        }

        internal ReferenceDescription(global::Calrito.Opc.Ua.Sdk.ReferenceDescription referenceDescription)
        {
            // The SDK object is used as given, not copied. If it is null, the cached getters
            // return their current cache, and IsForward, NodeClass and every setter throw
            // NullReferenceException.
            this.Wrapped = referenceDescription;
        }

        internal global::Calrito.Opc.Ua.Sdk.ReferenceDescription Wrapped { get; set; }

        /// <summary>
        /// The type of reference.
        /// </summary>
        public NodeId ReferenceTypeId
        { 
            get
            {
                // do not create new objects with each access
                if ((m_referenceTypeId != null && Wrapped != null && m_referenceTypeId.Wrapped != Wrapped.ReferenceTypeId) || (m_referenceTypeId == null && Wrapped != null && Wrapped.ReferenceTypeId != null))
                { 
                    // A cached wrapper's Wrapped is never null. So if the SDK field later becomes
                    // null, this branch runs and gives a NodeId with numeric identifier 0; only a
                    // first read of a null field returns null. NodeId, BrowseName, DisplayName and
                    // TypeDefinition work the same way.
                    m_referenceTypeId = new NodeId(Wrapped.ReferenceTypeId);
                }
                return m_referenceTypeId;
            }
            set 
            {
                // The cache and the SDK field are set together, so the next get finds them
                // matching and returns this same object.
                m_referenceTypeId = value;
                Wrapped.ReferenceTypeId = value == null ? null : value.Wrapped;
            }
        }

        /// <summary>
        /// Whether the reference is a forward reference.
        /// </summary>
        public bool IsForward
        {   
            get
            {
                return Wrapped.IsForward;
            }

            set
            {
                Wrapped.IsForward = value;
            }
        }

        /// <summary>
        /// The node that is the target of the reference.
        /// </summary>
        public ExpandedNodeId NodeId
        {
            get
            {
                // do not create new objects with each access
                if ((m_nodeId != null && Wrapped != null && m_nodeId.Wrapped != Wrapped.NodeId) || (m_nodeId == null && Wrapped != null && Wrapped.NodeId != null))
                {
                    // A null SDK value here becomes the SDK Null id, not a null wrapper.
                    m_nodeId = new ExpandedNodeId(Wrapped.NodeId);
                }
                return m_nodeId;
            }
            set
            {
                m_nodeId = value;
                Wrapped.NodeId = value == null ? null : value.Wrapped;
            }
        }
        
        /// <summary>
        /// The browse name for the node.
        /// </summary>
        public QualifiedName BrowseName
        {
            get
            {
                // do not create new objects with each access
                if ((m_browseName != null && Wrapped != null && m_browseName.Wrapped != Wrapped.BrowseName) || (m_browseName == null && Wrapped != null && Wrapped.BrowseName != null))
                {
                    // A null SDK value here becomes the ToQualifiedName(null) value.
                    m_browseName = new QualifiedName(Wrapped.BrowseName);
                }
                return m_browseName;
            }
            set
            {
                m_browseName = value;
                Wrapped.BrowseName = value == null ? null : value.Wrapped;
            }
        }
        /// <summary>
        /// The display name for the node.
        /// </summary>
        public LocalizedText DisplayName 
        {
            get
            {
                // do not create new objects with each access
                if ((m_displayName != null && Wrapped != null && m_displayName.Wrapped != Wrapped.DisplayName) || (m_displayName == null && Wrapped != null && Wrapped.DisplayName != null))
                {
                    // When a LocalizedText setter swaps its wrapped instance, the cache no longer
                    // matches this field, and a new wrapper is built from the stored value.
                    m_displayName = new LocalizedText(Wrapped.DisplayName);
                }
                return m_displayName;
            }
            set
            {
                m_displayName = value;
                Wrapped.DisplayName = value == null ? null : value.Wrapped;
            }
        }
        /// <summary>
        /// The node class of the target node.
        /// </summary>
        public NodeClass NodeClass 
        {
            get
            {
                return (NodeClass)Wrapped.NodeClass;
            }
            set
            {
                Wrapped.NodeClass = (global::Calrito.Opc.Ua.Sdk.NodeClass)value;
            }
        }

        /// <summary>
        /// Contains the type of the target node.
        /// </summary>
        public ExpandedNodeId TypeDefinition 
        {
            get
            {
                // do not create new objects with each access
                if ((m_typeDefinition != null && Wrapped != null && m_typeDefinition.Wrapped != Wrapped.TypeDefinition) || (m_typeDefinition == null && Wrapped != null && Wrapped.TypeDefinition != null))
                {
                    m_typeDefinition = new ExpandedNodeId(Wrapped.TypeDefinition);
                }
                return m_typeDefinition;
            }
            set
            {
                m_typeDefinition = value;
                Wrapped.TypeDefinition = value == null ? null : value.Wrapped;
            }
        }

        /// The Reference type name of a Reference Description
        public string ReferenceTypeName { get; set; }
    }
}
