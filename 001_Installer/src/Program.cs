/*
 * Starts the installer. It reads the package embedded in its own file, finds the standard MT4
 * installations and picks an exit code from what it found. It then shows Form1 whatever that code
 * is.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Installer.MyResources;
using InstallPackageReader;

namespace Installer
{
    static class Program
    {
        /// <summary>
        /// Picked once from the UI culture when the type is initialised. A later change of
        /// CurrentUICulture does not change it.
        /// </summary>
        internal static IMyResources Resources { get; } = ResourceFactory.Get(CultureInfo.CurrentUICulture);

        /// <summary>
        /// Reads the package that this installer carries, finds the MT4s and shows the installer.
        /// The exit code is an InstallerResultCode: what was found at the start, or
        /// ErrorUnexpected when an exception escapes.
        /// </summary>
        [STAThread]
        static int Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                InstallPackage installPackage = InstallPackage.Read(typeof(Program).Assembly.Location);
                // A null package gives a null indicator name. InstalledIndicator.Find returns null
                // for that name, so the search still runs.
                MT4Finder.MT4Installation[] mt4s = MT4Finder.Run(installPackage?.IndicatorFileName);
                InstallerResultCode result;
                // The first failing check wins: a broken package hides the other two checks, and
                // finding no MT4 hides a running one.
                if (installPackage == null)
                {
                    result = InstallerResultCode.ErrorPackageIsCorrupted;
                }
                else if (mt4s.Length == 0)
                {
                    result = InstallerResultCode.ErrorNoMT4IsInstalled;
                }
                else if (InstallerEngine.IsMT4Running())
                {
                    result = InstallerResultCode.ErrorMT4IsRunning;
                }
                else
                {
                    result = InstallerResultCode.NoError;
                }
                using (Form1 form = new Form1(installPackage, mt4s))
                {
                    Application.Run(form);
                }
                // What the user does in the form does not change this exit code.
                return (int)result;
            }
            catch (Exception)
            {
                return (int)InstallerResultCode.ErrorUnexpected;
            }
        }
    }
}
