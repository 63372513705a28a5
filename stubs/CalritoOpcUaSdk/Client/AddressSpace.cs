// Stand-in for an OPC UA server's address space: nodes, attributes, references, methods and data type tree (no package registry serves that SDK).
using System;
using System.Collections.Generic;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// A node as read by Session.ReadNode.
	/// </summary>
	public partial class Node
	{
		public NodeId NodeId { get; set; }

		public NodeClass NodeClass { get; set; }

		public QualifiedName BrowseName { get; set; }

		public LocalizedText DisplayName { get; set; }
	}

	/// <summary>
	/// The data type tree of a server: the supertype of each data type.
	/// </summary>
	public partial class TypeTable
	{
		private readonly Dictionary<NodeId, NodeId> m_superTypes = new Dictionary<NodeId, NodeId>();

		internal TypeTable()
		{
			// The standard types whose supertype is not a built-in type themselves.
			uint[,] standard =
			{
				{ 26, 24 }, { 27, 26 }, { 28, 26 }, { 10, 26 }, { 11, 26 },
				{ 2, 27 }, { 4, 27 }, { 6, 27 }, { 8, 27 }, { 3, 28 }, { 5, 28 }, { 7, 28 }, { 9, 28 },
				{ 29, 24 }, { 22, 24 }, { 290, 11 }, { 294, 13 }, { 288, 7 }, { 289, 7 },
			};
			for (int i = 0; i < standard.GetLength(0); i++)
			{
				m_superTypes[new NodeId(standard[i, 0])] = new NodeId(standard[i, 1]);
			}
		}

		/// <summary>
		/// The supertype of a data type, or null for an unknown type or the top of the tree.
		/// </summary>
		public NodeId FindSuperType(NodeId typeId)
		{
			NodeId superType;
			lock (m_superTypes)
			{
				return typeId != null && m_superTypes.TryGetValue(typeId, out superType) ? superType : null;
			}
		}

		internal void Add(NodeId typeId, NodeId superTypeId)
		{
			lock (m_superTypes)
			{
				m_superTypes[typeId] = superTypeId;
			}
		}
	}

	/// <summary>
	/// A reference held by a node of the stand-in server.
	/// </summary>
	internal class ServerReference
	{
		public NodeId ReferenceTypeId;
		public bool IsForward;
		public NodeId TargetId;
	}

	/// <summary>
	/// A node of the stand-in server with the attributes its node class has; Read serves the
	/// base attributes and those of variables.
	/// </summary>
	internal class ServerNode
	{
		public NodeId NodeId;
		public NodeClass NodeClass;
		public QualifiedName BrowseName;
		public LocalizedText DisplayName;
		public DataValue Value;
		public NodeId DataType;
		public int ValueRank = -1;
		public bool Writable;
		public byte EventNotifier;
		public bool IsAbstract;
		public bool Symmetric;
		public LocalizedText InverseName;
		public Func<IList<object>, IList<object>> MethodHandler;
		public readonly List<ServerReference> References = new List<ServerReference>();

		/// <summary>
		/// The value of an attribute, or a Bad status when the node class has no such attribute.
		/// </summary>
		public DataValue ReadAttribute(uint attributeId, string indexRange)
		{
			object value;
			switch ((Calrito.Opc.Ua.Enums.AttributeId)attributeId)
			{
				case Calrito.Opc.Ua.Enums.AttributeId.NodeId: value = NodeId; break;
				case Calrito.Opc.Ua.Enums.AttributeId.NodeClass: value = (int)NodeClass; break;
				case Calrito.Opc.Ua.Enums.AttributeId.BrowseName: value = BrowseName; break;
				case Calrito.Opc.Ua.Enums.AttributeId.DisplayName: value = DisplayName; break;
				case Calrito.Opc.Ua.Enums.AttributeId.Value:
					if (NodeClass != NodeClass.Variable)
					{
						return Bad(StatusCodes.BadAttributeIdInvalid);
					}
					return ApplyIndexRange(Value, indexRange);
				case Calrito.Opc.Ua.Enums.AttributeId.DataType:
				case Calrito.Opc.Ua.Enums.AttributeId.ValueRank:
					if (NodeClass != NodeClass.Variable)
					{
						return Bad(StatusCodes.BadAttributeIdInvalid);
					}
					value = attributeId == (uint)Calrito.Opc.Ua.Enums.AttributeId.DataType ? (object)DataType : ValueRank;
					break;
				default:
					return Bad(StatusCodes.BadAttributeIdInvalid);
			}

			DataValue result = new DataValue(value);
			result.SourceTimestamp = result.ServerTimestamp = DateTime.UtcNow;
			return result;
		}

		/// <summary>
		/// The node as the SDK's Node (a ReferenceTypeNode for reference types, an ObjectTypeNode
		/// for object types).
		/// </summary>
		public Node ToNode()
		{
			Node node;
			if (NodeClass == NodeClass.ReferenceType)
			{
				ReferenceTypeNode referenceTypeNode = new ReferenceTypeNode();
				referenceTypeNode.IsAbstract = IsAbstract;
				referenceTypeNode.Symmetric = Symmetric;
				referenceTypeNode.InverseName = InverseName;
				node = referenceTypeNode;
			}
			else if (NodeClass == NodeClass.ObjectType)
			{
				node = new ObjectTypeNode { IsAbstract = IsAbstract };
			}
			else
			{
				node = new Node();
			}

			node.NodeId = NodeId;
			node.NodeClass = NodeClass;
			node.BrowseName = BrowseName;
			node.DisplayName = DisplayName;
			return node;
		}

		internal static DataValue Bad(uint statusCode)
		{
			DataValue result = new DataValue();
			result.StatusCode = new StatusCode(statusCode);
			result.ServerTimestamp = DateTime.UtcNow;
			return result;
		}

		/// <summary>
		/// Picks element "i" or elements "i:j" of an array value; an empty range gives the whole value.
		/// </summary>
		private static DataValue ApplyIndexRange(DataValue value, string indexRange)
		{
			DataValue result = new DataValue(value.Value);
			result.StatusCode = value.StatusCode;
			result.SourceTimestamp = value.SourceTimestamp;
			result.ServerTimestamp = DateTime.UtcNow;
			if (String.IsNullOrEmpty(indexRange))
			{
				return result;
			}

			Array array = value.Value as Array;
			string[] bounds = indexRange.Split(':');
			int first, last;
			if (array == null || bounds.Length > 2 || !Int32.TryParse(bounds[0], out first) ||
				!Int32.TryParse(bounds[bounds.Length - 1], out last) || first < 0 || last < first || first >= array.Length)
			{
				return Bad(StatusCodes.BadIndexRangeInvalid);
			}

			last = Math.Min(last, array.Length - 1);
			Array part = Array.CreateInstance(array.GetType().GetElementType(), last - first + 1);
			Array.Copy(array, first, part, 0, part.Length);
			result.Value = part;
			return result;
		}
	}
}
