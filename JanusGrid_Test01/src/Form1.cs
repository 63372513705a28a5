/*
 * Runs a two-mode WinForms window that manages an encrypted user list stored on a remote RTU over
 * SFTP (SSH.NET) and shows it in Janus GridEX grids. In user mode it only produces this PC's
 * register key and copies or saves it. In admin mode each toolbar action checks the connection
 * fields, locks the UI with waitestate and starts a worker thread. The worker downloads and
 * decrypts the remote file into userItems or userLogItems, then uses Invoke to check this PC's key
 * and the admin password against the first record. Exceptions go to sft_error_check, which reacts
 * according to the shared functionState.
 */
using Janus.Windows.GridEX;
using Janus.Windows.UI.Tab;
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace JanusGrid_Test01
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Backs gridEX1. fill_user_table replaces it with a new instance, so always read it
        /// through this field rather than keeping a reference to an older table.
        /// </summary>
        DataTable UsersTable = new DataTable("UsersTable");
        /// <summary>
        /// Backs gridEX2. fill_userLog_table replaces it the same way, so older references become
        /// detached from the grid.
        /// </summary>
        DataTable UsersLogTable = new DataTable("UsersLogTable");
        /// <summary>
        /// Lines read straight from the downloaded licence temp file. They are still encrypted
        /// here; make_user_struc decrypts each one before splitting it.
        /// </summary>
        String[] Decrypted_Users;
        /// <summary>
        /// Raw encrypted lines from the downloaded log temp file, decrypted one at a time by
        /// make_userlog_struc.
        /// </summary>
        String[] Decrypted_UsersLog;
        /// <summary>
        /// Every Encrypt and Decrypt call for both the licence and log lines uses this one value,
        /// so files written with any other value will not decrypt here.
        /// </summary>
        String Key = "REPLACE_WITH_32_CHARACTER_KEY___";
        miraTor.Security_Class Aes256CbcEncrypter = new miraTor.Security_Class();
        /// <summary>
        /// Rebuilt by make_licence_File on every transfer: one encrypted line per user, with the
        /// Admin line always first.
        /// </summary>
        List<string> Encrypted_Users = new List<string>();

        /// <summary>
        /// Empty means no admin password is known in this session. sft_error_check reads this to
        /// decide whether Transfer may create a licence on an RTU that has none. New and Lic_delete
        /// reset it to empty.
        /// </summary>
        private String AdminPassword = string.Empty;

        /// <summary>
        /// One field per background action. Each click stores a newly started thread here,
        /// replacing the previous reference; nothing waits on these threads.
        /// </summary>
        private Thread SecCheck_thr;
        private Thread deleteFile_thr;
        private Thread transferFile_thr;
        private Thread enable_thr;
        private Thread refresh_thr;
        private Thread change_thr;
        private Thread userlog_thr;
        private Thread deleteLog_thr;

        /// <summary>
        /// Reset to false at the start of every download and set true only after the remote licence
        /// has been fully fetched, so a failed download leaves it false.
        /// </summary>
        private bool SecFileExist = false;
        /// <summary>
        /// Same rule as SecFileExist, for the remote user log file; only updateInfoLogFunction sets
        /// or clears it.
        /// </summary>
        private bool userLogFileExist = false;

        /// <summary>
        /// Copied from the RTU controls by userInput_check or projectInput_check. Every SFTP
        /// connection in the class reads these three fields, so one of those checks must succeed
        /// before a worker starts.
        /// </summary>
        private String host;
        private String username;
        private String password;
        /// <summary>
        /// Local scratch copy of the remote licence. Each download and make_licence_File create it;
        /// parsing, upload and every worker's catch block delete it again.
        /// </summary>
        private String tempLicPath =  Path.GetTempPath() + "velvatixLicence.lic";
        /// <summary>
        /// Local scratch copy of the remote user log, created by updateInfoLogFunction and deleted
        /// right after parsing.
        /// </summary>
        private String tempLogPath = Path.GetTempPath() + "pbsuserlog.lic";

        /// <summary>
        /// One decrypted licence line. make_user_struc and make_licence_File both use the field
        /// order Enable, Username, password, AccessLevel, key.
        /// </summary>
        public struct userstruct
        {
            public bool Enable { get; set; }
            public string Username { get; set; }
            public string password { get; set; }
            public string AccessLevel { get; set; }
            public string key { get; set; }
        }
        /// <summary>
        /// One decrypted log line, in the field order Username, PCUsername, Action, userDateTime,
        /// key used by make_userlog_struc.
        /// </summary>
        public struct usersLogtruct
        {
            public string Username { get; set; }
            public string PCUsername { get; set; }
            public string Action { get; set; }
            public DateTime userDateTime { get; set; }
            public string key { get; set; }
        }
        /// <summary>
        /// Parsed licence records. Every key and password check treats index 0 as the Admin record,
        /// which matches the order make_licence_File writes.
        /// </summary>
        List<userstruct> userItems = new List<userstruct>();
        List<usersLogtruct> userLogItems = new List<usersLogtruct>();

        /// <summary>
        /// Names the background action in progress, so sft_error_check can give a missing remote
        /// file a different meaning for each action.
        /// </summary>
        enum FunctionState
        {
            None,
            checkFunction,
            deleteFunction,
            transferFunction,
            enableFunction,
            refreshFunction,
            changeFunction,
            userLogFunction,
            deleteLogFunction
        }
        /// <summary>
        /// Each worker writes this at its start and sft_error_check reads it. None is never
        /// assigned explicitly, so it only holds before the first action.
        /// </summary>
        private FunctionState functionState;

        public Form1()
        {
            InitializeComponent();
            // Starts in user mode even though the designer checks Admin. The visibility and layout
            // changes below match User_window_setting.
            UserradioButton.Checked = true;
            AdminradioButton.Checked = false;            
            // Collapses the window to the key area; Admin_Window_Setting grows it to 550.
            this.Height = 250;

            // Menu index 2 is Admin Tools.
            menuStrip1.Items[2].Visible = false;
            // Toolbar items 3 to 11 are the separator after Save, the five admin buttons, a
            // separator and the two log buttons. The separator at 12 and the Exit button at 13
            // stay visible.
            for (int i = 3; i < 12; i++)
            {
                toolStrip1.Items[i].Visible = false;
            }
            grpKey.Visible = true;
            grpRTUIP.Visible = false;
            grpUserList.Visible = false;
            UserradioButton.Location = new System.Drawing.Point(16, 28);
            AdminradioButton.Location = new System.Drawing.Point(16, 59);
            grpMode.Height = 95;

            adminpictureBox.Visible = false;

        }

        /// <summary>
        /// Builds both grids before the connection values are filled in, so fill_user_table and the
        /// workers can rely on the tables having columns.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            InitDataTables();
            InitDataTables_userLog();
            // GetCommandLineArgs puts the executable path at index 0, so a length of 4 means
            // exactly three real arguments, in order: RTU IP address, OS user name, OS password.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length == 4)
            {
                RTUipAddressControl.Text = args[1];
                txtRTUuserName.Text = args[2];
                txtRTUpassword.Text = args[3];
            }
            else
            {
                // Any other argument count shows a notice and ends the application.
                MessageBox.Show(this, "RTU Security Manager could not run as a standalone application.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                Application.Exit();
            }
        }

        /// <summary>
        /// Adds the five user columns, binds gridEX1 and configures the grid columns. Adding
        /// columns to a table that already has them would throw, so this may only run on a new
        /// UsersTable, which is why fill_user_table creates one first.
        /// </summary>
        private void InitDataTables()
        {
            UsersTable.Columns.Add("Enable", typeof(bool));
            UsersTable.Columns.Add("UserName", typeof(String));
            UsersTable.Columns.Add("Password", typeof(String));
            UsersTable.Columns.Add("AccessLevel", typeof(String));
            UsersTable.Columns.Add("RegisterKey", typeof(String));
            // UserName is the primary key, so the DataTable rejects a second row with the same
            // user name.
            UsersTable.PrimaryKey = new DataColumn[] { UsersTable.Columns["UserName"] };
            gridEX1.DataSource = UsersTable;
            // RetrieveStructure(true) builds grid columns from the bound table; the lookups below
            // fetch them by key.
            gridEX1.RetrieveStructure(true);
            GridEXColumn EnaCol = gridEX1.RootTable.Columns["Enable"];
            GridEXColumn UsrCol = gridEX1.RootTable.Columns["UserName"];
            GridEXColumn PassCol = gridEX1.RootTable.Columns["Password"];
            GridEXColumn AcesCol = gridEX1.RootTable.Columns["AccessLevel"];
            GridEXColumn KeyCol = gridEX1.RootTable.Columns["RegisterKey"];
            EnaCol.Width = 65;
            UsrCol.Width = 95;
            PassCol.Width = 95;
            AcesCol.Width = 110;
            KeyCol.Width = 293;

            // Unbound button column appended after the five data columns, at index 5. Its button
            // runs gridEX1_ColumnButtonClick for the current row.
            GridEXColumn LicenceCol = new GridEXColumn();
            LicenceCol.Key = "...";
            LicenceCol.ButtonText = "...";
            LicenceCol.TextAlignment = TextAlignment.Center;
            LicenceCol.ButtonDisplayMode = CellButtonDisplayMode.CommandsAndDropDown;
            LicenceCol.ButtonStyle = ButtonStyle.Button;
            LicenceCol.Width = 25;
            gridEX1.RootTable.Columns.Add(LicenceCol);

            // Index 3 is AccessLevel. LimitToList restricts edits to the value list below, which
            // stores Eng or Opt and displays Engineer or Operator.
            gridEX1.RootTable.Columns[3].HasValueList = true;
            gridEX1.RootTable.Columns[3].LimitToList = true;
            gridEX1.RootTable.Columns[3].EditType = EditType.Combo;
            GridEXValueListItemCollection accessLevels = AcesCol.ValueList;
            accessLevels.Add("Eng", "Engineer");
            accessLevels.Add("Opt", "Operator");
            gridEX1.RootTable.Columns[3].EditValueList = accessLevels;

            // New rows start with Enable false and AccessLevel Eng.
            gridEX1.RootTable.Columns[0].DefaultValue = false;
            gridEX1.RootTable.Columns[3].DefaultValue = "Eng";

            // Index 2 is Password, shown masked in the grid.
            gridEX1.RootTable.Columns[2].PasswordChar = '*';
        }

        /// <summary>
        /// Builds the five log columns and binds gridEX2. Like InitDataTables, it may only run on a
        /// newly created UsersLogTable.
        /// </summary>
        private void InitDataTables_userLog()
        {
            UsersLogTable.Columns.Add("UserName", typeof(String));
            UsersLogTable.Columns.Add("UserAccount", typeof(String));
            UsersLogTable.Columns.Add("Action", typeof(String));
            UsersLogTable.Columns.Add("DateTime", typeof(String));
            UsersLogTable.Columns.Add("RegisterKey", typeof(String));
            // All five columns form the key, so only a row identical in every field to an existing
            // row is rejected, with a ConstraintException.
            UsersLogTable.PrimaryKey = new DataColumn[] { UsersLogTable.Columns["UserName"], UsersLogTable.Columns["UserAccount"], UsersLogTable.Columns["Action"], UsersLogTable.Columns["DateTime"], UsersLogTable.Columns["RegisterKey"] };
            gridEX2.DataSource = UsersLogTable;
            gridEX2.RetrieveStructure(true);
            GridEXColumn UsrNameCol = gridEX2.RootTable.Columns["UserName"];
            GridEXColumn UsrAccCol = gridEX2.RootTable.Columns["UserAccount"];
            GridEXColumn ActCol = gridEX2.RootTable.Columns["Action"];
            GridEXColumn DateTimeCol = gridEX2.RootTable.Columns["DateTime"];
            GridEXColumn KeyCol = gridEX2.RootTable.Columns["RegisterKey"];
            UsrNameCol.Width = 95;
            UsrAccCol.Width = 110;
            ActCol.Width = 120;
            DateTimeCol.Width = 180;
            KeyCol.Width = 290;
        }

        /// <summary>
        /// Loads a register key from a .lic file into the RegisterKey cell, index 4, of the grid's
        /// current row.
        /// </summary>
        private void gridEX1_ColumnButtonClick(object sender, Janus.Windows.GridEX.ColumnActionEventArgs e)
        {
            openFileDialog1.Title = "Open Licence File";
            openFileDialog1.Filter = "Licence Files (*.lic)|*.lic";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                String fileName = openFileDialog1.FileName;
                if (fileName != string.Empty)
                {
                    String lic = System.IO.File.ReadAllText(fileName);
                    // The whole file text must be exactly 32 characters, so a trailing newline or
                    // space makes the file count as invalid. SaveKeytoolStripButton_Click writes
                    // only the key text, with nothing added.
                    if (lic.Length == 32)
                    {
                        gridEX1.CurrentRow.Cells[4].Value = lic;
                    }
                    else
                    {
                        MessageBox.Show(this, "Licence file is invalid.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        private void ExittoolStripButton_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// The same expression is compared against userItems[0].key in every admin check, and
        /// make_licence_File stores it in the Admin line.
        /// </summary>
        private void GeneratetoolStripButton_Click(object sender, EventArgs e)
        {
            txtKey.Text = MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac());
        }

        private void copyKeybutton_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText throws on an empty string, hence the guard.
            if (txtKey.Text != string.Empty)
            {
                Clipboard.SetText(txtKey.Text);
            }
        }

        /// <summary>
        /// Does nothing while txtKey is empty. Otherwise it writes txtKey.Text exactly, with no
        /// newline, so the file length equals the key length when gridEX1_ColumnButtonClick reads
        /// it back.
        /// </summary>
        private void SaveKeytoolStripButton_Click(object sender, EventArgs e)
        {
            if (txtKey.Text != string.Empty)
            {
                saveFileDialog1.Filter = "Licence Files (*.lic)|*.lic";
                DialogResult U = saveFileDialog1.ShowDialog();
                String path = string.Empty;
                if (U == DialogResult.OK)
                {
                    path = saveFileDialog1.FileName;
                    if (path != string.Empty)
                    {
                        System.IO.File.WriteAllText(path, txtKey.Text);
                    }
                }
            }
        }

        /// <summary>
        /// Both radio buttons sit in grpMode, so this runs when Admin is checked and again when it
        /// is unchecked. Checking starts the remote check; unchecking restores the user layout.
        /// </summary>
        private void AdminradioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.AdminradioButton.Checked)
            {
                // If a command-line value is missing, projectInput_check shows a message and no
                // thread starts; the admin layout only appears through SecCheckFucnction or
                // sft_error_check.
                if (projectInput_check())
                {
                    // waitestate disables the toolbar and the Admin Tools menu until the worker
                    // calls Readystate through Invoke.
                    waitestate();
                    SecCheck_thr = new Thread(SecCheckFucnction);
                    SecCheck_thr.Start();
                }
            }
            else
            {
                User_window_setting();
            }
        }

        private void TransfertoolStripButton_Click(object sender, EventArgs e)
        {
            if (userInput_check())
            {
                waitestate();
                // The grid is put into edit mode before the transfer worker starts.
                gridEX1.EditMode = EditMode.EditOn;
                transferFile_thr = new Thread(transfer_Sec_File);
                transferFile_thr.Start();
            }

        }

        private void EnabletoolStripButton_Click(object sender, EventArgs e)
        {
            if (userInput_check())
            {
                waitestate();
                enable_thr = new Thread(enableFucnction);
                enable_thr.Start();
            }
        }

        private void DisabletoolStripButton_Click(object sender, EventArgs e)
        {
            if (userInput_check())
            {
                waitestate();
                deleteFile_thr = new Thread(delete_Sec_File);
                deleteFile_thr.Start();
            }
        }

        private void RefreshStripButton_Click(object sender, EventArgs e)
        {
            if (userInput_check())
            {
                waitestate();
                refresh_thr = new Thread(refreshFucnction);
                refresh_thr.Start();
            }
        }

        private void ChangetoolStripButton_Click(object sender, EventArgs e)
        {
            if (userInput_check())
            {
                waitestate();
                change_thr = new Thread(changeFucnction);
                change_thr.Start();
            }

        }

        /// <summary>
        /// In admin mode this clears the session only: the admin password and user list are emptied
        /// locally and nothing reaches the RTU until a transfer. In user mode it just clears the
        /// key box.
        /// </summary>
        private void NewtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (AdminradioButton.Checked)
            {
                SecFileExist = false;
                AdminPassword = string.Empty;
                userItems = new List<userstruct>();
                fill_user_table();
            }
            else
            {
                txtKey.Text = string.Empty;
            }
        }
        private void AbouttoolStripMenuItem_Click(object sender, EventArgs e)
        {
            About About = new About();
            About.ShowDialog();
        }
        /// <summary>
        /// Worker for entering admin mode. It downloads and parses the licence off the UI thread.
        /// Then, on the UI thread, this PC's key must equal userItems[0].key and the entered
        /// password must equal userItems[0].password before the admin layout and user list appear.
        /// </summary>
        private void SecCheckFucnction()
        {
            functionState = FunctionState.checkFunction;
            try
            {
                updateInfoFunction();
                // Invoke blocks this worker until the delegate finishes. An exception thrown
                // inside the delegate is rethrown here and reaches the catch below.
                this.Invoke(new Action(() =>
                {
                    Readystate();
                    if (SecFileExist)
                    {
                        if (MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac()) == userItems[0].key)
                        {
                            EnterPass EnterPass = new EnterPass();
                            if (EnterPass.ShowDialog() == DialogResult.OK)
                            {
                                AdminPassword = userItems[0].password;
                                if (EnterPass.Admin_Pass == AdminPassword)
                                {
                                    Admin_Window_Setting();
                                    fill_user_table();
                                }
                                else
                                {
                                    // Checking User unchecks Admin, which fires
                                    // AdminradioButton_CheckedChanged and switches back to the
                                    // user layout.
                                    UserradioButton.Checked = true;
                                    MessageBox.Show(this, "Password is wrong.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                            else
                            {
                                // Cancelling the password dialog also drops back to user mode.
                                UserradioButton.Checked = true;
                            }
                        }
                        else
                        { 
                        UserradioButton.Checked = true;
                        MessageBox.Show(this, "Your have not Admin access to this RTU.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                // The download creates the temp file before fetching, so a failure can leave an
                // empty or partial file, which is removed here.
                if (File.Exists(tempLicPath))
                {
                    File.Delete(tempLicPath);
                }
                this.Invoke(new Action(() =>
                {
                    Readystate();
                }));
                // Runs on the worker thread; sft_error_check goes through Invoke for everything it
                // shows.
                sft_error_check(ex);
            }
        }

        /// <summary>
        /// Worker for Disable. It uses the same download and the same key and password gate as
        /// SecCheckFucnction. On success Lic_delete asks for confirmation and removes the remote
        /// licence.
        /// </summary>
        private void delete_Sec_File()
        {
            functionState = FunctionState.deleteFunction;
            try
            {
                updateInfoFunction();
                this.Invoke(new Action(() =>
                {
                    if (SecFileExist)
                    {
                        Readystate();
                        if (MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac()) == userItems[0].key)
                        {
                            EnterPass EnterPass = new EnterPass();
                            if (EnterPass.ShowDialog() == DialogResult.OK)
                            {
                                AdminPassword = userItems[0].password;
                                if (EnterPass.Admin_Pass == userItems[0].password)
                                {
                                    Lic_delete();
                                }
                                else
                                {
                                    MessageBox.Show(this, "Password is wrong.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(this, "Your have not Admin access to this RTU.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                    // Readystate runs again after the dialogs, so the toolbar is re-enabled even
                    // when the key check fails or the password dialog is cancelled.
                    Readystate();
                }));
            }
            catch (Exception ex)
            {
                if (File.Exists(tempLicPath))
                {
                    File.Delete(tempLicPath);
                }
                this.Invoke(new Action(() =>
                {
                    Readystate();
                }));
                sft_error_check(ex);
            }
        }

        /// <summary>
        /// Worker for clearing the log. Both remote files must exist; a missing log raises
        /// SftpPathNotFoundException, which sft_error_check reports as already cleared under
        /// deleteLogFunction.
        /// </summary>
        private void delete_Log_File()
        {
            functionState = FunctionState.deleteLogFunction;
            try
            {
                updateInfoLogFunction();
                this.Invoke(new Action(() =>
                {
                    if (SecFileExist && userLogFileExist)
                    {
                        Readystate();
                        if (MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac()) == userItems[0].key)
                        {
                            EnterPass EnterPass = new EnterPass();
                            if (EnterPass.ShowDialog() == DialogResult.OK)
                            {
                                AdminPassword = userItems[0].password;
                                if (EnterPass.Admin_Pass == userItems[0].password)
                                {
                                    Log_delete();
                                }
                                else
                                {
                                    MessageBox.Show(this, "Password is wrong.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(this, "Your have not Admin access to this RTU.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                    Readystate();
                }));
            }
            catch (Exception ex)
            {
                // Only the licence temp file is removed here; userLogFucnction's catch also
                // removes the log temp file.
                if (File.Exists(tempLicPath))
                {
                    File.Delete(tempLicPath);
                }
                this.Invoke(new Action(() =>
                {
                    Readystate();
                }));
                sft_error_check(ex);
            }
        }

        /// <summary>
        /// Worker for Transfer. If the remote licence exists, the admin gate must pass before
        /// Lic_transfer uploads the grid. If it is missing, sft_error_check decides based on
        /// whether AdminPassword is set.
        /// </summary>
        private void transfer_Sec_File()
        {
            functionState = FunctionState.transferFunction;
            try
            {
                updateInfoFunction();
                this.Invoke(new Action(() =>
                {
                    Readystate();
                    if (SecFileExist)
                    {
                        if (MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac()) == userItems[0].key)
                        {
                            EnterPass EnterPass = new EnterPass();
                            if (EnterPass.ShowDialog() == DialogResult.OK)
                            {
                                AdminPassword = userItems[0].password;
                                if (EnterPass.Admin_Pass == userItems[0].password)
                                {
                                    Lic_transfer();
                                }
                                else
                                {
                                    MessageBox.Show(this, "Password is wrong.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(this, "Your have not Admin access to this RTU.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                    Readystate();
                }));
            }
            catch (Exception ex)
            {
                if (File.Exists(tempLicPath))
                {
                    File.Delete(tempLicPath);
                }
                this.Invoke(new Action(() =>
                {
                    Readystate();
                }));
                sft_error_check(ex);
            }
        }

        /// <summary>
        /// Runs on a worker thread. It connects with the stored host, username and password,
        /// downloads the remote licence into tempLicPath, parses it into userItems and deletes the
        /// temp copy. Authentication, path and socket failures propagate to the calling worker's
        /// catch.
        /// </summary>
        private void updateInfoFunction()
        {
            // Cleared first, so a download that throws leaves it false.
            SecFileExist = false;
            var connectionInfo = new ConnectionInfo(host,
                                            username, new PasswordAuthenticationMethod(username, password));
            using (var sftp = new SftpClient(connectionInfo))
            {
                sftp.Connect();
                // File.Create truncates any leftover temp file before the download writes into it.
                using (Stream stream = System.IO.File.Create(tempLicPath))
                {
                    sftp.DownloadFile("/home/velvatixLX/velvatixLicence.lic", stream);
                }
                // Reached only after DownloadFile returns, so a missing remote file never sets
                // this.
                SecFileExist = true;
                sftp.Disconnect();
            }
            // make_user_struc reads tempLicPath, so the file can only be deleted after parsing.
            make_user_struc();
            if (File.Exists(tempLicPath))
            {
                File.Delete(tempLicPath);
            }
        }

        /// <summary>
        /// Like updateInfoFunction, but it also fetches the user log. The licence is downloaded
        /// first, so a missing log throws after the licence copy exists and leaves both flags
        /// false.
        /// </summary>
        private void updateInfoLogFunction()
        {
            SecFileExist = false;
            userLogFileExist = false;
            var connectionInfo = new ConnectionInfo(host,
                                            username, new PasswordAuthenticationMethod(username, password));
            using (var sftp = new SftpClient(connectionInfo))
            {
                sftp.Connect();
                using (Stream stream = System.IO.File.Create(tempLicPath))
                {
                    sftp.DownloadFile("/home/velvatixLX/velvatixLicence.lic", stream);
                }
                using (Stream stream = System.IO.File.Create(tempLogPath))
                {
                    sftp.DownloadFile("/home/velvatixLX/pbsuserlog.lic", stream);
                }
                SecFileExist = true;
                userLogFileExist = true;
                sftp.Disconnect();
            }
            // The licence is parsed and its temp file deleted before the log is parsed.
            make_user_struc();
            if (File.Exists(tempLicPath))
            {
                File.Delete(tempLicPath);
            }
            make_userlog_struc();
            if (File.Exists(tempLogPath))
            {
                File.Delete(tempLogPath);
            }
        }

        /// <summary>
        /// Worker for Enable. If the remote licence exists, passing the gate only reports that
        /// security is already on. A missing licence goes to sft_error_check, which asks for a new
        /// admin password and offers a transfer.
        /// </summary>
        private void enableFucnction()
        {
            functionState = FunctionState.enableFunction;
            try
            {
                updateInfoFunction();
                this.Invoke(new Action(() =>
                {
                    Readystate();
                    if (SecFileExist)
                    {
                        if (MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac()) == userItems[0].key)
                        {
                            EnterPass EnterPass = new EnterPass();
                            if (EnterPass.ShowDialog() == DialogResult.OK)
                            {
                                AdminPassword = userItems[0].password;
                                if (EnterPass.Admin_Pass == userItems[0].password)
                                {
                                    MessageBox.Show(this, "RTU Security already enabled.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                                }
                                else
                                {
                                    MessageBox.Show(this, "Password is wrong.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(this, "Your have not Admin access to this RTU.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                if (File.Exists(tempLicPath))
                {
                    File.Delete(tempLicPath);
                }
                this.Invoke(new Action(() =>
                {
                    Readystate();
                }));
                sft_error_check(ex);
            }
        }

        /// <summary>
        /// Worker for Refresh. After the gate, fill_user_table rebuilds the grid from the
        /// downloaded userItems, which replaces any unsaved grid edits.
        /// </summary>
        private void refreshFucnction()
        {
            functionState = FunctionState.refreshFunction;
            try
            {
                updateInfoFunction();
                this.Invoke(new Action(() =>
                {
                    Readystate();
                    if (SecFileExist)
                    {
                        if (MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac()) == userItems[0].key)
                        {
                            EnterPass EnterPass = new EnterPass();
                            if (EnterPass.ShowDialog() == DialogResult.OK)
                            {
                                AdminPassword = userItems[0].password;
                                if (EnterPass.Admin_Pass == userItems[0].password)
                                {
                                    fill_user_table();
                                    MessageBox.Show(this, "RTU user list updated successfully.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                                }
                                else
                                {
                                    MessageBox.Show(this, "Password is wrong.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(this, "Your have not Admin access to this RTU.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                if (File.Exists(tempLicPath))
                {
                    File.Delete(tempLicPath);
                }
                this.Invoke(new Action(() =>
                {
                    Readystate();
                }));
                sft_error_check(ex);
            }
        }

        /// <summary>
        /// Worker for changing the admin password. After the gate, ChangePass gets the current
        /// password; if it reports a change, AdminPassword is replaced and Lic_transfer offers the
        /// upload. The upload writes the rows currently in UsersTable, because this path does not
        /// reload the grid from userItems.
        /// </summary>
        private void changeFucnction()
        {
            functionState = FunctionState.changeFunction;
            try
            {
                updateInfoFunction();
                this.Invoke(new Action(() =>
                {
                    Readystate();
                    if (SecFileExist)
                    {
                        if (MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac()) == userItems[0].key)
                        {
                            EnterPass EnterPass = new EnterPass();
                            if (EnterPass.ShowDialog() == DialogResult.OK)
                            {
                                AdminPassword = userItems[0].password;
                                if (EnterPass.Admin_Pass == userItems[0].password)
                                {
                                    ChangePass ChangePass = new ChangePass(AdminPassword);
                                    ChangePass.ShowDialog();
                                    if (ChangePass.pass_changed)
                                    {
                                        AdminPassword = ChangePass.Admin_new_Pass;
                                        MessageBox.Show(this, "Admin password changed successfully but you should transfer new setting to RTU in order to apply changes.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                                        Lic_transfer();
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(this, "Password is wrong.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(this, "Your have not Admin access to this RTU.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                if (File.Exists(tempLicPath))
                {
                    File.Delete(tempLicPath);
                }
                this.Invoke(new Action(() =>
                {
                    Readystate();
                }));
                sft_error_check(ex);
            }
        }

        /// <summary>
        /// Worker for viewing the log. After the gate, fill_userLog_table shows the downloaded
        /// records and switches to the log tab.
        /// </summary>
        private void userLogFucnction()
        {
            functionState = FunctionState.userLogFunction;
            try
            {
                updateInfoLogFunction();
                this.Invoke(new Action(() =>
                {
                    Readystate();
                    if (SecFileExist && userLogFileExist)
                    {
                        if (MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac()) == userItems[0].key)
                        {
                            EnterPass EnterPass = new EnterPass();
                            if (EnterPass.ShowDialog() == DialogResult.OK)
                            {
                                AdminPassword = userItems[0].password;
                                if (EnterPass.Admin_Pass == userItems[0].password)
                                {
                                    fill_userLog_table();
                                    MessageBox.Show(this, "RTU user log activity list updated successfully.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                                }
                                else
                                {
                                    MessageBox.Show(this, "Password is wrong.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show(this, "Your have not Admin access to this RTU.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                // Both temp files may exist here, because the log download follows the licence
                // download.
                if (File.Exists(tempLicPath))
                {
                    File.Delete(tempLicPath);
                }
                if (File.Exists(tempLogPath))
                {
                    File.Delete(tempLogPath);
                }
                this.Invoke(new Action(() =>
                {
                    Readystate();
                }));
                sft_error_check(ex);
            }
        }

        /// <summary>
        /// Replaces userItems with one record per line of tempLicPath. Each line is decrypted with
        /// Key and split on commas into five fields, so fields may not contain commas. Example: the
        /// line True,Admin,pw,Eng,K gives Enable true, Username Admin, password pw, AccessLevel
        /// Eng, key K. Fewer than five fields throw IndexOutOfRangeException, and a first field
        /// other than True or False throws FormatException.
        /// </summary>
        private void make_user_struc()
        {
            userItems = new List<userstruct>();
            Decrypted_Users = System.IO.File.ReadAllLines(tempLicPath);
            foreach (string US in Decrypted_Users)
            {
                string[] fields = Aes256CbcEncrypter.Decrypt(US, Key).Split(',');
                userstruct US1 = new userstruct();
                US1.Enable = Convert.ToBoolean(fields[0]);
                US1.Username = fields[1];
                US1.password = fields[2];
                US1.AccessLevel = fields[3];
                US1.key = fields[4];
                userItems.Add(US1);
            }
        }

        /// <summary>
        /// Same parsing for the log. The fourth field goes through Convert.ToDateTime with the
        /// current culture, so text it cannot parse throws FormatException to the calling worker.
        /// </summary>
        private void make_userlog_struc()
        {
            userLogItems = new List<usersLogtruct>();
            Decrypted_UsersLog = System.IO.File.ReadAllLines(tempLogPath);
            foreach (string US in Decrypted_UsersLog)
            {
                string[] fields = Aes256CbcEncrypter.Decrypt(US, Key).Split(',');
                usersLogtruct US1 = new usersLogtruct();
                US1.Username = fields[0];
                US1.PCUsername = fields[1];
                US1.Action = fields[2];
                US1.userDateTime = Convert.ToDateTime(fields[3]);
                US1.key = fields[4];
                userLogItems.Add(US1);
            }
        }

        /// <summary>
        /// Rebuilds the user grid from userItems: it clears the grid structure, creates and
        /// initialises a new table, then adds every record except the one named Admin.
        /// make_licence_File always writes its own Admin line, so a grid row named Admin would
        /// produce a second Admin line.
        /// </summary>
        private void fill_user_table()
        {
            gridEX1.ClearStructure();
            UsersTable = new DataTable("UsersTable");
            InitDataTables();
            foreach (userstruct US in userItems)
            {
                if (US.Username != "Admin")
                {
                    UsersTable.Rows.Add(new object[]
                {
                    US.Enable,
                    US.Username,
                    US.password,
                    US.AccessLevel,
                    US.key
                });
                }
            }
        }

        /// <summary>
        /// Rebuilds the log grid the same way. Two records identical in all five fields make
        /// Rows.Add throw because of the composite key.
        /// </summary>
        private void fill_userLog_table()
        {
            gridEX2.ClearStructure();
            UsersLogTable = new DataTable("UsersLogTable");
            InitDataTables_userLog();
            foreach (usersLogtruct US in userLogItems)
            {
                UsersLogTable.Rows.Add(new object[]
                {
                    US.Username,
                    US.PCUsername,
                    US.Action,
                    US.userDateTime,
                    US.key
                });
            }
            // Switches the tab so the refreshed log is in view.
            userLogTabPage.Selected = true;
        }

        /// <summary>
        /// Writes the session into tempLicPath. The first line is always an Admin record built from
        /// AdminPassword and this PC's key, followed by one line per UsersTable row, each encrypted
        /// with Key. Example: the row (false, op1, p1, Opt, K1) becomes the plain text
        /// False,op1,p1,Opt,K1 before encryption.
        /// </summary>
        private void make_licence_File()
        {
            Encrypted_Users = new List<string>();
            string AdminUser = "True" + "," + "Admin" + "," + AdminPassword + "," + "Eng" + "," + MD5_Encryptor.MD5Hash(ReadMac.Read_PCI_Mac());
            Encrypted_Users.Add(Aes256CbcEncrypter.Encrypt(AdminUser, Key));
            foreach (DataRow row in UsersTable.Rows)
            {
                // bool.ToString gives True or False, which Convert.ToBoolean reads back in
                // make_user_struc.
                string NewUser = row["Enable"].ToString() + "," + row["UserName"].ToString() + "," + row["Password"].ToString() + "," + row["AccessLevel"].ToString() + "," + row["RegisterKey"].ToString();
                Encrypted_Users.Add(Aes256CbcEncrypter.Encrypt(NewUser, Key));
            }
            if (File.Exists(tempLicPath))
            {
                File.Delete(tempLicPath);
            }
            System.IO.File.WriteAllLines(tempLicPath, Encrypted_Users);
        }

        /// <summary>
        /// Every caller runs inside a UI-thread delegate, so the upload runs on the UI thread and
        /// the window waits until it finishes. The confirmation defaults to No. The upload goes to
        /// the same remote path the downloads read.
        /// </summary>
        private void Lic_transfer()
        {
            if (MessageBox.Show(this, "Do you want to transfer new RTU security settings?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                waitestate();
                make_licence_File();
                var connectionInfo = new ConnectionInfo(host,
                username, new PasswordAuthenticationMethod(username, password));
                using (var sftp = new SftpClient(connectionInfo))
                {
                    sftp.Connect();
                    using (var fileStream = System.IO.File.OpenRead(tempLicPath))
                    {
                        sftp.UploadFile(fileStream, "/home/velvatixLX/velvatixLicence.lic");
                    }
                    sftp.Disconnect();
                }
                if (File.Exists(tempLicPath))
                {
                    File.Delete(tempLicPath);
                }
                // Keeps the flag consistent with the file just uploaded.
                SecFileExist = true;                
                Readystate();
                MessageBox.Show(this, "RTU Security is tranfered successfully.\nNow only Registerd Users have access to this RTU.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Rejects a blank value in an edited cell by cancelling both the grid edit and the DataRow
        /// edit. The DataRow cancel is skipped when rowIndex is -1, because UsersTable.Rows[-1]
        /// would throw.
        /// </summary>
        private void gridEX1_CellEdited(object sender, ColumnActionEventArgs e)
        {
            string columnName = e.Column.Key;
            string columnValue = gridEX1.GetRow().Cells[columnName].Value.ToString();
            int rowIndex = gridEX1.CurrentRow.RowIndex;
            if (String.IsNullOrWhiteSpace(columnValue))
            {
                gridEX1.CancelCurrentEdit();
                if (rowIndex != -1)
                {
                    UsersTable.Rows[rowIndex].CancelEdit();
                }
                MessageBox.Show(this, columnName + " cell could not be empty.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Checks every cell of the row being added. A null cell is skipped, and the first cell
        /// holding blank text cancels the edit, shows a message and ends the loop.
        /// </summary>
        private void gridEX1_AddingRecord(object sender, CancelEventArgs e)
        {
            GridEXRow row = gridEX1.GetRow();
            int rowIndex = gridEX1.CurrentRow.RowIndex;
            foreach (GridEXCell cell in row.Cells)
            {
                if (cell.Value != null)
                {
                    if (String.IsNullOrWhiteSpace(cell.Value.ToString()))
                    {
                        gridEX1.CancelCurrentEdit();
                        if (rowIndex != -1)
                        {
                            UsersTable.Rows[rowIndex].CancelEdit();
                        }
                        MessageBox.Show(this, cell.Column.Key + " cell could not be empty.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }
                }
            }
        }

        private void clearLogtoolStripButton_Click(object sender, EventArgs e)
        {
            if (userInput_check())
            {
                waitestate();
                deleteLog_thr = new Thread(delete_Log_File);
                deleteLog_thr.Start();
            }
        }

        /// <summary>
        /// Runs on the UI thread inside the worker's Invoke. After confirmation it deletes the
        /// remote licence, then clears AdminPassword, userItems and the grid so the session matches
        /// an RTU without security.
        /// </summary>
        private void Lic_delete()
        {
            if (MessageBox.Show(this, "Are you sure that you want to disable RTU security settings?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                waitestate();                
                var connectionInfo = new ConnectionInfo(host,
                username, new PasswordAuthenticationMethod(username, password));
                using (var sftp = new SftpClient(connectionInfo))
                {
                    sftp.Connect();
                    sftp.DeleteFile("/home/velvatixLX/velvatixLicence.lic");
                    sftp.Disconnect();
                }
                SecFileExist = false;
                AdminPassword = string.Empty;
                userItems = new List<userstruct>();
                fill_user_table();
                Readystate();
                MessageBox.Show(this, "RTU Security is disabled successfully.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Runs on the UI thread inside delete_Log_File's Invoke. After confirmation it deletes the
        /// remote log and empties the log grid.
        /// </summary>
        private void Log_delete()
        {
            if (MessageBox.Show(this, "Are you sure that you want to Clear user log activities?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                waitestate();
                var connectionInfo = new ConnectionInfo(host,
                username, new PasswordAuthenticationMethod(username, password));
                using (var sftp = new SftpClient(connectionInfo))
                {
                    sftp.Connect();
                    sftp.DeleteFile("/home/velvatixLX/pbsuserlog.lic");
                    sftp.Disconnect();
                }
                userLogItems = new List<usersLogtruct>();
                fill_userLog_table();
                Readystate();
                MessageBox.Show(this, "User log activities cleared successfully.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        private void userlogtoolStripButton_Click(object sender, EventArgs e)
        {
            if (userInput_check())
            {
                waitestate();
                userlog_thr = new Thread(userLogFucnction);
                userlog_thr.Start();
            }
        }

        /// <summary>
        /// Checks the IP address, then the user name, then the password, and flags only the first
        /// failure with errorProvider1. On success it copies all three into host, username and
        /// password for the next SFTP connection. The IP control shows three dots when empty.
        /// </summary>
        private bool userInput_check()
        {
            errorProvider1.Clear();
            if (RTUipAddressControl.Text == "...")
            {
                errorProvider1.SetError(RTUipAddressControl, "Please enter network IP address of RTU");
                return false;
            }
            else
            {
                if (String.IsNullOrWhiteSpace(txtRTUuserName.Text))
                {
                    errorProvider1.SetError(txtRTUuserName, "Please enter a username");
                    return false;
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(txtRTUpassword.Text))
                    {
                        errorProvider1.SetError(txtRTUpassword, "Please enter a password");
                        return false;
                    }
                    else
                    {
                        host = RTUipAddressControl.Text;
                        username = txtRTUuserName.Text;
                        password = txtRTUpassword.Text;
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Same order and copying as userInput_check, but it reports by message box. Its wording
        /// assumes the values came from the command line read in Form1_Load.
        /// </summary>
        private bool projectInput_check()
        {
            if (RTUipAddressControl.Text == "...")
            {
                MessageBox.Show(this, "Network IP address of RTU does not set in project setting.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return false;
            }
            else
            {
                if (String.IsNullOrWhiteSpace(txtRTUuserName.Text))
                {
                    MessageBox.Show(this, "OS username of RTU does not set in project setting.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(txtRTUpassword.Text))
                    {
                        MessageBox.Show(this, "OS password of RTU does not set in project setting.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                    else
                    {
                        host = RTUipAddressControl.Text;
                        username = txtRTUuserName.Text;
                        password = txtRTUpassword.Text;
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread and maps the exception type to a UI reaction through Invoke.
        /// SftpPathNotFoundException means a remote file was missing, and its meaning depends on
        /// functionState. For example, under enableFunction it offers to define security and, if
        /// SetPass returns OK, stores its password and calls Lic_transfer.
        /// </summary>
        private void sft_error_check(Exception ex)
        {
            if (ex is SshAuthenticationException)
            {
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show(this, "Authentication failed. Please check the SFTP username and password are correct.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }));
            }
            else
                if (ex is SftpPathNotFoundException)
            {
                // For the admin check, Yes opens the admin layout without any password prompt, so
                // a new user list can be built and transferred.
                if (functionState == FunctionState.checkFunction)
                {
                    this.Invoke(new Action(() =>
                    {
                        if (MessageBox.Show(this, "Are you sure that you want to define RTU security settings?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            Admin_Window_Setting();
                        }
                        else
                        {
                            UserradioButton.Checked = true;
                        }
                    }));
                }
                if (functionState == FunctionState.enableFunction)
                {
                    this.Invoke(new Action(() =>
                    {
                        if (MessageBox.Show(this, "Are you sure that you want to define RTU security settings?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            SetPass setPass = new SetPass();
                            if (setPass.ShowDialog() == DialogResult.OK)
                            {
                                AdminPassword = setPass.Admin_Pass;
                                MessageBox.Show(this, "RTU Security is enabled but you should transfer new setting to RTU in order to apply changes.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                                Lic_transfer();
                            }
                        }
                    }));
                }
                // For Disable, a missing licence means there is nothing to delete.
                if (functionState == FunctionState.deleteFunction)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show(this, "RTU Security already disabled", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }));
                }
                if (functionState == FunctionState.userLogFunction)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show(this, "There is no user log activity founded for this RTU.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }));
                }
                if (functionState == FunctionState.deleteLogFunction)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show(this, "User log activity already cleared.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }));
                }
                // Transfer without a remote licence uploads only if an admin password is already
                // known in this session, for example one set through Enable's SetPass whose upload
                // was declined.
                if (functionState == FunctionState.transferFunction)
                {
                    this.Invoke(new Action(() =>
                    {
                        if (AdminPassword == string.Empty)
                        {
                            MessageBox.Show(this, "RTU Security is disabled.\nPlease first enable it by click on Enable button.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        }
                        else
                        {
                            Lic_transfer();
                        }
                    }));
                }
                // Refresh and Change both need an existing licence, so a missing one is reported
                // as security disabled.
                if (functionState == FunctionState.refreshFunction)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show(this, "RTU Security is disabled.\nPlease first enable it by click on Enable button.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }));
                }
                if (functionState == FunctionState.changeFunction)
                {
                    this.Invoke(new Action(() =>
                    {
                        MessageBox.Show(this, "RTU Security is disabled.\nPlease first enable it by click on Enable button.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }));
                }

            }
            else
                if (ex is System.Net.Sockets.SocketException)
            {
                // A SocketException from Connect is reported as an unreachable RTU.
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show(this, "Connection Timed out. Please check that the RTU is accessible.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }));
            }
            else
                    if (ex is FileNotFoundException)
            {
                // Raised locally, for example when a temp file read by make_user_struc is missing.
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show(this, "Licence file not found. Please restart application.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }));
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    // Any other exception shows its full text, with the exception message as the
                    // caption.
                    MessageBox.Show(this, ex.ToString(), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }));
            }
        }

        /// <summary>
        /// Grows the window and switches to the admin controls. It hides the User Tools menu (index
        /// 1) and toolbar items 0 to 3, which are the key buttons and their separator. It shows
        /// Admin Tools (index 2) and toolbar items 4 to 11.
        /// </summary>
        private void Admin_Window_Setting()
        {
            this.Height = 550;
            menuStrip1.Items[1].Visible = false;
            toolStrip1.Items[0].Visible = false;
            toolStrip1.Items[1].Visible = false;
            toolStrip1.Items[2].Visible = false;
            grpKey.Visible = false;
            menuStrip1.Items[2].Visible = true;
            toolStrip1.Items[3].Visible = false;
            for (int i = 4; i < 12; i++)
            {
                toolStrip1.Items[i].Visible = true;
            }
            grpRTUIP.Visible = true;
            grpUserList.Visible = true;
            UserradioButton.Location = new System.Drawing.Point(16, 36);
            AdminradioButton.Location = new System.Drawing.Point(16, 80);
            grpMode.Height = 124;

            adminpictureBox.Visible = true;
            userpictureBox.Visible = false;
        }

        /// <summary>
        /// Reverses Admin_Window_Setting and matches the layout the constructor sets.
        /// </summary>
        private void User_window_setting()
        {
            this.Height = 250;
            menuStrip1.Items[1].Visible = true;
            toolStrip1.Items[0].Visible = true;
            toolStrip1.Items[1].Visible = true;
            toolStrip1.Items[2].Visible = true;
            grpKey.Visible = true;
            menuStrip1.Items[2].Visible = false;
            for (int i = 3; i < 12; i++)
            {
                toolStrip1.Items[i].Visible = false;
            }
            grpRTUIP.Visible = false;
            grpUserList.Visible = false;
            UserradioButton.Location = new System.Drawing.Point(16, 28);
            AdminradioButton.Location = new System.Drawing.Point(16, 59);
            grpMode.Height = 95;

            adminpictureBox.Visible = false;
            userpictureBox.Visible = true;
        }

        /// <summary>
        /// Touches controls, so it must run on the UI thread; workers reach it only through Invoke.
        /// </summary>
        private void Readystate()
        {
            toolStrip1.Enabled = true;
            menuStrip1.Items[2].Enabled = true;
            toolStripStatusLabel1.Text = "Ready";
            toolStripProgressBar1.Visible = false;
        }

        /// <summary>
        /// Locks only the toolbar and the Admin Tools menu; the File, User Tools and Help menus
        /// stay usable while a worker runs.
        /// </summary>
        private void waitestate()
        {
            toolStrip1.Enabled = false;
            menuStrip1.Items[2].Enabled = false;
            toolStripStatusLabel1.Text = "Please wait...";
            toolStripProgressBar1.Visible = true;
        }
    }
}
