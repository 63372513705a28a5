namespace Calrito.Opc.Ua.Toolkit
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    using Calrito.Opc.Ua.Sdk;

    /// <summary>
    /// Wraps the SDK node id. Setters replace the wrapped instance rather than changing it.
    /// </summary>
    public class NodeId
    {
        #region Private Members

        global::Calrito.Opc.Ua.Sdk.NodeId m_wrapped;

        #endregion

        #region Constructors

        /// <summary>
        /// The default constructor and a null SDK id both give numeric identifier 0.
        /// </summary>
        internal NodeId()
        {
            this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId((UInt32)0);
        }

        internal NodeId(global::Calrito.Opc.Ua.Sdk.NodeId nodeId)
        {
            if (nodeId != null)
            {
                this.m_wrapped = nodeId;
            }
            else
            {
                this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId((UInt32)0);
            }
        }

        public NodeId(ExpandedNodeId expandedNodeId)
        {
            // Unlike the other constructors, null throws here instead of falling back to
            // identifier 0.
            if (expandedNodeId == null)
            {
                throw new ArgumentNullException("expandedNodeId");
            }
            // Only Identifier and NamespaceIndex are kept; the NamespaceUri and ServerIndex of the
            // expanded id are dropped.
            this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(
                expandedNodeId.Identifier,
                expandedNodeId.NamespaceIndex);
        }

        //
        // Summary:
        //     Initializes the object with a numeric identifier
        //
        // Parameters:
        //   value:
        //     The value for the numeric identifier.
        //
        //   namespaceIndex:
        //     The index of namespace.
        public NodeId(uint value, ushort namespaceIndex)
        {
            this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(
                value,
                namespaceIndex);
        }

        //
        // Summary:
        //     Initializes the object with a string identifier
        //
        // Parameters:
        //   value:
        //     The value for the string identifier.
        //
        //   namespaseIndex:
        //     The index of namespace.
        public NodeId(string value, ushort namespaceIndex)
        {
            this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(
                value,
                namespaceIndex);
        }

        //
        // Summary:
        //     Initializes the object with a Guid identifier
        //
        // Parameters:
        //   value:
        //     The value for the Guid identifier.
        //
        //   namespaceIndex:
        //     The index of namespace.
        public NodeId(Guid value, ushort namespaceIndex)
        {
            this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(
                value,
                namespaceIndex);
        }

        //
        // Summary:
        //     Initializes the object with a byte array identifier
        //
        // Parameters:
        //   value:
        //     The value for the byte array identifier.
        //
        //   namespaceIndex:
        //     The index of namespace.
        public NodeId(byte[] value, ushort namespaceIndex)
        {
            this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(
                value,
                namespaceIndex);
        }

        //
        // Summary:
        //     Creates a node id from an unpacked value.
        public NodeId(object value, ushort namespaceIndex)
        {
            // The SDK decides the identifier type from the runtime type of value.
            this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(
                value,
                namespaceIndex);
        }

        //
        // Summary:
        //     Initializes the object by parsing a NodeId formatted as a string.
        //
        // Parameters:
        //   nodeIdString:
        //     The formatted node id.
        public NodeId(string nodeIdString)
        {
            // The whole string is read as a formatted node id. Compare NodeId(string, ushort),
            // which uses the string as the identifier itself.
            this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(nodeIdString);
        }

        #endregion

        #region Properties

        //
        // Summary:
        //     Gets or sets the namespace index.
        //
        // Returns:
        //     The namespace index.
        public ushort NamespaceIndex
        {
            get
            {
                return this.m_wrapped.NamespaceIndex;
            }
            set
            {
                // Identifier is kept and only the namespace index changes.
                this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(
                    this.Identifier,
                    value);
            }
        }

        //
        // Summary:
        //     Gets the type of the identifier.
        //
        // Returns:
        //     The type of the identifier.
        public IdType IdType
        {
            get
            {
                return (IdType)this.m_wrapped.IdType;
            }
        }

        //
        // Summary:
        //     Gets or sets the identifier for the node.
        //
        // Returns:
        //     The identifier value for the node.
        public object Identifier
        {
            get
            {
                return this.m_wrapped.Identifier;
            }
            set
            {
                // The object overload is used, so the new identifier type follows the runtime type
                // of value.
                this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(
                    value,
                    this.NamespaceIndex);
            }
        }

        [XmlAttribute]
        public string Text
        {
            get
            {
                return this.m_wrapped.Format();
            }
            set
            {
                // Re-parsing the whole text also replaces the namespace index.
                this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.NodeId(value);
            }
        }

        public bool IsNullNodeId
        {
            get
            {
                return this.m_wrapped.IsNullNodeId;
            }
        }
        #endregion


        #region Public Methods

        //
        // Summary:
        //     Parses the string and returns the equivalent NodeId.
        //
        // Parameters:
        //   text:
        //     The text.
        public static NodeId Parse(string text)
        {
            // If the SDK returns null, the internal constructor substitutes numeric identifier 0.
            return new NodeId(global::Calrito.Opc.Ua.Sdk.NodeId.Parse(text));
        }

        //
        // Summary:
        //     Converts a NodeId to an ExpandedNodeId.
        //
        // Parameters:
        //   nodeId:
        //     The node id.
        //
        //   namespaceTable:
        //     The namespaces.
        public static ExpandedNodeId ToExpandedNodeId(NodeId nodeId, IList<string> namespaceTable)
        {
            // A null node id gives null instead of throwing.
            if (nodeId == null)
            {
                return null;
            }

            // A new NamespaceTable is built from the list on every call, so entry n of
            // namespaceTable is the URI for namespace index n.
            return new ExpandedNodeId(
                global::Calrito.Opc.Ua.Sdk.NodeId.ToExpandedNodeId(
                    nodeId.Wrapped,
                    new global::Calrito.Opc.Ua.Sdk.NamespaceTable(namespaceTable)));
        }

        #endregion
   
        #region Object Overrides

        //
        // Summary:
        //     Returns a hash code for the instance.
        public override int GetHashCode()
        {
            return m_wrapped.GetHashCode();
        }

        //
        // Summary:
        //     Determines whether two instances are equal.
        public override bool Equals(object obj)
        {
            // Equal when the wrapped SDK ids are equal. Anything that is not a NodeId, including
            // an ExpandedNodeId, is never equal.
            NodeId nodeId = obj as NodeId;

            if (Object.ReferenceEquals(nodeId, null))
            {
                return false;
            }

            return m_wrapped.Equals(nodeId.m_wrapped);
        }

        //
        // Summary:
        //     Formats the node id as a string.
        public override string ToString()
        {
            return this.m_wrapped.Format();
        }

        #endregion

        #region Internal Properties

        internal global::Calrito.Opc.Ua.Sdk.NodeId Wrapped
        {
            get
            {
                return m_wrapped;
            }
        }

        #endregion
    }
}
