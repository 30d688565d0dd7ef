/*
 * Exercises the installer against throwaway MT4 layouts: finding standard and portable
 * installations, reading indicator versions, installing the embedded package into chosen folders,
 * reading that package, and choosing wording by culture. xUnit makes a new instance for each test,
 * so each test builds its folders under its own temporary root, and Dispose deletes that root
 * afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Installer;
using Installer.MyResources;
using InstallPackageReader;
using Xunit;

namespace Installer.Tests
{
    public sealed class InstallerRulesTests : IDisposable
    {
        /// <summary>
        /// Constructing this also points XDG_CONFIG_HOME at the new root, so the finder only sees
        /// data folders that the test creates.
        /// </summary>
        private readonly MT4Folders mt4s = new MT4Folders();

        public void Dispose()
        {
            this.mt4s.Dispose();
        }

        [Fact]
        public void The_finder_knows_standard_data_folders_and_portable_installations()
        {
            string standard = this.mt4s.Standard("A1", "C:\\Program Files\\Broker MT4\\");
            // This data folder has no origin.txt, and the next one has its MQL4 folder removed;
            // Single() below proves that the finder skips both, and that Run does not report
            // portable folders.
            this.mt4s.Standard("NoOrigin", null);
            Directory.Delete(Path.Combine(this.mt4s.Standard("NoMQL4", "C:\\MT4"), "MQL4"));
            string portable = this.mt4s.Portable("Portable MT4");

            // The name is the last folder of the origin path; the trailing separator is ignored,
            // so "C:\Program Files\Broker MT4\" gives "Broker MT4".
            MT4Finder.MT4Installation found = MT4Finder.Run("RF1.ex4").Single();
            Assert.Equal("Broker MT4", found.Name);
            Assert.Equal(standard, found.MT4Directory);
            Assert.False(found.IsPortableInstallation);

            MT4Finder.MT4Installation mt4 = MT4Finder.RunForPortable("RF1.ex4", portable);
            Assert.Equal("Portable MT4", mt4.Name);
            Assert.True(mt4.IsPortableInstallation);
            Directory.Delete(Path.Combine(portable, "MQL4"));
            // Once MQL4 is gone, terminal.exe alone is not enough; the root has neither, so it is
            // rejected too.
            Assert.Null(MT4Finder.RunForPortable("RF1.ex4", portable));
            Assert.Null(MT4Finder.RunForPortable("RF1.ex4", this.mt4s.Root));
        }

        [Fact]
        public void An_indicator_has_no_version_one_version_or_Multiple()
        {
            string mt4 = this.mt4s.Portable("MT4");
            Assert.Null(MT4Finder.RunForPortable("RF1.ex4", mt4).RF1);

            // "1.000" and "1.0" both parse to 1.0 and agree, and the file without a version line
            // does not change the result.
            MT4Folders.Indicator(mt4, "RF1.ex4", "1.000");
            MT4Folders.Indicator(mt4, "Sub/RF1.ex4", "1.0");
            MT4Folders.Indicator(mt4, "Other/RF1.ex4", null);
            MT4Folders.Indicator(mt4, "SynchroChart_Line.ex4", "2.2");
            MT4Finder.MT4Installation found = MT4Finder.RunForPortable("RF1.ex4", mt4);
            Assert.Equal(new Version(1, 0), found.RF1.Version);
            Assert.Equal(new Version(2, 2), found.SynchroChartLine.Version);

            // "1.010" differs from 1.0, so the indicator's version becomes "Multiple".
            MT4Folders.Indicator(mt4, "Sub/Deeper/RF1.ex4", "1.010");
            Assert.Equal("Multiple", MT4Finder.RunForPortable("RF1.ex4", mt4).RF1.Version.ToString(true));
        }

        [Fact]
        public void Install_copies_the_package_into_the_given_folders_only()
        {
            string first = this.mt4s.Portable("First");
            string second = this.mt4s.Portable("Second");
            string other = this.mt4s.Portable("Other");
            MT4Folders.Indicator(second, "RF1.ex4", "0.900");
            string installer = typeof(Form1).Assembly.Location;

            // The reported indicator path is the one in the first folder given.
            InstallerEngine.Install(installer, new[] { first, second }, out string indicator, out string uninstaller);

            Assert.Equal(Path.Combine(first, "MQL4", "Indicators", "RF1.ex4"), indicator);
            Assert.Null(uninstaller);
            Assert.Equal(new Version(1, 0), MT4Finder.RunForPortable("RF1.ex4", second).RF1.Version);
            Assert.True(File.Exists(Path.Combine(first, "MQL4", "Libraries", "ChartCapture.dll")));
            // Apart from the terminal.exe written by Portable, the folder that was not passed
            // stays empty.
            Assert.Empty(Directory.GetFiles(other, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith("terminal.exe")));
            // The test assembly carries no package, so Install throws instead of installing
            // nothing.
            Assert.Throws<InvalidDataException>(() => InstallerEngine.Install(typeof(InstallerRulesTests).Assembly.Location, new[] { other }, out indicator, out uninstaller));
        }

        [Fact]
        public void The_package_is_read_from_the_installer_and_is_null_elsewhere()
        {
            InstallPackage package = InstallPackage.Read(typeof(Form1).Assembly.Location);
            Assert.Equal(new[] { "RF1", "1.000", "RF1.ex4" }, new[] { package.SoftwareName, package.VersionText, package.IndicatorFileName });
            // Keys use forward slashes whatever the platform.
            Assert.Equal(new[] { "MQL4/Indicators/RF1.ex4", "MQL4/Libraries/ChartCapture.dll" }, package.Files.Keys.OrderBy(k => k));
            // A Windows executable or DLL starts with "MZ", so the DLL bytes are stored unaltered.
            Assert.Equal("MZ", Encoding.ASCII.GetString(package.Files["MQL4/Libraries/ChartCapture.dll"], 0, 2));

            Assert.Null(InstallPackage.Read(typeof(InstallerRulesTests).Assembly.Location));
            Assert.Null(InstallPackage.Read(Path.Combine(this.mt4s.Root, "missing.exe")));
        }

        [Theory]
        [InlineData("ja", true)]
        [InlineData("ja-JP", true)]
        [InlineData("en-US", false)]
        [InlineData("", false)]
        public void Japanese_wording_is_for_ja_and_ja_JP_only(string culture, bool japanese)
        {
            Assert.Equal(japanese, ResourceFactory.Get(new CultureInfo(culture)) is JapaneseResources);
        }

        [Fact]
        public void The_English_wording_has_the_placeholders_of_the_Japanese()
        {
            var english = new DefaultResources();
            var japanese = new JapaneseResources();
            foreach (PropertyInfo property in typeof(IMyResources).GetProperties().Where(p => p.PropertyType == typeof(string)))
            {
                // Collects the distinct single-digit placeholders, sorted; "{1} of {0}, {0}" gives
                // "{0} {1}". A two-digit one such as {10} is not matched.
                Func<object, string> placeholders = r => string.Join(" ", Regex.Matches((string)property.GetValue(r), "\\{\\d\\}").Cast<Match>().Select(m => m.Value).Distinct().OrderBy(v => v));
                // The property name is the failure message, so a failure names the mismatched
                // string.
                Assert.True(placeholders(english) == placeholders(japanese), property.Name);
            }
        }
    }
}
