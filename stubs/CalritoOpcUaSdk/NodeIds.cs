// Stand-in for the OPC UA SDK's node ids (no package registry serves that SDK): parses and formats the OPC UA text forms.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// Kind of identifier held by a node id.
	/// </summary>
	public enum IdType
	{
		Numeric = 0,
		String = 1,
		Guid = 2,
		Opaque = 3,
	}

	/// <summary>
	/// Namespace URIs by index; entry n is the URI of namespace index n.
	/// </summary>
	public partial class NamespaceTable
	{
		private readonly List<string> m_uris;

		public NamespaceTable(IList<string> uris)
		{
			m_uris = uris != null ? new List<string>(uris) : new List<string>();
		}

		public string GetString(uint index)
		{
			return index < m_uris.Count ? m_uris[(int)index] : null;
		}
	}

	/// <summary>
	/// A node id: namespace index and a numeric, string, Guid or opaque identifier.
	/// </summary>
	public partial class NodeId : IEquatable<NodeId>
	{
		private readonly ushort m_namespaceIndex;
		private readonly IdType m_idType;
		private readonly object m_identifier;

		public static readonly NodeId Null = new NodeId(0u);

		public NodeId(uint value) : this(value, 0) { }

		public NodeId(uint value, ushort namespaceIndex)
		{
			m_namespaceIndex = namespaceIndex;
			m_idType = IdType.Numeric;
			m_identifier = value;
		}

		public NodeId(string value, ushort namespaceIndex)
		{
			m_namespaceIndex = namespaceIndex;
			m_idType = IdType.String;
			m_identifier = value;
		}

		public NodeId(Guid value, ushort namespaceIndex)
		{
			m_namespaceIndex = namespaceIndex;
			m_idType = IdType.Guid;
			m_identifier = value;
		}

		public NodeId(byte[] value, ushort namespaceIndex)
		{
			m_namespaceIndex = namespaceIndex;
			m_idType = IdType.Opaque;
			m_identifier = value != null ? (byte[])value.Clone() : null;
		}

		/// <summary>
		/// The identifier type follows the runtime type of the value.
		/// </summary>
		public NodeId(object value, ushort namespaceIndex)
		{
			m_namespaceIndex = namespaceIndex;
			if (value == null)
			{
				m_idType = IdType.Numeric;
				m_identifier = 0u;
			}
			else if (value is string)
			{
				m_idType = IdType.String;
				m_identifier = value;
			}
			else if (value is Guid || value is Uuid)
			{
				m_idType = IdType.Guid;
				m_identifier = value is Uuid ? ((Uuid)value).Guid : (Guid)value;
			}
			else if (value is byte[])
			{
				m_idType = IdType.Opaque;
				m_identifier = ((byte[])value).Clone();
			}
			else if (value is uint || value is int || value is ushort || value is short || value is byte || value is sbyte || value is long || value is ulong)
			{
				m_idType = IdType.Numeric;
				m_identifier = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
			}
			else
			{
				throw new ArgumentException("Unsupported node id identifier type: " + value.GetType(), "value");
			}
		}

		/// <summary>
		/// Parses a formatted node id, e.g. "ns=2;s=Motor" or "i=2258".
		/// </summary>
		public NodeId(string text)
		{
			NodeId parsed = Parse(text);
			m_namespaceIndex = parsed.m_namespaceIndex;
			m_idType = parsed.m_idType;
			m_identifier = parsed.m_identifier;
		}

		public static explicit operator NodeId(uint value)
		{
			return new NodeId(value);
		}

		public ushort NamespaceIndex { get { return m_namespaceIndex; } }

		public IdType IdType { get { return m_idType; } }

		public object Identifier { get { return m_identifier; } }

		public bool IsNullNodeId
		{
			get
			{
				if (m_namespaceIndex != 0) return false;
				switch (m_idType)
				{
					case IdType.Numeric: return (uint)m_identifier == 0;
					case IdType.String: return String.IsNullOrEmpty((string)m_identifier);
					case IdType.Guid: return (Guid)m_identifier == Guid.Empty;
					default: return m_identifier == null || ((byte[])m_identifier).Length == 0;
				}
			}
		}

		public string Format()
		{
			string id = FormatIdentifier(m_idType, m_identifier);
			return m_namespaceIndex == 0 ? id : "ns=" + m_namespaceIndex + ";" + id;
		}

		public override string ToString()
		{
			return Format();
		}

		/// <summary>
		/// Parses "[ns=n;]i=|s=|g=|b=value"; null or empty gives the null id.
		/// </summary>
		public static NodeId Parse(string text)
		{
			if (String.IsNullOrEmpty(text))
			{
				return Null;
			}

			ushort namespaceIndex = 0;
			string rest = text;
			if (rest.StartsWith("ns=", StringComparison.Ordinal))
			{
				int end = rest.IndexOf(';');
				if (end < 0 || !UInt16.TryParse(rest.Substring(3, end - 3), NumberStyles.None, CultureInfo.InvariantCulture, out namespaceIndex))
				{
					throw Invalid(text);
				}
				rest = rest.Substring(end + 1);
			}

			return ParseIdentifier(rest, namespaceIndex, text);
		}

		internal static NodeId ParseIdentifier(string rest, ushort namespaceIndex, string text)
		{
			if (rest.Length < 2 || rest[1] != '=')
			{
				throw Invalid(text);
			}

			string value = rest.Substring(2);
			switch (rest[0])
			{
				case 'i':
					uint number;
					if (!UInt32.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out number))
					{
						throw Invalid(text);
					}
					return new NodeId(number, namespaceIndex);
				case 's':
					return new NodeId(value, namespaceIndex);
				case 'g':
					Guid guid;
					if (!Guid.TryParse(value, out guid))
					{
						throw Invalid(text);
					}
					return new NodeId(guid, namespaceIndex);
				case 'b':
					try
					{
						return new NodeId(Convert.FromBase64String(value), namespaceIndex);
					}
					catch (FormatException)
					{
						throw Invalid(text);
					}
				default:
					throw Invalid(text);
			}
		}

		internal static string FormatIdentifier(IdType idType, object identifier)
		{
			switch (idType)
			{
				case IdType.Numeric: return "i=" + identifier;
				case IdType.String: return "s=" + identifier;
				case IdType.Guid: return "g=" + identifier;
				default: return "b=" + (identifier != null ? Convert.ToBase64String((byte[])identifier) : String.Empty);
			}
		}

		internal static ServiceResultException Invalid(string text)
		{
			return new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid node id: " + text);
		}

		/// <summary>
		/// Expands the id; a non-zero namespace index found in the table also carries its URI.
		/// </summary>
		public static ExpandedNodeId ToExpandedNodeId(NodeId nodeId, NamespaceTable namespaceTable)
		{
			if (nodeId == null)
			{
				return null;
			}

			string uri = null;
			if (nodeId.NamespaceIndex != 0 && namespaceTable != null)
			{
				uri = namespaceTable.GetString(nodeId.NamespaceIndex);
			}

			return new ExpandedNodeId(nodeId.Identifier, nodeId.NamespaceIndex, uri, 0);
		}

		public bool Equals(NodeId other)
		{
			if (ReferenceEquals(other, null)) return false;
			if (m_namespaceIndex != other.m_namespaceIndex || m_idType != other.m_idType) return false;
			if (m_idType == IdType.Opaque)
			{
				byte[] a = (byte[])m_identifier, b = (byte[])other.m_identifier;
				if (a == null || b == null) return a == b;
				if (a.Length != b.Length) return false;
				for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
				return true;
			}
			return Object.Equals(m_identifier, other.m_identifier);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as NodeId);
		}

		public override int GetHashCode()
		{
			return Format().GetHashCode();
		}

		public static bool operator ==(NodeId a, NodeId b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(NodeId a, NodeId b)
		{
			return !(a == b);
		}
	}

	/// <summary>
	/// A node id that may name its namespace by URI and its server by index.
	/// </summary>
	public partial class ExpandedNodeId : IEquatable<ExpandedNodeId>
	{
		private readonly NodeId m_nodeId;
		private readonly string m_namespaceUri;
		private readonly uint m_serverIndex;

		public static readonly ExpandedNodeId Null = new ExpandedNodeId(NodeId.Null);

		public ExpandedNodeId(NodeId nodeId)
		{
			m_nodeId = nodeId ?? NodeId.Null;
		}

		public ExpandedNodeId(object identifier, ushort namespaceIndex, string namespaceUri, uint serverIndex)
		{
			m_nodeId = new NodeId(identifier, namespaceIndex);
			m_namespaceUri = String.IsNullOrEmpty(namespaceUri) ? null : namespaceUri;
			m_serverIndex = serverIndex;
		}

		public ushort NamespaceIndex { get { return m_nodeId.NamespaceIndex; } }

		public IdType IdType { get { return m_nodeId.IdType; } }

		public object Identifier { get { return m_nodeId.Identifier; } }

		public string NamespaceUri { get { return m_namespaceUri; } }

		public uint ServerIndex { get { return m_serverIndex; } }

		public bool IsAbsolute { get { return m_namespaceUri != null || m_serverIndex > 0; } }

		/// <summary>
		/// Formats as "[svr=n;][nsu=uri;|ns=n;]i=|s=|g=|b=value".
		/// </summary>
		public string Format()
		{
			string text = String.Empty;
			if (m_serverIndex > 0)
			{
				text = "svr=" + m_serverIndex + ";";
			}
			if (m_namespaceUri != null)
			{
				return text + "nsu=" + m_namespaceUri.Replace("%", "%25").Replace(";", "%3B") + ";" + NodeId.FormatIdentifier(m_nodeId.IdType, m_nodeId.Identifier);
			}
			return text + m_nodeId.Format();
		}

		public override string ToString()
		{
			return Format();
		}

		public static ExpandedNodeId Parse(string text)
		{
			if (String.IsNullOrEmpty(text))
			{
				return Null;
			}

			uint serverIndex = 0;
			string rest = text;
			if (rest.StartsWith("svr=", StringComparison.Ordinal))
			{
				int end = rest.IndexOf(';');
				if (end < 0 || !UInt32.TryParse(rest.Substring(4, end - 4), NumberStyles.None, CultureInfo.InvariantCulture, out serverIndex))
				{
					throw NodeId.Invalid(text);
				}
				rest = rest.Substring(end + 1);
			}

			if (rest.StartsWith("nsu=", StringComparison.Ordinal))
			{
				// The URI runs up to the first ';'; a ';' inside it is written as %3B.
				int end = rest.IndexOf(';');
				if (end < 4)
				{
					throw NodeId.Invalid(text);
				}
				string uri = Uri.UnescapeDataString(rest.Substring(4, end - 4));
				NodeId id = NodeId.ParseIdentifier(rest.Substring(end + 1), 0, text);
				return new ExpandedNodeId(id.Identifier, 0, uri, serverIndex);
			}

			NodeId nodeId = NodeId.Parse(rest);
			return new ExpandedNodeId(nodeId.Identifier, nodeId.NamespaceIndex, null, serverIndex);
		}

		public bool Equals(ExpandedNodeId other)
		{
			return !ReferenceEquals(other, null) && m_nodeId.Equals(other.m_nodeId) &&
				m_namespaceUri == other.m_namespaceUri && m_serverIndex == other.m_serverIndex;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ExpandedNodeId);
		}

		public override int GetHashCode()
		{
			return Format().GetHashCode();
		}

		public static bool operator ==(ExpandedNodeId a, ExpandedNodeId b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(ExpandedNodeId a, ExpandedNodeId b)
		{
			return !(a == b);
		}
	}
}
