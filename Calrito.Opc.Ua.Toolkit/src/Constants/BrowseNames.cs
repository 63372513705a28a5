/*
 * Browse name strings for well-known nodes, kept as compile-time constants.
 */
namespace Calrito.Opc.Ua.Toolkit.Constants
{
    public static class BrowseNames
    {
        public const string RootFolder = "Root";
    }
}
