// Stand-in for IPAddressControlLib's IPAddressControl: four octet fields whose Text joins them with dots ("..." when empty).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : UserControl
    {
        private readonly TextBox[] fields = new TextBox[4];
        private readonly Label[] dots = new Label[3];
        private bool autoHeight;

        public IPAddressControl()
        {
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = new TextBox { BorderStyle = BorderStyle.None, MaxLength = 3, TextAlign = HorizontalAlignment.Center };
                fields[i].KeyPress += Field_KeyPress;
            }
            for (int i = 0; i < dots.Length; i++)
            {
                dots[i] = new Label { Text = ".", AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, Width = 8 };
            }
            Controls.AddRange(fields);
            Controls.AddRange(dots);
        }

        public bool AllowInternalTab
        {
            get { return fields[1].TabStop; }
            set { for (int i = 1; i < fields.Length; i++) fields[i].TabStop = value; }
        }

        public bool AutoHeight
        {
            get { return autoHeight; }
            set { autoHeight = value; if (value) Height = fields[0].PreferredHeight + (Height - ClientSize.Height) + 4; }
        }

        public bool ReadOnly
        {
            get { return fields[0].ReadOnly; }
            set { foreach (TextBox box in fields) box.ReadOnly = value; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return fields[0] == null ? string.Empty : string.Join(".", Array.ConvertAll(fields, f => f.Text)); }
            set
            {
                if (fields[0] == null) return;
                string[] parts = (value ?? string.Empty).Split('.');
                for (int i = 0; i < fields.Length; i++)
                {
                    fields[i].Text = i < parts.Length ? parts[i].Trim() : string.Empty;
                }
            }
        }

        // Digits only; a dot moves on to the next field.
        private void Field_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
            {
                int next = Array.IndexOf(fields, sender) + 1;
                if (next < fields.Length) fields[next].Focus();
                e.Handled = true;
            }
            else if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int dotWidth = dots[0].Width;
            int fieldWidth = (ClientSize.Width - dots.Length * dotWidth) / fields.Length;
            int x = 0;
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].SetBounds(x, (ClientSize.Height - fields[i].Height) / 2, fieldWidth, fields[i].Height);
                x += fieldWidth;
                if (i < dots.Length)
                {
                    dots[i].SetBounds(x, 0, dotWidth, ClientSize.Height);
                    x += dotWidth;
                }
            }
        }
    }
}
