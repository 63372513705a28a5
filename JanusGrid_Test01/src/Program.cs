/*
 * Starts the program by running Form1 on a single-threaded apartment thread.
 */
using System;
using System.Windows.Forms;

namespace JanusGrid_Test01
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
