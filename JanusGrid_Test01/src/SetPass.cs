/*
 * Reuses the inherited password dialog to define a new admin password: it retitles the form and
 * relabels its field, and turns away an empty entry before the inherited OK handling runs.
 */
using System;
using System.Windows.Forms;

namespace JanusGrid_Test01
{
    // The admin password dialog for a new password, which may not be empty.
    public class SetPass : EnterPass
    {
        public SetPass()
        {
            Text = "Define Admin Password";
            label1.Text = "New Password :";
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            // Whitespace-only input such as "   " counts as empty too, so it gets the error box
            // and the inherited OK handling is skipped.
            if (String.IsNullOrWhiteSpace(txtPassword.Text))
            {
                MessageBox.Show(this, "Password could not be empty.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            else
            {
                base.btnOK_Click(sender, e);
            }
        }
    }
}
