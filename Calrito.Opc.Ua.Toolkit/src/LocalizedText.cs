namespace Calrito.Opc.Ua.Toolkit
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml.Serialization;
    using Calrito.Opc.Ua.Sdk;
    

    /// <summary>
    /// Wraps the SDK localized text. The setters replace the wrapped instance and carry over its
    /// Key, Locale and Text.
    /// </summary>
    public class LocalizedText : ICloneable
    {
        #region Private Members

        private global::Calrito.Opc.Ua.Sdk.LocalizedText m_wrapped;

        #endregion

        #region Constructors

        //
        // Summary:
        //     Initializes the object.
        public LocalizedText()
        {
            // The default constructor and the null case of the internal constructor both wrap a
            // text built from null, so Wrapped is never null after them.
            m_wrapped = new global::Calrito.Opc.Ua.Sdk.LocalizedText(null);
        }

        //
        // Summary:
        //     Initializes the object from a wrapped localized text.
        internal LocalizedText(global::Calrito.Opc.Ua.Sdk.LocalizedText localizedText)
        {
            if (localizedText != null)
            {
                m_wrapped = localizedText;
            }
            else
            {
                m_wrapped = new global::Calrito.Opc.Ua.Sdk.LocalizedText(null);
            }
        }

        //
        // Summary:
        //     Initializes the object from a string.
        public LocalizedText(string text)
        {
            m_wrapped = new global::Calrito.Opc.Ua.Sdk.LocalizedText(text);
        }

        //
        // Summary:
        //     Creates an instance from parts.
        public LocalizedText(string locale, string text)
        {
            m_wrapped = new global::Calrito.Opc.Ua.Sdk.LocalizedText(locale, text);
        }

        #endregion

        #region Properties


        //
        // Summary:
        //     Gets or sets the locale.
        //
        // Returns:
        //     Locale value.
        public string Locale
        {
            get
            {
                return m_wrapped.Locale;
            }
            set
            {
                // When the value is unchanged the rebuild is skipped, so the same wrapped instance
                // stays in place.
                if (m_wrapped.Locale != value)
                {
                    // Key is passed on so that changing the locale keeps it.
                    m_wrapped = new global::Calrito.Opc.Ua.Sdk.LocalizedText(
                        m_wrapped.Key,
                        value,
                        m_wrapped.Text);
                }
            }
        }

        //
        // Summary:
        //     Gets or sets the text.
        //
        // Returns:
        //     Text value.
        public string Text
        {
            get
            {
                return m_wrapped.Text;
            }
            set
            {
                if (m_wrapped.Text != value)
                {
                    m_wrapped = new global::Calrito.Opc.Ua.Sdk.LocalizedText(
                        m_wrapped.Key,
                        m_wrapped.Locale,
                        value);
                }
            }
        }

        #endregion

        #region ICloneable Members

        //
        // Summary:
        //     Create a deep copy of the object.
        public object Clone()
        {
            // The copy wraps the SDK clone, so it shares no wrapped instance with this object.
            return new LocalizedText((global::Calrito.Opc.Ua.Sdk.LocalizedText)m_wrapped.Clone());
        }

        #endregion

        #region Object Overrides

        //
        // Summary:
        //     Determines whether two instances are equal.
        public override bool Equals(object obj)
        {
            LocalizedText other = obj as LocalizedText;

            if (Object.ReferenceEquals(other, null))
            {
                return false;
            }

            return m_wrapped.Equals(other.m_wrapped);
        }

        //
        // Summary:
        //     Returns a hash code for the instance.
        public override int GetHashCode()
        {
            return m_wrapped.GetHashCode();
        }

        //
        // Summary:
        //     Returns an invariant string representing the value of the instance.
        //
        // Returns:
        //     A localized text string.
        public override string ToString()
        {
            return m_wrapped.ToString();
        }

        #endregion

        #region Internal Properties

        internal global::Calrito.Opc.Ua.Sdk.LocalizedText Wrapped
        {
            get
            {
                return m_wrapped;
            }
        }

        #endregion
    }
}
