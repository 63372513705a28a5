// Stand-in for the OPC UA SDK's value and request types (no package registry serves that SDK).
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// A Guid as an OPC UA value.
	/// </summary>
	public partial struct Uuid
	{
		public Uuid(Guid guid)
		{
			Guid = guid;
		}

		public Guid Guid { get; private set; }

		public static implicit operator Uuid(Guid guid)
		{
			return new Uuid(guid);
		}

		public override string ToString()
		{
			return Guid.ToString();
		}
	}

	/// <summary>
	/// A structure value in its encodeable body.
	/// </summary>
	public partial class ExtensionObject
	{
		public ExtensionObject(object body)
		{
			Body = body;
		}

		public object Body { get; private set; }
	}

	/// <summary>
	/// A value with its status and timestamps.
	/// </summary>
	public partial class DataValue
	{
		public DataValue() : this(null) { }

		public DataValue(object value)
		{
			Value = value;
			StatusCode = new StatusCode();
		}

		public object Value { get; set; }

		public StatusCode StatusCode { get; set; }

		public DateTime SourceTimestamp { get; set; }

		public DateTime ServerTimestamp { get; set; }
	}

	/// <summary>
	/// A value of any built-in type.
	/// </summary>
	public partial class Variant
	{
		public Variant(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }

		public override string ToString()
		{
			return Value != null ? Value.ToString() : String.Empty;
		}
	}

	/// <summary>
	/// Diagnostics returned with a result; the ints index the response's string table.
	/// </summary>
	public partial class DiagnosticInfo
	{
		public DiagnosticInfo()
		{
			NamespaceUri = SymbolicId = Locale = LocalizedText = -1;
			InnerStatusCode = new StatusCode();
		}

		public int NamespaceUri { get; set; }

		public int SymbolicId { get; set; }

		public int Locale { get; set; }

		public int LocalizedText { get; set; }

		public string AdditionalInfo { get; set; }

		public StatusCode InnerStatusCode { get; set; }

		public DiagnosticInfo InnerDiagnosticInfo { get; set; }

		public override string ToString()
		{
			return String.Format("{0} {1}", InnerStatusCode, AdditionalInfo).Trim();
		}
	}

	/// <summary>
	/// Maps data type ids to the system types of structures and enumerations. The stand-in
	/// servers define no data types of their own, so the factory is always the empty one.
	/// </summary>
	public partial class EncodeableFactory
	{
		public Type GetSystemType(ExpandedNodeId typeId)
		{
			return null;
		}

		public Type GetEnumeratedType(ExpandedNodeId typeId)
		{
			return null;
		}

		internal Type GetEnumeratedType(XmlQualifiedName typeName)
		{
			return null;
		}
	}

	/// <summary>
	/// An enumeration value with its type name and the names of all its values.
	/// </summary>
	public partial class EnumValue : ICloneable
	{
		private Dictionary<int, string> m_names = new Dictionary<int, string>();
		private int m_value;

		public EnumValue() { }

		public EnumValue(string typeName, int value, string valueString)
		{
			TypeName = typeName;
			m_value = value;
			ValueString = valueString;
			if (valueString != null)
			{
				m_names[value] = valueString;
			}
		}

		public EnumValue(Type type)
		{
			Initialize(type);
		}

		public EnumValue(ExpandedNodeId typeId, EncodeableFactory factory)
		{
			Type type = factory.GetEnumeratedType(typeId);
			if (type != null)
			{
				Initialize(type);
			}
			else
			{
				TypeName = typeId.ToString();
			}
		}

		public EnumValue(XmlQualifiedName typeName, EncodeableFactory factory)
		{
			Type type = factory.GetEnumeratedType(typeName);
			if (type != null)
			{
				Initialize(type);
			}
			else
			{
				TypeName = typeName.Name;
			}
		}

		/// <summary>
		/// Takes the names of the enum; the value starts at its first member.
		/// </summary>
		private void Initialize(Type type)
		{
			if (type == null || !type.IsEnum)
			{
				throw new ArgumentException("An enumeration type is required", "type");
			}
			TypeName = type.Name;
			foreach (object value in Enum.GetValues(type))
			{
				int number = Convert.ToInt32(value);
				if (!m_names.ContainsKey(number))
				{
					m_names[number] = Enum.GetName(type, value);
				}
			}
			foreach (int number in m_names.Keys)
			{
				Value = number;
				break;
			}
		}

		public string TypeName { get; private set; }

		/// <summary>
		/// Setting a value of the type also sets its name.
		/// </summary>
		public int Value
		{
			get { return m_value; }
			set
			{
				m_value = value;
				string name;
				if (m_names.TryGetValue(value, out name))
				{
					ValueString = name;
				}
			}
		}

		public string ValueString { get; set; }

		public IEnumerable<string> ValueStrings
		{
			get { return m_names.Values; }
		}

		public object Clone()
		{
			EnumValue copy = (EnumValue)MemberwiseClone();
			copy.m_names = new Dictionary<int, string>(m_names);
			return copy;
		}
	}

	/// <summary>
	/// A field of a structure type.
	/// </summary>
	public partial class StructuredField
	{
		public StructuredField(string name, Type type)
		{
			Name = name;
			InnerType = type != null && type.IsArray ? type.GetElementType() : type;
			TypeName = InnerType != null ? new XmlQualifiedName(InnerType.Name, InnerType.Namespace) : null;
		}

		/// <summary>
		/// The type is looked up among the System types by the name, e.g. "Int32".
		/// </summary>
		public StructuredField(string name, XmlQualifiedName typeName, bool isArray)
		{
			Name = name;
			TypeName = typeName;
			IsArray = isArray;
			InnerType = typeName != null ? Type.GetType("System." + typeName.Name) : null;
		}

		public string Name { get; private set; }

		public XmlQualifiedName TypeName { get; private set; }

		public Type InnerType { get; private set; }

		public bool IsArray { get; private set; }
	}

	/// <summary>
	/// Selects an event field by type definition and browse path.
	/// </summary>
	public partial class SimpleAttributeOperand
	{
		public SimpleAttributeOperand()
		{
			BrowsePath = new List<QualifiedName>();
		}

		public SimpleAttributeOperand(NodeId typeDefinitionId, QualifiedName browseName) : this()
		{
			TypeDefinitionId = typeDefinitionId;
			BrowsePath.Add(browseName);
		}

		public NodeId TypeDefinitionId { get; set; }

		public List<QualifiedName> BrowsePath { get; private set; }
	}

	/// <summary>
	/// Base of the monitored item filters.
	/// </summary>
	public abstract partial class MonitoringFilter
	{
	}

	public enum DataChangeTrigger
	{
		Status = 0,
		StatusValue = 1,
		StatusValueTimestamp = 2,
	}

	/// <summary>
	/// Filters data changes by trigger and deadband.
	/// </summary>
	public partial class DataChangeFilter : MonitoringFilter
	{
		public DataChangeTrigger Trigger { get; set; }

		public uint DeadbandType { get; set; }

		public double DeadbandValue { get; set; }

		public override string ToString()
		{
			return String.Format("Trigger={0}, DeadbandType={1}, DeadbandValue={2}", Trigger, DeadbandType, DeadbandValue);
		}
	}

	/// <summary>
	/// Selects the fields of events.
	/// </summary>
	public partial class EventFilter : MonitoringFilter
	{
		public EventFilter()
		{
			SelectClauses = new List<SimpleAttributeOperand>();
		}

		public List<SimpleAttributeOperand> SelectClauses { get; private set; }
	}

	/// <summary>
	/// The publish message a notification came in.
	/// </summary>
	public partial class NotificationMessage
	{
		public uint SequenceNumber { get; set; }
	}

	/// <summary>
	/// One data change of a monitored item.
	/// </summary>
	public partial class MonitoredItemNotification
	{
		public uint ClientHandle { get; set; }

		public DataValue Value { get; set; }

		public NotificationMessage Message { get; set; }
	}

	public partial class ReadValueId
	{
		public ReadValueId()
		{
			AttributeId = 13;
		}

		public NodeId NodeId { get; set; }

		public uint AttributeId { get; set; }

		public string IndexRange { get; set; }
	}

	public partial class WriteValue
	{
		public WriteValue()
		{
			AttributeId = 13;
		}

		public NodeId NodeId { get; set; }

		public uint AttributeId { get; set; }

		public string IndexRange { get; set; }

		public DataValue Value { get; set; }
	}

	/// <summary>
	/// A reference returned by browsing.
	/// </summary>
	public partial class ReferenceDescription
	{
		public ReferenceDescription()
		{
			IsForward = true;
		}

		public NodeId ReferenceTypeId { get; set; }

		public bool IsForward { get; set; }

		public ExpandedNodeId NodeId { get; set; }

		public QualifiedName BrowseName { get; set; }

		public LocalizedText DisplayName { get; set; }

		public NodeClass NodeClass { get; set; }

		public ExpandedNodeId TypeDefinition { get; set; }
	}

	/// <summary>
	/// Base of the nodes read from a server.
	/// </summary>
	public partial class Node
	{
	}

	public partial class ObjectTypeNode : Node
	{
		public bool IsAbstract { get; set; }
	}

	public partial class ReferenceTypeNode : Node
	{
		public bool IsAbstract { get; set; }

		public LocalizedText InverseName { get; set; }

		public bool Symmetric { get; set; }
	}

	/// <summary>
	/// A method argument.
	/// </summary>
	public partial class Argument
	{
		public Argument()
		{
			ValueRank = -1;
		}

		public Argument(string name, NodeId dataType, int valueRank, string description)
		{
			Name = name;
			DataType = dataType;
			ValueRank = valueRank;
			Description = description != null ? new LocalizedText(description) : null;
		}

		public string Name { get; set; }

		public NodeId DataType { get; set; }

		public int ValueRank { get; set; }

		public LocalizedText Description { get; set; }

		public object Value { get; set; }
	}

	public partial class X509IdentityToken
	{
		public X509Certificate2 Certificate { get; set; }
	}

	/// <summary>
	/// The user identity a session is activated with.
	/// </summary>
	public partial class UserIdentity
	{
		public UserIdentity()
		{
			TokenType = UserTokenType.Anonymous;
		}

		public UserIdentity(string userName, string password)
		{
			TokenType = UserTokenType.UserName;
			UserName = userName;
			Password = password;
		}

		public UserIdentity(X509IdentityToken token)
		{
			TokenType = UserTokenType.Certificate;
			Certificate = token.Certificate;
		}

		public UserTokenType TokenType { get; private set; }

		public string UserName { get; private set; }

		public string Password { get; private set; }

		public X509Certificate2 Certificate { get; private set; }
	}
}
