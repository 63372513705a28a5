using System;
using System.Windows.Forms;

namespace JanusGrid_Test01
{
    public partial class SetPass : Dialog
    {
        public String Admin_Pass = string.Empty;

        public SetPass()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrWhiteSpace(txtPassword.Text))
            {
                MessageBox.Show(this, "Password could not be empty.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            else
            {
                Admin_Pass = txtPassword.Text;
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
