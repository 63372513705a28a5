/*
 * Checks Security_Class from the aliased DNP004 assembly: Encrypt gives a Base64 token that
 * Decrypt turns back into the text under the same 32-character key. A changed MAC, a different key
 * or a key of the wrong length gives null instead, and the file helpers rewrite the file only when
 * they succeed.
 */
extern alias DNP004;

using System;
using System.IO;
using System.Text;
using Xunit;
using Security_Class = DNP004::miraTor.Security_Class;

namespace DNP3Slave.Tests
{
	public class SecurityClassTests
	{
		const string Key = "0123456789abcdef0123456789ABCDEF";
		readonly Security_Class m_Sec = new Security_Class();

		[Fact]
		public void EncryptThenDecryptGivesTextBack()
		{
			var token = m_Sec.Encrypt("user=rtu;pass=secret", Key);
			Assert.NotEqual("user=rtu;pass=secret", token);
			Assert.Equal("user=rtu;pass=secret", m_Sec.Decrypt(token, Key));
		}

		[Fact]
		public void ChangedMacWrongKeyOrBadKeyLengthGiveNull()
		{
			var token = m_Sec.Encrypt("text", Key);
			// The token is Base64 of JSON text, so flipping the first character of the "mac" value
			// (0 becomes 1, anything else becomes 0) changes the MAC by one character and keeps
			// the JSON readable.
			var json = Encoding.UTF8.GetString(Convert.FromBase64String(token));
			int at = json.IndexOf("\"mac\":\"") + 7;
			var changed = json.Substring(0, at) + (json[at] == '0' ? '1' : '0') + json.Substring(at + 1);

			Assert.Null(m_Sec.Decrypt(Convert.ToBase64String(Encoding.UTF8.GetBytes(changed)), Key));
			Assert.Null(m_Sec.Decrypt(token, "X" + Key.Substring(1)));
			Assert.Null(m_Sec.Decrypt(token, "short"));
			Assert.Null(m_Sec.Encrypt("text", "short"));
		}

		[Fact]
		public void FilesAreRewrittenOnlyOnSuccess()
		{
			var path = Path.GetTempFileName();
			try
			{
				File.WriteAllText(path, "licence data");
				Assert.Null(m_Sec.encrypt_File(path, "short"));
				Assert.Equal("licence data", File.ReadAllText(path));

				var token = m_Sec.encrypt_File(path, Key);
				Assert.Equal(token, File.ReadAllText(path));
				Assert.Null(m_Sec.decrypt_File(path, "X" + Key.Substring(1)));
				Assert.Equal(token, File.ReadAllText(path));

				Assert.Equal("licence data", m_Sec.decrypt_File(path, Key));
				Assert.Equal("licence data", File.ReadAllText(path));
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
