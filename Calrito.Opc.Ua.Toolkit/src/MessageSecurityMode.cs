/*
 * Security modes for messages; an unset value reads as Invalid, not None.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum MessageSecurityMode
    {
        Invalid     = 0,
        None        = 1,
        Sign        = 2,
        SignAndEncrypt = 3
    }
}
