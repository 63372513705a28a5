/*
 * Shows the program's About dialog, which is disposed once ShowDialog returns.
 */
using System.Windows.Forms;

namespace JanusGrid_Test01
{
    public partial class About : Dialog
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
