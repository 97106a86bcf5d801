/*
 * Starts the Windows Forms application. Before Main runs, the static constructor does three
 * things: it marks the process DPI-aware on Windows 6.0 and later, writes the Octokit and
 * INIFileParser assemblies from embedded resources into the program folder when they are absent,
 * and shows a message box if the .NET Framework 4 Release value is missing or too low. Main then
 * runs MainWindow until it closes.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Vernost
{
    static class Program
    {
        static Program()
        {
            // Major version 6 and up is Windows Vista and later, where the user32 function
            // SetProcessDPIAware exists.
            if (Environment.OSVersion.Version.Major >= 6)
                SetProcessDPIAware();
            // The libraries are checked and written in the program's own folder, where the loader
            // looks for them, whatever the current directory.
            string Folder = AppDomain.CurrentDomain.BaseDirectory;
            // An existing file is not overwritten, even if it differs from the embedded resource.
            if (!System.IO.File.Exists(System.IO.Path.Combine(Folder, "Octokit.dll")))
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(Folder, "Octokit.dll"), Properties.Resources.Octokit);
            if (!System.IO.File.Exists(System.IO.Path.Combine(Folder, "INIFileParser.dll")))
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(Folder, "INIFileParser.dll"), Properties.Resources.INIFileParser);
            // The Release value is read through the 32-bit registry view. A missing key or value
            // shows the stronger "must install" message, a value below 461808 shows the
            // "recommended" one, and startup continues in every case.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subkey))
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    if ((int)ndpKey.GetValue("Release") < 461808)
                        MessageBox.Show("Для корректной работы программы рекомендуется установить .Net Framework Version 4.7.2 или выше\r\n");
                }
                else
                    MessageBox.Show("Для корректной работы программы необходимо установить .Net Framework Version 4.7.2 или выше\r\n");
        }
        private const string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";

        [DllImport("user32.dll")]
        static extern bool SetProcessDPIAware();
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainWindow());
        }
    }
}
