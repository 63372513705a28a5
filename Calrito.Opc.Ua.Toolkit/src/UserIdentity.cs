using System;
using System.Xml;
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Specifies the user identity contained when opening a remote session.
	/// This is an abstract class. Please use one of its implementations
	/// (AnonymousUserIdentity, UserNameUserIdentity or CertificateUserIdentity)
	/// to create instances of this class
	/// </summary>
	public abstract class UserIdentity
	{
		#region Protected Members

		/// <summary>
		/// Exposes the internal SDK object wrapped by the instance of this class
		/// </summary>
		internal abstract Calrito.Opc.Ua.Sdk.UserIdentity InternalUserIdentity { get; }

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
		public abstract string Format();

		/// <summary>
		/// Creates a new instance of this class from the given 'primitive' string
		/// </summary>
		/// <param name="value">
		/// The 'primitive' string representation of the class
		/// </param>
		/// <returns>
		/// Returns non-null reference if succeeds and
		/// null reference if an error occurs
		/// </returns>
		/// <exception cref="Calrito.Opc.Ua.Toolkit.BaseException">
		/// Thrown when the input value is not valid
		/// </exception>
		public static UserIdentity Parse(string value)
		{
			// Every failure inside the try, whether bad Base64, bad XML or a missing User,
			// Password or CertificateFilePath element, is rethrown as BaseException. An unknown
			// root element name does not throw and falls through to return null.
			try
			{
				// The payload is Base64 of UTF-32 bytes, matching what Format produces. Decoding
				// with any other encoding would yield garbage XML.
				string stringRepresentation = System.Text.Encoding.UTF32.GetString(Convert.FromBase64String(value));
				XmlDocument xmlDocument = new XmlDocument();
				// A null resolver stops LoadXml from fetching external DTDs or entities named in
				// the input string.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(stringRepresentation);

				switch (xmlDocument.DocumentElement.Name)
				{
					case "AnonymousUserIdentity":
						return new AnonymousUserIdentity();

					case "UserNameUserIdentity":
						return new UserNameUserIdentity(
							xmlDocument.DocumentElement.GetElementsByTagName("User")[0].InnerText,
							xmlDocument.DocumentElement.GetElementsByTagName("Password")[0].InnerText
							);

					case "CertificateUserIdentity":
						return new CertificateUserIdentity(
							xmlDocument.DocumentElement.GetElementsByTagName("CertificateFilePath")[0].InnerText,
							xmlDocument.DocumentElement.GetElementsByTagName("Password")[0].InnerText
							);
				}
			}
			catch (Exception exception)
			{
				throw new BaseException("Input string was not in a correct format.", exception);
			}

			// This is reached only when the root element names none of the three known identity
			// types.
			return null;
		}
	}
}
