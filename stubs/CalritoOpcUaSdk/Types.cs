// Stand-in for the OPC UA SDK's built-in types, well-known ids and standard enumerations (no package registry serves that SDK).
using System;
using System.Xml;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// The built-in types; the numbers equal the data type ids in namespace 0.
	/// </summary>
	public enum BuiltInType
	{
		Null = 0, Boolean = 1, SByte = 2, Byte = 3, Int16 = 4, UInt16 = 5, Int32 = 6, UInt32 = 7, Int64 = 8, UInt64 = 9,
		Float = 10, Double = 11, String = 12, DateTime = 13, Guid = 14, ByteString = 15, XmlElement = 16, NodeId = 17,
		ExpandedNodeId = 18, StatusCode = 19, QualifiedName = 20, LocalizedText = 21, ExtensionObject = 22, DataValue = 23,
		Variant = 24, DiagnosticInfo = 25, Number = 26, Integer = 27, UInteger = 28, Enumeration = 29,
	}

	/// <summary>
	/// Maps data types to system types and default values.
	/// </summary>
	public static partial class TypeInfo
	{
		private static readonly Type[] s_systemTypes =
		{
			null, typeof(bool), typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint),
			typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(string), typeof(DateTime), typeof(Uuid),
			typeof(byte[]), typeof(XmlElement), typeof(NodeId), typeof(ExpandedNodeId), typeof(StatusCode),
			typeof(QualifiedName), typeof(LocalizedText), typeof(ExtensionObject), typeof(DataValue), typeof(Variant),
			typeof(DiagnosticInfo),
		};

		/// <summary>
		/// Built-in data types map to their system types; other ids are looked up in the factory.
		/// </summary>
		public static Type GetSystemType(NodeId dataTypeId, EncodeableFactory factory)
		{
			if (dataTypeId == null)
			{
				return null;
			}

			BuiltInType builtInType = GetBuiltInType(dataTypeId);
			if (builtInType != BuiltInType.Null && (int)builtInType < s_systemTypes.Length)
			{
				return s_systemTypes[(int)builtInType];
			}

			if (factory == null)
			{
				return null;
			}

			ExpandedNodeId typeId = new ExpandedNodeId(dataTypeId);
			return factory.GetSystemType(typeId) ?? factory.GetEnumeratedType(typeId);
		}

		public static object GetDefaultValue(BuiltInType type)
		{
			switch (type)
			{
				case BuiltInType.Boolean: return false;
				case BuiltInType.SByte: return (sbyte)0;
				case BuiltInType.Byte: return (byte)0;
				case BuiltInType.Int16: return (short)0;
				case BuiltInType.UInt16: return (ushort)0;
				case BuiltInType.Int32: return 0;
				case BuiltInType.UInt32: return 0u;
				case BuiltInType.Int64: return 0L;
				case BuiltInType.UInt64: return 0UL;
				case BuiltInType.Float: return 0f;
				case BuiltInType.Double: return 0d;
				case BuiltInType.DateTime: return DateTime.MinValue;
				case BuiltInType.Guid: return new Uuid(Guid.Empty);
				case BuiltInType.NodeId: return NodeId.Null;
				case BuiltInType.ExpandedNodeId: return ExpandedNodeId.Null;
				case BuiltInType.StatusCode: return new StatusCode();
				case BuiltInType.QualifiedName: return new QualifiedName(null);
				case BuiltInType.LocalizedText: return new LocalizedText(null);
				case BuiltInType.Enumeration: return 0;
				default: return null;
			}
		}

		/// <summary>
		/// Walks up the type tree to the first built-in type; Null when there is none.
		/// </summary>
		public static BuiltInType GetBuiltInType(NodeId dataTypeId, TypeTable typeTree)
		{
			NodeId current = dataTypeId;
			for (int depth = 0; current != null && depth < 64; depth++)
			{
				BuiltInType builtInType = GetBuiltInType(current);
				if (builtInType != BuiltInType.Null)
				{
					return builtInType;
				}
				if (typeTree == null)
				{
					break;
				}
				current = typeTree.FindSuperType(current);
			}
			return BuiltInType.Null;
		}

		private static BuiltInType GetBuiltInType(NodeId dataTypeId)
		{
			if (dataTypeId.NamespaceIndex == 0 && dataTypeId.IdType == IdType.Numeric)
			{
				uint id = (uint)dataTypeId.Identifier;
				if (id >= 1 && id <= (uint)BuiltInType.Enumeration)
				{
					return (BuiltInType)id;
				}
			}
			return BuiltInType.Null;
		}
	}

	/// <summary>
	/// Well-known data type ids (namespace 0).
	/// </summary>
	public static partial class DataTypeIds
	{
		public static readonly NodeId NamingRuleType = new NodeId(120u);
		public static readonly NodeId IdType = new NodeId(256u);
		public static readonly NodeId NodeClass = new NodeId(257u);
		public static readonly NodeId MessageSecurityMode = new NodeId(302u);
		public static readonly NodeId UserTokenType = new NodeId(303u);
		public static readonly NodeId ApplicationType = new NodeId(307u);
		public static readonly NodeId SecurityTokenRequestType = new NodeId(315u);
		public static readonly NodeId ComplianceLevel = new NodeId(334u);
		public static readonly NodeId AttributeWriteMask = new NodeId(347u);
		public static readonly NodeId NodeAttributesMask = new NodeId(348u);
		public static readonly NodeId FilterOperator = new NodeId(576u);
		public static readonly NodeId RedundancySupport = new NodeId(851u);
		public static readonly NodeId ServerState = new NodeId(852u);
		public static readonly NodeId ExceptionDeviationFormat = new NodeId(890u);
		public static readonly NodeId HistoryUpdateType = new NodeId(11234u);
		public static readonly NodeId PerformUpdateType = new NodeId(11293u);
		public static readonly NodeId OpenFileMode = new NodeId(11939u);
		public static readonly NodeId AxisScaleEnumeration = new NodeId(12077u);
	}

	/// <summary>
	/// Well-known variable ids (namespace 0).
	/// </summary>
	public static partial class VariableIds
	{
		public static readonly NodeId Server_ServiceLevel = new NodeId(2267u);
	}

	public enum NodeClass { Unspecified = 0, Object = 1, Variable = 2, Method = 4, ObjectType = 8, VariableType = 16, ReferenceType = 32, DataType = 64, View = 128 }

	public enum ApplicationType { Server = 0, Client = 1, ClientAndServer = 2, DiscoveryServer = 3 }

	public enum MessageSecurityMode { Invalid = 0, None = 1, Sign = 2, SignAndEncrypt = 3 }

	public enum UserTokenType { Anonymous = 0, UserName = 1, Certificate = 2, IssuedToken = 3 }

	public enum NamingRuleType { Mandatory = 1, Optional = 2, Constraint = 3 }

	public enum SecurityTokenRequestType { Issue = 0, Renew = 1 }

	public enum ComplianceLevel { Untested = 0, Partial = 1, SelfTested = 2, Certified = 3 }

	/// <summary>
	/// Unlike the OPC UA standard, which defines further bits after DataType, such as Description
	/// (32) and DisplayName (64), this stub's mask stops at DataType (16).
	/// </summary>
	[Flags]
	public enum AttributeWriteMask : uint { None = 0, AccessLevel = 1, ArrayDimensions = 2, BrowseName = 4, ContainsNoLoops = 8, DataType = 16 }

	/// <summary>
	/// Unlike the OPC UA standard, which defines further bits after DataType, such as Description
	/// (32) and DisplayName (64), this stub's mask stops at DataType (16).
	/// </summary>
	[Flags]
	public enum NodeAttributesMask : uint { None = 0, AccessLevel = 1, ArrayDimensions = 2, BrowseName = 4, ContainsNoLoops = 8, DataType = 16 }

	/// <summary>
	/// Unlike the OPC UA standard, which goes on after Not with operators such as Between, InList,
	/// And and Or, this stub ends at Not (7).
	/// </summary>
	public enum FilterOperator { Equals = 0, IsNull = 1, GreaterThan = 2, LessThan = 3, GreaterThanOrEqual = 4, LessThanOrEqual = 5, Like = 6, Not = 7 }

	public enum RedundancySupport { None = 0, Cold = 1, Warm = 2, Hot = 3, Transparent = 4, HotAndMirrored = 5 }

	public enum ServerState { Running = 0, Failed = 1, NoConfiguration = 2, Suspended = 3, Shutdown = 4, Test = 5, CommunicationFault = 6, Unknown = 7 }

	public enum ExceptionDeviationFormat { AbsoluteValue = 0, PercentOfValue = 1, PercentOfRange = 2, PercentOfEURange = 3, Unknown = 4 }

	public enum HistoryUpdateType { Insert = 1, Replace = 2, Update = 3, Delete = 4 }

	public enum PerformUpdateType { Insert = 1, Replace = 2, Update = 3, Remove = 4 }

	[Flags]
	public enum OpenFileMode { Read = 1, Write = 2, EraseExisting = 4, Append = 8 }

	public enum AxisScaleEnumeration { Linear = 0, Log = 1, Ln = 2 }

	public enum LicenseFeature { Client = 0, Server = 1 }

	public enum TraceLevel { Debug = 0, Information = 1, Warning = 2, Error = 3, Fatal = 4 }
}
