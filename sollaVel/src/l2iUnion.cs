using System;
using System.Runtime.InteropServices;

namespace sollaVel
{
	/// <summary>
	/// A FILETIME as one Int64: i1 lies over the lower four bytes, i2 over the upper four.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct l2iUnion
	{
		[FieldOffset(0)] public Int32 i1;
		[FieldOffset(4)] public Int32 i2;
		[FieldOffset(0)] public Int64 l;
	}
}
