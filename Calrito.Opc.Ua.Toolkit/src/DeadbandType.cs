/*
 * Deadband kinds for filtering changes; the default, value zero, is None.
 */
using Calrito.Opc.Ua.Sdk.Client;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum DeadbandType
    {
        None = 0,
        Absolute = 1,
        Percent = 2,
    }
}
