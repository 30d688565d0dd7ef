using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using InstallPackageReader;

namespace Installer
{
    internal static class InstallerEngine
    {
        /// <summary>
        /// MT4's program is terminal.exe, so a process named "terminal" is a running MT4.
        /// </summary>
        public static bool IsMT4Running()
        {
            Process[] processes = Process.GetProcessesByName("terminal");
            foreach (Process process in processes)
            {
                process.Dispose();
            }
            return processes.Length > 0;
        }

        /// <summary>
        /// Copies every file of the package into every given MT4 data folder, creating folders and
        /// overwriting files. Gives the indicator installed in the first folder, and the
        /// uninstaller installed there where the package has one (else null). Throws on failure.
        /// </summary>
        public static void Install(string installPackagePath, string[] mt4Directories, out string installedIndicatorFilePath, out string uninstallerPath)
        {
            InstallPackage package = InstallPackage.Read(installPackagePath);
            if (package == null)
            {
                throw new InvalidDataException("The install package is missing or unreadable: " + installPackagePath);
            }
            installedIndicatorFilePath = null;
            foreach (string mt4Directory in mt4Directories)
            {
                foreach (KeyValuePair<string, byte[]> file in package.Files)
                {
                    string path = LocalPath(mt4Directory, file.Key);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, file.Value);
                    if (installedIndicatorFilePath == null && Path.GetFileName(path) == package.IndicatorFileName)
                    {
                        installedIndicatorFilePath = path;
                    }
                }
            }
            uninstallerPath = package.UninstallerPath == null ? null : LocalPath(mt4Directories[0], package.UninstallerPath);
        }

        private static string LocalPath(string mt4Directory, string packagePath)
        {
            return Path.Combine(mt4Directory, packagePath.Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
