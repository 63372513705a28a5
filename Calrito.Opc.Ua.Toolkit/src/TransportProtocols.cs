/*
 * Transport protocol choices; the default, value zero, is OpcTcp.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum TransportProtocols
    {
        OpcTcp = 0,
        Http = 1,
        Https = 2,
    }
}
