using System.Windows;

namespace Calrito.Opc.Client
{
    /// <summary>
    /// Splash window shown while the shell is built.
    /// </summary>
    public partial class CalritoSplash : Window
    {
        public CalritoSplash()
        {
            InitializeComponent();
        }
    }
}
