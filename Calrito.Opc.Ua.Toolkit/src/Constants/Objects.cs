/*
 * Numeric identifiers of well-known folder nodes, as compile-time uint constants.
 */
namespace Calrito.Opc.Ua.Toolkit.Constants
{
    public static class Objects
    {
        public const uint RootFolder = 84;
        public const uint ReferenceTypesFolder = 91;
    }
}
