using System;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Provides event data for the notification raised when an application instance certificate is created
	/// </summary>
	public class CreateApplicationInstanceCertificateEventArgs : System.EventArgs
	{
		#region Constructors/destructor

		/// <summary>
		/// Only created inside the library. Message is settable afterwards, so handlers may replace
		/// it.
		/// </summary>
		internal CreateApplicationInstanceCertificateEventArgs(String message)
		{
			this.Message = message;
		}
		#endregion

		#region Public properties

		/// <summary>
		/// The message associated with the notification
		/// </summary>
		public String Message {get; set;}
		#endregion
	}
}
