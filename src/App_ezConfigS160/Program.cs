using System;
using System.Windows.Forms;

namespace App_ezConfigS160
{
    static class Program
    {
        /// <summary>
        /// Point d'entree de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
