using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using JanusGrid_Test01;
using Renci.SshNet;

namespace JanusGrid.Tests
{
	// Drives one Form1 on the test's thread against the local SSH server started by .ci/rtu-sshd.sh,
	// answering its dialogs and message boxes from a timer that ticks inside their modal loops.
	sealed class Driver : IDisposable
	{
		public static readonly string User = Environment.GetEnvironmentVariable("RTU_USER") ?? "rtutest";
		public static readonly string Password = Environment.GetEnvironmentVariable("RTU_PASSWORD") ?? "rtutest-pw";
		public const string Lic = "/home/velvatixLX/velvatixLicence.lic", Log = "/home/velvatixLX/pbsuserlog.lic";
		public static readonly string MachineKey = MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac());

		public readonly Form1 Form = new Form1();
		public readonly List<string> Messages = new List<string>();
		public string EnterPass, FileName;
		public Queue<string[]> Typed = new Queue<string[]>();   // boxes of SetPass / ChangePass, one entry per showing
		readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

		public Driver(string host = "127.0.0.1", string password = null)
		{
			timer.Tick += Answer;
			timer.Start();
			// The test host has no three arguments: Form1 says so and calls Application.Exit, which this cancel holds off.
			FormClosingEventHandler keep = (s, e) => e.Cancel = true;
			Form.FormClosing += keep;
			Form.Show();
			Pump(() => Messages.Count > 0);
			Form.FormClosing -= keep;
			Messages.Clear();
			Field<Control>("RTUipAddressControl").Text = host;
			Field<TextBox>("txtRTUuserName").Text = User;
			Field<TextBox>("txtRTUpassword").Text = password ?? Password;
			Field<FileDialog>("openFileDialog1").InitialDirectory = Field<FileDialog>("saveFileDialog1").InitialDirectory = Path.GetTempPath();
		}

		public T Field<T>(string name) => (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

		public DataTable Users => (DataTable)Field<Janus.Windows.GridEX.GridEX>("gridEX1").DataSource;

		// Calls a handler of Form1 and waits for the threads it starts.
		public void Run(string handler, params object[] args)
		{
			typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args.Length == 0 ? new object[] { null, EventArgs.Empty } : args);
			Settle();
		}

		public void Admin()
		{
			Field<RadioButton>("AdminradioButton").Checked = true;
			Settle();
		}

		void Settle()
		{
			var threads = typeof(Form1).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(Thread));
			Pump(() => threads.All(f => !(f.GetValue(Form) is Thread t) || !t.IsAlive));
			for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(10); }
		}

		public static void Pump(Func<bool> done)
		{
			var end = DateTime.Now.AddSeconds(60);
			while (!done())
			{
				if (DateTime.Now > end) throw new TimeoutException();
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		// Each answer runs after the tick, so that a box it raises is answered by a later tick; a form is not
		// answered again while its answer runs.
		readonly HashSet<Form> answering = new HashSet<Form>();

		void Answer(object sender, EventArgs e)
		{
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (f == Form || !f.Visible || !answering.Add(f)) continue;
				f.BeginInvoke(new Action(() => { try { Answer(f); } finally { answering.Remove(f); } }));
			}
		}

		void Answer(Form f)
		{
			if (f.GetType().Name == "MessageBoxForm")
			{
				Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
				var buttons = ((Button[])f.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).Where(b => b != null).ToArray();
				(buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? buttons[0]).PerformClick();
			}
			else if (f is SetPass || f is ChangePass)
			{
				Fill(f, Typed.Count > 0 ? Typed.Dequeue() : null);
			}
			else if (f is EnterPass)
			{
				Fill(f, EnterPass);
			}
			else if (f is About)
			{
				Messages.Add("About");
				f.Close();
			}
			else
			{
				// A file dialog of Form1: type the name and press Open/Save.
				foreach (var name in new[] { "openFileDialog1", "saveFileDialog1" })
				{
					var dialog = Field<FileDialog>(name);
					if (typeof(FileDialog).GetField("form", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog) != f) continue;
					((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = FileName;
					((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
				}
			}
		}

		// Types the texts into the dialog's boxes in tab order and presses OK; no texts: Cancel.
		static void Fill(Form dialog, params string[] texts)
		{
			if (texts == null || texts[0] == null) { ((Button)dialog.Controls["btnCancel"]).PerformClick(); return; }
			var boxes = dialog.Controls.OfType<TextBox>().OrderBy(b => b.TabIndex).ToArray();
			for (int i = 0; i < boxes.Length; i++) boxes[i].Text = texts[i];
			((Button)dialog.Controls["btnOK"]).PerformClick();
		}

		public void Dispose()
		{
			timer.Stop();
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
			timer.Dispose();
		}

		// The RTU's files, one decrypted line per entry; null when the file is missing.
		public static string[] Read(string path)
		{
			using (var sftp = Connect())
			{
				if (!sftp.Exists(path)) return null;
				return sftp.ReadAllLines(path).Select(l => Cipher.Decrypt(l, Key)).ToArray();
			}
		}

		public static void Write(string path, params string[] lines)
		{
			using (var sftp = Connect())
			{
				if (lines == null) { if (sftp.Exists(path)) sftp.DeleteFile(path); }
				else sftp.WriteAllLines(path, lines.Select(l => Cipher.Encrypt(l, Key)));
			}
		}

		static SftpClient Connect()
		{
			var sftp = new SftpClient("127.0.0.1", User, Password);
			sftp.Connect();
			return sftp;
		}

		static readonly miraTor.Security_Class Cipher = new miraTor.Security_Class();
		static readonly string Key = (string)typeof(Form1).GetField("Key", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new Form1());

		// Names of the top-level windows on an X display.
		public static List<string> WindowNames(string displayName)
		{
			var names = new List<string>();
			IntPtr display = XOpenDisplay(displayName);
			XQueryTree(display, XDefaultRootWindow(display), out _, out _, out IntPtr children, out int count);
			for (int i = 0; i < count; i++)
			{
				if (XGetWMName(display, Marshal.ReadIntPtr(children, i * IntPtr.Size), out TextProperty name) != 0 && name.value != IntPtr.Zero)
				{
					names.Add(Marshal.PtrToStringAnsi(name.value, (int)name.nitems));
					XFree(name.value);
				}
			}
			if (children != IntPtr.Zero) XFree(children);
			XCloseDisplay(display);
			return names;
		}

		[DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
		[DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
		[DllImport("libX11.so.6")] static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
		[DllImport("libX11.so.6")] static extern int XGetWMName(IntPtr display, IntPtr window, out TextProperty name);
		struct TextProperty { public IntPtr value, encoding; public int format; public IntPtr nitems; }
		[DllImport("libX11.so.6")] static extern int XFree(IntPtr data);
		[DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
	}
}
