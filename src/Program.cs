/*
 * Starts the Windows Forms message loop with the printer-port form as its main window.
 */
using System;
using System.Windows.Forms;

namespace TT_1000
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmPrinterPort());
        }
    }
}
