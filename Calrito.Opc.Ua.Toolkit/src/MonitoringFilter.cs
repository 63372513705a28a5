namespace Calrito.Opc.Ua.Toolkit
{
    /// <summary>
    /// Public base that hides the SDK filter; only code inside the assembly reads Wrapped.
    /// </summary>
    public abstract class MonitoringFilter
    {
        /// <summary>
        /// gets the wrapped
        /// </summary>
        internal abstract Calrito.Opc.Ua.Sdk.MonitoringFilter Wrapped { get; }
    }
}
