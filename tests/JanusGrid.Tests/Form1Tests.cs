/*
 * Drives Form1 end to end through Driver against the local SSH server. The constructor deletes the
 * licence and user log files on the server before each test. A test can seed those files with
 * Driver.Write, call the form's handlers by name, and compare the form's state with the decrypted
 * lines Driver.Read returns. Two tests start their own processes: one runs the program on a
 * private Xvfb display, and one runs this assembly's Main. Parallel runs are off, since all tests
 * share the server's files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using JanusGrid_Test01;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JanusGrid.Tests
{
	// Needs the local RTU: run .ci/rtu-sshd.sh first (as root).
	public class Form1Tests : IDisposable
	{
		/// <summary>
		/// The admin line in the form Enable writes for password adm1, ending with the key hash of
		/// the machine running the tests.
		/// </summary>
		static readonly string Admin = "True,Admin,adm1,Eng," + Driver.MachineKey;
		const string Bob = "True,bob,pw1,Opt,0123456789abcdef0123456789abcdef";
		// Key files sit in the temp folder itself: Mono's file dialog reopens the last folder and hangs on a deleted one.
		readonly string m_Prefix = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public Form1Tests()
		{
			// With null, Driver.Write deletes the file if it exists, so each test starts with no
			// licence and no user log on the RTU.
			Driver.Write(Driver.Lic, null);
			Driver.Write(Driver.Log, null);
		}

		public void Dispose()
		{
			foreach (var file in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(m_Prefix) + "*")) File.Delete(file);
		}

		[Fact]
		public void StartsWithTheThreeArgumentsOnlyAndSaysSoWithout()
		{
			string exe = new Uri(typeof(Form1).Assembly.CodeBase).LocalPath;   // not the test runner's shadow copy
			// The program gets an X display of its own, so that no other test's windows are seen. Without -noreset
			// the server resets whenever its last client leaves (each window query here) and refuses the program then.
			var x = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp -noreset") { UseShellExecute = false, RedirectStandardOutput = true });
			Process program = null;
			try
			{
				// With -displayfd 1, Xvfb writes the number of the display it chose to standard
				// output, so a line "5" gives the display ":5".
				string display = ":" + x.StandardOutput.ReadLine();
				Process Start(string args)
				{
					var start = new ProcessStartInfo("mono", $"\"{exe}\" {args}") { UseShellExecute = false };
					start.EnvironmentVariables["DISPLAY"] = display;
					return Process.Start(start);
				}
				program = Start($"127.0.0.1 {Driver.User} {Driver.Password}");
				Driver.Pump(() => Driver.WindowNames(display).Contains("RTU Security Manager"));
				// The main window appearing is not enough: the pause gives a box about missing
				// arguments time to show before the test asserts there is none.
				Thread.Sleep(2000);
				Assert.DoesNotContain("Information", Driver.WindowNames(display));
				Assert.False(program.HasExited);
				program.Kill();
				program.WaitForExit();
				// With no arguments the "Information" box must appear; Pump throws
				// TimeoutException after 60 seconds otherwise.
				program = Start("");
				Driver.Pump(() => Driver.WindowNames(display).Contains("Information"));
			}
			finally
			{
				foreach (var process in new[] { program, x })
				{
					if (process == null) continue;
					if (!process.HasExited) process.Kill();
					process.WaitForExit();
					process.Dispose();
				}
			}
		}

		[Fact]
		public void UserModeGeneratesCopiesSavesAndClearsTheKey()
		{
			using (var ui = new Driver())
			{
				// The key must be the lowercase MD5 hex of some interface's MAC, written as
				// colon-separated uppercase byte pairs; the test accepts a match with any
				// interface.
				ui.Run("GeneratetoolStripButton_Click");
				string key = ui.Field<TextBox>("txtKey").Text;
				var macs = NetworkInterface.GetAllNetworkInterfaces().Select(n => string.Join(":", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))));
				Assert.Contains(key, macs.Select(m => string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(m)).Select(b => b.ToString("x2")))));

				ui.Run("copyKeybutton_Click");
				Assert.Equal(key, Clipboard.GetText());

				ui.FileName = m_Prefix + "Licence.lic";
				ui.Run("SaveKeytoolStripButton_Click");
				Assert.Equal(key, File.ReadAllText(ui.FileName));

				ui.Run("NewtoolStripMenuItem_Click");
				Assert.Equal("", ui.Field<TextBox>("txtKey").Text);
			}
		}

		[Fact]
		public void AdminModeWithoutFileDefinesSettingsAndEnableTransfersTheAdminLine()
		{
			using (var ui = new Driver())
			{
				ui.Admin();
				// With no licence file, switching to Admin asks this question; Driver presses Yes,
				// and the user list is shown.
				Assert.Contains("Are you sure that you want to define RTU security settings?", ui.Messages);
				Assert.True(ui.Field<GroupBox>("grpUserList").Visible);

				// The queued entry is typed into the SetPass dialog Enable shows, so the written
				// file holds exactly the Admin line with password adm1.
				ui.Typed.Enqueue(new[] { "adm1" });
				ui.Run("EnabletoolStripButton_Click");
				Assert.Equal(new[] { Admin }, Driver.Read(Driver.Lic));
			}
		}

		[Fact]
		public void AdminModeNeedsThisMachinesKeyAndTheAdminPassword()
		{
			// A first line whose key hashes a different text refuses admin access and turns the
			// form back to User mode.
			Driver.Write(Driver.Lic, "True,Admin,adm1,Eng," + MD5_Encryptor.MD5Hash("another machine"), Bob);
			using (var ui = new Driver { EnterPass = "adm1" })
			{
				ui.Admin();
				Assert.Equal(new[] { "Your have not Admin access to this RTU." }, ui.Messages);
				Assert.True(ui.Field<RadioButton>("UserradioButton").Checked);

				Driver.Write(Driver.Lic, Admin, Bob);
				ui.EnterPass = "wrong";
				ui.Admin();
				Assert.Equal("Password is wrong.", ui.Messages.Last());
				Assert.True(ui.Field<RadioButton>("UserradioButton").Checked);
				Assert.Empty(ui.Users.Rows);

				ui.EnterPass = "adm1";
				ui.Admin();
				Assert.True(ui.Field<GroupBox>("grpUserList").Visible);
				// Once access is granted, the grid lists the other users but not the Admin line.
				Assert.Equal(new[] { "bob" }, ui.Users.Rows.Cast<System.Data.DataRow>().Select(r => r["UserName"]));
			}
		}

		[Fact]
		public void EditedUserListIsTransferredAndRefreshedBack()
		{
			Driver.Write(Driver.Lic, Admin);
			using (var ui = new Driver { EnterPass = "adm1" })
			{
				ui.Admin();
				var grid = ui.Field<GridEX>("gridEX1");
				var view = grid.Controls.OfType<DataGridView>().Single();
				// Arguments matching a click on the "..." column's button, passed straight to the
				// handler.
				var keyButton = new ColumnActionEventArgs(grid.RootTable.Columns["..."]);
				// A new record in the blank last row: name, password, then a key file through the "..." button.
				Edit(view, view.Rows.Count - 1, 1, "bob");
				Edit(view, 0, 2, "pw1");
				File.WriteAllText(ui.FileName = m_Prefix + "short.lic", "0123");
				ui.Run("gridEX1_ColumnButtonClick", grid, keyButton);
				Assert.Equal("Licence file is invalid.", ui.Messages.Last());
				File.WriteAllText(ui.FileName = m_Prefix + "bob.lic", "0123456789abcdef0123456789abcdef");
				ui.Run("gridEX1_ColumnButtonClick", grid, keyButton);
				// Moving to another row ends the new record's edit before its password is changed
				// again.
				view.CurrentCell = view.Rows[view.Rows.Count - 1].Cells[1];

				// A single space counts as empty, so the form refuses it and keeps pw1.
				Edit(view, 0, 2, " ");
				Assert.Equal("Password cell could not be empty.", ui.Messages.Last());
				Assert.Equal("pw1", ui.Users.Rows[0]["Password"]);

				ui.Run("TransfertoolStripButton_Click");
				// The new user is written after the Admin line as disabled, with the key read from
				// bob.lic.
				Assert.Equal(new[] { Admin, "False,bob,pw1,Eng,0123456789abcdef0123456789abcdef" }, Driver.Read(Driver.Lic));

				ui.Run("NewtoolStripMenuItem_Click");
				Assert.Empty(ui.Users.Rows);
				ui.Run("RefreshStripButton_Click");
				Assert.Equal("bob", ui.Users.Rows.Cast<System.Data.DataRow>().Single()["UserName"]);
			}
		}

		[Fact]
		public void ChangedAdminPasswordIsTransferred()
		{
			Driver.Write(Driver.Lic, Admin, Bob);
			using (var ui = new Driver { EnterPass = "adm1" })
			{
				ui.Admin();
				// A wrong current password is refused and the dialog is left with Cancel: nothing is sent.
				ui.Typed.Enqueue(new[] { "nope", "adm2" });
				ui.Run("ChangetoolStripButton_Click");
				Assert.Contains("Current password is wrong.", ui.Messages);
				Assert.Equal(Admin, Driver.Read(Driver.Lic)[0]);

				ui.Typed.Enqueue(new[] { "adm1", "adm2" });
				ui.Run("ChangetoolStripButton_Click");
				Assert.Equal(new[] { Admin.Replace("adm1", "adm2"), Bob }, Driver.Read(Driver.Lic));
			}
		}

		[Fact]
		public void ClosedDialogsLeaveNothingThatKillsTheProgramWhenCollected()
		{
			// The test runner ignores exceptions on the finalizer thread, so the dialogs are shown in a process of
			// their own (this assembly's Main), which dies of such an exception as the program does.
			string exe = new Uri(typeof(Form1Tests).Assembly.CodeBase).LocalPath;
			// ReadToEnd returns only once Main's process closes its output. Exit code 0 shows that
			// no exception on the finalizer thread ended the process.
			using (var dialogs = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\"") { UseShellExecute = false, RedirectStandardOutput = true }))
			{
				string messages = dialogs.StandardOutput.ReadToEnd();
				dialogs.WaitForExit();
				Assert.Equal(0, dialogs.ExitCode);
				Assert.Contains("Password could not be empty.", messages);
				Assert.Contains("Current password is wrong.", messages);
			}
		}

		// Shows the dialogs through Form1's handlers, each with a refused password, then collects them.
		static void Main()
		{
			Driver.Write(Driver.Lic, null);
			using (var ui = new Driver { EnterPass = "adm1" })
			{
				ui.Admin();
				// The first SetPass showing gets a single space, refused as empty; the second gets
				// adm1, so Enable succeeds after one refusal.
				ui.Typed.Enqueue(new[] { " " });
				ui.Typed.Enqueue(new[] { "adm1" });
				ui.Run("EnabletoolStripButton_Click");
				// Several times: the finalizer takes the dialogs and their fonts in no fixed order.
				for (int i = 0; i < 8; i++)
				{
					// Each round enters a wrong current password, and the dialog is then left with
					// Cancel once the queue is empty.
					ui.Typed.Enqueue(new[] { "nope", "adm2" });
					ui.Run("ChangetoolStripButton_Click");
					ui.Run("AbouttoolStripMenuItem_Click");
				}
				for (int i = 0; i < 3; i++) { GC.Collect(); GC.WaitForPendingFinalizers(); }
				Console.WriteLine(string.Join(Environment.NewLine, ui.Messages));
			}
		}

		[Fact]
		public void DisableDeletesTheSecurityFile()
		{
			Driver.Write(Driver.Lic, Admin, Bob);
			using (var ui = new Driver { EnterPass = "adm1" })
			{
				ui.Admin();
				ui.Run("DisabletoolStripButton_Click");
				Assert.Null(Driver.Read(Driver.Lic));
				Assert.Empty(ui.Users.Rows);

				ui.Run("DisabletoolStripButton_Click");
				Assert.Equal("RTU Security already disabled", ui.Messages.Last());
			}
		}

		[Fact]
		public void UserLogIsShownAndCleared()
		{
			Driver.Write(Driver.Lic, Admin);
			// Comma-separated log lines; the grid's Action column shows each line's third field,
			// in file order.
			Driver.Write(Driver.Log, "bob,op1,Login,2024-05-01 10:00:00,k1", "bob,op1,Logout,2024-05-01 11:30:00,k1", "ann,op2,Login,2024-05-01 10:00:00,k2");
			using (var ui = new Driver { EnterPass = "adm1" })
			{
				ui.Admin();
				ui.Run("userlogtoolStripButton_Click");
				var log = (System.Data.DataTable)ui.Field<GridEX>("gridEX2").DataSource;
				Assert.Equal(new object[] { "Login", "Logout", "Login" }, log.Rows.Cast<System.Data.DataRow>().Select(r => r["Action"]));
				Assert.True(ui.Field<Janus.Windows.UI.Tab.UITabPage>("userLogTabPage").Selected);

				// Clearing deletes the log file, so showing the log again finds nothing and says
				// so.
				ui.Run("clearLogtoolStripButton_Click");
				Assert.Null(Driver.Read(Driver.Log));
				Assert.Empty(((System.Data.DataTable)ui.Field<GridEX>("gridEX2").DataSource).Rows);

				ui.Run("userlogtoolStripButton_Click");
				Assert.Equal("There is no user log activity founded for this RTU.", ui.Messages.Last());
			}
		}

		[Fact]
		public void SshErrorsAboutAndExit()
		{
			using (var ui = new Driver(password: "wrong-password"))
			{
				ui.Admin();
				Assert.Equal("Authentication failed. Please check the SFTP username and password are correct.", ui.Messages.Last());
			}
			// Nothing listens on this loopback address: the RTU cannot be reached.
			using (var ui = new Driver(host: "127.0.0.2"))
			{
				ui.Admin();
				Assert.Equal("Connection Timed out. Please check that the RTU is accessible.", ui.Messages.Last());

				ui.Run("AbouttoolStripMenuItem_Click");
				Assert.Equal("About", ui.Messages.Last());
				ui.Run("ExittoolStripButton_Click");
				Assert.True(ui.Form.IsDisposed);
			}
		}

		/// <summary>
		/// The text goes through the grid's editing control and EndEdit, so the form's cell checks
		/// run, as they do for typing.
		/// </summary>
		static void Edit(DataGridView view, int row, int column, string text)
		{
			view.CurrentCell = view.Rows[row].Cells[column];
			view.BeginEdit(true);
			view.EditingControl.Text = text;
			view.EndEdit();
		}
	}
}
