/*
 * Tests RedundantSession, RedundantSubscription and RedundantMonitoredItem against two servers
 * from Servers.Start. The two servers have different Speed values, so every read or notification
 * shows which server answered. Connect builds a session over both URLs and feeds
 * ServiceLevelChanged and SwitchoverCompleted into blocking queues. It also takes the two events
 * of the first scan off those queues before it returns. Tests then lower a server's ServiceLevel
 * or stop the server, and wait on the queues with Next or check with NothingMore that nothing more
 * arrives.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Calrito.Opc.Ua.Toolkit;
using Calrito.Opc.Ua.Toolkit.Client;
using Xunit;

namespace CalritoOpcUaToolkit.Client.Tests
{
	public class RedundantTests
	{
		static RedundantSession Connect(out BlockingCollection<RedundantServiceLevelChangedArgs> levels,
			out BlockingCollection<RedundantSwitchoverCompleteArgs> completed, params Calrito.Opc.Ua.Sdk.StandInServer[] servers)
		{
			var session = new RedundantSession(servers.Select(s => s.Url).ToList(), MessageSecurityMode.None, null, MessageEncoding.Binary, new AnonymousUserIdentity(), null);
			// Lambdas cannot capture out parameters, so the handlers use these locals.
			var levelQueue = levels = new BlockingCollection<RedundantServiceLevelChangedArgs>();
			var completedQueue = completed = new BlockingCollection<RedundantSwitchoverCompleteArgs>();
			session.ServiceLevelChanged += (s, e) => levelQueue.Add(e);
			session.SwitchoverCompleted += (s, e) => completedQueue.Add(e);
			session.Connect(false, true);
			// The first scan picks the best server: both are at 255, so the first.
			Assert.Equal(0, completed.Next().PrimaryServerIndex);
			Assert.Equal(0, levels.Next().PrimaryServerIndex);
			return session;
		}

		[Fact]
		public void RedundantSessionSwitchesToTheServerWithTheBetterServiceLevel()
		{
			using (var first = Servers.Start(1))
			using (var second = Servers.Start(2))
			{
				BlockingCollection<RedundantServiceLevelChangedArgs> levels;
				BlockingCollection<RedundantSwitchoverCompleteArgs> completed;
				using (RedundantSession session = Connect(out levels, out completed, first, second))
				{
					Assert.Equal(0, session.PrimaryServerIndex);
					// A read with index 1 goes to the second server (2.0); without an index it
					// goes to the primary (1.0).
					Assert.Equal(2.0, session.Read(new ReadValueId(Servers.Speed, AttributeId.Value), 1).Value);
					Assert.Equal(1.0, session.Read(new ReadValueId(Servers.Speed, AttributeId.Value)).Value);
					// The write reaches only the primary; the second server keeps 2.0.
					session.Write(new WriteValue { NodeId = Servers.Speed, Value = new DataValue(5.0) });
					Assert.Equal(5.0, first.ReadValue(Servers.SdkSpeed));
					Assert.Equal(2.0, second.ReadValue(Servers.SdkSpeed));

					// Lowering the primary to 100, below the second server's 255, switches to
					// index 1; ServiceLevels lists the levels in URL order.
					first.ServiceLevel = 100;
					RedundantServiceLevelChangedArgs changed = levels.Next();
					Assert.Equal(1, changed.PrimaryServerIndex);
					Assert.Equal(new object[] { (byte)100, (byte)255 }, changed.ServiceLevels.Select(v => v.Value));
					RedundantSwitchoverCompleteArgs switched = completed.Next();
					// An automatic switchover reports the session itself as its RequestHandle.
					Assert.Same(session, switched.RequestHandle);
					Assert.Equal(1, switched.PrimaryServerIndex);
					Assert.Equal(1, session.PrimaryServerIndex);
					session.Write(new WriteValue { NodeId = Servers.Speed, Value = new DataValue(6.0) });
					Assert.Equal(6.0, second.ReadValue(Servers.SdkSpeed));
					Assert.Equal(5.0, first.ReadValue(Servers.SdkSpeed));

					// A handler that disables the switchover keeps the primary.
					session.ServiceLevelChanged += (s, e) => e.DisableAutoSwitchover = true;
					second.ServiceLevel = 50;
					// With the second at 50 and the first at 100, the event names index 0 as the
					// best, but the handler cancels the switch; NothingMore then waits 400 ms for
					// a completion that must not come.
					Assert.Equal(0, levels.Next().PrimaryServerIndex);
					completed.NothingMore();
					Assert.Equal(1, session.PrimaryServerIndex);

					// A requested switchover goes to the index asked for.
					Assert.True(session.SwitchoverAsync("request", 0).IsGood());
					switched = completed.Next();
					Assert.Equal("request", switched.RequestHandle);
					Assert.Equal(0, session.PrimaryServerIndex);
					// Index 2 does not exist for two servers: the call returns a bad status but
					// still raises SwitchoverCompleted with the handle.
					Assert.False(session.SwitchoverAsync("bad", 2).IsGood());
					Assert.Equal("bad", completed.Next().RequestHandle);
					session.Disconnect(true);
				}
			}
		}

		[Fact]
		public void RedundantItemsFollowTheSwitchover()
		{
			using (var first = Servers.Start(10))
			using (var second = Servers.Start(20))
			{
				BlockingCollection<RedundantServiceLevelChangedArgs> levels;
				BlockingCollection<RedundantSwitchoverCompleteArgs> completed;
				using (RedundantSession session = Connect(out levels, out completed, first, second))
				{
					// A 50 ms publishing interval keeps the waits for notifications short.
					var subscription = new RedundantSubscription(session, "line") { PublishingInterval = 50 };
					var speed = new RedundantMonitoredItem(subscription, Servers.Speed, AttributeId.Value, null, "speed");
					var values = new BlockingCollection<object>();
					speed.DataChangesReceived += (s, e) =>
					{
						foreach (DataChangeNotification n in e.DataChangeNotifications)
						{
							// Notifications carry the redundant item itself, not an item of one
							// server.
							Assert.Same(speed, n.MonitoredItem);
							values.Add(n.Value.Value);
						}
					};
					var published = new BlockingCollection<object>();
					subscription.DataChangesReceived += (s, e) => { foreach (DataChangeNotification n in e.DataChangeNotifications) published.Add(n.MonitoredItem); };
					subscription.Connect(true, true);

					Assert.Equal(10.0, values.Next());
					Assert.Same(speed, published.Next());
					// The secondary's 21 is not passed on; the next value is the primary's 11.
					second.SetValue(Servers.SdkSpeed, 21.0);
					first.SetValue(Servers.SdkSpeed, 11.0);
					Assert.Equal(11.0, values.Next());
					// The result is looked up by the session, and the read also updates LastValue.
					Assert.True(RedundantMonitoredItem.Read(new[] { speed })[session].IsGood());
					Assert.Equal(11.0, speed.LastValue.Value);

					// After this switch the item delivers the new primary's current value, 21.
					first.ServiceLevel = 10;
					Assert.Equal(1, completed.Next().PrimaryServerIndex);
					Assert.Equal(21.0, values.Next());
					// Now the first server's 12 is dropped and the second's 22 passed on;
					// NothingMore confirms that 12 never arrives.
					first.SetValue(Servers.SdkSpeed, 12.0);
					second.SetValue(Servers.SdkSpeed, 22.0);
					Assert.Equal(22.0, values.Next());
					values.NothingMore();
					Assert.Equal(1, subscription.PrimaryServerIndex);
					Assert.Equal(1, speed.PrimaryServerIndex);

					// Delete removes the subscription from the session, and later changes raise
					// nothing.
					subscription.Delete();
					Assert.Empty(session.Subscriptions);
					second.SetValue(Servers.SdkSpeed, 23.0);
					values.NothingMore();
					session.Disconnect(true);
				}
			}
		}

		[Fact]
		public void DuringTheSwitchoverOnlyThePrimaryPassesItsNotificationsOn()
		{
			// Not in a using block, since the test stops this server itself.
			var first = Servers.Start(1);
			using (var second = Servers.Start(2))
			{
				BlockingCollection<RedundantServiceLevelChangedArgs> levels;
				BlockingCollection<RedundantSwitchoverCompleteArgs> completed;
				using (RedundantSession session = Connect(out levels, out completed, first, second))
				{
					var subscription = new RedundantSubscription(session, "line") { PublishingInterval = 50 };
					var speed = new RedundantMonitoredItem(subscription, Servers.Speed, AttributeId.Value, null, "speed");
					var values = new BlockingCollection<object>();
					speed.DataChangesReceived += (s, e) => { foreach (DataChangeNotification n in e.DataChangeNotifications) values.Add(n.Value.Value); };
					var published = new BlockingCollection<object>();
					subscription.DataChangesReceived += (s, e) => { foreach (DataChangeNotification n in e.DataChangeNotifications) published.Add(n.Value.Value); };
					subscription.Connect(true, true);
					Assert.Equal(1.0, published.Next());
					Assert.Equal(1.0, values.Next());

					// Stepping down the stopped first server's subscription fails and is logged while the
					// subscription of the second already publishes but is not yet the primary.
					object overlap = null;
					// Stays -1 if the handler never sees the trace entry.
					int passedOn = -1;
					EventHandler<Calrito.Opc.Ua.Sdk.TraceEventArgs> handler = (s, e) =>
					{
						// While this trace entry is handled, the item has already received the
						// second server's 2.0, yet the subscription handler has received nothing
						// since the 1.0 taken above.
						if (e.ObjectId == "RedundantSubscription.ChangePrimarySubscription" && values.TryTake(out overlap, 10000))
						{
							passedOn = published.Count;
						}
					};
					// The trace instance is static, so the handler comes off in finally whatever
					// happens.
					Calrito.Opc.Ua.Sdk.Trace.Instance.TraceEventHandler += handler;
					try
					{
						first.Stop();
						Assert.Equal(1, completed.Next().PrimaryServerIndex);
					}
					finally
					{
						Calrito.Opc.Ua.Sdk.Trace.Instance.TraceEventHandler -= handler;
					}
					Assert.Equal(2.0, overlap);
					Assert.Equal(0, passedOn);
					// After the switch the subscription passes on the second server's values.
					second.SetValue(Servers.SdkSpeed, 3.0);
					Assert.Equal(3.0, published.Next());
					session.Disconnect(true);
				}
			}
		}

		[Fact]
		public void ConstructorsKeepTheUrlsAndNameTheNullArgument()
		{
			var urls = new List<string> { "opc.tcp://localhost:48500/a", "opc.tcp://localhost:48500/b" };
			using (var session = new RedundantSession(urls, MessageSecurityMode.None, null, MessageEncoding.Binary, new AnonymousUserIdentity(), null))
			{
				// The session keeps its own copy of the list, so this change does not reach
				// session.Urls.
				urls[0] = "opc.tcp://localhost:48500/c";
				Assert.Equal(new[] { "opc.tcp://localhost:48500/a", "opc.tcp://localhost:48500/b" }, session.Urls);
				var subscription = new RedundantSubscription(session, "line");
				// Both constructors, the value one and the event-filter one, name nodeId in the
				// exception.
				Assert.Equal("nodeId", Assert.Throws<ArgumentNullException>(() => new RedundantMonitoredItem(subscription, null, AttributeId.Value, null, "speed")).ParamName);
				Assert.Equal("nodeId", Assert.Throws<ArgumentNullException>(() => new RedundantMonitoredItem(subscription, null, "events", new EventFilter())).ParamName);
			}
		}

		[Fact]
		public void ALostSecondaryIsReconnectedAndChosenAgain()
		{
			// Stopped mid-test and later replaced by Servers.Restart at the same URL with Speed 0.
			var second = Servers.Start(2);
			using (var first = Servers.Start(1))
			{
				BlockingCollection<RedundantServiceLevelChangedArgs> levels;
				BlockingCollection<RedundantSwitchoverCompleteArgs> completed;
				using (RedundantSession session = Connect(out levels, out completed, first, second))
				{
					session.KeepAliveInterval = 100;
					second.Stop();
					// While the secondary is down, a read sent to index 1 throws.
					Assert.Throws<Calrito.Opc.Ua.Toolkit.Client.BaseException>(() => session.Read(new ReadValueId(Servers.Speed, AttributeId.Value), 1));

					using (Servers.Restart(second))
					{
						// Lowering the first server makes the reconnected server at 255 the
						// primary; reading 0.0 proves the restarted server answers.
						first.ServiceLevel = 100;
						Assert.Equal(1, completed.Next().PrimaryServerIndex);
						Assert.Equal(0.0, session.Read(new ReadValueId(Servers.Speed, AttributeId.Value), 1).Value);
						session.Disconnect(true);
					}
				}
			}
		}

		[Fact]
		public void PublishErrorsOfTheFirstPrimaryAreRaised()
		{
			// Not in a using block, since the test stops this server itself.
			var first = Servers.Start(1);
			using (var second = Servers.Start(2))
			{
				BlockingCollection<RedundantServiceLevelChangedArgs> levels;
				BlockingCollection<RedundantSwitchoverCompleteArgs> completed;
				using (RedundantSession session = Connect(out levels, out completed, first, second))
				{
					var errors = new BlockingCollection<PublishErrorEventArgs>();
					session.PublishError += (s, e) => errors.Add(e);
					var subscription = new RedundantSubscription(session, "line");
					subscription.Connect(true, true);
					// The id is read before the stop; the error must carry this id and
					// BadServerHalted.
					uint id = subscription.Id;

					first.Stop();
					PublishErrorEventArgs error = errors.Next();
					Assert.Equal(id, error.SubscriptionId);
					Assert.Equal(Calrito.Opc.Ua.Sdk.StatusCodes.BadServerHalted, error.Status.Code);
					session.Disconnect(true);
				}
			}
		}
	}
}
