/*
 * Cancelable event arguments, created only inside the assembly and starting uncanceled.
 */
namespace Calrito.Opc.Ua.Toolkit.Client
{
    using System.Diagnostics.CodeAnalysis;
    using System.ComponentModel;

    public class BrowseEventArgs : CancelEventArgs
    {
        internal BrowseEventArgs()
        {
            Cancel = false;
        }
    }
}
