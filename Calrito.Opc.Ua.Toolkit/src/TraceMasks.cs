using System;

namespace Calrito.Opc.Ua.Toolkit
{
    /// <summary>
    /// Bit flags that can be combined; each member is a single bit, with the low bits for SDK areas
    /// and bits 16 to 23 for the API and user areas, so ClientSDK | ClientAPI gives 65538. New
    /// members must take an unused single bit or they will overlap existing masks.
    /// </summary>
    [Flags]
    public enum TraceMasks : uint
    {
        /// <summary>
        /// Traces messsages related to certificate validation, loading certificates, interpreting UAX files and similar operations performed on configuration objects.
        /// </summary>
        ConfigurationSDK = 1,

        /// <summary>
        /// Traces calls made to the Client C++ SDK.
        /// </summary>
        ClientSDK = 2,

        /// <summary>
        /// Not used.
        /// </summary>
        ServerSDK = 4,

        /// <summary>
        /// Traces messages relating to secure channels for both the client and server.
        /// </summary>
        Core = 8,

        /// <summary>
        /// Writes the entry and exit of methods in the SDK.
        /// </summary>
        StackTrace = 16,

        /// <summary>
        /// Used by the SDK.
        /// </summary>
        OldTrace = 32,

        /// <summary>
        /// Traces calls made to the Client .NET SDK.
        /// </summary>
        ClientAPI = 65536,

        /// <summary>
        /// Not used.
        /// </summary>
        ServerAPI = 131072,

        /// <summary>
        /// User defined.
        /// </summary>
        User3 = 262144,

        /// <summary>
        /// User defined.
        /// </summary>
        User4 = 524288,

        /// <summary>
        /// User defined.
        /// </summary>
        User5 = 1048576,

        /// <summary>
        /// User defined.
        /// </summary>
        User6 = 2097152,

        /// <summary>
        /// User defined.
        /// </summary>
        User7 = 4194304,

        /// <summary>
        /// User defined.
        /// </summary>
        User8 = 8388608,

        /// <summary>
        /// Traces messages of the application using the toolkit.
        /// </summary>
        External = 16777216,

        /// <summary>
        /// Traces exceptions the application did not handle.
        /// </summary>
        UnhandledException = 33554432,
    }
}
