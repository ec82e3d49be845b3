using System;
using System.Windows.Forms;

namespace BarcodePrint
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or Windows Forms throws.
            Application.SetCompatibleTextRenderingDefault(false);
            // The first argument names the form to open, e.g. frm_RALREREL; without one the main window opens.
            Application.Run(args.Length > 0 ? (Form)Activator.CreateInstance(Type.GetType("BarcodePrint." + args[0], true)) : new BarcodePrintTest());
        }
    }
}
