// Stand-in for IPAddressControlLib's IPAddressControl: one text field for the address, whose Text is "..." when empty.
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : TextBox
    {
        // The address is one field here: there are no parts to tab between.
        public bool AllowInternalTab { get; set; }

        public bool AutoHeight
        {
            get { return AutoSize; }
            set { AutoSize = value; }
        }

        public override string Text
        {
            get { return base.Text.Length == 0 ? "..." : base.Text; }
            set { base.Text = value == "..." ? string.Empty : value; }
        }
    }
}
