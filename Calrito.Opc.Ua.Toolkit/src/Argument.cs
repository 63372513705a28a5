/*
 * Wraps an SDK argument so callers work with toolkit types, and offers static helpers for
 * method-call values. Each instance property reads and writes through the wrapped SDK argument.
 * DataType and Description keep cached toolkit wrappers, and a ValueHolder converts the value in
 * both directions. GetSystemType maps a data type id to a .NET type, first through the SDK and
 * then through a fixed list of enumerations. GetDefaultValueForDatatype uses that mapping and the
 * session's type data to build an empty scalar or array. Parse turns text into a typed value, and
 * GetUnderlyingValue turns toolkit wrapper values into their SDK forms.
 */
using System;
using System.ComponentModel;
using System.Xml;

using Calrito.Opc.Ua.Toolkit.Client;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// An argument to a method.
	/// </summary>
	public class Argument
	{
		/// <summary>
		/// XML loaded into a fresh document so that XmlElement-typed arguments get a real, empty
		/// element (named Null) as their default instead of no value.
		/// </summary>
		private const string NullXml = "<Null/>";

		/// <summary>
		/// Holds the real state of the argument and is set once by each constructor. The 'internal'
		/// constructor keeps the caller's SDK object as it is, so changes made through the
		/// properties appear on it.
		/// </summary>
		private Sdk.Argument m_Wrapped;
		/// <summary>
		/// A toolkit wrapper around Wrapped.DataType, kept so that repeated reads return the same
		/// instance while the SDK value stays the same.
		/// </summary>
		private NodeId m_dataType;
		/// <summary>
		/// A cached toolkit wrapper around Wrapped.Description, refreshed by the same rule as
		/// m_dataType.
		/// </summary>
		private LocalizedText m_description;
		/// <summary>
		/// Converts between the toolkit form of Value and the SDK form. It is built from the SDK
		/// value at construction, so the Value getter reads from the holder and not from m_Wrapped.
		/// </summary>
		private ValueHolder m_holder;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Argument()
		{
			m_Wrapped = new Sdk.Argument();
			// Builds the holder from the new SDK argument's value, so Value starts out matching
			// it.
			m_holder = new ValueHolder(m_Wrapped.Value);
		}

		/// <summary>
		/// Create new argument from given SDK-argument.
		/// </summary>
		/// <param name="argument">The SDK-argument.</param>
		internal Argument(Sdk.Argument argument)
		{
			m_Wrapped = argument;
			m_holder = new ValueHolder(m_Wrapped.Value);
		}

		/// <summary>
		/// A description of the arguments.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="dataType">The data type.</param>
		/// <param name="valueRank">The value rank.</param>
		/// <param name="description">The description.</param>
		public Argument(string name, NodeId dataType, int valueRank, string description)
		{
			// Checked here because dataType.Wrapped is read while building the SDK argument,
			// before any other use.
			if (dataType == null)
			{
				throw new ArgumentNullException("dataType");
			}

			m_Wrapped = new Sdk.Argument(name, dataType.Wrapped, valueRank, description);
			m_holder = new ValueHolder(m_Wrapped.Value);
		}

		/// <summary>
		/// The name of the parameter.
		/// </summary>
		public String Name
		{
			get
			{
				return Wrapped.Name;
			}

			set
			{
				Wrapped.Name = value;
			}
		}

		/// <summary>
		/// The built-in data type of the parameter.
		/// </summary>
		public NodeId DataType
		{
			get
			{
				// Rebuilds the cache when the cached wrapper no longer matches Wrapped.DataType
				// (for example after the SDK object was changed directly), or when nothing is
				// cached yet but the SDK holds a data type.
				if ((m_dataType != null && Wrapped != null && m_dataType.Wrapped != Wrapped.DataType) ||
					(m_dataType == null && Wrapped != null && Wrapped.DataType != null))
				{
					m_dataType = new NodeId(Wrapped.DataType);
				}

				return m_dataType;
			}
			set
			{
				m_dataType = value;
				// Stores the wrapper and its SDK id together, so the getter's comparison finds a
				// match and returns this same instance. A null value clears both.
				Wrapped.DataType = value == null ? null : value.Wrapped;
			}
		}

		/// <summary>
		/// Whether the parameter is a scalar or an array.
		/// </summary>
		public ValueRanks ValueRank
		{
			get
			{
				// A plain cast, so an SDK rank with no named ValueRanks member still comes through
				// as its number.
				return (ValueRanks)Wrapped.ValueRank;
			}
			set
			{
				Wrapped.ValueRank = (int)value;
			}
		}

		/// <summary>
		/// A localized description of the parameter.
		/// </summary>
		public LocalizedText Description
		{
			get
			{
				// Uses the same refresh rule as DataType: rebuild on a mismatch with
				// Wrapped.Description, or when nothing is cached but the SDK has a description.
				if ((m_description != null && Wrapped != null && m_description.Wrapped != Wrapped.Description) ||
					(m_description == null && Wrapped != null && Wrapped.Description != null))
				{
					m_description = new LocalizedText(Wrapped.Description);
				}

				return m_description;
			}
			set
			{
				m_description = value;
				// Keeps the cache and the SDK description in step, so the getter can reuse this
				// wrapper.
				Wrapped.Description = value == null ? null : value.Wrapped;
			}
		}

		/// <summary>
		/// Set or Get the value of the argument.
		/// </summary>
		public object Value
		{
			get
			{
				return m_holder.Value;
			}
			set
			{
				m_holder.Value = value;
				// Writes the holder's converted SDK form back, so the wrapped argument sent to the
				// SDK carries the new value too.
				m_Wrapped.Value = m_holder.Wrapped;
			}
		}

		/// <summary>
		/// Gets the wrapped SDK-argument.
		/// </summary>
		internal Sdk.Argument Wrapped
		{
			get
			{
				return m_Wrapped;
			}
		}
        
		/// <summary>
		/// Gets the system type for the data type of an argument.
		/// </summary>
		/// <param name="dataTypeId">The data type id of the argument.</param>
		/// <param name="factory">The encodeable factory.</param>
		/// <returns>
		/// The system type.
		/// </returns>
		public static Type GetSystemType(NodeId dataTypeId, EncodeableFactory factory)
		{
			if (dataTypeId == null)
			{
				throw new ArgumentNullException("dataTypeId");
			}
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			// The SDK lookup, which can use the types registered in the factory, is tried first.
			// The list below is consulted only when it finds nothing.
			Type dataType = Sdk.TypeInfo.GetSystemType(dataTypeId.Wrapped, factory.Wrapped);

			// nothing more to do if a type was found.
			if (dataType != null)
			{
				return dataType;
			}

			// must use hard coded defaults for some well known cases.

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.IdType)
			{
				// Each check compares the id with one well-known enumeration id, and the first
				// match returns the SDK enum type.
				return typeof(Sdk.IdType);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.NamingRuleType)
			{
				return typeof(Sdk.NamingRuleType);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.NodeClass)
			{
				return typeof(Sdk.NodeClass);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.MessageSecurityMode)
			{
				return typeof(Sdk.MessageSecurityMode);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.UserTokenType)
			{
				return typeof(Sdk.UserTokenType);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.ApplicationType)
			{
				return typeof(Sdk.ApplicationType);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.SecurityTokenRequestType)
			{
				return typeof(Sdk.SecurityTokenRequestType);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.ComplianceLevel)
			{
				return typeof(Sdk.ComplianceLevel);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.AttributeWriteMask)
			{
				return typeof(Sdk.AttributeWriteMask);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.NodeAttributesMask)
			{
				return typeof(Sdk.NodeAttributesMask);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.FilterOperator)
			{
				return typeof(Sdk.FilterOperator);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.RedundancySupport)
			{
				return typeof(Sdk.RedundancySupport);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.ServerState)
			{
				return typeof(Sdk.ServerState);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.ExceptionDeviationFormat)
			{
				return typeof(Sdk.ExceptionDeviationFormat);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.HistoryUpdateType)
			{
				return typeof(Sdk.HistoryUpdateType);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.PerformUpdateType)
			{
				return typeof(Sdk.PerformUpdateType);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.OpenFileMode)
			{
				return typeof(Sdk.OpenFileMode);
			}

			if (dataTypeId.Wrapped == Sdk.DataTypeIds.AxisScaleEnumeration)
			{
				return typeof(Sdk.AxisScaleEnumeration);
			}

			// Neither the SDK nor the fixed list knows this id. The array branch of
			// GetDefaultValueForDatatype then tries the session factory's structure and
			// enumeration types.
			return null;
		}

		/// <summary>
		/// Returns a default value for the type.
		/// </summary>
		/// <param name="dataType">The Data type of the argument.</param>
		/// <param name="valueRank">The value rank of the argument.</param>
		/// <param name="session">The session.</param>
		/// <returns>The default value.</returns>
		public static Object GetDefaultValueForDatatype(NodeId dataType, ValueRanks valueRank, Client.Session session)
		{
			if (dataType == null)
			{
				throw new ArgumentNullException("dataType");
			}
			// The session is required here even though the scalar branch below can finish for
			// standard ids without using it.
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			// use hard coded defaults for standard types.
			if (valueRank < ValueRanks.OneOrMoreDimensions)
			{
				// Stays Null unless the server lookup below resolves a type. If it stays Null,
				// control reaches the final return null.
				Sdk.BuiltInType builtInType = Sdk.BuiltInType.Null;

				// Only numeric ids in namespace 0 are standard ids that can be compared with the
				// DataTypes constants. Any other id goes straight to the server lookup.
				if (dataType != null && dataType.IdType == IdType.Numeric && dataType.NamespaceIndex == 0)
				{
					// The cast relies on the Numeric id type checked above.
					uint numericId = (uint)dataType.Identifier;

					// use Identifiers to look up the data type.
					if (numericId <= DataTypes.DiagnosticInfo)
					{
						// Standard ids up to DiagnosticInfo are the built-in type ids, so the
						// default case can cast the id to BuiltInType. String, XmlElement and
						// ByteString get empty non-null values instead.
						switch (numericId)
						{
							case DataTypes.String:
								{
									return string.Empty;
								}

							case DataTypes.XmlElement:
								{
									XmlDocument document = new XmlDocument();
									document.InnerXml = NullXml;
									return document.DocumentElement;
								}

							case DataTypes.ByteString:
								{
									return new byte[0];
								}

							default:
								{
									return Sdk.TypeInfo.GetDefaultValue((Sdk.BuiltInType)numericId);
								}
						}
					}

					// check for builtin subtypes.
					switch (numericId)
					{
						// These are standard subtypes with ids above DiagnosticInfo. Each maps to
						// the zero value of its base .NET type, for example Duration gives 0.0 as
						// a Double. Any other id falls through to the server lookup.
						case DataTypes.Number:
						case DataTypes.Duration:
							{
								return (Double)0;
							}

						case DataTypes.Date:
						case DataTypes.UtcTime:
							{
								return DateTime.MinValue;
							}

						case DataTypes.IntegerId:
						case DataTypes.Counter:
							{
								return (UInt32)0;
							}

						case DataTypes.UInteger:
							{
								return (UInt64)0;
							}

						case DataTypes.Integer:
							{
								return (Int64)0;
							}

						case DataTypes.IdType:
						case DataTypes.NodeClass:
						case DataTypes.Enumeration:
							{
								// IdType, NodeClass and Enumeration give a plain int 0, not an
								// EnumValue.
								return 0;
							}
					}
				}

				// lookup structural types and enumerations from the server.
				if (session != null && session.CoreSession != null)
				{
					// Asks the session's type tree which built-in type this data type resolves to.
					// Null means it is unknown, and the method then returns null.
					builtInType = Sdk.TypeInfo.GetBuiltInType(dataType.Wrapped, session.CoreSession.TypeTree);

					if (builtInType != Sdk.BuiltInType.Null)
					{
						if (builtInType == Sdk.BuiltInType.String)
						{
							return string.Empty;
						}

						if (builtInType == Sdk.BuiltInType.XmlElement)
						{
							XmlDocument document = new XmlDocument();
							document.InnerXml = NullXml;
							return document.DocumentElement;
						}

						if (builtInType == Sdk.BuiltInType.ByteString)
						{
							return new byte[0];
						}

						if (builtInType == Sdk.BuiltInType.Enumeration)
						{
							// An enumeration defined on the server gets an EnumValue bound to this
							// type and the session factory.
							return new EnumValue(new ExpandedNodeId(dataType), session.Factory);
						}

						if (builtInType == Sdk.BuiltInType.ExtensionObject)
						{
							// A structure gets a StructuredValue whose id is expanded with the
							// session's namespace URIs, so the factory can find its encoding.
							return new StructuredValue(
								NodeId.ToExpandedNodeId(dataType, session.NamespaceUris),
								session.Factory);
						}

						return Sdk.TypeInfo.GetDefaultValue(builtInType);
					}
				}
			}
			else if (session.CoreSession != null)
			{
				// Array path. The element type comes from GetSystemType; failing that, a type
				// known to the factory becomes StructuredValue, an enumerated type becomes
				// EnumValue, and anything else yields null.
				Type systemType = GetSystemType(dataType, session.Factory);

				if (systemType == null)
				{
					Sdk.ExpandedNodeId expandedDataTypeId = Sdk.NodeId.ToExpandedNodeId(dataType.Wrapped, session.CoreSession.NamespaceUris);

					if (session.CoreSession.Factory.GetSystemType(expandedDataTypeId) != null)
					{
						systemType = typeof(StructuredValue);
					}
					else if (session.CoreSession.Factory.GetEnumeratedType(new ExpandedNodeId(dataType).Wrapped) != null)
					{
						systemType = typeof(EnumValue);
					}
					else
					{
						return null;
					}
				}

				Array value;

				try
				{
					// OneOrMoreDimensions has no fixed count, so it is treated as one dimension,
					// giving the positive rank needed below.
					if (valueRank == ValueRanks.OneOrMoreDimensions)
					{
						valueRank = ValueRanks.OneDimension;
					}

					// new int[rank] gives rank lengths that are all zero, so the array is empty
					// with that many dimensions. For example, rank 2 gives a 0-by-0 array of
					// systemType.
					value = Array.CreateInstance(systemType, new int[(int)valueRank]);
				}
				catch (Exception exception)
				{
					// A failure to create the array is logged and turned into a null result, not
					// thrown to the caller.
					Application.Log(
						TraceLevels.Error,
						TraceMasks.ClientAPI,
						"Argument.GetDefaultValueForDatatype",
						exception.Message,
						exception);

					value = null;
				}

				return value;
			}

			// Reached when the core session is missing, or when the scalar lookup gave no built-in
			// type.
			return null;
		}

		/// <summary>
		/// Parses the value.
		/// </summary>
		/// <param name="value">The value as a string.</param>
		/// <param name="type">The parse type.</param>
		/// <returns>The parsed object.</returns>
		public static object Parse(string value, Type type)
		{
			// A null type gives null without reading value.
			if (type != null)
			{
				if (type == typeof(System.Xml.XmlElement))
				{
					System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
					// With no resolver, external DTDs and entities are not fetched while loading.
					// Malformed text makes LoadXml throw.
					doc.XmlResolver = null;
					doc.LoadXml(value);
					return doc.DocumentElement;
				}

				if (type == typeof(Sdk.NodeId))
				{
					// The SDK NodeId has its own text syntax, so the SDK parser handles it and not
					// a TypeConverter.
					return Sdk.NodeId.Parse(value);
				}

				TypeConverter converter = TypeDescriptor.GetConverter(type);

				// Text the converter cannot turn into the type makes this call throw. The
				// exception reaches the caller.
				return converter.ConvertFromString(value);
			}

			return null;
		}

		/// <summary>
		/// Tests the value against each toolkit wrapper type, and its array, in turn, and the first
		/// match wins. A scalar becomes its SDK object, and an array becomes a new array of the
		/// same length converted element by element. Null or any other type is returned unchanged.
		/// </summary>
		internal static object GetUnderlyingValue(object wrappedValue)
		{
			{
				// Guid arrays are rebuilt as Sdk.Uuid arrays, with each element assigned through
				// the conversion from Guid.
				Guid[] unwrappedValue = wrappedValue as Guid[];
				if (unwrappedValue != null)
				{
					Sdk.Uuid[] wrappedArray = new Sdk.Uuid[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
					{
						wrappedArray[idx] = unwrappedValue[idx];
					}
					return wrappedArray;
				}
			}

			{
				// Each scalar wrapper gives back the SDK object it holds, with no copy made here.
				LocalizedText unwrappedValue = wrappedValue as LocalizedText;
				if (unwrappedValue != null)
					return unwrappedValue.Wrapped;
			}

			{
				LocalizedText[] unwrappedValue = wrappedValue as LocalizedText[];
				if (unwrappedValue != null)
				{
					Sdk.LocalizedText[] wrappedArray = new Sdk.LocalizedText[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = unwrappedValue[idx].Wrapped;
					return wrappedArray;
				}
			}

			{
				QualifiedName unwrappedValue = wrappedValue as QualifiedName;
				if (unwrappedValue != null)
					return unwrappedValue.Wrapped;
			}

			{
				QualifiedName[] unwrappedValue = wrappedValue as QualifiedName[];
				if (unwrappedValue != null)
				{
					Sdk.QualifiedName[] wrappedArray = new Sdk.QualifiedName[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = unwrappedValue[idx].Wrapped;
					return wrappedArray;
				}
			}

			{
				NodeId unwrappedValue = wrappedValue as NodeId;
				if (unwrappedValue != null)
					return unwrappedValue.Wrapped;
			}

			{
				NodeId[] unwrappedValue = wrappedValue as NodeId[];
				if (unwrappedValue != null)
				{
					Sdk.NodeId[] wrappedArray = new Sdk.NodeId[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = unwrappedValue[idx].Wrapped;
					return wrappedArray;
				}
			}

			{
				ExpandedNodeId unwrappedValue = wrappedValue as ExpandedNodeId;
				if (unwrappedValue != null)
					return unwrappedValue.Wrapped;
			}

			{
				ExpandedNodeId[] unwrappedValue = wrappedValue as ExpandedNodeId[];
				if (unwrappedValue != null)
				{
					Sdk.ExpandedNodeId[] wrappedArray = new Sdk.ExpandedNodeId[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = unwrappedValue[idx].Wrapped;
					return wrappedArray;
				}
			}

			{
				DataValue unwrappedValue = wrappedValue as DataValue;
				if (unwrappedValue != null)
					return unwrappedValue.Wrapped;
			}

			{
				DataValue[] unwrappedValue = wrappedValue as DataValue[];
				if (unwrappedValue != null)
				{
					Sdk.DataValue[] wrappedArray = new Sdk.DataValue[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = unwrappedValue[idx].Wrapped;
					return wrappedArray;
				}
			}

			{
				Variant unwrappedValue = wrappedValue as Variant;
				if (unwrappedValue != null)
					return unwrappedValue.Wrapped;
			}

			{
				Variant[] unwrappedValue = wrappedValue as Variant[];
				if (unwrappedValue != null)
				{
					Sdk.Variant[] wrappedArray = new Sdk.Variant[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = unwrappedValue[idx].Wrapped;
					return wrappedArray;
				}
			}

			{
				StatusCode unwrappedValue = wrappedValue as StatusCode;
				if (unwrappedValue != null)
					return unwrappedValue.Wrapped;
			}

			{
				StatusCode[] unwrappedValue = wrappedValue as StatusCode[];
				if (unwrappedValue != null)
				{
					Sdk.StatusCode[] wrappedArray = new Sdk.StatusCode[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = unwrappedValue[idx].Wrapped;
					return wrappedArray;
				}
			}

			{
				DiagnosticInfo unwrappedValue = wrappedValue as DiagnosticInfo;
				if (unwrappedValue != null)
					return unwrappedValue.Wrapped;
			}

			{
				DiagnosticInfo[] unwrappedValue = wrappedValue as DiagnosticInfo[];
				if (unwrappedValue != null)
				{
					Sdk.DiagnosticInfo[] wrappedArray = new Sdk.DiagnosticInfo[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = unwrappedValue[idx].Wrapped;
					return wrappedArray;
				}
			}

			{
				// Enum values unwrap to their int Value, not to an SDK object, and arrays of them
				// become int arrays.
				EnumValue unwrappedValue = wrappedValue as EnumValue;
				if (unwrappedValue != null)
					return unwrappedValue.Value;
			}

			{
				EnumValue[] unwrappedValue = wrappedValue as EnumValue[];
				if (unwrappedValue != null)
				{
					int[] wrappedArray = new int[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = unwrappedValue[idx].Value;
					return wrappedArray;
				}
			}

			{
				StructuredValue unwrappedValue = wrappedValue as StructuredValue;
				if (unwrappedValue != null)
					return unwrappedValue.Wrapped;
			}

			{
				StructuredValue[] unwrappedValue = wrappedValue as StructuredValue[];
				if (unwrappedValue != null)
				{
					// Unlike the scalar case, which returns Wrapped directly, each structure in an
					// array is put in a new SDK ExtensionObject.
					Sdk.ExtensionObject[] wrappedArray = new Sdk.ExtensionObject[unwrappedValue.Length];
					for (int idx = 0; idx < unwrappedValue.Length; idx++)
						wrappedArray[idx] = new Sdk.ExtensionObject(unwrappedValue[idx].Wrapped);
					return wrappedArray;
				}
			}

			// no conversion required.
			return wrappedValue;
		}
	} // class
} // namespace
