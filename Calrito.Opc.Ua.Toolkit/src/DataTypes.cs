/*
 * Holds the numeric ids of the standard OPC UA data types in namespace 0 as uint constants.
 */
namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Numeric ids of the standard data types (namespace 0); up to DiagnosticInfo they equal the
	/// built-in type numbers
	/// </summary>
	public static class DataTypes
	{
		public const uint Boolean = 1;
		public const uint SByte = 2;
		public const uint Byte = 3;
		public const uint Int16 = 4;
		public const uint UInt16 = 5;
		public const uint Int32 = 6;
		public const uint UInt32 = 7;
		public const uint Int64 = 8;
		public const uint UInt64 = 9;
		public const uint Float = 10;
		public const uint Double = 11;
		public const uint String = 12;
		public const uint DateTime = 13;
		public const uint Guid = 14;
		public const uint ByteString = 15;
		public const uint XmlElement = 16;
		public const uint NodeId = 17;
		public const uint ExpandedNodeId = 18;
		public const uint StatusCode = 19;
		public const uint QualifiedName = 20;
		public const uint LocalizedText = 21;
		public const uint Structure = 22;
		public const uint DataValue = 23;
		public const uint BaseDataType = 24;
		public const uint DiagnosticInfo = 25;
		/// <summary>
		/// From here on the ids are not built-in type numbers: Number, Integer, UInteger and
		/// Enumeration are abstract types in the standard.
		/// </summary>
		public const uint Number = 26;
		public const uint Integer = 27;
		public const uint UInteger = 28;
		public const uint Enumeration = 29;
		/// <summary>
		/// IdType and NodeClass are enumeration types, so their values travel as Int32.
		/// </summary>
		public const uint IdType = 256;
		public const uint NodeClass = 257;
		public const uint IntegerId = 288;
		public const uint Counter = 289;
		/// <summary>
		/// Duration is a Double in milliseconds and UtcTime a DateTime, so values of these ids
		/// carry the base built-in type.
		/// </summary>
		public const uint Duration = 290;
		public const uint Date = 293;
		public const uint UtcTime = 294;
	}
}
