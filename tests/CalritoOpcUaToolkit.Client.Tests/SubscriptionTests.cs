/*
 * Drives a client session against a test server to check subscriptions end to end. Each
 * subscription and its monitored items are built while disconnected, and handlers are attached
 * before Connect, so the first published value reaches the collections. Notifications arrive on
 * other threads and reach the test through blocking collections, which the assertions drain in the
 * order the server changes happen. Other tests cover how data-change filters decide which writes
 * produce a notification, and how a monitored item reads and writes its node with its subscription
 * still disconnected.
 */
using System.Collections.Concurrent;
using System.Linq;
using Calrito.Opc.Ua.Toolkit;
using Calrito.Opc.Ua.Toolkit.Client;
using Xunit;

namespace CalritoOpcUaToolkit.Client.Tests
{
	public class SubscriptionTests
	{
		[Fact]
		public void DataChangesAndEventsArriveUntilDeleted()
		{
			using (var server = Servers.Start(1.5))
			using (var session = new Session(server.Url, MessageSecurityMode.None, null, MessageEncoding.Binary, null, null, false))
			{
				session.Connect(false, true);
				// PublishingInterval is only a request. The server may revise it upward, so the
				// later check accepts any revised interval of 50 or more.
				var subscription = new Subscription(session, "line") { PublishingInterval = 50 };
				var speed = new MonitoredItem(subscription, Servers.Speed, AttributeId.Value, null, "speed");
				var filter = new EventFilter();
				filter.AddSelectClause(new NodeId(2041u, 0), new QualifiedName("Message"));
				filter.AddSelectClause(new NodeId(2041u, 0), new QualifiedName("Severity"));
				// This constructor takes an event filter instead of an attribute, so the item
				// reports events raised on the server object. The two select clauses fix the order
				// of EventFields: Message at index 0 and Severity at index 1.
				var alarms = new MonitoredItem(subscription, Servers.ServerObject, "alarms", filter);

				var values = new BlockingCollection<object>();
				var events = new BlockingCollection<EventNotification>();
				// Attaching the handler before Connect keeps the value published on activation
				// from being lost. Assert.Same checks that the event item does not show up among
				// data-change notifications.
				subscription.DataChangesReceived += (s, e) =>
				{
					foreach (DataChangeNotification n in e.DataChangeNotifications)
					{
						Assert.Same(speed, n.MonitoredItem);
						values.Add(n.Value.Value);
					}
				};
				alarms.EventsReceived += (s, e) => { foreach (EventNotification n in e.EventNotifications) events.Add(n); };

				// The later calls show that the second argument decides whether publishing runs.
				// The first value received is 1.5, the value the server was started with.
				subscription.Connect(true, true);
				Assert.Equal(State.Active, speed.CurrentState);
				Assert.True(subscription.RevisedPublishingInterval >= 50);
				Assert.Equal(1.5, values.Next());
				server.SetValue(Servers.SdkSpeed, 7.0);
				Assert.Equal(7.0, values.Next());
				Assert.Equal(7.0, speed.LastValue.Value);

				server.ReportEvent(Servers.SdkLine, "Overheat", 700);
				EventNotification alarm = events.Next();
				Assert.Same(alarms, alarm.MonitoredItem);
				Assert.Equal("Overheat", ((Calrito.Opc.Ua.Sdk.LocalizedText)alarm.EventFields[0]).Text);
				Assert.Equal((ushort)700, alarm.EventFields[1]);

				// A Connected subscription keeps its items but publishes nothing.
				subscription.Connect(false, false);
				server.SetValue(Servers.SdkSpeed, 8.0);
				values.NothingMore();
				// Turning publishing back on delivers 8.0, the value written while it was off, as
				// the next notification.
				subscription.Connect(false, true);
				Assert.Equal(8.0, values.Next());

				// Deleting one item detaches it and leaves it Disconnected, while the subscription
				// keeps running for the event item.
				speed.Delete();
				Assert.Null(speed.Subscription);
				Assert.Equal(State.Disconnected, speed.CurrentState);
				server.SetValue(Servers.SdkSpeed, 9.0);
				values.NothingMore();

				// Deleting the subscription disconnects its remaining item, so the event reported
				// afterwards produces nothing.
				subscription.Delete();
				Assert.Equal(State.Disconnected, alarms.CurrentState);
				server.ReportEvent(Servers.SdkLine, "Again", 100);
				events.NothingMore();
			}
		}

