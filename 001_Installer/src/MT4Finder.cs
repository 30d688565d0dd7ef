using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Installer
{
    /// <summary>
    /// Finds the MT4 installations and the versions of the indicators installed in them.
    /// </summary>
    internal static class MT4Finder
    {
        internal class MT4Installation
        {
            public string Name { get; private set; }
            /// <summary>
            /// The MT4 data folder: the one that holds MQL4.
            /// </summary>
            public string MT4Directory { get; private set; }
            public bool IsPortableInstallation { get; private set; }
            /// <summary>
            /// The product's indicator, or null when it is not installed.
            /// </summary>
            public InstalledIndicator RF1 { get; private set; }
            public InstalledIndicator SynchroChartLine { get; private set; }

            internal static MT4Installation Create(string name, string mt4Directory, bool isPortableInstallation, string indicatorFileName)
            {
                string indicators = Path.Combine(mt4Directory, "MQL4", "Indicators");
                return new MT4Installation
                {
                    Name = name,
                    MT4Directory = mt4Directory,
                    IsPortableInstallation = isPortableInstallation,
                    RF1 = InstalledIndicator.Find(indicators, indicatorFileName),
                    SynchroChartLine = InstalledIndicator.Find(indicators, SynchroChartLineFileName),
                };
            }
        }

        internal class InstalledIndicator
        {
            static readonly Regex VersionProperty = new Regex("#property\\s+version\\s+\"(\\d+\\.\\d+)\"");

            /// <summary>
            /// The X.Y of the file's #property version line; new Version() (shown as "Multiple")
            /// when the copies found carry different versions.
            /// </summary>
            public Version Version { get; private set; }

            /// <summary>
            /// Looks for files of the name in the folder and its subfolders; null when none
            /// carries a version.
            /// </summary>
            internal static InstalledIndicator Find(string indicators, string fileName)
            {
                if (fileName == null || !Directory.Exists(indicators))
                {
                    return null;
                }
                Version[] versions = Directory.GetFiles(indicators, fileName, SearchOption.AllDirectories)
                    .Select(path => VersionProperty.Match(File.ReadAllText(path)))
                    .Where(match => match.Success)
                    .Select(match => Version.Parse(match.Groups[1].Value))
                    .Distinct()
                    .ToArray();
                if (versions.Length == 0)
                {
                    return null;
                }
                return new InstalledIndicator { Version = versions.Length == 1 ? versions[0] : new Version() };
            }
        }

        const string SynchroChartLineFileName = "SynchroChart_Line.ex4";

        /// <summary>
        /// The standard installations: the data folders &lt;ApplicationData&gt;/MetaQuotes/Terminal/&lt;id&gt;
        /// that hold origin.txt (UTF-16: the folder MT4 is installed in, whose name is the
        /// installation's name) and MQL4.
        /// </summary>
        public static MT4Installation[] Run(string indicatorFileName)
        {
            string terminals = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MetaQuotes", "Terminal");
            var result = new List<MT4Installation>();
            if (!Directory.Exists(terminals))
            {
                return result.ToArray();
            }
            foreach (string dataDirectory in Directory.GetDirectories(terminals))
            {
                string origin = Path.Combine(dataDirectory, "origin.txt");
                if (!File.Exists(origin) || !Directory.Exists(Path.Combine(dataDirectory, "MQL4")))
                {
                    continue;
                }
                string installDirectory = File.ReadAllText(origin, Encoding.Unicode).Trim().TrimEnd('\\', '/');
                string name = installDirectory.Substring(installDirectory.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                result.Add(MT4Installation.Create(name, dataDirectory, false, indicatorFileName));
            }
            return result.ToArray();
        }

        /// <summary>
        /// A folder that holds terminal.exe and MQL4 is a portable installation; else null.
        /// </summary>
        public static MT4Installation RunForPortable(string indicatorFileName, string folder)
        {
            if (!File.Exists(Path.Combine(folder, "terminal.exe")) || !Directory.Exists(Path.Combine(folder, "MQL4")))
            {
                return null;
            }
            return MT4Installation.Create(Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)), folder, true, indicatorFileName);
        }
    }
}
