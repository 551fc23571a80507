/*
 * Turns on visual styles before any window exists, then runs frmMain until it closes.
 */
using System;
using System.Windows.Forms;

namespace DockingE2
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frmMain());
        }
    }
}
