/*
 * Starts the game: one Windows Forms message loop around the game window.
 */
using System;
using System.Windows.Forms;

namespace ClickerSouls
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new GameWindow());
        }
    }
}
