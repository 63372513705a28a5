using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Calrito.Opc.Ua.Toolkit;
using Xunit;
using Sdk = Calrito.Opc.Ua.Sdk;

// Application is static and the redundant tests wait on timers: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalritoOpcUaToolkit.Client.Tests
{
	/// <summary>
	/// Stand-in servers with a "Line" object holding a writable Speed variable and an Add method.
	/// </summary>
	static class Servers
	{
		public static readonly NodeId Line = new NodeId("Line", 1);
		public static readonly NodeId Speed = new NodeId("Speed", 1);
		public static readonly NodeId Add = new NodeId("Add", 1);
		public static readonly NodeId ServerObject = new NodeId(2253u, 0);
		public static readonly Sdk.NodeId SdkSpeed = new Sdk.NodeId("Speed", 1);
		public static readonly Sdk.NodeId SdkLine = new Sdk.NodeId("Line", 1);

		static int s_next;

		public static Sdk.StandInServer Start(double speed)
		{
			return Start(speed, "opc.tcp://localhost:48500/client-tests/" + (++s_next));
		}

		/// <summary>
		/// A new server at the URL of a stopped one.
		/// </summary>
		public static Sdk.StandInServer Restart(Sdk.StandInServer stopped)
		{
			return Start(0, stopped.Url);
		}

		static Sdk.StandInServer Start(double speed, string url)
		{
			var description = new Sdk.ApplicationDescription { ApplicationType = Sdk.ApplicationType.Server, ApplicationUri = "urn:" + url, ApplicationName = new Sdk.LocalizedText("Line server") };
			var server = new Sdk.StandInServer(url, description, null);
			server.AddObject(Sdk.ObjectIds.ObjectsFolder, SdkLine, "Line");
			server.AddVariable(SdkLine, SdkSpeed, "Speed", Sdk.DataTypeIds.Double, speed, true);
			server.AddMethod(SdkLine, new Sdk.NodeId("Add", 1), "Add",
				new[] { new Sdk.Argument("a", Sdk.DataTypeIds.Int32, -1, null), new Sdk.Argument("b", Sdk.DataTypeIds.Int32, -1, null) },
				new[] { new Sdk.Argument("sum", Sdk.DataTypeIds.Int32, -1, null) },
				inputs => new object[] { (int)inputs[0] + (int)inputs[1] });
			return server;
		}

		/// <summary>
		/// The next item of the queue within the timeout, or a failed test.
		/// </summary>
		public static T Next<T>(this BlockingCollection<T> queue, int timeout = 10000)
		{
			T item;
			Assert.True(queue.TryTake(out item, timeout), "nothing arrived in time");
			return item;
		}

		public static void NothingMore<T>(this BlockingCollection<T> queue, int wait = 400)
		{
			T item;
			Assert.False(queue.TryTake(out item, wait), "unexpected: " + item);
		}
	}
}
