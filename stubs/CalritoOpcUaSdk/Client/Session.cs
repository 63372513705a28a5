// Stand-in for the OPC UA SDK's client session (no package registry serves that SDK): calls the in-process StandInServer at the session's URL.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Calrito.Opc.Ua.Sdk.Client
{
	/// <summary>
	/// Carries a failed publish: the subscription, the last sequence number and the status.
	/// </summary>
	public partial class PublishErrorEventArgs : EventArgs
	{
		internal PublishErrorEventArgs(uint subscriptionId, uint sequenceNumber, ServiceResult status)
		{
			SubscriptionId = subscriptionId;
			SequenceNumber = sequenceNumber;
			Status = status;
		}

		public uint SubscriptionId { get; private set; }

		public uint SequenceNumber { get; private set; }

		public ServiceResult Status { get; private set; }
	}

	/// <summary>
	/// A session open on a server. Every call fails with ServiceResultException once the server
	/// is gone, as it would when the connection is lost.
	/// </summary>
	public partial class Session : IDisposable
	{
		private readonly StandInServer m_server;
		private readonly ServerSession m_session;
		private readonly EncodeableFactory m_factory = new EncodeableFactory();
		private readonly Dictionary<string, KeyValuePair<uint, List<ReferenceDescription>>> m_continuationPoints = new Dictionary<string, KeyValuePair<uint, List<ReferenceDescription>>>();

		private Session(StandInServer server, ServerSession session)
		{
			m_server = server;
			m_session = session;
		}

		/// <summary>
		/// Opens a session on the server at the endpoint's URL, on its endpoint with the same
		/// security mode, policy and encoding, for the identity. On a secured endpoint the
		/// configuration's validator checks the server's certificate first and, with checkDomain,
		/// the certificate must name the URL's host.
		/// </summary>
		public static Session Create(Configuration.ApplicationConfiguration configuration, EndpointDescription endpoint, bool checkDomain,
			string sessionName, double sessionTimeout, UserIdentity identity, IList<string> preferredLocales)
		{
			StandInServer server = StandInServer.Find(endpoint.EndpointUrl);
			if (server == null)
			{
				throw new ServiceResultException(StatusCodes.BadCommunicationError, "Could not connect to " + endpoint.EndpointUrl);
			}

			EndpointDescription offered = server.FindEndpoint(endpoint);
			if (offered.SecurityMode != MessageSecurityMode.None)
			{
				configuration.CertificateValidator.Validate(server.Certificate);
				if (checkDomain && !NamesHost(server.Certificate, new Uri(endpoint.EndpointUrl).Host))
				{
					throw new ServiceResultException(StatusCodes.BadCertificateHostNameInvalid);
				}
			}
			return new Session(server, server.CreateSession(offered, sessionTimeout, identity));
		}

		/// <summary>
		/// True when a DC of the certificate's subject is the host (localhost is this machine).
		/// </summary>
		private static bool NamesHost(X509Certificate2 certificate, string host)
		{
			if (String.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase))
			{
				host = Environment.MachineName;
			}
			foreach (string part in certificate.Subject.Split(','))
			{
				if (String.Equals(part.Trim(), "DC=" + host, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		public event EventHandler<PublishErrorEventArgs> PublishError;

		public NodeId SessionId
		{
			get { return m_session.Id; }
		}

		/// <summary>
		/// The timeout the server granted, in milliseconds.
		/// </summary>
		public double SessionTimeout
		{
			get { return m_session.Timeout; }
		}

		public string ServerApplicationName
		{
			get
			{
				ApplicationDescription description = m_server.Description;
				return description.ApplicationName != null ? description.ApplicationName.Text : null;
			}
		}

		public TypeTable TypeTree
		{
			get { return m_server.TypeTree; }
		}

		public NamespaceTable NamespaceUris
		{
			get { return new NamespaceTable(m_server.NamespaceUris); }
		}

		public EncodeableFactory Factory
		{
			get { return m_factory; }
		}

		/// <summary>
		/// False once the server stopped or dropped the session.
		/// </summary>
		public bool Connected
		{
			get { return m_server.IsOpen(m_session); }
		}

		internal StandInServer Server
		{
			get { return m_server; }
		}

		internal ServerSession ServerSession
		{
			get { return m_session; }
		}

		public List<DataValue> Read(IList<ReadValueId> nodesToRead, double maxAge, int timestampsToReturn)
		{
			List<DataValue> results = m_server.Read(m_session, nodesToRead);
			foreach (DataValue result in results)
			{
				// 0 Source, 1 Server, 2 Both, 3 Neither.
				if (timestampsToReturn == 1 || timestampsToReturn == 3)
				{
					result.SourceTimestamp = DateTime.MinValue;
				}
				if (timestampsToReturn == 0 || timestampsToReturn == 3)
				{
					result.ServerTimestamp = DateTime.MinValue;
				}
			}
			return results;
		}

		public List<StatusCode> Write(IList<WriteValue> nodesToWrite)
		{
			return m_server.Write(m_session, nodesToWrite);
		}

		public Node ReadNode(NodeId nodeId)
		{
			return m_server.ReadNode(m_session, nodeId);
		}

		/// <summary>
		/// The references of a node (direction 0 forward, 1 inverse, 2 both). Past
		/// maxReferences (0: no limit) the rest waits behind the continuation point.
		/// </summary>
		public List<ReferenceDescription> Browse(NodeId nodeId, int browseDirection, NodeId referenceTypeId, bool includeSubtypes,
			uint maxReferences, out byte[] continuationPoint)
		{
			List<ReferenceDescription> references = m_server.Browse(m_session, nodeId, browseDirection, referenceTypeId, includeSubtypes);
			return Split(references, maxReferences, out continuationPoint);
		}

		/// <summary>
		/// The next part of a browse; release drops the rest. The continuation point is null
		/// when nothing is left.
		/// </summary>
		public List<ReferenceDescription> BrowseNext(ref byte[] continuationPoint, bool release)
		{
			if (!Connected)
			{
				throw new ServiceResultException(StatusCodes.BadSessionIdInvalid);
			}

			KeyValuePair<uint, List<ReferenceDescription>> rest;
			string key = continuationPoint == null ? String.Empty : Convert.ToBase64String(continuationPoint);
			lock (m_continuationPoints)
			{
				if (!m_continuationPoints.TryGetValue(key, out rest))
				{
					throw new ServiceResultException(StatusCodes.BadContinuationPointInvalid);
				}
				m_continuationPoints.Remove(key);
			}

			continuationPoint = null;
			if (release)
			{
				return new List<ReferenceDescription>();
			}
			return Split(rest.Value, rest.Key, out continuationPoint);
		}

		/// <summary>
		/// The first maxReferences references; the rest is kept under a new continuation point.
		/// </summary>
		private List<ReferenceDescription> Split(List<ReferenceDescription> references, uint maxReferences, out byte[] continuationPoint)
		{
			continuationPoint = null;
			if (maxReferences == 0 || references.Count <= maxReferences)
			{
				return references;
			}

			continuationPoint = Guid.NewGuid().ToByteArray();
			lock (m_continuationPoints)
			{
				m_continuationPoints[Convert.ToBase64String(continuationPoint)] = new KeyValuePair<uint, List<ReferenceDescription>>(
					maxReferences, references.GetRange((int)maxReferences, references.Count - (int)maxReferences));
			}
			return references.GetRange(0, (int)maxReferences);
		}

		public StatusCode Call(NodeId objectId, NodeId methodId, IList<object> inputArguments, out List<object> outputArguments)
		{
			return m_server.Call(m_session, objectId, methodId, inputArguments, out outputArguments);
		}

		/// <summary>
		/// Activates the session again with another identity and locales (the stand-in checks no identity).
		/// </summary>
		public void Update(UserIdentity identity, IList<string> preferredLocales)
		{
			if (!Connected)
			{
				throw new ServiceResultException(StatusCodes.BadSessionIdInvalid);
			}
		}

		/// <summary>
		/// Creates a subscription with publishing disabled.
		/// </summary>
		public Subscription CreateSubscription(double publishingInterval, uint lifetimeCount, uint keepAliveCount, uint maxNotificationsPerPublish, byte priority)
		{
			Subscription subscription = new Subscription(this);
			subscription.Create(publishingInterval, lifetimeCount, keepAliveCount, maxNotificationsPerPublish, priority);
			return subscription;
		}

		internal void RaisePublishError(Subscription subscription, uint statusCode, uint sequenceNumber)
		{
			EventHandler<PublishErrorEventArgs> handler = PublishError;
			if (handler != null)
			{
				handler(this, new PublishErrorEventArgs(subscription.Id, sequenceNumber, new ServiceResult(statusCode, StatusCodes.GetBrowseName(statusCode))));
			}
		}

		/// <summary>
		/// Closes the session on the server; a server already gone is not an error here.
		/// </summary>
		public void Dispose()
		{
			if (m_server.IsOpen(m_session))
			{
				m_server.CloseSession(m_session);
			}
		}
	}
}