		[Fact]
		public void DataChangeFiltersApplyTheirTriggerAndAbsoluteDeadband()
		{
			using (var server = Servers.Start(0))
			using (var session = new Session(server.Url, MessageSecurityMode.None, null, MessageEncoding.Binary, null, null, false))
			{
				session.Connect(false, true);
				var subscription = new Subscription(session, "line") { PublishingInterval = 50 };
				// Three items watch the same node with different filters. The absolute deadband of
				// 10 reports only when the value moves more than 10 from its last report. Status
				// reports only status changes. StatusValueTimestamp reports every write because
				// each write carries a new timestamp.
				new MonitoredItem(subscription, Servers.Speed, AttributeId.Value, null, "deadband") { Filter = new DataChangeFilter(DataChangeTrigger.StatusValue, DeadbandType.Absolute, 10) };
				new MonitoredItem(subscription, Servers.Speed, AttributeId.Value, null, "status") { Filter = new DataChangeFilter(DataChangeTrigger.Status, DeadbandType.None, 0) };
				new MonitoredItem(subscription, Servers.Speed, AttributeId.Value, null, "timestamp") { Filter = new DataChangeFilter(DataChangeTrigger.StatusValueTimestamp, DeadbandType.None, 0) };
				var reported = new BlockingCollection<string>();
				subscription.DataChangesReceived += (s, e) => { foreach (DataChangeNotification n in e.DataChangeNotifications) reported.Add(n.MonitoredItem.DisplayName + "=" + n.Value.Value); };
				subscription.Connect(true, true);

				// On activation all three report the start value 0 once, in the order the items
				// were created.
				Assert.Equal(new[] { "deadband=0", "status=0", "timestamp=0" }, new[] { reported.Next(), reported.Next(), reported.Next() });
				server.SetValue(Servers.SdkSpeed, 5.0);
				Assert.Equal("timestamp=5", reported.Next());
				// Writing 5.0 again leaves the value unchanged and only the timestamp moves, so
				// only the timestamp item reports. The deadband item stays silent because 5 is
				// within 10 of its last report, 0.
				server.SetValue(Servers.SdkSpeed, 5.0);
				Assert.Equal("timestamp=5", reported.Next());
				// 11 differs from the deadband item's last report, 0, by 11, which exceeds 10. The
				// status item stays silent because the status never changes.
				server.SetValue(Servers.SdkSpeed, 11.0);
				Assert.Equal("deadband=11", reported.Next());
				Assert.Equal("timestamp=11", reported.Next());
				reported.NothingMore();

				// A percent deadband needs an EURange, which the server's items do not have.
				var percent = new MonitoredItem(subscription, Servers.Speed, AttributeId.Value, null, "percent") { Filter = new DataChangeFilter(DataChangeTrigger.StatusValue, DeadbandType.Percent, 5) };
				// The failure surfaces as the client's exception type, and the server's status
				// code is kept on the item's Error property.
				Assert.Throws<Calrito.Opc.Ua.Toolkit.Client.BaseException>(() => percent.Connect(false, true));
				Assert.Equal(Calrito.Opc.Ua.Sdk.StatusCodes.BadDeadbandFilterInvalid, percent.Error.Code);
			}
		}

		[Fact]
		public void MonitoredItemReadsAndWritesItsNode()
		{
			using (var server = Servers.Start(1.5))
			using (var session = new Session(server.Url, MessageSecurityMode.None, null, MessageEncoding.Binary, null, null, false))
			{
				// Read, DataType and Write reach the server directly, so they work while the
				// subscription is still disconnected.
				session.Connect(false, false);
				var subscription = new Subscription(session, "line");
				var speed = new MonitoredItem(subscription, Servers.Speed, AttributeId.Value, null, "speed");
				var wrong = new MonitoredItem(subscription, new NodeId("Missing", 1), AttributeId.Value, null, "missing");

				Assert.Equal(1.5, speed.Read().Value);
				// The data type is ns=0 i=11, the same id the value tests assert for
				// DataTypes.Double.
				Assert.Equal(new NodeId(11u, 0), speed.DataType);
				Assert.True(speed.Write(new DataValue(4.0)).IsGood());
				Assert.Equal(4.0, server.ReadValue(Servers.SdkSpeed));

				subscription.Connect(false, false);
				speed.Connect(false, false);
				// An unknown node fails when the item is created on the server: the exception is
				// thrown, the status code is stored in Error, and the item stays Disconnected.
				Assert.Throws<Calrito.Opc.Ua.Toolkit.Client.BaseException>(() => wrong.Connect(false, false));
				Assert.Equal(Calrito.Opc.Ua.Sdk.StatusCodes.BadNodeIdUnknown, wrong.Error.Code);
				Assert.Equal(State.Disconnected, wrong.CurrentState);
				// Changing NodeId on a connected item is refused with the client's exception.
				Assert.Throws<Calrito.Opc.Ua.Toolkit.Client.BaseException>(() => speed.NodeId = Servers.Line);
			}
		}
	}
}
