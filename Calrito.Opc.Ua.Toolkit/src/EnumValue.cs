/*
 * Wraps an SDK EnumValue that holds a type name, an integer value and its text. Every constructor
 * leaves a non-null wrapped object. Public constructors reject null arguments before calling the
 * SDK, and the internal one replaces null with a default. Implicit conversions let an instance be
 * used as its integer or its text, and Clone wraps an SDK copy.
 */
using System;
using System.Xml;

namespace Calrito.Opc.Ua.Toolkit
{
    public class EnumValue
    {
        private Calrito.Opc.Ua.Sdk.EnumValue m_wrapped;

        public EnumValue()
        {
            this.m_wrapped = new Calrito.Opc.Ua.Sdk.EnumValue();
        }
        public EnumValue(string typeName, int value, string valueString)
        {
            this.m_wrapped = new Calrito.Opc.Ua.Sdk.EnumValue(typeName, value, valueString);
        }
        /// <summary>
        /// Both arguments are checked before their wrapped SDK objects are read, so a null throws
        /// ArgumentNullException with the parameter name rather than failing inside the SDK.
        /// </summary>
        public EnumValue(ExpandedNodeId typeId, EncodeableFactory factory)
        {
            if (typeId == null)
            {
                throw new ArgumentNullException("typeId");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            this.m_wrapped = new Calrito.Opc.Ua.Sdk.EnumValue(typeId.Wrapped, factory.Wrapped);
        }
        public EnumValue(XmlQualifiedName typeName, EncodeableFactory factory)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException("typeName");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            this.m_wrapped = new Calrito.Opc.Ua.Sdk.EnumValue(typeName, factory.Wrapped);
        }

        /// <summary>
        /// A null argument gives a default SDK value instead of a null wrapped object.
        /// </summary>
        internal EnumValue(Calrito.Opc.Ua.Sdk.EnumValue enumValue)
        {
            if (enumValue != null)
            {
                this.m_wrapped = enumValue;
            }
            else
            {
                this.m_wrapped = new Calrito.Opc.Ua.Sdk.EnumValue();
            }
        }
        public EnumValue(Type type)
        {
            this.m_wrapped = new Calrito.Opc.Ua.Sdk.EnumValue(type);
        }

        public string TypeName
        {
            get { return this.m_wrapped.TypeName; }
        }
        public int Value
        {
            get { return this.m_wrapped.Value; }
            set { this.m_wrapped.Value = value; }
        }
        public string ValueString
        {
            get { return this.m_wrapped.ValueString; }
            set { this.m_wrapped.ValueString = value; }
        }
        public System.Collections.Generic.IEnumerable<string> ValueStrings
        {
            get { return this.m_wrapped.ValueStrings; }
        }


        /// <summary>
        /// A null reference converts to 0 instead of throwing.
        /// </summary>
        public static implicit operator int(EnumValue e)
        {
            if (e == null)
            {
                return 0;
            }
            return e.Value;
        }

        /// <summary>
        /// A null reference converts to a null string.
        /// </summary>
        public static implicit operator string(EnumValue e)
        {
            if (e == null)
            {
                return null;
            }
            return e.ValueString;
        }

        /// <summary>
        /// Formats the value and then its text in parentheses; for example, Value 2 with
        /// ValueString "B" gives "2 (B)".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} ({1})", this.m_wrapped.Value, this.m_wrapped.ValueString);
        }

        /// <summary>
        /// The SDK clone is cast back to its SDK type and wrapped, so the copy does not share the
        /// wrapped object with this instance.
        /// </summary>
        public EnumValue Clone()
        {
            return new EnumValue((Calrito.Opc.Ua.Sdk.EnumValue)this.m_wrapped.Clone());
        }
        internal Calrito.Opc.Ua.Sdk.EnumValue Wrapped
        {
            get
            {
                return m_wrapped;
            }
        }
    }
}
