using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace InstallPackageReader
{
    /// <summary>
    /// The install package that the installer carries in its own file as embedded resources:
    /// "Package.manifest", lines of Key=Value (SoftwareName, VersionText, IndicatorFileName and,
    /// where the package has one, Uninstaller), and every file under "Package/" followed by its
    /// path relative to an MT4 data folder.
    /// </summary>
    internal class InstallPackage
    {
        const string ManifestName = "Package.manifest";
        const string FilePrefix = "Package/";

        public string SoftwareName { get; private set; }
        public string VersionText { get; private set; }
        public string IndicatorFileName { get; private set; }

        /// <summary>
        /// The uninstaller's path relative to an MT4 data folder, or null.
        /// </summary>
        public string UninstallerPath { get; private set; }

        /// <summary>
        /// The files' contents by their paths relative to an MT4 data folder ('/'-separated).
        /// </summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        /// <summary>
        /// Reads the package of the installer at the path; null when it is missing or unreadable.
        /// </summary>
        public static InstallPackage Read(string installerPath)
        {
            try
            {
                Assembly installer = Assembly.LoadFile(Path.GetFullPath(installerPath));
                var manifest = new Dictionary<string, string>();
                using (var reader = new StreamReader(installer.GetManifestResourceStream(ManifestName)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int separator = line.IndexOf('=');
                        if (separator > 0)
                        {
                            manifest[line.Substring(0, separator)] = line.Substring(separator + 1);
                        }
                    }
                }
                var package = new InstallPackage
                {
                    SoftwareName = manifest["SoftwareName"],
                    VersionText = manifest["VersionText"],
                    IndicatorFileName = manifest["IndicatorFileName"],
                };
                manifest.TryGetValue("Uninstaller", out string uninstaller);
                package.UninstallerPath = uninstaller;
                foreach (string name in installer.GetManifestResourceNames())
                {
                    if (!name.StartsWith(FilePrefix, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    using (Stream stream = installer.GetManifestResourceStream(name))
                    using (var content = new MemoryStream())
                    {
                        stream.CopyTo(content);
                        package.Files.Add(name.Substring(FilePrefix.Length), content.ToArray());
                    }
                }
                return package;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
