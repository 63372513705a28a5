// Stand-in for the OPC UA SDK's well-known node ids of the session services (no package registry serves that SDK).
namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// Ids of the standard reference types.
	/// </summary>
	public static class ReferenceTypeIds
	{
		public static readonly NodeId References = new NodeId(31u);
		public static readonly NodeId NonHierarchicalReferences = new NodeId(32u);
		public static readonly NodeId HierarchicalReferences = new NodeId(33u);
		public static readonly NodeId HasChild = new NodeId(34u);
		public static readonly NodeId Organizes = new NodeId(35u);
		public static readonly NodeId HasTypeDefinition = new NodeId(40u);
		public static readonly NodeId Aggregates = new NodeId(44u);
		public static readonly NodeId HasSubtype = new NodeId(45u);
		public static readonly NodeId HasProperty = new NodeId(46u);
		public static readonly NodeId HasComponent = new NodeId(47u);
	}

	/// <summary>
	/// Ids of the standard objects and object types.
	/// </summary>
	public static class ObjectIds
	{
		public static readonly NodeId RootFolder = new NodeId(84u);
		public static readonly NodeId ObjectsFolder = new NodeId(85u);
		public static readonly NodeId Server = new NodeId(2253u);
	}

	/// <summary>
	/// Ids of the standard object, variable and event types.
	/// </summary>
	public static class ObjectTypeIds
	{
		public static readonly NodeId BaseObjectType = new NodeId(58u);
		public static readonly NodeId FolderType = new NodeId(61u);
		public static readonly NodeId BaseDataVariableType = new NodeId(63u);
		public static readonly NodeId PropertyType = new NodeId(68u);
		public static readonly NodeId BaseEventType = new NodeId(2041u);
	}
}

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// Ids of the built-in data types the stand-in server's variables use.
	/// </summary>
	public static partial class DataTypeIds
	{
		public static readonly NodeId Byte = new NodeId(3u);
		public static readonly NodeId Int32 = new NodeId(6u);
		public static readonly NodeId Double = new NodeId(11u);
		public static readonly NodeId Argument = new NodeId(296u);
	}
}
