/*
 * Presents a wrapped SDK simple attribute operand as an event type id and a property name. Each
 * value is built from the wrapped operand on first read and cached in a field, so later reads
 * return the same object.
 */
namespace Calrito.Opc.Ua.Toolkit
{
    /// <summary>
    /// Selectoperand.
    /// </summary>
    public class SelectOperand
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="attributeOperand">Simple attribute operand.</param>
        internal SelectOperand(Calrito.Opc.Ua.Sdk.SimpleAttributeOperand attributeOperand)
        {
            this.m_wrapped = attributeOperand;
        }

        /// <summary>
        /// EventTypeId.
        /// </summary>
        public NodeId EventTypeId
        {
            get
            {
                // TypeDefinitionId is read only once. A later change to it on the wrapped operand
                // is not seen here.
                if (this.m_eventTypeId == null)
                {
                    this.m_eventTypeId = new NodeId(this.m_wrapped.TypeDefinitionId);
                }

                return this.m_eventTypeId;
            }
        }

        /// <summary>
        /// Property name.
        /// </summary>
        public QualifiedName PropertyName
        {
            get
            {
                if (this.m_propertyName == null)
                {
                    // Only the first browse path element is used, so with a two-entry path the
                    // second entry is ignored. An empty path gives a default QualifiedName instead
                    // of an index error.
                    if (this.m_wrapped.BrowsePath.Count > 0)
                    {
                        this.m_propertyName = new QualifiedName(this.m_wrapped.BrowsePath[0]);
                    }
                    else
                    {
                        this.m_propertyName = new QualifiedName();
                    }
                }

                return this.m_propertyName;
            }
        }

        /// <summary>
        /// Wrapped simple attribute operand.
        /// </summary>
        private Calrito.Opc.Ua.Sdk.SimpleAttributeOperand m_wrapped;

        /// <summary>
        /// EventTypeId.
        /// </summary>
        private NodeId m_eventTypeId;

        /// <summary>
        /// PropertyName.
        /// </summary>
        private QualifiedName m_propertyName;
    }
}
