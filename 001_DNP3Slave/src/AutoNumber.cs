/*
 * A modal dialog that lets the user pick which point type to number and returns the chosen type
 * code, start number and step through public properties. The constructor fills the type list with
 * label/code pairs and preselects the all-types entry. OK copies the control values into the
 * properties and closes with DialogResult.OK, while Cancel closes with DialogResult.Cancel.
 * Callers should read Type, InitNumber and IncBy only after an OK result, since otherwise they
 * keep their defaults. The designer sets both numeric fields to a minimum and maximum of 1, so
 * start and step always come back as 1, and clicking either field explains this.
 */
using System;
using System.Windows.Forms;

namespace DNP3Slave
{
    public partial class AutoNumber : Form
    {
        public AutoNumber()
        {
            InitializeComponent();
            // Fill combobox
            var item = new ComboBoxItem<string>();
            item.DisplayMember = "All Data Types";
            item.ValueMember = "AllDataTypes";
            ADNType.Items.Add(item);
            // Preselecting the first item gives the drop-down-list box a selection from the start,
            // so the cast on OK has an item to read.
            ADNType.SelectedItem = item;
            item = new ComboBoxItem<string>();
            item.DisplayMember = "Digital Input (Object Group 1,2)";
            item.ValueMember = "DI";
            ADNType.Items.Add(item);
            item = new ComboBoxItem<string>();
            item.DisplayMember = "Double Bit Input (Object Group 3,4)";
            item.ValueMember = "DPI";
            ADNType.Items.Add(item);
            item = new ComboBoxItem<string>();
            item.DisplayMember = "Analog Input (Object Group 30,32)";
            item.ValueMember = "AI";
            ADNType.Items.Add(item);
            item = new ComboBoxItem<string>();
            item.DisplayMember = "Floating Point Input (Object Group 30,32)";
            item.ValueMember = "FI";
            ADNType.Items.Add(item);
            item = new ComboBoxItem<string>();
            item.DisplayMember = "Counter Input (Object Group 20,21,22,23)";
            item.ValueMember = "CNT";
            ADNType.Items.Add(item);
            item = new ComboBoxItem<string>();
            item.DisplayMember = "Digital Output (Object Group 12)";
            item.ValueMember = "DOB";
            ADNType.Items.Add(item);
            item = new ComboBoxItem<string>();
            item.DisplayMember = "Analog Output (Object Group 41)";
            item.ValueMember = "AOB";
            ADNType.Items.Add(item);
            item = new ComboBoxItem<string>();
            item.DisplayMember = "Digital Output Status (Object Group 10)";
            item.ValueMember = "DO";
            ADNType.Items.Add(item);
            item = new ComboBoxItem<string>();
            item.DisplayMember = "Analog Output Status (Object Group 40)";
            item.ValueMember = "AO";
            ADNType.Items.Add(item);
        }

        /// <summary>
        /// Holds the ValueMember code of the chosen item, such as "DI" or "AllDataTypes", not its
        /// display text.
        /// </summary>
        public string Type { get; set; }
        public int InitNumber { get; set; }
        public int IncBy { get; set; }

        private void ADNoKButtton_Click(object sender, EventArgs e)
        {
            Type = ((ComboBoxItem<string>)ADNType.SelectedItem).ValueMember;
            // The control value is a decimal, and the designer range of 1 to 1 makes this
            // conversion yield 1.
            InitNumber = Convert.ToInt32(ADNInitialNumber.Value);
            IncBy = Convert.ToInt32(ADNIncreasedBy.Value);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ADNCancelButton_Click(object sender, EventArgs e)
        {
            // Cancel leaves Type, InitNumber and IncBy unset.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ADNInitialNumber_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, "Initial Number field of DNP3 Address could not to be changed and it set to 1 by default",
                "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ADNIncreasedBy_Click(object sender, EventArgs e)
        {
        MessageBox.Show(this, "Increased by field of DNP3 Address could not to be changed and it set to 1 by default",
            "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
