using System;
using System.Text;
using System.Xml;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Specifies the user identity contained when opening a remote session.
	/// Use this class when you want to open a session with a user name and password
	/// </summary>
	public class UserNameUserIdentity : UserIdentity
	{
		private Calrito.Opc.Ua.Sdk.UserIdentity m_identity;

		public UserNameUserIdentity(string userName, string password)
		{
			UserName = userName;
			Password = password;
			m_identity = new Calrito.Opc.Ua.Sdk.UserIdentity(userName, password);
		}

		public string UserName { get; private set; }

		public string Password { get; private set; }

		internal override Calrito.Opc.Ua.Sdk.UserIdentity InternalUserIdentity
		{
			get { return m_identity; }
		}

		/// <summary>
		/// The user and password as XML, in UTF-32 bytes and then Base64, as UserIdentity.Parse reads it
		/// </summary>
		public override string Format()
		{
			StringBuilder xml = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(xml))
			{
				writer.WriteStartElement("UserNameUserIdentity");
				writer.WriteElementString("User", UserName);
				writer.WriteElementString("Password", Password);
				writer.WriteEndElement();
			}

			return Convert.ToBase64String(System.Text.Encoding.UTF32.GetBytes(xml.ToString()));
		}
	}
}
