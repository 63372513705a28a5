/*
 * Lists module slot types, numbered from 1 upward, so zero matches no named member.
 */
using System.Timers;
using System.Windows.Forms;
using MDL1000.Properties;

namespace MDL1000
{
	internal enum mdlSlotType
	{
		Module1310 = 1,
		Module1330,
		Module1410,
		Module1420,
		Module1430,
		Module1510,
		Module1520,
		Module1521,
		Module1610,
		Module1620
	}
}
