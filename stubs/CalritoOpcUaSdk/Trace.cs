// Stand-in for the OPC UA SDK's trace source (no package registry serves that SDK).
using System;

namespace Calrito.Opc.Ua.Sdk
{
	/// <summary>
	/// A traced message.
	/// </summary>
	public partial class TraceEventArgs : EventArgs
	{
		public TraceEventArgs(TraceLevel traceLevel, uint traceMask, string objectId, string message, Exception exception, object maskFormatProvider)
		{
			TraceLevel = traceLevel;
			TraceMask = traceMask;
			ObjectId = objectId;
			Message = message;
			Exception = exception;
			MaskFormatProvider = maskFormatProvider;
		}

		public TraceLevel TraceLevel { get; private set; }

		public uint TraceMask { get; private set; }

		public string ObjectId { get; private set; }

		public string Message { get; private set; }

		public Exception Exception { get; private set; }

		public object MaskFormatProvider { get; private set; }
	}

	/// <summary>
	/// The trace source: each Log raises TraceEventHandler.
	/// </summary>
	public partial class Trace
	{
		private static readonly Trace s_instance = new Trace();

		public static Trace Instance
		{
			get { return s_instance; }
		}

		public event EventHandler<TraceEventArgs> TraceEventHandler;

		public void Log(TraceLevel traceLevel, uint traceMask, string objectId, string message, Exception exception, object maskFormatProvider)
		{
			EventHandler<TraceEventArgs> handler = TraceEventHandler;
			if (handler != null)
			{
				handler(this, new TraceEventArgs(traceLevel, traceMask, objectId, message, exception, maskFormatProvider));
			}
		}
	}
}
