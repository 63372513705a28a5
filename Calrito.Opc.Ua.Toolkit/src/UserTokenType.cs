/*
 * User identity token kinds; an unset value reads as Anonymous, zero.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum UserTokenType
    {
        Anonymous           = 0,
        UserName            = 1,
        Certificate         = 2,
    }
}
