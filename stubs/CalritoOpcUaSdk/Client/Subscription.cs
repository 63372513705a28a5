// Stand-in for the OPC UA SDK's client subscription and monitored item (no package registry serves that SDK): they live on the in-process StandInServer.
using System;
using System.Collections.Generic;

namespace Calrito.Opc.Ua.Sdk.Client
{
	/// <summary>
	/// The notifications of one publish: data changes and events.
	/// </summary>
	public partial class NotificationEventArgs : EventArgs
	{
		internal NotificationEventArgs(List<MonitoredItemNotification> dataChanges, List<EventFieldList> events)
		{
			DataChanges = dataChanges;
			Events = events;
		}

		public List<MonitoredItemNotification> DataChanges { get; private set; }

		public List<EventFieldList> Events { get; private set; }
	}

	/// <summary>
	/// A subscription on the server of a session; Notification is raised on a worker thread for
	/// each publish.
	/// </summary>
	public partial class Subscription
	{
		private readonly Session m_session;
		private ServerSubscription m_subscription;

		internal Subscription(Session session)
		{
			m_session = session;
		}

		public event EventHandler<NotificationEventArgs> Notification;

		public Session Session
		{
			get { return m_session; }
		}

		public uint Id
		{
			get { return m_subscription.Id; }
		}

		public double RevisedPublishingInterval
		{
			get { return m_subscription.PublishingInterval; }
		}

		public uint RevisedLifetimeCount
		{
			get { return m_subscription.LifetimeCount; }
		}

		public uint RevisedMaxKeepAliveCount
		{
			get { return m_subscription.KeepAliveCount; }
		}

		internal void Create(double publishingInterval, uint lifetimeCount, uint keepAliveCount, uint maxNotificationsPerPublish, byte priority)
		{
			// Unlike the OPC UA CreateSubscription service, which takes the requested settings in
			// the same request and returns the revised ones, this stub first creates the
			// subscription on the in-process server and only then applies the settings through
			// Modify.
			m_subscription = m_session.Server.CreateSubscription(m_session.ServerSession, this);
			Modify(publishingInterval, lifetimeCount, keepAliveCount, maxNotificationsPerPublish, priority);
		}

		public void Modify(double publishingInterval, uint lifetimeCount, uint keepAliveCount, uint maxNotificationsPerPublish, byte priority)
		{
			m_session.Server.Modify(m_session.ServerSession, m_subscription,
				() => m_subscription.Revise(publishingInterval, lifetimeCount, keepAliveCount, maxNotificationsPerPublish, priority));
		}

		public void SetPublishingMode(bool publishingEnabled)
		{
			m_session.Server.Modify(m_session.ServerSession, m_subscription, () => m_subscription.PublishingEnabled = publishingEnabled);
		}

		/// <summary>
		/// Creates an item on the server, sampling or reporting as mode says.
		/// </summary>
		public MonitoredItem CreateMonitoredItem(uint clientHandle, NodeId nodeId, uint attributeId, string indexRange, MonitoringMode mode,
			double samplingInterval, uint queueSize, bool discardOldest, MonitoringFilter filter)
		{
			// The OPC UA CreateMonitoredItems service takes the monitoring mode, sampling
			// interval, queue size and filter in one request; this stub creates the item bare,
			// then revises it and sets its mode, and deletes it again if either step throws.
			ServerMonitoredItem item = m_session.Server.CreateMonitoredItem(m_session.ServerSession, m_subscription, clientHandle, nodeId, attributeId, indexRange);
			MonitoredItem monitoredItem = new MonitoredItem(this, item);
			try
			{
				monitoredItem.Modify(samplingInterval, queueSize, discardOldest, filter);
				monitoredItem.SetMonitoringMode(mode);
			}
			catch
			{
				monitoredItem.Delete();
				throw;
			}
			return monitoredItem;
		}

		/// <summary>
		/// Deletes the subscription and its items on the server.
		/// </summary>
		public void Delete()
		{
			m_session.Server.DeleteSubscription(m_session.ServerSession, m_subscription);
		}

		internal ServerSubscription ServerSubscription
		{
			get { return m_subscription; }
		}

		internal void OnNotification(List<MonitoredItemNotification> dataChanges, List<EventFieldList> events)
		{
			EventHandler<NotificationEventArgs> handler = Notification;
			if (handler != null)
			{
				handler(this, new NotificationEventArgs(dataChanges, events));
			}
		}

		internal void OnPublishError(uint statusCode, uint sequenceNumber)
		{
			m_session.RaisePublishError(this, statusCode, sequenceNumber);
		}
	}

	/// <summary>
	/// A monitored item on the server.
	/// </summary>
	public partial class MonitoredItem
	{
		private readonly Subscription m_subscription;
		private readonly ServerMonitoredItem m_item;

		internal MonitoredItem(Subscription subscription, ServerMonitoredItem item)
		{
			m_subscription = subscription;
			m_item = item;
		}

		public uint ServerHandle
		{
			get { return m_item.Id; }
		}

		public double RevisedSamplingInterval
		{
			get { return m_item.SamplingInterval; }
		}

		public uint RevisedQueueSize
		{
			get { return m_item.QueueSize; }
		}

		public void Modify(double samplingInterval, uint queueSize, bool discardOldest, MonitoringFilter filter)
		{
			Run(() => m_item.Revise(samplingInterval, queueSize, discardOldest, filter));
		}

		public void SetMonitoringMode(MonitoringMode mode)
		{
			Run(() => m_item.SetMode(mode));
		}

		public void Delete()
		{
			Session session = m_subscription.Session;
			session.Server.DeleteMonitoredItem(session.ServerSession, m_subscription.ServerSubscription, m_item);
		}

		private void Run(Action change)
		{
			Session session = m_subscription.Session;
			session.Server.Modify(session.ServerSession, m_subscription.ServerSubscription, change);
		}
	}
}
