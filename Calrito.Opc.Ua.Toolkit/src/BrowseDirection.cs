/*
 * Directions for following references; Forward, value zero, is the default.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum BrowseDirection
    {
        Forward = 0,
        Inverse = 1,
        Both = 2
    }
}
