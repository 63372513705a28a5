/*
 * Trace levels, numbered upward from Debug at 0 to Fatal at 4.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum TraceLevels
    {
        Fatal = 4,
        Error = 3,
        Warning = 2,
        Information = 1,
        Debug = 0,
    }
}
