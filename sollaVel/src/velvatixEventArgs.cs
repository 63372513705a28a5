using System;

namespace sollaVel
{
	/// <summary>
	/// Handler of velvatixOPCClCls.velvatixEventWriteTag.
	/// </summary>
	public delegate void velvatixEventHandler(velvatixEventArgs e);

	/// <summary>
	/// One notification from the native library: the group and item handles, the value, its
	/// timestamp and its quality.
	/// </summary>
	public class velvatixEventArgs : EventArgs
	{
		public UInt32 hGroup;
		public UInt32 hItem;
		public Object pVar;
		public System.Runtime.InteropServices.ComTypes.FILETIME timestamp;
		public UInt16 quality;

		public velvatixEventArgs(UInt32 hGroup, UInt32 hItem, ref Object pVar, System.Runtime.InteropServices.ComTypes.FILETIME timestamp, UInt16 quality)
		{
			this.hGroup = hGroup;
			this.hItem = hItem;
			this.pVar = pVar;
			this.timestamp = timestamp;
			this.quality = quality;
		}
	}
}
