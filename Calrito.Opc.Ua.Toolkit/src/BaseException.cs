using System;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// The exception thrown by the toolkit
	/// </summary>
	public class BaseException : Exception
	{
		public BaseException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
