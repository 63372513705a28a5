namespace Calrito.Opc.Ua.Toolkit
{
    using System;
    using System.Xml.Serialization;

    using Calrito.Opc.Ua.Sdk;

    /// <summary>
    /// Wraps the SDK qualified name. The setters replace the wrapped instance and keep the part
    /// that is not being set.
    /// </summary>
    public class QualifiedName
    {
        #region Private Members

        global::Calrito.Opc.Ua.Sdk.QualifiedName m_wrapped;

        #endregion

        #region Constructors

        //
        // Summary:
        //     Initializes the object as null.
        public QualifiedName()
        {
            // The default constructor and a null SDK name both come from ToQualifiedName(null), so
            // they start with the same value.
            m_wrapped = global::Calrito.Opc.Ua.Sdk.QualifiedName.ToQualifiedName(null);
        }

        internal QualifiedName(global::Calrito.Opc.Ua.Sdk.QualifiedName qualifiedName)
        {
            if (qualifiedName != null)
            {
                m_wrapped = qualifiedName;
            }
            else
            {
                m_wrapped = global::Calrito.Opc.Ua.Sdk.QualifiedName.ToQualifiedName(null);
            }
        }

        //
        // Summary:
        //     Constructs a browse name from a string.
        //
        // Parameters:
        //   name:
        //     The name.
        public QualifiedName(string name)
        {
            m_wrapped = new global::Calrito.Opc.Ua.Sdk.QualifiedName(name);
        }

        //
        // Summary:
        //     Initializes an instance with the specified values.
        //
        // Parameters:
        //   name:
        //     Name part.
        //
        //   namespaceIndex:
        //     Index of name space.
        public QualifiedName(string name, ushort namespaceIndex)
        {
            m_wrapped = new global::Calrito.Opc.Ua.Sdk.QualifiedName(name, namespaceIndex);
        }

        #endregion

        #region Properties
        
        //
        // Summary:
        //     Gets or sets the index of the namespace.
        //
        // Returns:
        //     Index of the namespace.
        public ushort NamespaceIndex
        {
            get
            {
                return m_wrapped.NamespaceIndex;
            }
            set
            {
                // When the value is unchanged the rebuild is skipped, so the wrapped instance
                // stays the same.
                if (m_wrapped.NamespaceIndex != value)
                {
                    m_wrapped = new global::Calrito.Opc.Ua.Sdk.QualifiedName(
                        m_wrapped.Name,
                        value);
                }
            }
        }

        //
        // Summary:
        //     Gets or sets the name.
        //
        // Returns:
        //     String that specifies the name.
        public string Name
        {
            get
            {
                return m_wrapped.Name;
            }
            set
            {
                if (m_wrapped.Name != value)
                {
                    m_wrapped = new global::Calrito.Opc.Ua.Sdk.QualifiedName(
                        value,
                        m_wrapped.NamespaceIndex);
                }
            }
        }
        #endregion
        
        #region Object Overrides

        //
        // Summary:
        //     Converts value to string.
        //
        // Returns:
        //     A System.String representing the qualified name.
        public override string ToString()
        {
            return m_wrapped.ToString();
        }

        //
        // Summary:
        //     Compares qualified names for equality.
        //
        // Parameters:
        //   obj:
        //     Qualified name to compare.
        //
        // Returns:
        //     True when specified qualified name equals to current one.
        public override bool Equals(object obj)
        {
            QualifiedName qualifiedName = obj as QualifiedName;

            // No == operator is defined on this class, so this is a reference check against null.
            if (qualifiedName == null)
            {
                return false;
            }

            return m_wrapped.Equals(qualifiedName.m_wrapped);
        }

        //
        // Summary:
        //     Calculates the hash code.
        //
        // Returns:
        //     The hash code.
        public override int GetHashCode()
        {
            // The hash comes from the string form, not from the wrapped hash. Names that are equal
            // under the wrapped Equals must also format to the same string, or hashed collections
            // will miss them.
            return m_wrapped.ToString().GetHashCode();
        }

        #endregion

        #region Internal Properties

        internal global::Calrito.Opc.Ua.Sdk.QualifiedName Wrapped
        {
            get
            {
                return m_wrapped;
            }
        }

        #endregion
    }
}
