/*
 * Wraps an SDK expanded node id and exposes its four parts as properties: identifier, namespace
 * index, namespace URI and server index. The wrapped value is never changed in place. Each setter
 * builds a new SDK instance from the current four parts with one part replaced, then swaps it into
 * m_wrapped. Most constructors map a null input to the SDK Null id. String parsing goes through
 * the SDK parser. Equality, hashing and formatting all delegate to the wrapped SDK value.
 */
namespace Calrito.Opc.Ua.Toolkit
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;
    using System.Xml.Serialization;

    using Calrito.Opc.Ua.Sdk;

    public class ExpandedNodeId
    {
        #region Private Members

        /// <summary>
        /// Setters replace this reference rather than mutate it, so an instance already handed out
        /// through Wrapped keeps its old value.
        /// </summary>
        global::Calrito.Opc.Ua.Sdk.ExpandedNodeId m_wrapped;

        #endregion

        #region Constructors

        internal ExpandedNodeId()
        {
            this.m_wrapped = global::Calrito.Opc.Ua.Sdk.ExpandedNodeId.Null;
        }

        internal ExpandedNodeId(global::Calrito.Opc.Ua.Sdk.ExpandedNodeId expandedNodeId)
        {
            if (expandedNodeId != null)
            {
                this.m_wrapped = expandedNodeId;
            }
            else
            {
                this.m_wrapped = global::Calrito.Opc.Ua.Sdk.ExpandedNodeId.Null;
            }
        }

        /// <summary>
        /// Unlike the other constructors, this one passes a null nodeId straight to the SDK
        /// constructor without mapping it to Null.
        /// </summary>
        internal ExpandedNodeId(global::Calrito.Opc.Ua.Sdk.NodeId nodeId)
        {
            this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.ExpandedNodeId(nodeId);
        }

        //
        // Summary:
        //     Initializes the object with a node id.
        //
        // Parameters:
        //   nodeId:
        //     The node id.
        public ExpandedNodeId(NodeId nodeId)
        {
            if (nodeId != null)
            {
                // Builds from the inner SDK id held by the toolkit NodeId.
                this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.ExpandedNodeId(nodeId.Wrapped);
            }
            else
            {
                this.m_wrapped = global::Calrito.Opc.Ua.Sdk.ExpandedNodeId.Null;
            }
        }

        //
        // Summary:
        //     Initializes the object by parsing a NodeId formatted as a string.
        //
        // Parameters:
        //   nodeIdString:
        //     The formatted node id.
        public ExpandedNodeId(string nodeIdString)
        {
            // Only ServiceResultException is translated. The SDK error becomes the inner
            // exception, so its details stay reachable, and any other exception type propagates
            // unchanged.
            try
            {
                this.m_wrapped = global::Calrito.Opc.Ua.Sdk.ExpandedNodeId.Parse(nodeIdString);
            }
            catch (ServiceResultException exception)
            {
                throw new BaseException("Could not parse ExpandedNodeId", exception);
            }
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
                // Arguments go in the order identifier, namespace index, URI, server index, as in
                // the other setters. For example, numeric identifier 5 at index 2 set to 3 becomes
                // identifier 5 at index 3, with URI and server index unchanged.
                this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.ExpandedNodeId(
                    this.m_wrapped.Identifier,
                    value,
                    this.m_wrapped.NamespaceUri,
                    this.m_wrapped.ServerIndex);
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
                // Casts the SDK id type to the toolkit IdType by numeric value, so both enums must
                // keep matching values.
                return (IdType)this.m_wrapped.IdType;
            }
        }

        public object Identifier
        {
            get
            {
                return this.m_wrapped.Identifier;
            }
            set
            {
                // Reads the other three parts through this instance's getters before m_wrapped is
                // replaced.
                this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.ExpandedNodeId(
                    value,
                    this.NamespaceIndex,
                    this.NamespaceUri,
                    this.ServerIndex);
            }
        }

        public string NamespaceUri
        {
            get
            {
                return this.m_wrapped.NamespaceUri;
            }
            set 
            {
                this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.ExpandedNodeId(
                    this.Identifier,
                    this.NamespaceIndex,
                    value,
                    this.ServerIndex);
            }
        }

        public uint ServerIndex
        {
            get
            {
                return this.m_wrapped.ServerIndex;
            }
            set
            {
                this.m_wrapped = new global::Calrito.Opc.Ua.Sdk.ExpandedNodeId(
                    this.Identifier,
                    this.NamespaceIndex,
                    this.NamespaceUri,
                    value);
            }
        }

        public bool IsAbsolute
        {
            get
            {
                return this.m_wrapped.IsAbsolute;
            }
        }

        /// <summary>
        /// Serializes the id as a single XML attribute holding its formatted string. Setting it
        /// reparses through the SDK, and unlike the string constructor, a parse exception here is
        /// not rewrapped as BaseException.
        /// </summary>
        [XmlAttribute]
        public string Text
        {
            get
            {
                return this.m_wrapped.Format();
            }
            set
            {
                this.m_wrapped = global::Calrito.Opc.Ua.Sdk.ExpandedNodeId.Parse(value);
            }
        }

        #endregion

        #region Operators

        //
        // Summary:
        //     Implicit cast to ExpandedNodeId.
        //
        // Parameters:
        //   value:
        //     The value to cast.
        public static implicit operator ExpandedNodeId(uint value)
        {
            // The uint first goes through the SDK's own NodeId conversion, then through the
            // internal NodeId constructor, which expands it.
            return new ExpandedNodeId((global::Calrito.Opc.Ua.Sdk.NodeId)value);
        }

        #endregion

        #region Object Overrides

        //
        // Summary:
        //     Returns a hash code for the instance.
        public override int GetHashCode()
        {
            // Hashes the wrapped id, so wrappers that are equal under Equals hash alike.
            return m_wrapped.GetHashCode();
        }

        //
        // Summary:
        //     Determines whether two instances are equal.
        public override bool Equals(object obj)
        {
            // Null and objects of any other type both give false. ReferenceEquals keeps the null
            // check free of any user-defined operator.
            ExpandedNodeId nodeId = obj as ExpandedNodeId;

            if (Object.ReferenceEquals(nodeId, null))
            {
                return false;
            }

            return m_wrapped.Equals(nodeId.m_wrapped);
        }

        //
        // Summary:
        //     Returns a string that represents the expanded node id.
        //
        // Returns:
        //     A string that represents the expanded node id.
        public override string ToString()
        {
            return m_wrapped.Format();
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gives assembly code the current SDK instance. A later setter call swaps in a new one, so
        /// a reference taken earlier no longer tracks this wrapper.
        /// </summary>
        internal global::Calrito.Opc.Ua.Sdk.ExpandedNodeId Wrapped
        {
            get
            {
                return m_wrapped;
            }
        }

        #endregion
    }
}
