/*
 * Kinds of application role; default(ApplicationType) is Server, the zero member.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum ApplicationType
    {
        Server              = 0,
        Client              = 1,
        ClientAndServer     = 2,
        DiscoveryServer     = 3,
    }
}
