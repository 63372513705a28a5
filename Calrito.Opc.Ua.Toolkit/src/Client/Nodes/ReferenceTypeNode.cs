namespace Calrito.Opc.Ua.Toolkit.Client.Nodes
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    using Calrito.Opc.Ua.Sdk;
    using Calrito.Opc.Ua.Sdk.Client;

    public class ReferenceTypeNode : BaseNode
    {
        #region Constructors

        internal ReferenceTypeNode()
        {
            // Without an SDK node, these three attributes get status entries up front, since this
            // constructor sets none of them.
            AttributeStatusCodes.Add(AttributeId.IsAbstract, new StatusCode(0x00A50000u));
            AttributeStatusCodes.Add(AttributeId.InverseName, new StatusCode(0x00A50000u));
            AttributeStatusCodes.Add(AttributeId.Symmetric, new StatusCode(0x00A50000u));
        }

        internal ReferenceTypeNode(Calrito.Opc.Ua.Sdk.ReferenceTypeNode referenceTypeNode)
            : base(referenceTypeNode)
        {
            // With a null SDK node, the attributes keep their defaults: false, false and a null
            // InverseName. This constructor adds no status entries.
            if (referenceTypeNode != null)
            {
                IsAbstract = referenceTypeNode.IsAbstract;
                // Always a non-null wrapper; a null SDK inverse name becomes an empty
                // LocalizedText.
                InverseName = new Calrito.Opc.Ua.Toolkit.LocalizedText(referenceTypeNode.InverseName);
                Symmetric = referenceTypeNode.Symmetric;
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
            internal set;
        }

        //
        // Summary:
        //     Gets or sets a value indicating whether this System.Object is symmetric.
        //
        // Returns:
        //     True if symmetric; otherwise, false.
        public bool Symmetric
        {
            get;
            internal set;
        }

        //
        // Summary:
        //     Gets the name of the inverse language specific.
        //
        // Returns:
        //     Inverse name.
        public Calrito.Opc.Ua.Toolkit.LocalizedText InverseName
        {
            get;
            internal set;
        }

        #endregion
    }
}
