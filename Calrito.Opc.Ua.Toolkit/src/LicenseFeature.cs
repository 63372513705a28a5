/*
 * Features a license can cover; the default, value zero, is Client.
 */
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
    public enum LicenseFeature
    {
        Client = 0,
        Server = 1,
    }
}
