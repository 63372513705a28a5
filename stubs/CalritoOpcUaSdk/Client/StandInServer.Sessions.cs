// Stand-in for an OPC UA server's session services (no package registry serves that SDK): sessions, address space, subscriptions, ServiceLevel, events.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace Calrito.Opc.Ua.Sdk
{
	public partial class StandInServer
	{
		private const string UaNamespace = "http://opcfoundation.org/UA/";

		private readonly object m_lock = new object();
		private Dictionary<NodeId, ServerNode> m_nodes;
		private readonly TypeTable m_typeTree = new TypeTable();
		private readonly List<ServerSession> m_sessions = new List<ServerSession>();
		private readonly IDictionary<string, string> m_users;
		private X509Certificate2 m_certificate;
		private uint m_lastId;

		internal object SyncRoot
		{
			get { return m_lock; }
		}

		/// <summary>
		/// The data type tree clients see.
		/// </summary>
		internal TypeTable TypeTree
		{
			get { return m_typeTree; }
		}

		/// <summary>
		/// Namespace 0 is OPC UA's, namespace 1 the server's ApplicationUri.
		/// </summary>
		internal List<string> NamespaceUris
		{
			get { return new List<string> { UaNamespace, Description.ApplicationUri ?? Url }; }
		}

		/// <summary>
		/// The server's self-signed certificate, made when first asked for.
		/// </summary>
		public X509Certificate2 Certificate
		{
			get
			{
				lock (m_lock)
				{
					if (m_certificate == null)
					{
						AsymmetricCipherKeyPair keys;
						m_certificate = new X509Certificate2(Configuration.ApplicationInstance.CreateCertificate(
							Description.ApplicationType, new SecureRandom(), out keys).GetEncoded());
					}
					return m_certificate;
				}
			}
		}

		/// <summary>
		/// The Server_ServiceLevel variable: 255 is a healthy server, 0 one that cannot serve.
		/// </summary>
		public byte ServiceLevel
		{
			get { return (byte)ReadValue(VariableIds.Server_ServiceLevel); }
			set { SetValue(VariableIds.Server_ServiceLevel, value); }
		}

		#region Address space for the creator

		/// <summary>
		/// Adds an object below parentId (Organizes for a folder parent, else HasComponent).
		/// </summary>
		public void AddObject(NodeId parentId, NodeId nodeId, string browseName)
		{
			ServerNode node = NewNode(nodeId, NodeClass.Object, browseName);
			lock (m_lock)
			{
				AddNode(node, parentId, IsFolder(parentId) ? ReferenceTypeIds.Organizes : ReferenceTypeIds.HasComponent, ObjectTypeIds.BaseObjectType);
			}
		}

		/// <summary>
		/// Adds a variable below parentId; writable ones accept Write of their Value.
		/// </summary>
		public void AddVariable(NodeId parentId, NodeId nodeId, string browseName, NodeId dataType, object value, bool writable)
		{
			ServerNode node = NewNode(nodeId, NodeClass.Variable, browseName);
			node.DataType = dataType;
			node.ValueRank = value is Array && !(value is byte[]) ? 1 : -1;
			node.Writable = writable;
			node.Value = Stamp(value);
			lock (m_lock)
			{
				AddNode(node, parentId, IsFolder(parentId) ? ReferenceTypeIds.Organizes : ReferenceTypeIds.HasComponent, ObjectTypeIds.BaseDataVariableType);
			}
		}

		/// <summary>
		/// Adds a method of objectId; handler gets the input values and returns the outputs, and
		/// may throw ServiceResultException to fail the call.
		/// </summary>
		public void AddMethod(NodeId objectId, NodeId methodId, string browseName, Argument[] inputArguments, Argument[] outputArguments,
			Func<IList<object>, IList<object>> handler)
		{
			ServerNode method = NewNode(methodId, NodeClass.Method, browseName);
			method.MethodHandler = handler;
			lock (m_lock)
			{
				AddNode(method, objectId, ReferenceTypeIds.HasComponent, null);
				AddArguments(method, "InputArguments", inputArguments);
				AddArguments(method, "OutputArguments", outputArguments);
			}
		}

		/// <summary>
		/// Adds a data type below its supertype in the type tree.
		/// </summary>
		public void AddDataType(NodeId dataTypeId, NodeId superTypeId)
		{
			m_typeTree.Add(dataTypeId, superTypeId);
		}

		/// <summary>
		/// Changes the value of a variable as the device behind the server would; monitored items
		/// of the variable see the change.
		/// </summary>
		public void SetValue(NodeId nodeId, object value)
		{
			lock (m_lock)
			{
				ServerNode node = GetNode(nodeId);
				node.Value = Stamp(value);
				OnValueChanged(node);
			}
		}

		/// <summary>
		/// The current value of a variable.
		/// </summary>
		public object ReadValue(NodeId nodeId)
		{
			lock (m_lock)
			{
				return GetNode(nodeId).Value.Value;
			}
		}

		/// <summary>
		/// Reports an event from sourceId; event items on sourceId and on the Server object get it.
		/// </summary>
		public void ReportEvent(NodeId sourceId, string message, ushort severity)
		{
			lock (m_lock)
			{
				ServerNode source = GetNode(sourceId);
				Dictionary<string, object> fields = new Dictionary<string, object>();
				fields["EventId"] = Guid.NewGuid().ToByteArray();
				fields["EventType"] = ObjectTypeIds.BaseEventType;
				fields["SourceNode"] = sourceId;
				fields["SourceName"] = source.BrowseName.Name;
				fields["Time"] = fields["ReceiveTime"] = DateTime.UtcNow;
				fields["Message"] = new LocalizedText(message);
				fields["Severity"] = severity;

				foreach (ServerSession session in m_sessions)
				{
					foreach (ServerSubscription subscription in session.Subscriptions)
					{
						foreach (ServerMonitoredItem item in subscription.Items)
						{
							if (item.AttributeId == (uint)Calrito.Opc.Ua.Enums.AttributeId.EventNotifier &&
								(item.NodeId == sourceId || item.NodeId == ObjectIds.Server))
							{
								item.OnEvent(fields);
							}
						}
					}
				}
			}
		}

		#endregion

		#region Services called by Sdk.Client

		/// <summary>
		/// The endpoint the server offers with the requested security mode, policy and encoding.
		/// </summary>
		internal EndpointDescription FindEndpoint(EndpointDescription requested)
		{
			CheckRunning();
			EndpointDescription endpoint = Endpoints.Find(e => e.SecurityMode == requested.SecurityMode &&
				(e.SecurityPolicyUri ?? String.Empty) == (requested.SecurityPolicyUri ?? String.Empty) && e.XmlEncoding == requested.XmlEncoding);
			if (endpoint == null)
			{
				throw new ServiceResultException(StatusCodes.BadSecurityPolicyRejected);
			}
			return endpoint;
		}

		/// <summary>
		/// Opens a session on the endpoint for an identity it accepts there: anonymous, or a user
		/// name with the password of one of the server's accounts (it has no user certificates).
		/// </summary>
		internal ServerSession CreateSession(EndpointDescription endpoint, double requestedTimeout, UserIdentity identity)
		{
			UserTokenType tokenType = identity == null ? UserTokenType.Anonymous : identity.TokenType;
			string password = null;
			bool accepted = endpoint.UserIdentityTokens.Contains(tokenType) && (tokenType == UserTokenType.Anonymous ||
				tokenType == UserTokenType.UserName && identity.UserName != null && m_users.TryGetValue(identity.UserName, out password) && password == identity.Password);
			if (!accepted)
			{
				throw new ServiceResultException(StatusCodes.BadIdentityTokenRejected);
			}

			lock (m_lock)
			{
				CheckRunning();
				ServerSession session = new ServerSession(new NodeId(++m_lastId, 1));
				session.Timeout = requestedTimeout <= 0 ? 60000 : Math.Min(Math.Max(requestedTimeout, 1000), 3600000);
				m_sessions.Add(session);
				return session;
			}
		}

		internal void CloseSession(ServerSession session)
		{
			lock (m_lock)
			{
				foreach (ServerSubscription subscription in session.Subscriptions)
				{
					subscription.Dispose();
				}
				session.Subscriptions.Clear();
				m_sessions.Remove(session);
			}
		}

		/// <summary>
		/// True while the server runs and the session is open on it.
		/// </summary>
		internal bool IsOpen(ServerSession session)
		{
			lock (m_lock)
			{
				return IsRunning && m_sessions.Contains(session);
			}
		}

		internal List<DataValue> Read(ServerSession session, IList<ReadValueId> nodesToRead)
		{
			lock (m_lock)
			{
				CheckSession(session);
				List<DataValue> results = new List<DataValue>();
				foreach (ReadValueId nodeToRead in nodesToRead)
				{
					ServerNode node = FindNode(nodeToRead.NodeId);
					results.Add(node == null ? ServerNode.Bad(StatusCodes.BadNodeIdUnknown) : node.ReadAttribute(nodeToRead.AttributeId, nodeToRead.IndexRange));
				}
				return results;
			}
		}

		internal List<StatusCode> Write(ServerSession session, IList<WriteValue> nodesToWrite)
		{
			lock (m_lock)
			{
				CheckSession(session);
				List<StatusCode> results = new List<StatusCode>();
				foreach (WriteValue nodeToWrite in nodesToWrite)
				{
					results.Add(new StatusCode(WriteOne(nodeToWrite)));
				}
				return results;
			}
		}

		internal Node ReadNode(ServerSession session, NodeId nodeId)
		{
			lock (m_lock)
			{
				CheckSession(session);
				ServerNode node = FindNode(nodeId);
				if (node == null)
				{
					throw new ServiceResultException(StatusCodes.BadNodeIdUnknown);
				}
				return node.ToNode();
			}
		}

		/// <summary>
		/// The references of a node; direction 0 forward, 1 inverse, 2 both.
		/// </summary>
		internal List<ReferenceDescription> Browse(ServerSession session, NodeId nodeId, int direction, NodeId referenceTypeId, bool includeSubtypes)
		{
			lock (m_lock)
			{
				CheckSession(session);
				ServerNode node = FindNode(nodeId);
				if (node == null)
				{
					throw new ServiceResultException(StatusCodes.BadNodeIdUnknown);
				}

				List<ReferenceDescription> results = new List<ReferenceDescription>();
				foreach (ServerReference reference in node.References)
				{
					if ((direction == 0 && !reference.IsForward) || (direction == 1 && reference.IsForward) ||
						!IsReferenceType(reference.ReferenceTypeId, referenceTypeId, includeSubtypes))
					{
						continue;
					}

					ServerNode target = FindNode(reference.TargetId);
					ReferenceDescription description = new ReferenceDescription();
					description.ReferenceTypeId = reference.ReferenceTypeId;
					description.IsForward = reference.IsForward;
					description.NodeId = new ExpandedNodeId(reference.TargetId);
					description.BrowseName = target.BrowseName;
					description.DisplayName = target.DisplayName;
					description.NodeClass = target.NodeClass;
					description.TypeDefinition = ExpandedNodeId.Null;
					foreach (ServerReference targetReference in target.References)
					{
						if (targetReference.IsForward && targetReference.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition)
						{
							description.TypeDefinition = new ExpandedNodeId(targetReference.TargetId);
						}
					}
					results.Add(description);
				}
				return results;
			}
		}

		/// <summary>
		/// Runs a method of an object; the method must be a component of the object.
		/// </summary>
		internal StatusCode Call(ServerSession session, NodeId objectId, NodeId methodId, IList<object> inputs, out List<object> outputs)
		{
			outputs = new List<object>();
			ServerNode method;
			int inputCount;
			lock (m_lock)
			{
				CheckSession(session);
				ServerNode target = FindNode(objectId);
				if (target == null)
				{
					return new StatusCode(StatusCodes.BadNodeIdUnknown);
				}

				method = FindNode(methodId);
				if (method == null || method.NodeClass != NodeClass.Method ||
					!target.References.Exists(r => r.IsForward && r.ReferenceTypeId == ReferenceTypeIds.HasComponent && r.TargetId == methodId))
				{
					return new StatusCode(StatusCodes.BadMethodInvalid);
				}

				Argument[] declared = FindArguments(method, "InputArguments");
				inputCount = declared == null ? 0 : declared.Length;
			}

			// Only the number of inputs is checked here, not their data types, so an input of the
			// wrong type still reaches the handler; the OPC UA Call service is specified to reject
			// such an input with BadTypeMismatch.
			int given = inputs == null ? 0 : inputs.Count;
			if (given < inputCount)
			{
				return new StatusCode(StatusCodes.BadArgumentsMissing);
			}
			if (given > inputCount)
			{
				return new StatusCode(StatusCodes.BadTooManyArguments);
			}

			try
			{
				IList<object> results = method.MethodHandler != null ? method.MethodHandler(inputs ?? new List<object>()) : null;
				if (results != null)
				{
					outputs.AddRange(results);
				}
				return new StatusCode(StatusCodes.Good);
			}
			catch (ServiceResultException exception)
			{
				return new StatusCode(exception.StatusCode);
			}
			catch (Exception)
			{
				return new StatusCode(StatusCodes.BadInternalError);
			}
		}

		internal ServerSubscription CreateSubscription(ServerSession session, Client.Subscription client)
		{
			lock (m_lock)
			{
				CheckSession(session);
				ServerSubscription subscription = new ServerSubscription(this, ++m_lastId, client);
				session.Subscriptions.Add(subscription);
				return subscription;
			}
		}

		internal void DeleteSubscription(ServerSession session, ServerSubscription subscription)
		{
			lock (m_lock)
			{
				CheckSession(session);
				if (!session.Subscriptions.Remove(subscription))
				{
					throw new ServiceResultException(StatusCodes.BadSubscriptionIdInvalid);
				}
				subscription.Dispose();
			}
		}

		/// <summary>
		/// Creates a monitored item; a Value item needs a variable, an event item an object that
		/// notifies events.
		/// </summary>
		internal ServerMonitoredItem CreateMonitoredItem(ServerSession session, ServerSubscription subscription, uint clientHandle,
			NodeId nodeId, uint attributeId, string indexRange)
		{
			lock (m_lock)
			{
				CheckSubscription(session, subscription);
				ServerNode node = FindNode(nodeId);
				if (node == null)
				{
					throw new ServiceResultException(StatusCodes.BadNodeIdUnknown);
				}
				if (attributeId == (uint)Calrito.Opc.Ua.Enums.AttributeId.EventNotifier ? node.EventNotifier == 0
					: StatusCode.IsBad(node.ReadAttribute(attributeId, indexRange).StatusCode))
				{
					throw new ServiceResultException(StatusCodes.BadAttributeIdInvalid);
				}

				ServerMonitoredItem item = new ServerMonitoredItem(subscription, ++m_lastId, clientHandle, node, attributeId, indexRange);
				subscription.Items.Add(item);
				return item;
			}
		}

		internal void DeleteMonitoredItem(ServerSession session, ServerSubscription subscription, ServerMonitoredItem item)
		{
			lock (m_lock)
			{
				CheckSubscription(session, subscription);
				if (!subscription.Items.Remove(item))
				{
					throw new ServiceResultException(StatusCodes.BadMonitoredItemIdInvalid);
				}
			}
		}

		/// <summary>
		/// Runs a change of subscription or item settings under the server lock.
		/// </summary>
		internal void Modify(ServerSession session, ServerSubscription subscription, Action change)
		{
			lock (m_lock)
			{
				CheckSubscription(session, subscription);
				change();
			}
		}

		#endregion

		#region Private

		partial void OnStopped()
		{
			lock (m_lock)
			{
				foreach (ServerSession session in m_sessions)
				{
					foreach (ServerSubscription subscription in session.Subscriptions)
					{
						subscription.Halt();
					}
					session.Subscriptions.Clear();
				}
				m_sessions.Clear();
			}
		}

		private void CheckRunning()
		{
			if (!IsRunning)
			{
				throw new ServiceResultException(StatusCodes.BadCommunicationError, "Could not connect to " + Url);
			}
		}

		private void CheckSession(ServerSession session)
		{
			CheckRunning();
			if (!m_sessions.Contains(session))
			{
				throw new ServiceResultException(StatusCodes.BadSessionIdInvalid);
			}
		}

		private void CheckSubscription(ServerSession session, ServerSubscription subscription)
		{
			CheckSession(session);
			if (!session.Subscriptions.Contains(subscription))
			{
				throw new ServiceResultException(StatusCodes.BadSubscriptionIdInvalid);
			}
		}

		private uint WriteOne(WriteValue nodeToWrite)
		{
			ServerNode node = FindNode(nodeToWrite.NodeId);
			if (node == null)
			{
				return StatusCodes.BadNodeIdUnknown;
			}
			if (nodeToWrite.AttributeId != (uint)Calrito.Opc.Ua.Enums.AttributeId.Value || node.NodeClass != NodeClass.Variable || !node.Writable)
			{
				return StatusCodes.BadNotWritable;
			}
			if (!String.IsNullOrEmpty(nodeToWrite.IndexRange))
			{
				return StatusCodes.BadIndexRangeInvalid;
			}

			DataValue value = nodeToWrite.Value ?? new DataValue();
			object current = node.Value.Value;
			if (current != null && (value.Value == null || value.Value.GetType() != current.GetType()))
			{
				return StatusCodes.BadTypeMismatch;
			}

			DataValue stored = Stamp(value.Value);
			if (value.StatusCode != null)
			{
				stored.StatusCode = value.StatusCode;
			}
			if (value.SourceTimestamp != DateTime.MinValue)
			{
				stored.SourceTimestamp = value.SourceTimestamp;
			}
			node.Value = stored;
			OnValueChanged(node);
			return StatusCodes.Good;
		}

		private void OnValueChanged(ServerNode node)
		{
			foreach (ServerSession session in m_sessions)
			{
				foreach (ServerSubscription subscription in session.Subscriptions)
				{
					foreach (ServerMonitoredItem item in subscription.Items)
					{
						if (item.Node == node)
						{
							item.Sample();
						}
					}
				}
			}
		}

		private static DataValue Stamp(object value)
		{
			DataValue dataValue = new DataValue(value);
			dataValue.SourceTimestamp = dataValue.ServerTimestamp = DateTime.UtcNow;
			return dataValue;
		}

		private ServerNode NewNode(NodeId nodeId, NodeClass nodeClass, string browseName)
		{
			if (nodeId == null)
			{
				throw new ArgumentNullException("nodeId");
			}
			ServerNode node = new ServerNode();
			node.NodeId = nodeId;
			node.NodeClass = nodeClass;
			node.BrowseName = new QualifiedName(browseName, nodeId.NamespaceIndex);
			node.DisplayName = new LocalizedText(browseName);
			return node;
		}

		private Dictionary<NodeId, ServerNode> Nodes
		{
			get
			{
				if (m_nodes == null)
				{
					m_nodes = new Dictionary<NodeId, ServerNode>();
					CreateStandardNodes();
				}
				return m_nodes;
			}
		}

		/// <summary>
		/// Root, Objects and Types folders, the Server object with Server_ServiceLevel, and the
		/// standard reference types.
		/// </summary>
		private void CreateStandardNodes()
		{
			ServerNode root = NewNode(ObjectIds.RootFolder, NodeClass.Object, "Root");
			m_nodes.Add(root.NodeId, root);
			AddNode(NewNode(ObjectIds.ObjectsFolder, NodeClass.Object, "Objects"), ObjectIds.RootFolder, ReferenceTypeIds.Organizes, ObjectTypeIds.FolderType);

			ServerNode server = NewNode(ObjectIds.Server, NodeClass.Object, "Server");
			server.EventNotifier = 1;
			AddNode(server, ObjectIds.ObjectsFolder, ReferenceTypeIds.Organizes, null);

			ServerNode serviceLevel = NewNode(VariableIds.Server_ServiceLevel, NodeClass.Variable, "ServiceLevel");
			serviceLevel.DataType = DataTypeIds.Byte;
			serviceLevel.Value = Stamp((byte)255);
			AddNode(serviceLevel, ObjectIds.Server, ReferenceTypeIds.HasProperty, ObjectTypeIds.PropertyType);

			NodeId[,] referenceTypes =
			{
				{ ReferenceTypeIds.References, null }, { ReferenceTypeIds.HierarchicalReferences, ReferenceTypeIds.References },
				{ ReferenceTypeIds.NonHierarchicalReferences, ReferenceTypeIds.References }, { ReferenceTypeIds.HasChild, ReferenceTypeIds.HierarchicalReferences },
				{ ReferenceTypeIds.Organizes, ReferenceTypeIds.HierarchicalReferences }, { ReferenceTypeIds.Aggregates, ReferenceTypeIds.HasChild },
				{ ReferenceTypeIds.HasSubtype, ReferenceTypeIds.HasChild }, { ReferenceTypeIds.HasComponent, ReferenceTypeIds.Aggregates },
				{ ReferenceTypeIds.HasProperty, ReferenceTypeIds.Aggregates }, { ReferenceTypeIds.HasTypeDefinition, ReferenceTypeIds.NonHierarchicalReferences },
			};
			string[] names = { "References", "HierarchicalReferences", "NonHierarchicalReferences", "HasChild", "Organizes", "Aggregates", "HasSubtype", "HasComponent", "HasProperty", "HasTypeDefinition" };
			for (int i = 0; i < names.Length; i++)
			{
				ServerNode referenceType = NewNode(referenceTypes[i, 0], NodeClass.ReferenceType, names[i]);
				referenceType.IsAbstract = i < 4 || i == 5;
				referenceType.Symmetric = false;
				referenceType.InverseName = new LocalizedText(i == 4 ? "OrganizedBy" : i == 6 ? "HasSupertype" : i == 7 ? "ComponentOf" : i == 8 ? "PropertyOf" : i == 9 ? "TypeDefinitionOf" : null);
				if (referenceTypes[i, 1] == null)
				{
					m_nodes.Add(referenceType.NodeId, referenceType);
				}
				else
				{
					AddNode(referenceType, referenceTypes[i, 1], ReferenceTypeIds.HasSubtype, null);
				}
			}

			NodeId[] types = { ObjectTypeIds.BaseObjectType, ObjectTypeIds.FolderType, ObjectTypeIds.BaseDataVariableType, ObjectTypeIds.PropertyType, ObjectTypeIds.BaseEventType };
			string[] typeNames = { "BaseObjectType", "FolderType", "BaseDataVariableType", "PropertyType", "BaseEventType" };
			for (int i = 0; i < types.Length; i++)
			{
				ServerNode type = NewNode(types[i], i == 2 || i == 3 ? NodeClass.VariableType : NodeClass.ObjectType, typeNames[i]);
				type.IsAbstract = i == 4;
				m_nodes.Add(type.NodeId, type);
			}
		}

		/// <summary>
		/// Adds the node with a reference from its parent (and the inverse one) and its type definition.
		/// </summary>
		private void AddNode(ServerNode node, NodeId parentId, NodeId referenceTypeId, NodeId typeDefinitionId)
		{
			ServerNode parent = GetNode(parentId);
			if (Nodes.ContainsKey(node.NodeId))
			{
				throw new ArgumentException("The node " + node.NodeId + " exists already.");
			}
			Nodes.Add(node.NodeId, node);
			parent.References.Add(new ServerReference { ReferenceTypeId = referenceTypeId, IsForward = true, TargetId = node.NodeId });
			node.References.Add(new ServerReference { ReferenceTypeId = referenceTypeId, IsForward = false, TargetId = parentId });
			if (typeDefinitionId != null)
			{
				node.References.Add(new ServerReference { ReferenceTypeId = ReferenceTypeIds.HasTypeDefinition, IsForward = true, TargetId = typeDefinitionId });
			}
		}

		private void AddArguments(ServerNode method, string browseName, Argument[] arguments)
		{
			if (arguments == null || arguments.Length == 0)
			{
				return;
			}
			ServerNode property = NewNode(new NodeId(method.NodeId.Identifier + "." + browseName, method.NodeId.NamespaceIndex), NodeClass.Variable, browseName);
			property.DataType = DataTypeIds.Argument;
			property.ValueRank = 1;
			property.Value = Stamp(arguments);
			AddNode(property, method.NodeId, ReferenceTypeIds.HasProperty, ObjectTypeIds.PropertyType);
		}

		private Argument[] FindArguments(ServerNode method, string browseName)
		{
			foreach (ServerReference reference in method.References)
			{
				ServerNode target = reference.IsForward && reference.ReferenceTypeId == ReferenceTypeIds.HasProperty ? FindNode(reference.TargetId) : null;
				if (target != null && target.BrowseName.Name == browseName)
				{
					return target.Value.Value as Argument[];
				}
			}
			return null;
		}

		private bool IsFolder(NodeId nodeId)
		{
			ServerNode node = FindNode(nodeId);
			return node != null && node.References.Exists(r => r.IsForward && r.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition && r.TargetId == ObjectTypeIds.FolderType);
		}

		/// <summary>
		/// True when no type is asked for, or the reference is of that type or (with subtypes) below it.
		/// </summary>
		private bool IsReferenceType(NodeId referenceTypeId, NodeId wanted, bool includeSubtypes)
		{
			if (wanted == null || wanted.IsNullNodeId || referenceTypeId == wanted)
			{
				return true;
			}
			if (!includeSubtypes)
			{
				return false;
			}
			ServerNode type = FindNode(referenceTypeId);
			while (type != null)
			{
				ServerReference super = type.References.Find(r => !r.IsForward && r.ReferenceTypeId == ReferenceTypeIds.HasSubtype);
				if (super == null)
				{
					return false;
				}
				if (super.TargetId == wanted)
				{
					return true;
				}
				type = FindNode(super.TargetId);
			}
			return false;
		}

		private ServerNode FindNode(NodeId nodeId)
		{
			ServerNode node;
			return nodeId != null && Nodes.TryGetValue(nodeId, out node) ? node : null;
		}

		private ServerNode GetNode(NodeId nodeId)
		{
			ServerNode node = FindNode(nodeId);
			if (node == null)
			{
				throw new ArgumentException("The server has no node " + nodeId + ".");
			}
			return node;
		}

		#endregion
	}

	/// <summary>
	/// A session open on a stand-in server.
	/// </summary>
	internal class ServerSession
	{
		public ServerSession(NodeId id)
		{
			Id = id;
		}

		public readonly NodeId Id;
		public double Timeout;
		public readonly List<ServerSubscription> Subscriptions = new List<ServerSubscription>();
	}
}
