/*
 * Keeps a small XML settings record (a Linux user and password, an encryption key and an Enable
 * flag) in an AES-encrypted file with a fixed name under the local application data folder.
 * EnableSecurity builds the XML and writes the file, and DisableSecurity decrypts it, sets Enable
 * to False and writes it back. The getter methods each decrypt the file and read one element.
 * Every method rebuilds the same key and IV from one literal and calls the shared AES helpers, so
 * writer and readers must use identical bytes. Readers turn a missing file or any failure into an
 * empty string or false rather than throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace soldaRen
{
	public class SecurityAPI
	{
		/// <summary>
		/// Returns the EncryptionKey element text without checking Enable; a missing file, failed
		/// decryption, bad XML or absent element all yield an empty string.
		/// </summary>
		public static string velvatixGetKey()
		{
			string _EncKey = "";

			string lfile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\B1B709B5-3EF6-4c4c-A634-B563666DACFD.dat";
			if (File.Exists(lfile) == false) _EncKey = "";
			else
			{
				try
				{
					// FileShare.None makes this open throw while any other handle holds the file,
					// which sends the method to the catch and its empty result.
					FileStream fsSettings = File.Open(lfile, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
					byte[] vBytes = new byte[fsSettings.Length];
					fsSettings.Read(vBytes, 0, (int)fsSettings.Length);
					fsSettings.Close();

					var encAlg = Aes.Create();
					// UnicodeEncoding is UTF-16, two bytes per character, so the eight-character
					// literal gives 16 bytes: a valid AES-128 key and the 16-byte IV AES requires,
					// with the same bytes used for both.
					var bytes = new UnicodeEncoding().GetBytes("CHANGEME");
					encAlg.Key = bytes;
					encAlg.IV = bytes;
					var vXml = DecryptStringFromBytes_Aes(vBytes, encAlg.Key, encAlg.IV);


					var XmlSettings = new XmlDocument();
					XmlSettings.LoadXml(vXml);
					// Takes the first element of that name anywhere in the document; when none
					// exists the list indexer returns null, and the resulting exception on
					// InnerText is caught below.
					_EncKey = XmlSettings.GetElementsByTagName("EncryptionKey")[0].InnerText;
				}
				catch
				{
					_EncKey = "";
				}

			}

			return _EncKey;
		}


		/// <summary>
		/// Reports the Enable flag; bool.Parse accepts True or False in any case with surrounding
		/// whitespace, and any other text falls to the catch and gives false.
		/// </summary>
		public static bool IsSecurityEnable()
		{
			bool _IsSecurityEnable = false;

			string lfile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\B1B709B5-3EF6-4c4c-A634-B563666DACFD.dat";
			if (File.Exists(lfile) == false) _IsSecurityEnable = false;
			else
			{
				try
				{
					FileStream fsSettings = File.Open(lfile, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
					byte[] vBytes = new byte[fsSettings.Length];
					fsSettings.Read(vBytes, 0, (int)fsSettings.Length);
					fsSettings.Close();

					var encAlg = Aes.Create();
					var bytes = new UnicodeEncoding().GetBytes("CHANGEME");
					encAlg.Key = bytes;
					encAlg.IV = bytes;
					var vXml = DecryptStringFromBytes_Aes(vBytes, encAlg.Key, encAlg.IV);


					var XmlSettings = new XmlDocument();
					XmlSettings.LoadXml(vXml);
					_IsSecurityEnable = bool.Parse(XmlSettings.GetElementsByTagName("Enable")[0].InnerText);
				}
				catch
				{
					_IsSecurityEnable = false;
				}

			}

			return _IsSecurityEnable;
		}
		/// <summary>
		/// Rewinds before reading, so the stream must be seekable; disposing the reader also
		/// disposes the stream passed in.
		/// </summary>
		public static string StreamToString2(Stream stream)
		{
			stream.Position = 0;
			using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}
		/// <summary>
		/// Treats the stream as encrypted when the XmlReader cannot read its first node, and shows
		/// the parser message to the user; only that first Read is tried, so malformed content
		/// further on still returns false.
		/// </summary>
		public static bool IsXMLStrEncrypted(Stream pXmlStr)
		{
			System.Xml.XmlReader reader = System.Xml.XmlReader.Create(pXmlStr);
			bool _EncryptResult = false;

			try
			{
				reader.Read();
			}
			catch (Exception ex)
			{
				_EncryptResult = true;
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}

			return _EncryptResult;
		}

		public static string GetPassword()
		{
			string _velvatixPass = "";

			string lfile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\B1B709B5-3EF6-4c4c-A634-B563666DACFD.dat";
			if (System.IO.File.Exists(lfile) == false) _velvatixPass = "";
			else
			{
				try
				{
					System.IO.FileStream fsSettings = System.IO.File.Open(lfile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
					byte[] vBytes = new byte[fsSettings.Length];
					fsSettings.Read(vBytes, 0, (int)fsSettings.Length);
					fsSettings.Close();

					var encAlg = Aes.Create();
					var bytes = new UnicodeEncoding().GetBytes("CHANGEME");
					encAlg.Key = bytes;
					encAlg.IV = bytes;
					var vXml = DecryptStringFromBytes_Aes(vBytes, encAlg.Key, encAlg.IV);


					var XmlSettings = new System.Xml.XmlDocument();
					XmlSettings.LoadXml(vXml);
					// When Enable is False the stored password is withheld even though it is still
					// in the file.
					if (bool.Parse(XmlSettings.GetElementsByTagName("Enable")[0].InnerText) == false) _velvatixPass = "";
					else
					{
						_velvatixPass = XmlSettings.GetElementsByTagName("LinuxPass")[0].InnerText;
					}
				}
				catch
				{
					_velvatixPass = "";
				}

			}

			return _velvatixPass;
		}

		/// <summary>
		/// Mirrors GetPassword for the LinuxUser element, returning empty when Enable is False or
		/// on any failure.
		/// </summary>
		public static string GetUser()
		{
			string _velvatixUser = "";

			string lfile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\B1B709B5-3EF6-4c4c-A634-B563666DACFD.dat";
			if (File.Exists(lfile) == false) _velvatixUser = "";
			else
			{
				try
				{
					FileStream fsSettings = File.Open(lfile, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
					byte[] vBytes = new byte[fsSettings.Length];

					fsSettings.Read(vBytes, 0, (int)fsSettings.Length);
					fsSettings.Close();

					var encAlg = Aes.Create();
					var bytes = new UnicodeEncoding().GetBytes("CHANGEME");
					encAlg.Key = bytes;
					encAlg.IV = bytes;
					var vXml = DecryptStringFromBytes_Aes(vBytes, encAlg.Key, encAlg.IV);

					var XmlSettings = new XmlDocument();
					XmlSettings.LoadXml(vXml);

					if (bool.Parse(XmlSettings.GetElementsByTagName("Enable")[0].InnerText) == false) _velvatixUser = "";
					else
					{
						_velvatixUser = XmlSettings.GetElementsByTagName("LinuxUser")[0].InnerText;					
					}
				}
				catch
				{
					_velvatixUser = "";
				}

			}
			return _velvatixUser;
		}

		/// <summary>
		/// Decodes the raw bytes as UTF-8, so unlike StreamToString2 a leading byte-order mark
		/// stays in the result as a character.
		/// </summary>
		public static string Stream2String(System.IO.Stream pstream)
		{
			byte[] bytes = new byte[pstream.Length];
			pstream.Position = 0;
			pstream.Read(bytes, 0, (int)pstream.Length);
			return Encoding.UTF8.GetString(bytes);
		}
		/// <summary>
		/// The writer is flushed but not disposed, since disposing it would close the MemoryStream;
		/// Position is reset so the caller reads from the start.
		/// </summary>
		public static System.IO.Stream stringToStream(string str)
		{
			var ResultStream = new System.IO.MemoryStream();
			var writer = new System.IO.StreamWriter(ResultStream);

			writer.Write(str);
			writer.Flush();
			ResultStream.Position = 0;
			return ResultStream;
		}

		/// <summary>
		/// Empty plain text is rejected with ArgumentNullException, so callers must pass non-empty
		/// XML.
		/// </summary>
		public static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
		{
			if (plainText == null || plainText.Length <= 0)
				throw new ArgumentNullException("plainText");
			if (Key == null || Key.Length == 0)
				throw new ArgumentNullException("Key");
			if (IV == null || IV.Length == 0)
				throw new ArgumentNullException("IV");

			byte[] encrypted;

			using (Aes aesAlg = Aes.Create())
			{
				aesAlg.Key = Key;
				aesAlg.IV = IV;

				ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

				using (MemoryStream msEncrypt = new MemoryStream())
				{
					using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
					{
						using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
						{
							swEncrypt.Write(plainText);
						}
						// ToArray runs after the StreamWriter is disposed, which also disposes the
						// CryptoStream and writes the final padded block; reading earlier would
						// miss that last block.
						encrypted = msEncrypt.ToArray();
					}
				}
			}

			return encrypted;
		}
		/// <summary>
		/// Reverses EncryptStringToBytes_Aes and needs the same key and IV; a mismatch typically
		/// surfaces as a CryptographicException, which the getters catch.
		/// </summary>
		public static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
		{
			if (cipherText == null || cipherText.Length == 0)
				throw new ArgumentNullException("cipherText");
			if (Key == null || Key.Length == 0)
				throw new ArgumentNullException("Key");
			if (IV == null || IV.Length == 0)
				throw new ArgumentNullException("IV");

			string plaintext = null;

			using (Aes aesAlg = Aes.Create())
			{
				aesAlg.Key = Key;
				aesAlg.IV = IV;

				ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

				using (MemoryStream msDecrypt = new MemoryStream(cipherText))
				{
					using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
					{
						using (StreamReader srDecrypt = new StreamReader(csDecrypt))
						{
							// StreamReader defaults to UTF-8, matching the StreamWriter default
							// used when encrypting.
							plaintext = srDecrypt.ReadToEnd();
						}
					}
				}
			}

			return plaintext;
		}

		/// <summary>
		/// Returns false when the file is missing or any step throws. On success the whole file is
		/// replaced by re-encrypted XML with Enable set to False, and the user, password and key
		/// elements are kept.
		/// </summary>
		public static Boolean DisableSecurity()
		{
			Boolean _HasResult = true;

			string lfile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\B1B709B5-3EF6-4c4c-A634-B563666DACFD.dat";
			if (File.Exists(lfile) == false) _HasResult = false;
			else
			{
				try
				{
					FileStream Fs = File.Open(lfile, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
					byte[] vBytes = new byte[Fs.Length];

					Fs.Read(vBytes, 0, (int)Fs.Length);
					// The handle is closed before WriteAllBytes, which opens the same path again
					// to replace its contents.
					Fs.Close();

					var encAlg = Aes.Create();
					var bytes = new UnicodeEncoding().GetBytes("CHANGEME");
					encAlg.Key = bytes;
					encAlg.IV = bytes;

					var vXml = DecryptStringFromBytes_Aes(vBytes, encAlg.Key, encAlg.IV);
					var XmlSettings = new XmlDocument();
					XmlSettings.LoadXml(vXml);

					XmlSettings.GetElementsByTagName("Enable")[0].InnerText = System.Boolean.FalseString;

					vXml = XmlSettings.OuterXml;
					var vByteData = EncryptStringToBytes_Aes(vXml, encAlg.Key, encAlg.IV);
					File.WriteAllBytes(lfile, vByteData);
				}
				catch
				{
					_HasResult = false;
				}
			}

			return _HasResult;
		}

		/// <summary>
		/// Writes a fresh settings file with Enable set to True, replacing any previous one;
		/// exceptions are not caught here.
		/// </summary>
		public static void EnableSecurity(string pLinuxUser, string pLinuxPass, string pEncryptionKey)
		{
			// FileMode.Create creates the file, or truncates an existing one, as soon as it opens,
			// before any XML is built.
			FileStream fs = File.Open($"{Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)}\\B1B709B5-3EF6-4c4c-A634-B563666DACFD.dat", FileMode.Create, FileAccess.ReadWrite, FileShare.None);

			var stringWriter = new StringWriter();
			var xmlTextWriter = new XmlTextWriter(stringWriter);

			xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
			xmlTextWriter.Indentation = 1;

			xmlTextWriter.WriteStartDocument();

			// Write a root element
			xmlTextWriter.WriteStartElement("galmeroSecurity");

			xmlTextWriter.WriteStartElement("Version");
			xmlTextWriter.WriteString("1.0.0");
			xmlTextWriter.WriteEndElement();

			xmlTextWriter.WriteStartElement("LinuxUser");
			xmlTextWriter.WriteString(pLinuxUser);
			xmlTextWriter.WriteEndElement();

			xmlTextWriter.WriteStartElement("LinuxPass");
			xmlTextWriter.WriteString(pLinuxPass);
			xmlTextWriter.WriteEndElement();

			xmlTextWriter.WriteStartElement("Enable");
			xmlTextWriter.WriteString("True");
			xmlTextWriter.WriteEndElement();

			// Readers find each element by tag name, not by position, so they do not depend on
			// this order.
			xmlTextWriter.WriteStartElement("EncryptionKey");
			xmlTextWriter.WriteString(pEncryptionKey);
			xmlTextWriter.WriteEndElement();

			xmlTextWriter.WriteEndElement();

			xmlTextWriter.Close();

			// get readable stream data with string format
			var xmlData = stringWriter.ToString();

			var encAlg = Aes.Create();
			var bytes = new UnicodeEncoding().GetBytes("CHANGEME");
			encAlg.Key = bytes;
			encAlg.IV = bytes;

			var vByteData = EncryptStringToBytes_Aes(xmlData, encAlg.Key, encAlg.IV);
			fs.Write(vByteData, 0, vByteData.Length);
			fs.Close();
		}
	}
}
