namespace Calrito.Opc.Ua.Toolkit.Client.Nodes
{
    using System.Collections.Generic;

    using Calrito.Opc.Ua.Sdk;

    /// <summary>
    /// The attributes every node has, as read by Session.ReadNode. AttributeStatusCodes holds a
    /// status for each attribute that could not be read.
    /// </summary>
    public class BaseNode
    {
        #region Constructors

        internal BaseNode()
        {
            AttributeStatusCodes = new Dictionary<AttributeId, StatusCode>();
        }

        internal BaseNode(Calrito.Opc.Ua.Sdk.Node node)
            : this()
        {
            if (node != null)
            {
                NodeId = new Calrito.Opc.Ua.Toolkit.NodeId(node.NodeId);
                NodeClass = (Calrito.Opc.Ua.Toolkit.NodeClass)node.NodeClass;
                BrowseName = new Calrito.Opc.Ua.Toolkit.QualifiedName(node.BrowseName);
                DisplayName = new Calrito.Opc.Ua.Toolkit.LocalizedText(node.DisplayName);
            }
        }

        /// <summary>
        /// The toolkit node for an SDK node: a ReferenceTypeNode for reference types, an
        /// ObjectTypeNode for object types, else a BaseNode.
        /// </summary>
        internal static BaseNode Create(Calrito.Opc.Ua.Sdk.Node node)
        {
            Calrito.Opc.Ua.Sdk.ReferenceTypeNode referenceTypeNode = node as Calrito.Opc.Ua.Sdk.ReferenceTypeNode;
            if (referenceTypeNode != null)
            {
                return new ReferenceTypeNode(referenceTypeNode);
            }

            Calrito.Opc.Ua.Sdk.ObjectTypeNode objectTypeNode = node as Calrito.Opc.Ua.Sdk.ObjectTypeNode;
            if (objectTypeNode != null)
            {
                return new ObjectTypeNode(objectTypeNode);
            }

            return new BaseNode(node);
        }

        #endregion

        #region Node Attributes

        public Calrito.Opc.Ua.Toolkit.NodeId NodeId { get; internal set; }

        public Calrito.Opc.Ua.Toolkit.NodeClass NodeClass { get; internal set; }

        public Calrito.Opc.Ua.Toolkit.QualifiedName BrowseName { get; internal set; }

        public Calrito.Opc.Ua.Toolkit.LocalizedText DisplayName { get; internal set; }

        public Dictionary<AttributeId, StatusCode> AttributeStatusCodes { get; private set; }

        #endregion
    }
}
