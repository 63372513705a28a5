/*
 * Numeric identifiers of the base reference types, as compile-time uint constants.
 */
namespace Calrito.Opc.Ua.Toolkit.Constants
{
    public static class ReferenceTypes
    {
        public const uint References = 31;
        public const uint NonHierarchicalReferences = 32;
        public const uint HierarchicalReferences = 33;
    }
}
