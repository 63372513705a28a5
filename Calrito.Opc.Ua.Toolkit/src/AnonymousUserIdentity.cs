using System;
using System.Xml;
using System.Text;
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Specifies the user identity contained when opening a remote session.
	/// Use this class when you want to open a session with anonymous user identity
	/// </summary>
	public class AnonymousUserIdentity : UserIdentity
	{
		#region Private Members
		/// <summary>
		/// The internal object wrapped by this class
		/// </summary>
		private Calrito.Opc.Ua.Sdk.UserIdentity m_identity;
		#endregion

		#region Constructors/destructor

		public AnonymousUserIdentity()
		{
			m_identity = new Calrito.Opc.Ua.Sdk.UserIdentity();
		}
		#endregion

		#region Protected Members

		/// <summary>
		/// Exposes the internal SDK object wrapped by the instance of this class
		/// </summary>
		internal override Calrito.Opc.Ua.Sdk.UserIdentity InternalUserIdentity
		{
			get { return m_identity; }
		}
		#endregion

		/// <summary>
		/// Formats the current instance of this class as a 'primitive' string.
		/// This string can be used to parse a new instance of this class
		/// with the static Parse(string value) method
		/// </summary>
		/// <returns>
		/// Returns the 'primitive' string format of the current
		/// instance of this class
		/// </returns>
		public override string Format()
		{
			StringBuilder xml = new StringBuilder();

			// XmlWriter.Create writes an XML declaration by default. Parse only looks at the root
			// element name, so the declaration does not matter there.
			using (XmlWriter writer = XmlWriter.Create(xml))
			{
				writer.WriteStartElement("AnonymousUserIdentity");
				writer.WriteEndElement();
			}

			// The text is encoded as UTF-32 before Base64 because Parse decodes with UTF-32. Both
			// sides must change together.
			return Convert.ToBase64String(System.Text.Encoding.UTF32.GetBytes(xml.ToString()));
		}
	}
}
