namespace DNP3Slave
{
    partial class AutoNumber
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoNumber));
            this.ADNType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ADNInitialNumber = new System.Windows.Forms.NumericUpDown();
            this.ADNIncreasedBy = new System.Windows.Forms.NumericUpDown();
            this.ADNoKButtton = new System.Windows.Forms.Button();
            this.ADNCancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ADNInitialNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ADNIncreasedBy)).BeginInit();
            this.SuspendLayout();
            // 
            // ADNType
            // 
            this.ADNType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ADNType.FormattingEnabled = true;
            this.ADNType.Location = new System.Drawing.Point(85, 23);
            this.ADNType.Margin = new System.Windows.Forms.Padding(4);
            this.ADNType.Name = "ADNType";
            this.ADNType.Size = new System.Drawing.Size(390, 29);
            this.ADNType.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(25, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 21);
            this.label1.TabIndex = 1;
            this.label1.Text = "Type : ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 81);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(121, 21);
            this.label2.TabIndex = 1;
            this.label2.Text = "Initial Number : ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(25, 134);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(99, 21);
            this.label3.TabIndex = 1;
            this.label3.Text = "Increase by : ";
            // 
            // ADNInitialNumber
            // 
            this.ADNInitialNumber.Location = new System.Drawing.Point(185, 77);
            this.ADNInitialNumber.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ADNInitialNumber.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ADNInitialNumber.Name = "ADNInitialNumber";
            this.ADNInitialNumber.Size = new System.Drawing.Size(120, 29);
            this.ADNInitialNumber.TabIndex = 2;
            this.ADNInitialNumber.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.ADNInitialNumber.Click += new System.EventHandler(this.ADNInitialNumber_Click);
            // 
            // ADNIncreasedBy
            // 
            this.ADNIncreasedBy.Location = new System.Drawing.Point(185, 130);
            this.ADNIncreasedBy.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ADNIncreasedBy.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ADNIncreasedBy.Name = "ADNIncreasedBy";
            this.ADNIncreasedBy.Size = new System.Drawing.Size(120, 29);
            this.ADNIncreasedBy.TabIndex = 2;
            this.ADNIncreasedBy.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.ADNIncreasedBy.Click += new System.EventHandler(this.ADNIncreasedBy_Click);
            // 
            // ADNoKButtton
            // 
            this.ADNoKButtton.Location = new System.Drawing.Point(372, 72);
            this.ADNoKButtton.Name = "ADNoKButtton";
            this.ADNoKButtton.Size = new System.Drawing.Size(103, 39);
            this.ADNoKButtton.TabIndex = 3;
            this.ADNoKButtton.Text = "OK";
            this.ADNoKButtton.UseVisualStyleBackColor = true;
            this.ADNoKButtton.Click += new System.EventHandler(this.ADNoKButtton_Click);
            // 
            // ADNCancelButton
            // 
            this.ADNCancelButton.Location = new System.Drawing.Point(372, 125);
            this.ADNCancelButton.Name = "ADNCancelButton";
            this.ADNCancelButton.Size = new System.Drawing.Size(103, 39);
            this.ADNCancelButton.TabIndex = 3;
            this.ADNCancelButton.Text = "Cancel";
            this.ADNCancelButton.UseVisualStyleBackColor = true;
            this.ADNCancelButton.Click += new System.EventHandler(this.ADNCancelButton_Click);
            // 
            // AutoNumber
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(506, 188);
            this.Controls.Add(this.ADNCancelButton);
            this.Controls.Add(this.ADNoKButtton);
            this.Controls.Add(this.ADNIncreasedBy);
            this.Controls.Add(this.ADNInitialNumber);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ADNType);
            this.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoNumber";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Auto Address Numbering";
            ((System.ComponentModel.ISupportInitialize)(this.ADNInitialNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ADNIncreasedBy)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox ADNType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown ADNInitialNumber;
        private System.Windows.Forms.NumericUpDown ADNIncreasedBy;
        private System.Windows.Forms.Button ADNoKButtton;
        private System.Windows.Forms.Button ADNCancelButton;
    }
}
