using System;
using System.Threading;
using Calrito.Opc.Ua.Sdk;

namespace Calrito.Opc.Ua.Toolkit
{
	/// <summary>
	/// Provides the trace event arguments to trace calls
	/// </summary>
	public class TraceEventArgs : EventArgs
	{
		#region Internal utility members

		/// <summary>
		/// Internal constructor
		/// </summary>
		/// <param name="args"></param>
		internal TraceEventArgs(Calrito.Opc.Ua.Sdk.TraceEventArgs args)
		{
			this.TraceLevel = (TraceLevels)args.TraceLevel;
			this.TraceMask = (TraceMasks)args.TraceMask;
			this.ObjectId = args.ObjectId;
			this.Message = args.Message;
			this.Exception = args.Exception;
			// ThreadId and Time record the thread and moment this wrapper is built, which is
			// inside the trace handler and not when the message was created.
			this.ThreadId = Thread.CurrentThread.ManagedThreadId;
			this.Time = DateTime.Now;
			// The mask provider is only unwrapped when it is a MaskProviderWrapper. Otherwise
			// MaskFormatProvider stays null.
			MaskProviderWrapper maskProviderWrapper = args.MaskFormatProvider as MaskProviderWrapper;
			if (maskProviderWrapper != null)
			{
				this.MaskFormatProvider = maskProviderWrapper.Provider;
			}
		}
		#endregion

		#region Public members

		/// <summary>
		/// The time the event was created
		/// </summary>
		public DateTime Time { get; private set; }

		/// <summary>
		/// The trace level of the message
		/// </summary>
		public TraceLevels TraceLevel { get; private set; }

		/// <summary>
		/// The trace mask of the message
		/// </summary>
		public TraceMasks TraceMask { get; private set; }

		/// <summary>
		/// The identifier of the object that traced the message
		/// </summary>
		public String ObjectId { get; private set; }

		/// <summary>
		/// The identifier of the thread the event was created on
		/// </summary>
		public Int32 ThreadId { get; private set; }

		/// <summary>
		/// The traced message
		/// </summary>
		public String Message { get; private set; }

		/// <summary>
		/// The exception associated with the message, if any
		/// </summary>
		public Exception Exception { get; private set; }

		/// <summary>
		/// The provider used to format the trace mask
		/// </summary>
		public IMaskFormatProvider MaskFormatProvider { get; private set; }
		#endregion
	}
}
