/*
 * Security policy choices; the default, value zero, is None, not a Basic policy.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum SecurityPolicy
    {
        None                = 0,
        Basic256            = 1,
        Basic128Rsa15       = 2
    }
}
