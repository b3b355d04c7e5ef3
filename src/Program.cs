/*
 * Runs the Windows Forms message loop with a SessionForm as main window.
 */
using System;
using System.Windows.Forms;

namespace EvleFen
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new SessionForm());
        }
    }
}
