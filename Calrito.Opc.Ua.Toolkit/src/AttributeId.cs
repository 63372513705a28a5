/*
 * Numbers the attributes a node can expose, stored as uint values.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    /// <summary>
    /// WriteValue casts to and from its wrapped uint directly, so a number with no named member
    /// comes back as an unnamed value.
    /// </summary>
    public enum AttributeId : uint
    {
        NodeId = 1,
        NodeClass = 2,
        BrowseName = 3,
        DisplayName = 4,
        Description = 5,
        WriteMask = 6,
        UserWriteMask = 7,

        IsAbstract = 8,
        Symmetric = 9,
        InverseName = 10,
        ContainsNoLoops = 11,
        EventNotifier = 12,

        Value = 13,
        DataType = 14,
        ValueRank = 15,
        ArrayDimensions = 16,
        AccessLevel = 17,
        UserAccessLevel = 18,
        MinimumSamplingInterval = 19,
        Historizing = 20,

        Executable = 21,
        UserExecutable = 22,
    }
}
