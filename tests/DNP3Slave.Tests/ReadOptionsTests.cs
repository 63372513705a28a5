/*
 * Checks that ReadOptions keeps string options by name, saves them to XML and reads them back into
 * a fresh instance, and that a failed read leaves the options it already had. Each test instance
 * creates its own temporary folder in the constructor and deletes it recursively in Dispose, so no
 * file outlives the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace DNP3Slave.Tests
{
	public class ReadOptionsTests : IDisposable
	{
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public ReadOptionsTests() => Directory.CreateDirectory(m_Dir);

		public void Dispose() => Directory.Delete(m_Dir, true);

		string PathOf(string name) => Path.Combine(m_Dir, name);

		[Fact]
		public void SetGetThenSaveAndReadBack()
		{
			var options = new ReadOptions();
			options.SetOption("port", "20000");
			options.SetOption("master", "3");
			// Setting "port" again replaces its value instead of adding an entry, so three
			// SetOption calls leave two Node elements in the saved file.
			options.SetOption("port", "20001");
			Assert.Equal("20001", options.GetOption("port"));
			Assert.Equal("", options.GetOption("missing"));

			options.SaveXml(PathOf("o.xml"));
			Assert.Equal(2, XDocument.Load(PathOf("o.xml")).Descendants("Node").Count());

			var read = new ReadOptions();
			Assert.Equal(0, read.ReadXml(PathOf("o.xml")));
			Assert.Equal("20001", read.GetOption("port"));
			Assert.Equal("3", read.GetOption("master"));
		}

		[Fact]
		public void ReadXmlFailureKeepsOldOptions()
		{
			var options = new ReadOptions();
			options.SetOption("port", "20000");
			File.WriteAllText(PathOf("broken.xml"), "<Options><Node><Name>port</Name>");

			// ReadXml gives 1 both for a file that does not exist and for XML cut off before its
			// closing tags.
			Assert.Equal(1, options.ReadXml(PathOf("missing.xml")));
			Assert.Equal(1, options.ReadXml(PathOf("broken.xml")));
			Assert.Equal("20000", options.GetOption("port"));
		}

		[Fact]
		public void ChannelsRoundTrip()
		{
			var options = new ReadOptions();
			options.SetOption("port", "20000");
			options.SetOption("channels", "old");
			var channels = new List<ChannelStruct>
			{
				new ChannelStruct { name = "ch1", path = "/drv/a.dll", enable = true },
				new ChannelStruct { name = "ch2", path = "/drv/b.dll", enable = false },
			};
			options.SaveXmlwithChannels(PathOf("c.xml"), channels);

			var read = options.GetChannelList(PathOf("c.xml"));
			Assert.Equal(new[] { "ch1|/drv/a.dll|True", "ch2|/drv/b.dll|False" }, read.Select(c => $"{c.name}|{c.path}|{c.enable}"));
			var back = new ReadOptions();
			// The file written with channels still reads as plain options, so the channel entries
			// do not stop ReadXml from finding "port".
			Assert.Equal(0, back.ReadXml(PathOf("c.xml")));
			Assert.Equal("20000", back.GetOption("port"));
		}
	}
}
