/*
 * Numeric identifier of the property variable type, as a uint constant.
 */
namespace Calrito.Opc.Ua.Toolkit.Constants
{
    public static class VariableTypes
    {
        public const uint PropertyType = 68;
    }
}
