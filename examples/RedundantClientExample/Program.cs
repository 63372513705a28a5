using System;
using System.Collections.Generic;
using System.Threading;
using Calrito.Opc.Ua.Toolkit;
using Calrito.Opc.Ua.Toolkit.Client;
using Sdk = Calrito.Opc.Ua.Sdk;

// Starts two stand-in servers, connects a RedundantSession to both, subscribes one item, lowers
// the primary's service level and prints the switchover and the values that keep arriving.
// Arguments: the two server URLs (default opc.tcp://localhost:48600 and :48601).
class Program
{
	/// <summary>
	/// Speed is both the id under which Start creates the variable and the id SetValue writes to,
	/// so the two must stay equal.
	/// </summary>
	static readonly Sdk.NodeId Speed = new Sdk.NodeId("Speed", 1);

	static void Main(string[] args)
	{
		string[] urls = { args.Length > 0 ? args[0] : "opc.tcp://localhost:48600", args.Length > 1 ? args[1] : "opc.tcp://localhost:48601" };
		Sdk.StandInServer[] servers = { Start(urls[0], "Server A"), Start(urls[1], "Server B") };

		var session = new RedundantSession(new List<string>(urls), MessageSecurityMode.None, null, MessageEncoding.Binary, new AnonymousUserIdentity(), null);
		var switched = new AutoResetEvent(false);
		// An entry of e.ServiceLevels can be null and prints as "-", e.g. "-/200".
		session.ServiceLevelChanged += (s, e) =>
			Console.WriteLine("service levels {0} -> proposed primary {1}", string.Join("/", e.ServiceLevels.ConvertAll(v => v == null ? "-" : v.Value.ToString())), e.PrimaryServerIndex);
		session.SwitchoverCompleted += (s, e) =>
		{
			// Math.Max turns a negative index into 0, so urls is never indexed below zero.
			Console.WriteLine("switchover {0}: primary is now {1}", e.Result.Name, urls[Math.Max(e.PrimaryServerIndex, 0)]);
			switched.Set();
		};
		session.Connect(false, true);
		// The first WaitOne also clears the signal, so the second wait needs a new switchover.
		switched.WaitOne(10000);

		var subscription = new RedundantSubscription(session, "line") { PublishingInterval = 100 };
		var item = new RedundantMonitoredItem(subscription, new NodeId("Speed", 1), AttributeId.Value, null, "Speed");
		item.DataChangesReceived += (s, e) =>
		{
			foreach (DataChangeNotification n in e.DataChangeNotifications)
			{
				// The label names the primary at the moment the handler runs, so the .1 or .2
				// ending of the value is what shows which server sent it.
				Console.WriteLine("Speed = {0} (from {1})", n.Value.Value, urls[Math.Max(session.PrimaryServerIndex, 0)]);
			}
		};
		subscription.Connect(true, true);

		for (int i = 1; i <= 6; i++)
		{
			// Both servers follow the same machine; A's readings end in .1, B's in .2.
			servers[0].SetValue(Speed, i + 0.1);
			servers[1].SetValue(Speed, i + 0.2);
			// 300 ms spans three publishing intervals of 100 ms, giving each pair of values time
			// to be published.
			Thread.Sleep(300);
			if (i == 3)
			{
				Console.WriteLine("lowering the service level of Server A to 20");
				servers[0].ServiceLevel = 20;
				switched.WaitOne(10000);
			}
		}

		session.Disconnect(true);
		session.Dispose();
		foreach (Sdk.StandInServer server in servers)
		{
			server.Stop();
		}
	}

	/// <summary>
	/// Builds a server with a Line object under the Objects folder, holding a Double Speed variable
	/// that starts at 0.0; for name "Server A" the URI is "urn:Server A".
	/// </summary>
	static Sdk.StandInServer Start(string url, string name)
	{
		var description = new Sdk.ApplicationDescription { ApplicationType = Sdk.ApplicationType.Server, ApplicationUri = "urn:" + name, ApplicationName = new Sdk.LocalizedText(name) };
		var server = new Sdk.StandInServer(url, description, null);
		var line = new Sdk.NodeId("Line", 1);
		server.AddObject(Sdk.ObjectIds.ObjectsFolder, line, "Line");
		server.AddVariable(line, Speed, "Speed", Sdk.DataTypeIds.Double, 0.0, true);
		return server;
	}
}
