/*
 * Asks for the admin password and returns the typed text, unchecked, in Admin_Pass; Cancel leaves
 * it empty.
 */
using System;
using System.Windows.Forms;

namespace JanusGrid_Test01
{
    public partial class EnterPass : Dialog
    {
        public String Admin_Pass = string.Empty;

        public EnterPass()
        {
            InitializeComponent();
        }

        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
            Admin_Pass = txtPassword.Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
