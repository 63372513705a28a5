/*
 * Client-side node model for an object type that adds the IsAbstract flag to the base node. The
 * flag is either copied from an SDK node or, for an empty node, marked by a preset status code.
 */
namespace Calrito.Opc.Ua.Toolkit.Client.Nodes
{
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    using Calrito.Opc.Ua.Sdk;
    using Calrito.Opc.Ua.Sdk.Client;

    public class ObjectTypeNode : BaseNode
    {
        #region Constructors

        internal ObjectTypeNode()
        {
            // No value is copied on this path, so a fixed status code is recorded for IsAbstract
            // instead.
            AttributeStatusCodes.Add(AttributeId.IsAbstract, new StatusCode(0x00A50000u));
        }

        internal ObjectTypeNode(Calrito.Opc.Ua.Sdk.ObjectTypeNode objectTypeNode)
            : base(objectTypeNode)
        {
            // With a null SDK node, IsAbstract keeps its default of false.
            if (objectTypeNode != null)
            {
                IsAbstract = objectTypeNode.IsAbstract;
            }
        }

        #endregion

        #region Node Attributes

        //
        // Summary:
        //     Gets a value indicating whether this instance is abstract.
        //
        // Returns:
        //     True if this instance is abstract; otherwise, false.
        public bool IsAbstract
        {
            get;
            // Only the assembly can set the flag, so callers see it as read-only.
            internal set;
        }

        #endregion
    }
}
