using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// The user identity token for the certificate.
	/// </summary>
	public class CertificateUserIdentity : UserIdentity
	{
		/// <summary>
		/// This is built once in the constructor and returned unchanged by InternalUserIdentity.
		/// </summary>
		private Sdk.UserIdentity m_identity;

		/// <summary>
		/// Create a new user identification with an token for a certificate.
		/// </summary>
		/// <param name="certificateFilePath">The certificate file path.</param>
		/// <param name="password">The password.</param>
		public CertificateUserIdentity(string certificateFilePath, string password)
		{
			CertificateFilePath = certificateFilePath;
			Password = password;
            
			Calrito.Opc.Ua.Sdk.X509IdentityToken token = new Calrito.Opc.Ua.Sdk.X509IdentityToken();
			// The file is loaded with its password. Wrong input makes this constructor throw. The
			// key goes to the user's key set, is not exportable and is not kept after disposal.
			token.Certificate = new X509Certificate2(
				certificateFilePath, 
				password,
				X509KeyStorageFlags.DefaultKeySet);

			// The property holds the same certificate object as the token.
			this.Certificate = token.Certificate;
            
			m_identity = new Calrito.Opc.Ua.Sdk.UserIdentity(token);
		}

		/// <summary>
		/// Gets the certificate file path.
		/// </summary>
		/// <value>The certificate file path.</value>
		public string CertificateFilePath { get; private set; }

		/// <summary>
		/// Gets the password to access the certificate file.
		/// </summary>
		/// <value>The password.</value>
		public string Password { get; private set; }

		/// <summary>
		/// Gets the certificate.
		/// </summary>
		/// <value>The certificate.</value>
		public X509Certificate2 Certificate { get; private set; }

		/// <summary>
		/// Gets the SDK user identity.
		/// </summary>
		/// <value>The SDK user identity.</value>
		internal override Calrito.Opc.Ua.Sdk.UserIdentity InternalUserIdentity
		{
			get { return m_identity; }
		}

		/// <summary>
		/// Format the credentials as XmlDocument.
		/// </summary>
		/// <returns>The object details as string.</returns>
		public override string Format()
		{
			// The output is an XML fragment with the path and the password, converted to UTF-32
			// bytes and then Base64. Readers must decode it with UTF-32.
			StringBuilder builder = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(builder))
			{
				writer.WriteStartElement("CertificateUserIdentity");
				writer.WriteElementString("CertificateFilePath", CertificateFilePath);
				writer.WriteElementString("Password", Password);
				writer.WriteEndElement();
			}

			return Convert.ToBase64String(System.Text.Encoding.UTF32.GetBytes(builder.ToString()));
		}
	}
}
