using System;

namespace Calrito.Opc.Ua.Toolkit.Client
{
    /// <summary>
    /// Raised by the client classes; StatusCode tells why (e.g. BadInvalidState for a setting
    /// changed outside the Disconnected state).
    /// </summary>
    public class BaseException : Calrito.Opc.Ua.Toolkit.BaseException
    {
        public BaseException(string message)
            : this(message, StatusCodes.Bad)
        {
        }

        public BaseException(string message, uint statusCode)
            : base(message, null)
        {
            StatusCode = statusCode;
        }

        public BaseException(string message, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = StatusCodes.Bad;
        }

        public uint StatusCode { get; private set; }
    }
}
