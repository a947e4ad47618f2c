using System;
using System.Windows.Forms;

namespace Admin
{
    static class Program
    {
        /// <summary>
        /// The main entry point of the Admin tool: the database window, which starts with the
        /// setup wizard.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DatabaseForm());
        }
    }
}
