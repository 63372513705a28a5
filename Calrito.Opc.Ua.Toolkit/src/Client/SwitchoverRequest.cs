namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// A queued request to make the server at PrimaryServerIndex the primary of a redundant
    /// session; -1 means the default, server 0.
    /// </summary>
    internal class SwitchoverRequest
    {
        public int PrimaryServerIndex { get; set; }

        public object RequestHandle { get; set; }
    }
}
