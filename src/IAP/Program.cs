/*
 * Starts the update window on a single-threaded apartment thread with visual styles enabled.
 */
using System;
using System.Windows.Forms;

namespace IAP
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // Disables the cross-thread control access check for all controls.
                Control.CheckForIllegalCrossThreadCalls = false;//为了重绘这个窗体

                Application.Run(new mainForm());
        }
    }
}   
