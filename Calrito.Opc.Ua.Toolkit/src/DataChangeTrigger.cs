/*
 * Conditions that count as a data change; the default, zero, is Status.
 */
using Calrito.Opc.Ua.Sdk.Client;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum DataChangeTrigger
    {
        Status              = 0,
        StatusValue         = 1,
        StatusValueTimestamp= 2,
    }
}
