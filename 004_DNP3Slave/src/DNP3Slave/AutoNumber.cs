/*
 * A modal dialog that collects settings for automatic address numbering: a data type code, a
 * starting number and a step. The constructor fills the type list, and only the OK handler copies
 * the chosen values into the public properties, sets DialogResult to OK and closes the form. A
 * caller shows the form with ShowDialog, checks for DialogResult.OK, and only then reads Type,
 * InitNumber and IncBy. Cancel closes the form without touching those properties. ComboBoxItem
 * pairs each visible label with the short code that is handed back.
 */
using System.Windows.Forms;

namespace DNP3Slave
{
    public partial class AutoNumber : Form
    {
        public AutoNumber() 
        {
            InitializeComponent();
            // The first entry is selected here, so SelectedItem is never null when OK is pressed,
            // because the DropDownList style prevents free text and the designer adds no empty
            // entry.
            var item = new ComboBoxItem<string>
            {
                DisplayMember = "All Data Types",
                ValueMember = "AllDataTypes"
            };
            ADNType.Items.Add(item);
            ADNType.SelectedItem = item;

            // Each later entry reuses the same variable; only the ValueMember codes such as "DI"
            // or "SFO" leave the dialog, and the display text is for the user alone.
            item = new ComboBoxItem<string>
            {
                DisplayMember = "Digital Input Status (FC=02)",
                ValueMember = "DI"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Analog Input 16-bit Register (FC=04)",
                ValueMember = "AI"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Floating Point Input 32-bit Register (FC=04)",
                ValueMember = "FI"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Long Input 32-bit Register (FC=04)",
                ValueMember = "INTI"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Unsigned Long Input 32-bit Register (FC=04)",
                ValueMember = "INTUI"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Swap Floating Point Input 32-bit Register (FC=04)",
                ValueMember = "SFI"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Swap Long Input 32-bit Register (FC=04)",
                ValueMember = "SINTI"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Swap Unsigned Long Input 32-bit Register (FC=04)",
                ValueMember = "SINTUI"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Digital Output Coil (FC=05)",
                ValueMember = "DO"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Analog Output 16-bit Register (FC=06)",
                ValueMember = "AO"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Floating Point Output 32-bit Register (FC=16)",
                ValueMember = "FO"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Long Output 32-bit Register (FC=16)",
                ValueMember = "INTO"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Unsigned Long Output 32 - bit Register(FC = 16)",
                ValueMember = "INTUO"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Swap Floating Point Output 32-bit Register (FC=16)",
                ValueMember = "SFO"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Swap Long Output 32-bit Register (FC=16)",
                ValueMember = "SINTO"
            };
            ADNType.Items.Add(item);

            item = new ComboBoxItem<string>
            {
                DisplayMember = "Swap Unsigned Long Output 32-bit Register (FC=16)",
                ValueMember = "SINTUO"
            };
            ADNType.Items.Add(item);
        }

        /// <summary>
        /// These keep their defaults (null, 0, 0) unless OK was clicked, so read them only after a
        /// DialogResult.OK.
        /// </summary>
        public string Type { get; set; }
        public int InitNumber { get; set; }
        public int IncBy { get; set; }
        

        private void ADNoKButtton_Click(object sender, System.EventArgs e)
        {
            Type = ((ComboBoxItem<string>)ADNType.SelectedItem).ValueMember;
            // The designer limits the initial number to 0..1024 and the step to 1..100 with no
            // decimal places, so the conversion cannot overflow. For example, 5 and 2 become
            // InitNumber 5 and IncBy 2.
            InitNumber = System.Convert.ToInt32(ADNInitialNumber.Value);
            IncBy = System.Convert.ToInt32(ADNIncreasedBy.Value);

            // Setting DialogResult is what ShowDialog returns to the caller; Close then ends the
            // modal loop.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ADNCancelButton_Click(object sender, System.EventArgs e)
        {
            // Cancel reads nothing from the controls, so earlier property values stay as they
            // were.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }

    /// <summary>
    /// Holds a label and a value for list controls; the fields are plain public fields, not the
    /// ComboBox binding properties.
    /// </summary>
    public class ComboBoxItem<T> 
    {
        public T ValueMember;
        public string DisplayMember = string.Empty;
        /// <summary>
        /// The ComboBox shows each item through ToString, so this decides the visible text.
        /// </summary>
        public override string ToString()
        {
            return DisplayMember;
        }
    } 
}
