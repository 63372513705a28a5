using System;
using System.Windows.Forms;

// Shows the DNP3 auto-numbering dialog and prints what it hands back.
class Program
{
	[STAThread]
	static void Main()
	{
		using (var dialog = new DNP3Slave.AutoNumber())
		{
			var result = dialog.ShowDialog();
			Console.WriteLine($"DialogResult={result} Type={dialog.Type ?? "(null)"} InitNumber={dialog.InitNumber} IncBy={dialog.IncBy}");
		}
	}
}
