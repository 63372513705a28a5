/*
 * Checks that SecurityAPI stores a user, password and key in a file that its getters read back,
 * and that disabling clears them. A missing or overwritten file reads as empty. Each test gets its
 * own temporary folder and points XDG_DATA_HOME into it, which Mono uses for LocalApplicationData;
 * Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Text;
using soldaRen;
using Xunit;

namespace soldaRen.Tests
{
	// SecurityAPI keeps its file under LocalApplicationData: each test points it at a fresh folder.
	public class SecurityAPITests : IDisposable
	{
		readonly string m_Home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public SecurityAPITests()
		{
			Directory.CreateDirectory(m_Home);
			// The file name starts with a backslash: it lands in m_Home or in m_Home/data.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_Home, "data"));
		}

		public void Dispose() => Directory.Delete(m_Home, true);

		[Fact]
		public void EnableReadBackThenDisable()
		{
			SecurityAPI.EnableSecurity("rtu", "secret", "0123456789abcdef");
			Assert.True(SecurityAPI.IsSecurityEnable());
			Assert.Equal("rtu", SecurityAPI.GetUser());
			Assert.Equal("secret", SecurityAPI.GetPassword());
			Assert.Equal("0123456789abcdef", SecurityAPI.velvatixGetKey());

			Assert.True(SecurityAPI.DisableSecurity());
			Assert.False(SecurityAPI.IsSecurityEnable());
			Assert.Equal("", SecurityAPI.GetUser());
			Assert.Equal("", SecurityAPI.GetPassword());
		}

		[Fact]
		public void MissingOrCorruptFileReadsEmpty()
		{
			Assert.False(SecurityAPI.IsSecurityEnable());
			Assert.Equal("", SecurityAPI.GetUser());
			// With no file there is nothing to disable, and DisableSecurity returns false.
			Assert.False(SecurityAPI.DisableSecurity());

			SecurityAPI.EnableSecurity("rtu", "secret", "key");
			// Each file under the folder, wherever the backslashed name put it, is overwritten
			// with three bytes that cannot be read back.
			foreach (var file in Directory.GetFiles(m_Home, "*", SearchOption.AllDirectories))
				File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
			Assert.False(SecurityAPI.IsSecurityEnable());
			Assert.Equal("", SecurityAPI.GetPassword());
			Assert.Equal("", SecurityAPI.velvatixGetKey());
		}

		[Fact]
		public void AesHelpersNameAMissingIV()
		{
			var key = new byte[32];
			// Both AES helpers check the IV first: null and zero-length each throw
			// ArgumentNullException naming "IV".
			Assert.Equal("IV", Assert.Throws<ArgumentNullException>(() => SecurityAPI.EncryptStringToBytes_Aes("text", key, null)).ParamName);
			Assert.Equal("IV", Assert.Throws<ArgumentNullException>(() => SecurityAPI.DecryptStringFromBytes_Aes(new byte[16], key, new byte[0])).ParamName);
		}

		[Fact]
		public void TellsPlainXmlFromEncryptedBytes()
		{
			Assert.False(SecurityAPI.IsXMLStrEncrypted(new MemoryStream(Encoding.UTF8.GetBytes("<a><b>1</b></a>"))));
			// The encrypted branch shows the parser's message: a timer on this thread closes it.
			var timer = new System.Windows.Forms.Timer { Interval = 200 };
			timer.Tick += (s, e) => { foreach (var f in System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms))) f.Close(); };
			timer.Start();
			// Bytes that do not parse as XML count as encrypted.
			Assert.True(SecurityAPI.IsXMLStrEncrypted(new MemoryStream(new byte[] { 0x8f, 0x01, 0xfe, 0x33 })));
			timer.Stop();
		}
	}
}
