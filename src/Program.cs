using System;
using System.Windows.Forms;
using MouseUpdater.Dawn;

namespace MouseUpdater
{
    static class Program
    {
        /// <summary>
        /// Reads the language first, since every window takes its culture from it, runs the wizard,
        /// then restarts the tray program that the update closed.
        /// </summary>
        [STAThread]
        static void Main()
        {
            CLocalization.getInstance().retrieveRegistry();
            Application.Run(new appContextDawn());
            Common.ReviveSystray();
        }
    }
}
