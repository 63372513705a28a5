// Stand-in for the Janus UITab control: a WinForms TabControl whose pages can be selected by their Selected property.
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.UI.Tab
{
    public class UITab : TabControl, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }
    }

    public class UITabPage : TabPage
    {
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get { return Parent is TabControl tab && tab.SelectedTab == this; }
            set
            {
                if (value && Parent is TabControl tab)
                {
                    tab.SelectedTab = this;
                }
            }
        }
    }
}
