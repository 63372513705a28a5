/*
 * Client connection states; an unset State reads as Disconnected, value zero.
 */
using Calrito.Opc.Ua.Sdk.Client;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    public enum State
    {
        Disconnected = 0,
        Connected = 1,
        Active = 2,
    }
}
