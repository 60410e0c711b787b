using System;
using System.Windows.Forms;

namespace ScreenSaver
{
    static class Program
    {
        /// <summary>
        /// Runs the screensaver full screen with no argument or with /s, the argument Windows
        /// passes to show it. Any other argument, /c for settings or /p for the preview, returns at
        /// once: this screensaver has neither.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length > 0 && !args[0].Equals("/s", StringComparison.OrdinalIgnoreCase))
                return;
            Application.Run(new ScreenSaverForm());
        }
    }
}
