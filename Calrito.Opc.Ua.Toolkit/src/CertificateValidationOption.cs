/*
 * Choices for handling a certificate; the default, value zero, is Reject.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum CertificateValidationOption
    {
        Reject = 0,
        AcceptOnce = 1,
        AcceptAlways = 2,
    }
}
