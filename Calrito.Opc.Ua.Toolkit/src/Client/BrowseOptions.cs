namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// How a session browses: direction, reference type (by default the hierarchical ones; null
    /// for all), and the most references
    /// the server returns at once (0 for no limit) before it hands back a continuation point.
    /// </summary>
    public class BrowseOptions
    {
        public BrowseOptions()
        {
            BrowseDirection = BrowseDirection.Forward;
            ReferenceTypeId = new NodeId(Constants.ReferenceTypes.HierarchicalReferences, 0);
            IncludeSubtypes = true;
        }

        public BrowseDirection BrowseDirection { get; set; }

        public NodeId ReferenceTypeId { get; set; }

        public bool IncludeSubtypes { get; set; }

        public uint MaxReferencesReturned { get; set; }
    }
}
