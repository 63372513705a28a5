namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// The browse handler of a session; the files use it as a type only.
    /// </summary>
    public class BrowseHandler
    {
    }
}
