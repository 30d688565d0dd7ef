/*
 * Builds MT4 folder layouts under a unique temporary root, and the tests pass them to the finder
 * and installer. The constructor must run first: it creates the root and redirects
 * XDG_CONFIG_HOME, which is process-wide and stays set after Dispose. Dispose removes the whole
 * tree.
 */
using System;
using System.IO;
using System.Text;

namespace Installer.Tests
{
    /// <summary>
    /// Stand-in MT4 installations in a temporary folder: standard data folders under the
    /// ApplicationData that Mono reads from XDG_CONFIG_HOME, and portable ones.
    /// </summary>
    internal sealed class MT4Folders : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so roots from separate instances do
        /// not collide.
        /// </summary>
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "mt4-" + Guid.NewGuid().ToString("N"));

        public MT4Folders()
        {
            Directory.CreateDirectory(this.Root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(this.Root, "config"));
        }

        public string Standard(string id, string installFolder)
        {
            string dataFolder = Path.Combine(this.Root, "config", "MetaQuotes", "Terminal", id);
            Directory.CreateDirectory(Path.Combine(dataFolder, "MQL4"));
            if (installFolder != null)
            {
                // The origin text is written as UTF-16 with a byte order mark; a null install
                // folder leaves no origin.txt.
                File.WriteAllText(Path.Combine(dataFolder, "origin.txt"), installFolder, Encoding.Unicode);
            }
            return dataFolder;
        }

        public string Portable(string name)
        {
            string folder = Path.Combine(this.Root, name);
            Directory.CreateDirectory(Path.Combine(folder, "MQL4"));
            // An empty terminal.exe beside MQL4 is what marks the folder as portable.
            File.WriteAllText(Path.Combine(folder, "terminal.exe"), "");
            return folder;
        }

        public static void Indicator(string mt4, string path, string version)
        {
            string file = Path.Combine(mt4, "MQL4", "Indicators", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A non-null version writes a line such as #property version "1.000"; null writes text
            // with no version line.
            File.WriteAllText(file, version == null ? "no version" : "#property version \"" + version + "\"\n");
        }

        public void Dispose()
        {
            Directory.Delete(this.Root, true);
        }
    }
}
