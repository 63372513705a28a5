/*
 * Kinds of node identifier; an unset IdType reads as Numeric, zero.
 */
using System;
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum IdType
    {
        Numeric = 0,
        String = 1,
        Guid = 2,
        Opaque = 3,
    }
}
