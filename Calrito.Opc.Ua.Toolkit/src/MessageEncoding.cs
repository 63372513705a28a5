/*
 * Message encodings; the default, value zero, is Binary rather than Xml.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum MessageEncoding
    {
        Binary = 0,
        Xml = 1,
    }
}
