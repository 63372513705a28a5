using System.Windows.Forms;

namespace JanusGrid_Test01
{
    // Base of the program's dialogs: each is disposed as soon as its ShowDialog returns (Form1 keeps only the
    // values it reads). Left to the garbage collector, Mono disposes a closed dialog and the message boxes it owns
    // on the finalizer thread, laying out text boxes whose fonts are already freed, and the program dies.
    public class Dialog : Form
    {
        public new DialogResult ShowDialog()
        {
            try
            {
                return base.ShowDialog();
            }
            finally
            {
                Dispose();
            }
        }
    }
}
