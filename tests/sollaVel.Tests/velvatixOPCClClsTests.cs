/*
 * Tests velvatixOPCClCls against the servers listed in servers.txt beside the test assembly. The
 * constructor points the environment variable at that file and requires velvatixClientCoInit to
 * return 0 before each test; Dispose releases the client. Calls follow the handle chain:
 * connecting gives a server handle, a group is added on it, and items are added to the group.
 * Removal runs in reverse. Handle results of 0 and false results mean failure, and the Int32 calls
 * return 1 when they fail.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using sollaVel;
using Xunit;

namespace sollaVel.Tests
{
	// The stand-in for PBSOPCclient.dll reads its servers from the file PBSOPCCLIENT_SERVERS names,
	// at the first velvatixClientCoInit; the last uninit forgets them.
	public class velvatixOPCClClsTests : IDisposable
	{
		/// <summary>
		/// The file must list Sim.Plant.1, with a hierarchical namespace, and then Sim.Flat.1, with
		/// a flat one.
		/// </summary>
		static readonly string ServersFile = Path.Combine(Path.GetDirectoryName(typeof(velvatixOPCClClsTests).Assembly.Location), "servers.txt");
		readonly velvatixOPCClCls m_Client = new velvatixOPCClCls();

		public velvatixOPCClClsTests()
		{
			Environment.SetEnvironmentVariable("PBSOPCCLIENT_SERVERS", ServersFile);
			Assert.Equal(0, m_Client.velvatixClientCoInit());
		}

		public void Dispose() => m_Client.Dispose();

		/// <summary>
		/// Passes an empty first argument and no callback; an unknown server gives 0.
		/// </summary>
		UInt32 Connect(String server) => m_Client.velvatixConnectOPC("", server, 0, false);

		[Fact]
		public void InitLoadsServersAndCloseUninitialises()
		{
			Assert.Equal(2, m_Client.velvatixNumberOfOPCServers(1, ""));
			// Close uninitialises, so the count drops to 0; a further CoUninit has nothing left to
			// undo and gives 1.
			m_Client.Close();
			Assert.Equal(0, m_Client.velvatixNumberOfOPCServers(1, ""));
			Assert.Equal(1, m_Client.velvatixClientCoUninit());

			// Naming a file that does not exist makes a new client's init fail with 1 and load
			// nothing, so m_Client still sees no servers.
			Environment.SetEnvironmentVariable("PBSOPCCLIENT_SERVERS", ServersFile + ".missing");
			using (velvatixOPCClCls other = new velvatixOPCClCls())
				Assert.Equal(1, other.velvatixClientCoInit());
			Assert.Equal(0, m_Client.velvatixNumberOfOPCServers(1, ""));
		}

		[Fact]
		public void ListsServerNames()
		{
			Assert.Equal(0, m_Client.velvatixGetOPCServerName(0, out String first));
			Assert.Equal("Sim.Plant.1", first);
			Assert.Equal(0, m_Client.velvatixGetOPCServerName(1, out String second));
			Assert.Equal("Sim.Flat.1", second);
			// Index 2 is one past the two servers, so the call gives 1 and an empty name.
			Assert.Equal(1, m_Client.velvatixGetOPCServerName(2, out String past));
			Assert.Equal("", past);
		}

		[Fact]
		public void ConnectsByNameAndDisconnects()
		{
			UInt32 h = Connect("Sim.Plant.1");
			Assert.NotEqual(0u, h);
			Assert.Equal(3, m_Client.velvatixNumberOfOPCItems(h));
			Assert.Equal(0, m_Client.velvatixDisConnectOPC(h));
			// After disconnecting, the handle is dead: it has no items and a second disconnect
			// gives 1.
			Assert.Equal(0, m_Client.velvatixNumberOfOPCItems(h));
			Assert.Equal(1, m_Client.velvatixDisConnectOPC(h));

			Assert.Equal(0u, Connect("No.Such.Server"));
			// With the callback asked for, a failed connect registers nothing and still gives 0.
			Assert.Equal(0u, m_Client.velvatixConnectOPC("", "No.Such.Server", 0, true));
		}

		[Fact]
		public void GroupsItemsTypesAndRights()
		{
			UInt32 h = Connect("Sim.Plant.1");
			Assert.Equal(0, m_Client.velvatixGetOPCItemName(h, 1, out String name));
			Assert.Equal("Plant.Tank1.Setpoint", name);
			// Sim.Plant.1 has three items, at indexes 0 to 2, so index 3 fails.
			Assert.Equal(1, m_Client.velvatixGetOPCItemName(h, 3, out String past));
			Assert.Equal("", past);

			UInt32 rate = 500;
			float deadBand = 0;
			// rate and deadBand go by ref, so the call may change them.
			UInt32 hGroup = m_Client.velvatixAddOPCGroup(h, "G1", ref rate, ref deadBand);
			Assert.NotEqual(0u, hGroup);
			UInt32 hItem = m_Client.velvatixAddOPCItem(h, hGroup, name);
			Assert.NotEqual(0u, hItem);
			Assert.Equal(0u, m_Client.velvatixAddOPCItem(h, hGroup, "Plant.Tank1.Nothing"));

			UInt32 type = 0, rights = 0;
			Assert.Equal(0, m_Client.velvatixGetOPCItemType(h, hGroup, name, ref type, ref rights));
			Assert.Equal(5u, type);
			Assert.Equal(3u, rights);
			Assert.Equal(1, m_Client.velvatixGetOPCItemType(h, hGroup, "Plant.Tank1.Nothing", ref type, ref rights));

			Assert.Equal(0, m_Client.velvatixRemoveOPCItem(h, hGroup, hItem));
			// Each remove succeeds once and gives 1 for a handle already removed; refreshing the
			// removed group then fails.
			Assert.Equal(1, m_Client.velvatixRemoveOPCItem(h, hGroup, hItem));
			Assert.Equal(0, m_Client.velvatixRemoveOPCGroup(h, hGroup));
			Assert.Equal(1, m_Client.velvatixRemoveOPCGroup(h, hGroup));
			Assert.False(m_Client.velvatixRefreshOPCGroup(h, hGroup, OPCDATASOURCE.OPC_DS_CACHE));
		}

		[Fact]
		public void BrowsesQualifiesAndRefreshes()
		{
			UInt32 h = Connect("Sim.Plant.1");
			OPCNAMESPACETYPE ns = 0;
			Assert.True(m_Client.velvatixGetNameSpace(h, ref ns));
			Assert.Equal(OPCNAMESPACETYPE.OPC_NS_HIERARCHIAL, ns);

			Assert.True(m_Client.velvatixBrowseTo(h, "Plant"));
			Assert.Equal(2u, m_Client.velvatixBrowseItems(h, OPCBROWSETYPE.OPC_BRANCH));
			// "Plant" has two branches below it, yet "Plant.Tank2" is not a place the browse can
			// reach.
			Assert.False(m_Client.velvatixBrowseTo(h, "Plant.Tank2"));
			Assert.True(m_Client.velvatixBrowseTo(h, "Plant.Tank1"));
			Assert.Equal(2u, m_Client.velvatixBrowseItems(h, OPCBROWSETYPE.OPC_LEAF));
			// After a leaf browse, index 0 gives the short leaf name rather than a fully qualified
			// one.
			m_Client.velvatixGetOPCItemName(h, 0, out String leaf);
			Assert.Equal("Level", leaf);

			Byte[] qualified = new Byte[64];
			String item = leaf;
			// The ASCII name is written from qualified[0] within the 64 bytes given; the zeros
			// left after it are trimmed.
			Assert.True(m_Client.velvatixQualifyItemName(h, ref item, ref qualified[0], (UInt32)qualified.Length));
			Assert.Equal("Plant.Tank1.Level", Encoding.ASCII.GetString(qualified).TrimEnd('\0'));
			item = "Nothing";
			Assert.False(m_Client.velvatixQualifyItemName(h, ref item, ref qualified[0], (UInt32)qualified.Length));
			// On failure the item string is cleared through its ref.
			Assert.Equal("", item);

			UInt32 rate = 1000;
			float deadBand = 0;
			UInt32 hGroup = m_Client.velvatixAddOPCGroup(h, "G1", ref rate, ref deadBand);
			Assert.True(m_Client.velvatixRefreshOPCGroup(h, hGroup, OPCDATASOURCE.OPC_DS_CACHE));
			Assert.True(m_Client.velvatixRefreshOPCGroup(h, hGroup, (Int32)OPCDATASOURCE.OPC_DS_DEVICE));
			// The source is accepted as the enum or as its Int32 value; 0 matches neither cache
			// nor device and fails.
			Assert.False(m_Client.velvatixRefreshOPCGroup(h, hGroup, 0));

			// A second server connects while the first is still connected.
			UInt32 hFlat = Connect("Sim.Flat.1");
			Assert.True(m_Client.velvatixGetNameSpace(hFlat, ref ns));
			Assert.Equal(OPCNAMESPACETYPE.OPC_NS_FLAT, ns);
		}

		[Fact]
		public void UnlockCodeReachesTheLibraryOnlyWhenRight()
		{
			// A fresh thread has made no native call: its last error moves only when the library is called.
			Int32 afterWrong = -1, afterRight = -1;
			Boolean wrong = true, right = true;
			// A wrong code returns false without calling the library, leaving the error at 0; the
			// right code is passed on, so the library's refusal both returns false and sets the
			// error.
			System.Threading.Thread t = new System.Threading.Thread(() =>
			{
				wrong = m_Client.velvatixDisable30MinTimer("wrong");
				afterWrong = Marshal.GetLastWin32Error();
				right = m_Client.velvatixDisable30MinTimer("YOUR_UNLOCK_CODE");
				afterRight = Marshal.GetLastWin32Error();
			});
			t.Start();
			t.Join();
			Assert.False(wrong);
			Assert.Equal(0, afterWrong);
			Assert.False(right);
			Assert.Equal(13, afterRight); // EACCES: the stand-in refused
		}
	}
}
