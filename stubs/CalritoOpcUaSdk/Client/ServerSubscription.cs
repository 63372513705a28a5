// Stand-in for an OPC UA server's subscriptions and monitored items (no package registry serves that SDK): sampling queues, data change and event filters, publishing.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// Monitoring modes of an item: Disabled does nothing, Sampling queues values without
	/// reporting them, Reporting queues and publishes.
	/// </summary>
	public enum MonitoringMode
	{
		Disabled = 0,
		Sampling = 1,
		Reporting = 2,
	}

	/// <summary>
	/// The fields of one event, in the order of the event filter's select clauses.
	/// </summary>
	public partial class EventFieldList
	{
		public EventFieldList()
		{
			EventFields = new List<object>();
		}

		public uint ClientHandle { get; set; }

		public List<object> EventFields { get; private set; }

		public NotificationMessage Message { get; set; }
	}

	/// <summary>
	/// A subscription on a stand-in server: every publishing interval, while publishing is
	/// enabled, it sends the queued notifications of its reporting items to the client.
	/// </summary>
	internal class ServerSubscription : IDisposable
	{
		private const double MinPublishingInterval = 50;

		private readonly StandInServer m_server;
		private readonly Client.Subscription m_client;
		private readonly object m_publishSync = new object();
		private Timer m_timer;
		private uint m_sequenceNumber;

		public ServerSubscription(StandInServer server, uint id, Client.Subscription client)
		{
			m_server = server;
			m_client = client;
			Id = id;
			Revise(1000, 0, 0, 0, 0);
		}

		public readonly uint Id;
		public double PublishingInterval;
		public uint LifetimeCount;
		public uint KeepAliveCount;
		public uint MaxNotificationsPerPublish;
		public bool PublishingEnabled;
		public readonly List<ServerMonitoredItem> Items = new List<ServerMonitoredItem>();

		/// <summary>
		/// Takes the requested settings as the server revises them and restarts the publishing timer.
		/// </summary>
		public void Revise(double publishingInterval, uint lifetimeCount, uint keepAliveCount, uint maxNotificationsPerPublish, byte priority)
		{
			PublishingInterval = Math.Max(publishingInterval, MinPublishingInterval);
			KeepAliveCount = Math.Max(keepAliveCount, 1);
			LifetimeCount = Math.Max(lifetimeCount, 3 * KeepAliveCount);
			MaxNotificationsPerPublish = maxNotificationsPerPublish;

			int period = (int)PublishingInterval;
			if (m_timer == null)
			{
				m_timer = new Timer(OnPublish, null, period, period);
			}
			else
			{
				m_timer.Change(period, period);
			}
		}

		/// <summary>
		/// The server stopped: publishing ends and the client learns of it as of a failed publish.
		/// </summary>
		public void Halt()
		{
			Dispose();
			ThreadPool.QueueUserWorkItem(delegate { m_client.OnPublishError(StatusCodes.BadServerHalted, m_sequenceNumber); });
		}

		public void Dispose()
		{
			Timer timer = m_timer;
			if (timer != null)
			{
				timer.Dispose();
			}
		}

		private void OnPublish(object state)
		{
			if (!Monitor.TryEnter(m_publishSync))
			{
				return;
			}

			try
			{
				List<MonitoredItemNotification> dataChanges = new List<MonitoredItemNotification>();
				List<EventFieldList> events = new List<EventFieldList>();
				NotificationMessage message = new NotificationMessage();
				lock (m_server.SyncRoot)
				{
					if (!PublishingEnabled)
					{
						return;
					}

					int limit = MaxNotificationsPerPublish == 0 ? Int32.MaxValue : (int)MaxNotificationsPerPublish;
					foreach (ServerMonitoredItem item in Items)
					{
						if (item.Mode == MonitoringMode.Reporting)
						{
							item.Dequeue(dataChanges, events, limit - dataChanges.Count - events.Count);
						}
					}

					if (dataChanges.Count == 0 && events.Count == 0)
					{
						return;
					}
					message.SequenceNumber = ++m_sequenceNumber;
				}

				dataChanges.ForEach(notification => notification.Message = message);
				events.ForEach(notification => notification.Message = message);
				m_client.OnNotification(dataChanges, events);
			}
			catch (Exception)
			{
				// A failing client handler must not end the publishing timer.
			}
			finally
			{
				Monitor.Exit(m_publishSync);
			}
		}
	}

	/// <summary>
	/// A monitored item on a stand-in server: samples its node when it changes, keeps what
	/// passes the filter in a queue of QueueSize entries.
	/// </summary>
	internal class ServerMonitoredItem
	{
		private static readonly string[] s_defaultEventFields = { "EventId", "EventType", "SourceName", "Time", "Message", "Severity" };

		private readonly ServerSubscription m_subscription;
		private readonly Queue<object> m_queue = new Queue<object>();
		private DataValue m_lastSampled;

		public ServerMonitoredItem(ServerSubscription subscription, uint id, uint clientHandle, ServerNode node, uint attributeId, string indexRange)
		{
			m_subscription = subscription;
			Id = id;
			ClientHandle = clientHandle;
			Node = node;
			AttributeId = attributeId;
			IndexRange = indexRange;
			Revise(-1, 1, true, null);
		}

		public readonly uint Id;
		public readonly uint ClientHandle;
		public readonly ServerNode Node;
		public readonly uint AttributeId;
		public readonly string IndexRange;
		public MonitoringMode Mode = MonitoringMode.Disabled;
		public double SamplingInterval;
		public uint QueueSize;
		public bool DiscardOldest;
		public MonitoringFilter Filter;

		public NodeId NodeId
		{
			get { return Node.NodeId; }
		}

		private bool IsEventItem
		{
			get { return AttributeId == (uint)Calrito.Opc.Ua.Enums.AttributeId.EventNotifier; }
		}

		/// <summary>
		/// Takes the requested settings as the server revises them: a negative sampling interval
		/// is the publishing interval, the queue holds 1 to 1000 entries (0 asks for the default:
		/// 1 value, 1000 events). A percent deadband is refused: the items have no EURange.
		/// </summary>
		public void Revise(double samplingInterval, uint queueSize, bool discardOldest, MonitoringFilter filter)
		{
			if (filter != null && (filter is EventFilter) != IsEventItem)
			{
				throw new ServiceResultException(StatusCodes.BadInvalidArgument, "The filter does not fit the item.");
			}
			if (filter is DataChangeFilter && ((DataChangeFilter)filter).DeadbandType > 1)
			{
				throw new ServiceResultException(StatusCodes.BadDeadbandFilterInvalid);
			}

			SamplingInterval = samplingInterval < 0 ? m_subscription.PublishingInterval : samplingInterval;
			QueueSize = queueSize == 0 ? (IsEventItem ? 1000u : 1u) : Math.Min(queueSize, 1000);
			DiscardOldest = discardOldest;
			Filter = filter;
			while (m_queue.Count > QueueSize)
			{
				m_queue.Dequeue();
			}
		}

		/// <summary>
		/// Leaving Disabled samples the current value at once; Disabled drops the queue.
		/// </summary>
		public void SetMode(MonitoringMode mode)
		{
			MonitoringMode previous = Mode;
			Mode = mode;
			if (mode == MonitoringMode.Disabled)
			{
				m_queue.Clear();
				m_lastSampled = null;
			}
			else if (previous == MonitoringMode.Disabled)
			{
				Sample();
			}
		}

		/// <summary>
		/// Reads the node and queues the value when it passes the filter.
		/// </summary>
		public void Sample()
		{
			if (Mode == MonitoringMode.Disabled || IsEventItem)
			{
				return;
			}

			DataValue value = Node.ReadAttribute(AttributeId, IndexRange);
			if (m_lastSampled != null && !IsChange(m_lastSampled, value))
			{
				return;
			}

			m_lastSampled = value;
			MonitoredItemNotification notification = new MonitoredItemNotification();
			notification.ClientHandle = ClientHandle;
			notification.Value = value;
			Enqueue(notification);
		}

		/// <summary>
		/// Queues an event with the fields the select clauses name (a null field where the
		/// event has none).
		/// </summary>
		public void OnEvent(Dictionary<string, object> fields)
		{
			if (Mode == MonitoringMode.Disabled)
			{
				return;
			}

			EventFieldList eventFields = new EventFieldList();
			eventFields.ClientHandle = ClientHandle;
			EventFilter filter = Filter as EventFilter;
			if (filter != null && filter.SelectClauses.Count > 0)
			{
				foreach (SimpleAttributeOperand clause in filter.SelectClauses)
				{
					object field = null;
					if (clause.BrowsePath.Count > 0)
					{
						fields.TryGetValue(clause.BrowsePath[clause.BrowsePath.Count - 1].Name, out field);
					}
					eventFields.EventFields.Add(field);
				}
			}
			else
			{
				foreach (string name in s_defaultEventFields)
				{
					eventFields.EventFields.Add(fields[name]);
				}
			}
			Enqueue(eventFields);
		}

		public void Dequeue(List<MonitoredItemNotification> dataChanges, List<EventFieldList> events, int limit)
		{
			while (m_queue.Count > 0 && limit-- > 0)
			{
				object notification = m_queue.Dequeue();
				if (notification is EventFieldList)
				{
					events.Add((EventFieldList)notification);
				}
				else
				{
					dataChanges.Add((MonitoredItemNotification)notification);
				}
			}
		}

		/// <summary>
		/// A full queue drops its oldest entry, or with DiscardOldest off its newest.
		/// </summary>
		private void Enqueue(object notification)
		{
			if (m_queue.Count >= QueueSize)
			{
				if (DiscardOldest)
				{
					m_queue.Dequeue();
				}
				else
				{
					return;
				}
			}
			m_queue.Enqueue(notification);
		}

		/// <summary>
		/// A change as the data change filter's trigger sees it (no filter: StatusValue): a new
		/// status; with StatusValue a new value, a number only past the absolute deadband; with
		/// StatusValueTimestamp also a new source timestamp.
		/// </summary>
		private bool IsChange(DataValue previous, DataValue current)
		{
			DataChangeFilter filter = Filter as DataChangeFilter;
			DataChangeTrigger trigger = filter == null ? DataChangeTrigger.StatusValue : filter.Trigger;
			if ((uint)previous.StatusCode != (uint)current.StatusCode)
			{
				return true;
			}
			if (trigger == DataChangeTrigger.Status)
			{
				return false;
			}

			bool valueChanged = filter != null && filter.DeadbandType == 1 && IsNumber(previous.Value) && IsNumber(current.Value)
				? Math.Abs(Convert.ToDouble(current.Value) - Convert.ToDouble(previous.Value)) > filter.DeadbandValue
				: !Object.Equals(previous.Value, current.Value);
			return valueChanged || (trigger == DataChangeTrigger.StatusValueTimestamp && previous.SourceTimestamp != current.SourceTimestamp);
		}

		private static bool IsNumber(object value)
		{
			return value != null && value.GetType().IsPrimitive && !(value is bool) && !(value is char);
		}
	}
}
