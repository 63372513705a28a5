using System;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// The exception thrown by the toolkit, with the status code of the failure when there is one
	/// </summary>
	public class BaseException : Exception
	{
		public BaseException(string message) : base(message)
		{
		}

		public BaseException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public BaseException(string message, uint statusCode) : base(message)
		{
			StatusCode = statusCode;
		}

		/// <summary>
		/// The status code of the failure, 0 when none was given
		/// </summary>
		public uint StatusCode { get; private set; }
	}
}
