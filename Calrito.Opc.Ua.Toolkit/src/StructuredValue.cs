using System;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// A value of a structure type, created from the type's system type in the factory
	/// </summary>
	public class StructuredValue
	{
		public StructuredValue(ExpandedNodeId typeId, EncodeableFactory factory)
		{
			if (typeId == null)
			{
				throw new ArgumentNullException("typeId");
			}
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			TypeId = typeId;
			// A type the factory does not know leaves the body null.
			Type systemType = factory.Wrapped.GetSystemType(typeId.Wrapped);
			Wrapped = systemType != null ? Activator.CreateInstance(systemType) : null;
		}

		/// <summary>
		/// The data type of the structure
		/// </summary>
		public ExpandedNodeId TypeId { get; private set; }

		/// <summary>
		/// The structure body
		/// </summary>
		internal object Wrapped { get; private set; }
	}
}
