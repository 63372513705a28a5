namespace Calrito.Opc.Ua.Toolkit
{
    /// <summary>
    /// A structured field.
    /// </summary>
    public class StructuredField
    {
        #region Properties
        /// <summary>
        /// Name of the field.
        /// </summary>
        public string Name
        {
            get { return m_wrapped.Name; }
        }

        /// <summary>
        /// Qualified name of the system type.
        /// </summary>
        public System.Xml.XmlQualifiedName TypeName
        {
            get { return m_wrapped.TypeName; }
        }

        /// <summary>
        /// The type of the field.
        /// </summary>
        public System.Type Type
        {
            // Taken from the SDK's inner type, which may not be the type given to the constructor.
            get { return m_wrapped.InnerType; }
        }

        /// <summary>
        /// Single value or array.
        /// </summary>
        public bool IsArray { get; private set; }
        #endregion

        #region Construction & destruction
        /// <summary>Constructor.</summary>
        /// <param name="name">Name of the field.</param>
        /// <param name="type">Type of the field.</param>
        public StructuredField(string name, System.Type type)
        {
            m_wrapped = new Calrito.Opc.Ua.Sdk.StructuredField(name, type);
            IsArray = type != null && type.IsArray;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the field.</param>
        /// <param name="typeName">Qualified name of the system type.</param>
        /// <param name="isArray">True if single value else array.</param>
        public StructuredField(string name, System.Xml.XmlQualifiedName typeName, bool isArray)
        {
            m_wrapped = new Calrito.Opc.Ua.Sdk.StructuredField(name, typeName, isArray);
            IsArray = isArray;
        }

        /// <summary>
        /// Internal use.
        /// </summary>
        /// <param name="field">Structured field.</param>
        internal StructuredField(Calrito.Opc.Ua.Sdk.StructuredField field)
        {
            // The SDK field is kept without copying, so Name, TypeName and Type follow it.
            m_wrapped = field;
            IsArray = field.IsArray;
        }
        #endregion

        #region Private members
        /// <summary>
        /// The wrapped implementation.
        /// </summary>
        private Calrito.Opc.Ua.Sdk.StructuredField m_wrapped;
        #endregion
    }
}
