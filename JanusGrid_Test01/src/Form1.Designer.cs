namespace JanusGrid_Test01
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.gridEX1 = new Janus.Windows.GridEX.GridEX();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NewtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userToolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GenerateKeytoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyKeytoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveKeytoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.adminToolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EnableRTUSecuritytoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisableRTUSecurityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transferSecurityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RefreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeAdminPasswordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AbouttoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.GeneratetoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.copyKeytoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.SaveKeytoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.EnabletoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.DisabletoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.TransfertoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.RefreshStripButton = new System.Windows.Forms.ToolStripButton();
            this.ChangetoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.userlogtoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.clearLogtoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ExittoolStripButton = new System.Windows.Forms.ToolStripButton();
            this.label2 = new System.Windows.Forms.Label();
            this.RTUipAddressControl = new IPAddressControlLib.IPAddressControl();
            this.grpMode = new System.Windows.Forms.GroupBox();
            this.UserradioButton = new System.Windows.Forms.RadioButton();
            this.AdminradioButton = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtRTUuserName = new System.Windows.Forms.TextBox();
            this.txtRTUpassword = new System.Windows.Forms.TextBox();
            this.grpRTUIP = new System.Windows.Forms.GroupBox();
            this.grpUserList = new System.Windows.Forms.GroupBox();
            this.uiTab1 = new Janus.Windows.UI.Tab.UITab();
            this.userListTabPage = new Janus.Windows.UI.Tab.UITabPage();
            this.userLogTabPage = new Janus.Windows.UI.Tab.UITabPage();
            this.gridEX2 = new Janus.Windows.GridEX.GridEX();
            this.grpKey = new System.Windows.Forms.GroupBox();
            this.copyKeybutton = new System.Windows.Forms.Button();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.adminpictureBox = new System.Windows.Forms.PictureBox();
            this.userpictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX1)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.grpMode.SuspendLayout();
            this.grpRTUIP.SuspendLayout();
            this.grpUserList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiTab1)).BeginInit();
            this.uiTab1.SuspendLayout();
            this.userListTabPage.SuspendLayout();
            this.userLogTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX2)).BeginInit();
            this.grpKey.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adminpictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userpictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // gridEX1
            // 
            this.gridEX1.AllowAddNew = Janus.Windows.GridEX.InheritableBoolean.True;
            this.gridEX1.AllowDelete = Janus.Windows.GridEX.InheritableBoolean.True;
            this.gridEX1.CellSelectionMode = Janus.Windows.GridEX.CellSelectionMode.SingleCell;
            this.gridEX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX1.GroupByBoxVisible = false;
            this.gridEX1.Location = new System.Drawing.Point(0, 0);
            this.gridEX1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gridEX1.Name = "gridEX1";
            this.gridEX1.RowHeaders = Janus.Windows.GridEX.InheritableBoolean.True;
            this.gridEX1.Size = new System.Drawing.Size(596, 213);
            this.gridEX1.TabIndex = 0;
            this.gridEX1.UpdateMode = Janus.Windows.GridEX.UpdateMode.CellUpdate;
            this.gridEX1.CellEdited += new Janus.Windows.GridEX.ColumnActionEventHandler(this.gridEX1_CellEdited);
            this.gridEX1.AddingRecord += new System.ComponentModel.CancelEventHandler(this.gridEX1_AddingRecord);
            this.gridEX1.ColumnButtonClick += new Janus.Windows.GridEX.ColumnActionEventHandler(this.gridEX1_ColumnButtonClick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.Control;
            this.menuStrip1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(25, 25);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.userToolsToolStripMenuItem,
            this.adminToolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(646, 29);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewtoolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(46, 25);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // NewtoolStripMenuItem
            // 
            this.NewtoolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.New_file_icon;
            this.NewtoolStripMenuItem.Name = "NewtoolStripMenuItem";
            this.NewtoolStripMenuItem.Size = new System.Drawing.Size(112, 26);
            this.NewtoolStripMenuItem.Text = "&New";
            this.NewtoolStripMenuItem.Click += new System.EventHandler(this.NewtoolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.exit_icon;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(112, 26);
            this.exitToolStripMenuItem.Text = "&Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExittoolStripButton_Click);
            // 
            // userToolsToolStripMenuItem
            // 
            this.userToolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.GenerateKeytoolStripMenuItem,
            this.copyKeytoolStripMenuItem,
            this.saveKeytoolStripMenuItem});
            this.userToolsToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userToolsToolStripMenuItem.Name = "userToolsToolStripMenuItem";
            this.userToolsToolStripMenuItem.Size = new System.Drawing.Size(93, 25);
            this.userToolsToolStripMenuItem.Text = "&User Tools";
            // 
            // GenerateKeytoolStripMenuItem
            // 
            this.GenerateKeytoolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.Generate_keys_icon;
            this.GenerateKeytoolStripMenuItem.Name = "GenerateKeytoolStripMenuItem";
            this.GenerateKeytoolStripMenuItem.Size = new System.Drawing.Size(235, 26);
            this.GenerateKeytoolStripMenuItem.Text = "&Generate Register Key";
            this.GenerateKeytoolStripMenuItem.Click += new System.EventHandler(this.GeneratetoolStripButton_Click);
            // 
            // copyKeytoolStripMenuItem
            // 
            this.copyKeytoolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.a_06_512;
            this.copyKeytoolStripMenuItem.Name = "copyKeytoolStripMenuItem";
            this.copyKeytoolStripMenuItem.Size = new System.Drawing.Size(235, 26);
            this.copyKeytoolStripMenuItem.Text = "&Copy Key to Clipboard";
            this.copyKeytoolStripMenuItem.Click += new System.EventHandler(this.copyKeybutton_Click);
            // 
            // saveKeytoolStripMenuItem
            // 
            this.saveKeytoolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.Save_icon;
            this.saveKeytoolStripMenuItem.Name = "saveKeytoolStripMenuItem";
            this.saveKeytoolStripMenuItem.Size = new System.Drawing.Size(235, 26);
            this.saveKeytoolStripMenuItem.Text = "&Save Key As a File ";
            this.saveKeytoolStripMenuItem.Click += new System.EventHandler(this.SaveKeytoolStripButton_Click);
            // 
            // adminToolsToolStripMenuItem
            // 
            this.adminToolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EnableRTUSecuritytoolStripMenuItem,
            this.DisableRTUSecurityToolStripMenuItem,
            this.transferSecurityToolStripMenuItem,
            this.RefreshToolStripMenuItem,
            this.changeAdminPasswordToolStripMenuItem});
            this.adminToolsToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.adminToolsToolStripMenuItem.Name = "adminToolsToolStripMenuItem";
            this.adminToolsToolStripMenuItem.Size = new System.Drawing.Size(107, 25);
            this.adminToolsToolStripMenuItem.Text = "&Admin Tools";
            // 
            // EnableRTUSecuritytoolStripMenuItem
            // 
            this.EnableRTUSecuritytoolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.lock_circle_green_512;
            this.EnableRTUSecuritytoolStripMenuItem.Name = "EnableRTUSecuritytoolStripMenuItem";
            this.EnableRTUSecuritytoolStripMenuItem.Size = new System.Drawing.Size(254, 26);
            this.EnableRTUSecuritytoolStripMenuItem.Text = "&Enable RTU Security";
            this.EnableRTUSecuritytoolStripMenuItem.Click += new System.EventHandler(this.EnabletoolStripButton_Click);
            // 
            // DisableRTUSecurityToolStripMenuItem
            // 
            this.DisableRTUSecurityToolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources._222_512;
            this.DisableRTUSecurityToolStripMenuItem.Name = "DisableRTUSecurityToolStripMenuItem";
            this.DisableRTUSecurityToolStripMenuItem.Size = new System.Drawing.Size(254, 26);
            this.DisableRTUSecurityToolStripMenuItem.Text = "&Disable RTU Security";
            this.DisableRTUSecurityToolStripMenuItem.Click += new System.EventHandler(this.DisabletoolStripButton_Click);
            // 
            // transferSecurityToolStripMenuItem
            // 
            this.transferSecurityToolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.pngfind_com_sign_in_button_png_890070;
            this.transferSecurityToolStripMenuItem.Name = "transferSecurityToolStripMenuItem";
            this.transferSecurityToolStripMenuItem.Size = new System.Drawing.Size(254, 26);
            this.transferSecurityToolStripMenuItem.Text = "&Transfer Security to RTU";
            this.transferSecurityToolStripMenuItem.Click += new System.EventHandler(this.TransfertoolStripButton_Click);
            // 
            // RefreshToolStripMenuItem
            // 
            this.RefreshToolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.user_mapping_512;
            this.RefreshToolStripMenuItem.Name = "RefreshToolStripMenuItem";
            this.RefreshToolStripMenuItem.Size = new System.Drawing.Size(254, 26);
            this.RefreshToolStripMenuItem.Text = "&Refresh Registered Users";
            this.RefreshToolStripMenuItem.Click += new System.EventHandler(this.RefreshStripButton_Click);
            // 
            // changeAdminPasswordToolStripMenuItem
            // 
            this.changeAdminPasswordToolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.JPRS_banner_icon;
            this.changeAdminPasswordToolStripMenuItem.Name = "changeAdminPasswordToolStripMenuItem";
            this.changeAdminPasswordToolStripMenuItem.Size = new System.Drawing.Size(254, 26);
            this.changeAdminPasswordToolStripMenuItem.Text = "&Change Admin Password";
            this.changeAdminPasswordToolStripMenuItem.Click += new System.EventHandler(this.ChangetoolStripButton_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AbouttoolStripMenuItem});
            this.helpToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(54, 25);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // AbouttoolStripMenuItem
            // 
            this.AbouttoolStripMenuItem.Image = global::JanusGrid_Test01.Properties.Resources.download__1_;
            this.AbouttoolStripMenuItem.Name = "AbouttoolStripMenuItem";
            this.AbouttoolStripMenuItem.Size = new System.Drawing.Size(122, 26);
            this.AbouttoolStripMenuItem.Text = "&About";
            this.AbouttoolStripMenuItem.Click += new System.EventHandler(this.AbouttoolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(40, 35);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.GeneratetoolStripButton,
            this.copyKeytoolStripButton,
            this.SaveKeytoolStripButton,
            this.toolStripSeparator4,
            this.EnabletoolStripButton,
            this.DisabletoolStripButton,
            this.TransfertoolStripButton,
            this.RefreshStripButton,
            this.ChangetoolStripButton,
            this.toolStripSeparator1,
            this.userlogtoolStripButton,
            this.clearLogtoolStripButton,
            this.toolStripSeparator2,
            this.ExittoolStripButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 29);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(646, 47);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // GeneratetoolStripButton
            // 
            this.GeneratetoolStripButton.AutoSize = false;
            this.GeneratetoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.GeneratetoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GeneratetoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources.Generate_keys_icon;
            this.GeneratetoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.GeneratetoolStripButton.Name = "GeneratetoolStripButton";
            this.GeneratetoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.GeneratetoolStripButton.Text = "Generate Register Key";
            this.GeneratetoolStripButton.Click += new System.EventHandler(this.GeneratetoolStripButton_Click);
            // 
            // copyKeytoolStripButton
            // 
            this.copyKeytoolStripButton.AutoSize = false;
            this.copyKeytoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.copyKeytoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyKeytoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources.a_06_512;
            this.copyKeytoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyKeytoolStripButton.Name = "copyKeytoolStripButton";
            this.copyKeytoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.copyKeytoolStripButton.Text = "Copy Key to Clipboard";
            this.copyKeytoolStripButton.Click += new System.EventHandler(this.copyKeybutton_Click);
            // 
            // SaveKeytoolStripButton
            // 
            this.SaveKeytoolStripButton.AutoSize = false;
            this.SaveKeytoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveKeytoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveKeytoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources.Save_icon;
            this.SaveKeytoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveKeytoolStripButton.Name = "SaveKeytoolStripButton";
            this.SaveKeytoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.SaveKeytoolStripButton.Text = "Save Key As a File ";
            this.SaveKeytoolStripButton.Click += new System.EventHandler(this.SaveKeytoolStripButton_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 47);
            // 
            // EnabletoolStripButton
            // 
            this.EnabletoolStripButton.AutoSize = false;
            this.EnabletoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EnabletoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EnabletoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources.lock_circle_green_512;
            this.EnabletoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EnabletoolStripButton.Name = "EnabletoolStripButton";
            this.EnabletoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.EnabletoolStripButton.Text = "Enable RTU Security";
            this.EnabletoolStripButton.Click += new System.EventHandler(this.EnabletoolStripButton_Click);
            // 
            // DisabletoolStripButton
            // 
            this.DisabletoolStripButton.AutoSize = false;
            this.DisabletoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DisabletoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DisabletoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources._222_512;
            this.DisabletoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DisabletoolStripButton.Name = "DisabletoolStripButton";
            this.DisabletoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.DisabletoolStripButton.Text = "Disable RTU Security";
            this.DisabletoolStripButton.Click += new System.EventHandler(this.DisabletoolStripButton_Click);
            // 
            // TransfertoolStripButton
            // 
            this.TransfertoolStripButton.AutoSize = false;
            this.TransfertoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TransfertoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TransfertoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources.pngfind_com_sign_in_button_png_890070;
            this.TransfertoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TransfertoolStripButton.Name = "TransfertoolStripButton";
            this.TransfertoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.TransfertoolStripButton.Text = "Transfer Security to RTU";
            this.TransfertoolStripButton.Click += new System.EventHandler(this.TransfertoolStripButton_Click);
            // 
            // RefreshStripButton
            // 
            this.RefreshStripButton.AutoSize = false;
            this.RefreshStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RefreshStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RefreshStripButton.Image = global::JanusGrid_Test01.Properties.Resources.user_mapping_512;
            this.RefreshStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RefreshStripButton.Name = "RefreshStripButton";
            this.RefreshStripButton.Size = new System.Drawing.Size(40, 35);
            this.RefreshStripButton.Text = "Refresh Registered Users";
            this.RefreshStripButton.Click += new System.EventHandler(this.RefreshStripButton_Click);
            // 
            // ChangetoolStripButton
            // 
            this.ChangetoolStripButton.AutoSize = false;
            this.ChangetoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ChangetoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ChangetoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources.JPRS_banner_icon;
            this.ChangetoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ChangetoolStripButton.Name = "ChangetoolStripButton";
            this.ChangetoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.ChangetoolStripButton.Text = "Change Admin Password";
            this.ChangetoolStripButton.Click += new System.EventHandler(this.ChangetoolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 47);
            // 
            // userlogtoolStripButton
            // 
            this.userlogtoolStripButton.AutoSize = false;
            this.userlogtoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.userlogtoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userlogtoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources.userLog3;
            this.userlogtoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.userlogtoolStripButton.Name = "userlogtoolStripButton";
            this.userlogtoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.userlogtoolStripButton.Text = "View User Log Activities";
            this.userlogtoolStripButton.Click += new System.EventHandler(this.userlogtoolStripButton_Click);
            // 
            // clearLogtoolStripButton
            // 
            this.clearLogtoolStripButton.AutoSize = false;
            this.clearLogtoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.clearLogtoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.clearLogtoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources.log_Clear;
            this.clearLogtoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.clearLogtoolStripButton.Name = "clearLogtoolStripButton";
            this.clearLogtoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.clearLogtoolStripButton.Text = "Clear User Log Activities";
            this.clearLogtoolStripButton.Click += new System.EventHandler(this.clearLogtoolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 47);
            // 
            // ExittoolStripButton
            // 
            this.ExittoolStripButton.AutoSize = false;
            this.ExittoolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ExittoolStripButton.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExittoolStripButton.Image = global::JanusGrid_Test01.Properties.Resources.exit_icon;
            this.ExittoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ExittoolStripButton.Name = "ExittoolStripButton";
            this.ExittoolStripButton.Size = new System.Drawing.Size(40, 35);
            this.ExittoolStripButton.Text = "Exit";
            this.ExittoolStripButton.Click += new System.EventHandler(this.ExittoolStripButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(22, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "IP Address :";
            // 
            // RTUipAddressControl
            // 
            this.RTUipAddressControl.AllowInternalTab = false;
            this.RTUipAddressControl.AutoHeight = true;
            this.RTUipAddressControl.BackColor = System.Drawing.SystemColors.Window;
            this.RTUipAddressControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.RTUipAddressControl.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.RTUipAddressControl.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.RTUipAddressControl.Location = new System.Drawing.Point(146, 22);
            this.RTUipAddressControl.MinimumSize = new System.Drawing.Size(111, 27);
            this.RTUipAddressControl.Name = "RTUipAddressControl";
            this.RTUipAddressControl.ReadOnly = false;
            this.RTUipAddressControl.Size = new System.Drawing.Size(155, 27);
            this.RTUipAddressControl.TabIndex = 4;
            this.RTUipAddressControl.Text = "...";
            // 
            // grpMode
            // 
            this.grpMode.Controls.Add(this.UserradioButton);
            this.grpMode.Controls.Add(this.AdminradioButton);
            this.grpMode.Location = new System.Drawing.Point(12, 79);
            this.grpMode.Name = "grpMode";
            this.grpMode.Size = new System.Drawing.Size(99, 124);
            this.grpMode.TabIndex = 5;
            this.grpMode.TabStop = false;
            this.grpMode.Text = "Mode";
            // 
            // UserradioButton
            // 
            this.UserradioButton.AutoSize = true;
            this.UserradioButton.Location = new System.Drawing.Point(16, 38);
            this.UserradioButton.Name = "UserradioButton";
            this.UserradioButton.Size = new System.Drawing.Size(60, 25);
            this.UserradioButton.TabIndex = 1;
            this.UserradioButton.TabStop = true;
            this.UserradioButton.Text = "User";
            this.UserradioButton.UseVisualStyleBackColor = true;
            // 
            // AdminradioButton
            // 
            this.AdminradioButton.AutoSize = true;
            this.AdminradioButton.Checked = true;
            this.AdminradioButton.Location = new System.Drawing.Point(16, 77);
            this.AdminradioButton.Name = "AdminradioButton";
            this.AdminradioButton.Size = new System.Drawing.Size(74, 25);
            this.AdminradioButton.TabIndex = 0;
            this.AdminradioButton.TabStop = true;
            this.AdminradioButton.Text = "Admin";
            this.AdminradioButton.UseVisualStyleBackColor = true;
            this.AdminradioButton.CheckedChanged += new System.EventHandler(this.AdminradioButton_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.Location = new System.Drawing.Point(22, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 20);
            this.label3.TabIndex = 3;
            this.label3.Text = "OS User Name :";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label4.Location = new System.Drawing.Point(22, 92);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 20);
            this.label4.TabIndex = 3;
            this.label4.Text = "OS Password :";
            // 
            // txtRTUuserName
            // 
            this.txtRTUuserName.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtRTUuserName.Location = new System.Drawing.Point(146, 55);
            this.txtRTUuserName.Name = "txtRTUuserName";
            this.txtRTUuserName.Size = new System.Drawing.Size(155, 27);
            this.txtRTUuserName.TabIndex = 6;
            this.txtRTUuserName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtRTUpassword
            // 
            this.txtRTUpassword.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtRTUpassword.Location = new System.Drawing.Point(146, 89);
            this.txtRTUpassword.Name = "txtRTUpassword";
            this.txtRTUpassword.Size = new System.Drawing.Size(155, 27);
            this.txtRTUpassword.TabIndex = 6;
            this.txtRTUpassword.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtRTUpassword.UseSystemPasswordChar = true;
            // 
            // grpRTUIP
            // 
            this.grpRTUIP.Controls.Add(this.txtRTUpassword);
            this.grpRTUIP.Controls.Add(this.label4);
            this.grpRTUIP.Controls.Add(this.RTUipAddressControl);
            this.grpRTUIP.Controls.Add(this.label3);
            this.grpRTUIP.Controls.Add(this.label2);
            this.grpRTUIP.Controls.Add(this.txtRTUuserName);
            this.grpRTUIP.Location = new System.Drawing.Point(127, 79);
            this.grpRTUIP.Name = "grpRTUIP";
            this.grpRTUIP.Size = new System.Drawing.Size(332, 124);
            this.grpRTUIP.TabIndex = 7;
            this.grpRTUIP.TabStop = false;
            this.grpRTUIP.Text = "RTU";
            // 
            // grpUserList
            // 
            this.grpUserList.Controls.Add(this.uiTab1);
            this.grpUserList.Location = new System.Drawing.Point(12, 209);
            this.grpUserList.Name = "grpUserList";
            this.grpUserList.Size = new System.Drawing.Size(618, 269);
            this.grpUserList.TabIndex = 9;
            this.grpUserList.TabStop = false;
            // 
            // uiTab1
            // 
            this.uiTab1.Location = new System.Drawing.Point(9, 18);
            this.uiTab1.Name = "uiTab1";
            this.uiTab1.Size = new System.Drawing.Size(600, 245);
            this.uiTab1.TabIndex = 1;
            this.uiTab1.TabPages.AddRange(new Janus.Windows.UI.Tab.UITabPage[] {
            this.userListTabPage,
            this.userLogTabPage});
            // 
            // userListTabPage
            // 
            this.userListTabPage.Controls.Add(this.gridEX1);
            this.userListTabPage.Location = new System.Drawing.Point(1, 29);
            this.userListTabPage.Name = "userListTabPage";
            this.userListTabPage.Size = new System.Drawing.Size(596, 213);
            this.userListTabPage.TabStop = true;
            this.userListTabPage.Text = "Registered User List";
            // 
            // userLogTabPage
            // 
            this.userLogTabPage.Controls.Add(this.gridEX2);
            this.userLogTabPage.Location = new System.Drawing.Point(1, 29);
            this.userLogTabPage.Name = "userLogTabPage";
            this.userLogTabPage.Size = new System.Drawing.Size(596, 213);
            this.userLogTabPage.TabStop = true;
            this.userLogTabPage.Text = "User Log";
            // 
            // gridEX2
            // 
            this.gridEX2.CellSelectionMode = Janus.Windows.GridEX.CellSelectionMode.SingleCell;
            this.gridEX2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX2.GroupByBoxVisible = false;
            this.gridEX2.Location = new System.Drawing.Point(0, 0);
            this.gridEX2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.gridEX2.Name = "gridEX2";
            this.gridEX2.RowHeaders = Janus.Windows.GridEX.InheritableBoolean.True;
            this.gridEX2.Size = new System.Drawing.Size(596, 213);
            this.gridEX2.TabIndex = 1;
            this.gridEX2.UpdateMode = Janus.Windows.GridEX.UpdateMode.CellUpdate;
            // 
            // grpKey
            // 
            this.grpKey.Controls.Add(this.copyKeybutton);
            this.grpKey.Controls.Add(this.txtKey);
            this.grpKey.Location = new System.Drawing.Point(117, 79);
            this.grpKey.Name = "grpKey";
            this.grpKey.Size = new System.Drawing.Size(418, 95);
            this.grpKey.TabIndex = 10;
            this.grpKey.TabStop = false;
            this.grpKey.Text = "Register Key";
            // 
            // copyKeybutton
            // 
            this.copyKeybutton.BackColor = System.Drawing.SystemColors.Control;
            this.copyKeybutton.BackgroundImage = global::JanusGrid_Test01.Properties.Resources.a_06_512;
            this.copyKeybutton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.copyKeybutton.Location = new System.Drawing.Point(369, 37);
            this.copyKeybutton.Name = "copyKeybutton";
            this.copyKeybutton.Size = new System.Drawing.Size(38, 33);
            this.copyKeybutton.TabIndex = 1;
            this.copyKeybutton.UseVisualStyleBackColor = false;
            this.copyKeybutton.Click += new System.EventHandler(this.copyKeybutton_Click);
            // 
            // txtKey
            // 
            this.txtKey.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtKey.Location = new System.Drawing.Point(17, 39);
            this.txtKey.Name = "txtKey";
            this.txtKey.ReadOnly = true;
            this.txtKey.Size = new System.Drawing.Size(341, 29);
            this.txtKey.TabIndex = 0;
            this.txtKey.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.FileName = "Licence";
            this.saveFileDialog1.Title = "Save Register Key";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 490);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(646, 22);
            this.statusStrip1.TabIndex = 11;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(39, 17);
            this.toolStripStatusLabel1.Text = "Ready";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.toolStripProgressBar1.Visible = false;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Title = "Open Licence File";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // adminpictureBox
            // 
            this.adminpictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.adminpictureBox.Image = global::JanusGrid_Test01.Properties.Resources.User__1_;
            this.adminpictureBox.Location = new System.Drawing.Point(477, 90);
            this.adminpictureBox.Name = "adminpictureBox";
            this.adminpictureBox.Size = new System.Drawing.Size(153, 113);
            this.adminpictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.adminpictureBox.TabIndex = 13;
            this.adminpictureBox.TabStop = false;
            // 
            // userpictureBox
            // 
            this.userpictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.userpictureBox.Image = global::JanusGrid_Test01.Properties.Resources.members;
            this.userpictureBox.Location = new System.Drawing.Point(541, 88);
            this.userpictureBox.Name = "userpictureBox";
            this.userpictureBox.Size = new System.Drawing.Size(89, 87);
            this.userpictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.userpictureBox.TabIndex = 12;
            this.userpictureBox.TabStop = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(646, 512);
            this.Controls.Add(this.adminpictureBox);
            this.Controls.Add(this.userpictureBox);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.grpUserList);
            this.Controls.Add(this.grpMode);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.grpRTUIP);
            this.Controls.Add(this.grpKey);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RTU Security Manager";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX1)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.grpMode.ResumeLayout(false);
            this.grpMode.PerformLayout();
            this.grpRTUIP.ResumeLayout(false);
            this.grpRTUIP.PerformLayout();
            this.grpUserList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiTab1)).EndInit();
            this.uiTab1.ResumeLayout(false);
            this.userListTabPage.ResumeLayout(false);
            this.userLogTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX2)).EndInit();
            this.grpKey.ResumeLayout(false);
            this.grpKey.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adminpictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userpictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Janus.Windows.GridEX.GridEX gridEX1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem adminToolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userToolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DisableRTUSecurityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem transferSecurityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem RefreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changeAdminPasswordToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem GenerateKeytoolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton DisabletoolStripButton;
        private System.Windows.Forms.ToolStripButton TransfertoolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton GeneratetoolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton ExittoolStripButton;
        private System.Windows.Forms.ToolStripButton RefreshStripButton;
        private System.Windows.Forms.ToolStripButton ChangetoolStripButton;
        private System.Windows.Forms.ToolStripMenuItem EnableRTUSecuritytoolStripMenuItem;
        private System.Windows.Forms.ToolStripButton EnabletoolStripButton;
        private System.Windows.Forms.Label label2;
        private IPAddressControlLib.IPAddressControl RTUipAddressControl;
        private System.Windows.Forms.GroupBox grpMode;
        private System.Windows.Forms.RadioButton UserradioButton;
        private System.Windows.Forms.RadioButton AdminradioButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtRTUuserName;
        private System.Windows.Forms.TextBox txtRTUpassword;
        private System.Windows.Forms.GroupBox grpRTUIP;
        private System.Windows.Forms.GroupBox grpUserList;
        private System.Windows.Forms.ToolStripMenuItem saveKeytoolStripMenuItem;
        private System.Windows.Forms.ToolStripButton SaveKeytoolStripButton;
        private System.Windows.Forms.GroupBox grpKey;
        private System.Windows.Forms.TextBox txtKey;
        private System.Windows.Forms.Button copyKeybutton;
        private System.Windows.Forms.ToolStripButton copyKeytoolStripButton;
        private System.Windows.Forms.ToolStripMenuItem copyKeytoolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AbouttoolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.PictureBox userpictureBox;
        private System.Windows.Forms.PictureBox adminpictureBox;
        private System.Windows.Forms.ToolStripMenuItem NewtoolStripMenuItem;
        private Janus.Windows.UI.Tab.UITab uiTab1;
        private Janus.Windows.UI.Tab.UITabPage userListTabPage;
        private Janus.Windows.UI.Tab.UITabPage userLogTabPage;
        private Janus.Windows.GridEX.GridEX gridEX2;
        private System.Windows.Forms.ToolStripButton userlogtoolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton clearLogtoolStripButton;
    }
}
