using System;
using System.Windows.Forms;

namespace TaskCalendar
{
    static class Program
    {
        /// <summary>
        /// Starts the task calendar. The controls load Resources/ relative to the working
        /// directory, which is the program's own folder.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Form1());
        }
    }
}
