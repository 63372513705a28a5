/*
 * Changes the admin password after checking the current one; callers read pass_changed and
 * Admin_new_Pass once the dialog closes.
 */
using System;
using System.Windows.Forms;

namespace JanusGrid_Test01
{
    public partial class ChangePass : Dialog
    {
        public bool pass_changed = false;
        public String Admin_new_Pass = string.Empty;
        private String currentPassword;

        public ChangePass(String currentPassword)
        {
            InitializeComponent();
            this.currentPassword = currentPassword;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A plain string comparison with the password given to the constructor; a mismatch
            // shows an error and keeps the dialog open.
            if (txtCurrent.Text != currentPassword)
            {
                MessageBox.Show(this, "Current password is wrong.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            else if (String.IsNullOrWhiteSpace(txtPassword.Text))
            {
                MessageBox.Show(this, "New password could not be empty.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            else
            {
                // Setting DialogResult closes the dialog, and only this branch does, so
                // pass_changed being true always comes with a non-blank new password.
                Admin_new_Pass = txtPassword.Text;
                pass_changed = true;
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
