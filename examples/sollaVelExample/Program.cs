using System;
using System.IO;
using sollaVel;

namespace sollaVelExample
{
	// Lists the OPC servers, connects to one (the first, or the one named on the command line), adds
	// its items to a group and prints each item's type and access rights.
	// Without PBSOPCCLIENT_SERVERS set, the stand-in reads servers.txt beside this program.
	static class Program
	{
		static int Main(string[] args)
		{
			if (Environment.GetEnvironmentVariable("PBSOPCCLIENT_SERVERS") == null)
				Environment.SetEnvironmentVariable("PBSOPCCLIENT_SERVERS", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "servers.txt"));

			using (velvatixOPCClCls client = new velvatixOPCClCls())
			{
				if (client.velvatixClientCoInit() != 0)
				{
					Console.WriteLine("Initialisation failed.");
					return 1;
				}
				int count = client.velvatixNumberOfOPCServers(1, "");
				String server = args.Length > 0 ? args[0] : null;
				for (int i = 0; i < count; i++)
				{
					client.velvatixGetOPCServerName(i, out String name);
					Console.WriteLine("server {0}: {1}", i, name);
					if (server == null) server = name;
				}

				UInt32 hConnect = client.velvatixConnectOPC("", server ?? "", 0, false);
				if (hConnect == 0)
				{
					Console.WriteLine("Cannot connect to {0}.", server);
					return 1;
				}
				Console.WriteLine("connected to {0}", server);

				UInt32 rate = 1000;
				float deadBand = 0;
				UInt32 hGroup = client.velvatixAddOPCGroup(hConnect, "Example", ref rate, ref deadBand);
				int items = client.velvatixNumberOfOPCItems(hConnect);
				for (UInt32 i = 0; i < items; i++)
				{
					client.velvatixGetOPCItemName(hConnect, i, out String item);
					UInt32 hItem = client.velvatixAddOPCItem(hConnect, hGroup, item);
					UInt32 type = 0, rights = 0;
					client.velvatixGetOPCItemType(hConnect, hGroup, item, ref type, ref rights);
					Console.WriteLine("  {0} (handle {1}): type {2}, access rights {3}", item, hItem, type, rights);
				}
				client.velvatixRemoveOPCGroup(hConnect, hGroup);
				client.velvatixDisConnectOPC(hConnect);
			}
			return 0;
		}
	}
}
