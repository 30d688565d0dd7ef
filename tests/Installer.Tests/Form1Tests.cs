/*
 * Exercises the installer window end to end. Each test lays out terminal folders through
 * MT4Folders, then builds Form1 from the InstallPackage read from an assembly and from the
 * MT4Finder result. It presses buttons and reads private controls by reflection. Dialogs raised by
 * a click are answered by a DialogAnswerer created before that click, whose Texts record what each
 * showed. Explorer calls reach a shell script that logs its arguments.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Installer;
using InstallPackageReader;
using TestHelpers;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The installer's pages and buttons, on stand-in MT4s, through Form1 as Program starts it.
    /// </summary>
    public sealed class Form1Tests : IDisposable
    {
        private readonly MT4Folders mt4s = new MT4Folders();
        private readonly string explorerLog;
        private Form1 form;

        public Form1Tests()
        {
            // A stand-in explorer.exe that logs what it was asked to show.
            string bin = Directory.CreateDirectory(Path.Combine(this.mt4s.Root, "bin")).FullName;
            this.explorerLog = Path.Combine(bin, "explorer.log");
            File.WriteAllText(Path.Combine(bin, "explorer.exe"), "#!/bin/sh\necho \"$*\" >> '" + this.explorerLog + "'\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "explorer.exe")).WaitForExit();
            // The script's folder goes first on PATH, with a ':' separator, so starting
            // explorer.exe resolves to it; the chmod above makes it executable.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public void Dispose()
        {
            this.form?.Dispose();
            this.mt4s.Dispose();
        }

        private Form1 Start(string installer = null)
        {
            // By default the package is read from the installer assembly itself; MT4Finder gets a
            // null file name when no package was read.
            InstallPackage package = InstallPackage.Read(installer ?? typeof(Form1).Assembly.Location);
            this.form = new Form1(package, MT4Finder.Run(package?.IndicatorFileName));
            // DoEvents lets pending messages run after Show, before the test reads controls.
            this.form.Show();
            Application.DoEvents();
            return this.form;
        }

        private T Get<T>(string name)
        {
            // Reads a private field of the current form by name; a renamed field makes this throw.
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.form);
        }

        private ListViewItem[] Items
        {
            get { return this.Get<ListView>("listView1").Items.Cast<ListViewItem>().ToArray(); }
        }

        private static bool Installed(string mt4)
        {
            // An install counts as done when RF1.ex4 exists in the folder's MQL4/Indicators.
            return File.Exists(Path.Combine(mt4, "MQL4", "Indicators", "RF1.ex4"));
        }

        private DialogAnswerer AddManually(string folder, params Action<Form>[] more)
        {
            // The answerer is created before the click so it is waiting when the dialog opens, and
            // its first answer enters the terminal.exe path. The caller disposes it and reads its
            // Texts.
            var dialogs = new DialogAnswerer(new[] { DialogAnswerer.Enter(Path.Combine(folder, "terminal.exe")) }.Concat(more).ToArray());
            this.Get<Button>("buttonManuallyAddAnotherInstallation").PerformClick();
            return dialogs;
        }

        [Fact]
        public void Main_opens_the_installer_on_the_install_method_page_and_returns_what_it_found()
        {
            MethodInfo main = typeof(Form1).Assembly.EntryPoint;
            bool initialPage = false;
            Action<Form> close = f =>
            {
                // Records whether the initial page was visible, then closes the form so Main can
                // return.
                initialPage = ((Control)typeof(Form1).GetField("panelInitialPage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)).Visible;
                f.Close();
            };

            using (new DialogAnswerer(close))
            {
                // With no terminal folders at all, Main returns ErrorNoMT4IsInstalled as its code.
                Assert.Equal((int)InstallerResultCode.ErrorNoMT4IsInstalled, main.Invoke(null, null));
            }
            this.mt4s.Standard("A1", "C:\\MT4");
            using (new DialogAnswerer(close))
            {
                Assert.Equal((int)InstallerResultCode.NoError, main.Invoke(null, null));
            }
            Assert.True(initialPage);
        }

        [Fact]
        public void Easy_installation_installs_into_standard_MT4s_and_warns_of_an_old_SynchroChart_Line()
        {
            string standard = this.mt4s.Standard("A1", "C:\\Broker MT4");
            MT4Folders.Indicator(standard, "SynchroChart_Line.ex4", "2.2");
            string portable = this.mt4s.Portable("Portable");
            this.Start();

            // OK acknowledges the success message and No answers the warning that follows it.
            using (var dialogs = new DialogAnswerer(DialogAnswerer.Press(DialogResult.OK), DialogAnswerer.Press(DialogResult.No)))
            {
                this.Get<Button>("buttonEasyInstallation").PerformClick();
                string indicator = Path.Combine(standard, "MQL4", "Indicators", "RF1.ex4");
                Assert.Equal(new[] { string.Format(Program.Resources.InstallationSuccessful, indicator), Program.Resources.BuggySynchroChartLineFound }, dialogs.Texts);
                // The script logged /select,<path>, the arguments that make explorer open a folder
                // with that file selected.
                Assert.Equal("/select," + indicator, File.ReadAllText(this.explorerLog).Trim());
            }
            Assert.True(Installed(standard));
            // The folder made by Portable gets nothing from easy installation.
            Assert.False(Installed(portable));
            Assert.Equal("1.000", this.Items.Single().SubItems[1].Text);
        }

        [Fact]
        public void Expert_installation_installs_into_the_checked_MT4s_only()
        {
            string first = this.mt4s.Standard("A1", "C:\\First");
            string second = this.mt4s.Standard("B2", "C:\\Second");
            this.Start();
            this.Get<Button>("buttonExpertInstallation").PerformClick();
            Assert.False(this.Get<Panel>("panelInitialPage").Visible);

            this.Get<Button>("buttonSelectAll").PerformClick();
            Assert.All(this.Items, i => Assert.True(i.Checked));
            this.Get<Button>("buttonUnselectAll").PerformClick();
            using (var dialogs = new DialogAnswerer())
            {
                // With nothing checked, Install shows no dialog and installs nothing.
                this.Get<Button>("buttonInstall").PerformClick();
                Application.DoEvents();
                Assert.Empty(dialogs.Texts);
            }
            Assert.False(Installed(first) || Installed(second));

            // Only the item whose text starts with Second is checked before the second Install.
            this.Items.Single(i => i.Text.StartsWith("Second")).Checked = true;
            using (new DialogAnswerer(DialogAnswerer.Press(DialogResult.OK)))
            {
                this.Get<Button>("buttonInstall").PerformClick();
            }
            Assert.False(Installed(first));
            Assert.True(Installed(second));
        }

        [Fact]
        public void Another_installation_is_added_by_its_terminal_exe_once_and_only_when_it_is_an_MT4()
        {
            this.mt4s.Standard("A1", "C:\\MT4");
            string portable = this.mt4s.Portable("Portable");
            string notMT4 = this.mt4s.Portable("NotMT4");
            // Removing MQL4 is what makes this folder invalid.
            Directory.Delete(Path.Combine(notMT4, "MQL4"));
            this.Start();
            this.Get<Button>("buttonExpertInstallation").PerformClick();

            using (var dialogs = this.AddManually(notMT4, DialogAnswerer.Press(DialogResult.OK)))
            {
                // The last dialog shown is the refusal message.
                Assert.Equal(Program.Resources.NotValidMT4Installation, dialogs.Texts.Last());
            }
            this.AddManually(portable).Dispose();
            // A valid folder joins the list after the one found at start.
            Assert.Equal(new[] { "MT4 (A1)", "Portable (Portable)" }, this.Items.Select(i => i.Text));
            using (var dialogs = this.AddManually(portable, DialogAnswerer.Press(DialogResult.OK)))
            {
                Assert.Equal(Program.Resources.MT4InstallationAlreadyAdded, dialogs.Texts.Last());
            }
            // The refused duplicate leaves the count at two.
            Assert.Equal(2, this.Items.Length);
        }

        [Fact]
        public void A_running_MT4_covers_the_page_until_thirty_clicks_and_ignore()
        {
            this.mt4s.Standard("A1", "C:\\MT4");
            string terminal = Path.Combine(this.mt4s.Root, "terminal");
            // A copy of sleep named terminal, run for 30 seconds, is what Start finds as a running
            // process. It is killed right after Start, so only startup sees it.
            File.Copy("/bin/sleep", terminal);
            Process.Start("chmod", "+x " + terminal).WaitForExit();
            using (Process mt4 = Process.Start(terminal, "30"))
            {
                try
                {
                    this.Start();
                }
                finally
                {
                    mt4.Kill();
                }
            }
            Label label = this.Get<Label>("label2");
            Button ignore = this.Get<Button>("buttonIgnoreMt4Running");
            Assert.True(label.Visible);
            Assert.False(this.Get<Panel>("panel1").Enabled);
            // The label covers the whole initial page, is drawn above it through its lower child
            // index, and leaves the Ignore button uncovered.
            Assert.True(label.Bounds.Contains(this.Get<Panel>("panelInitialPage").Bounds));
            Assert.True(this.form.Controls.GetChildIndex(label) < this.form.Controls.GetChildIndex(this.Get<Panel>("panelInitialPage")));
            Assert.False(label.Bounds.IntersectsWith(ignore.Bounds));

            // Label has no PerformClick, so the protected OnClick is invoked by reflection.
            MethodInfo click = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < 29; i++)
            {
                click.Invoke(label, new object[] { EventArgs.Empty });
            }
            // Twenty-nine clicks are not enough; the thirtieth reveals the Ignore button.
            Assert.False(ignore.Visible);
            click.Invoke(label, new object[] { EventArgs.Empty });
            Assert.True(ignore.Visible);
            ignore.PerformClick();
            // Ignore hides the label and enables panel1 again.
            Assert.False(label.Visible);
            Assert.True(this.Get<Panel>("panel1").Enabled);
        }

        [Fact]
        public void Without_an_MT4_the_installer_offers_to_go_on_with_portable_installations()
        {
            this.Start();
            // With no terminal found, the page for that case shows first.
            Assert.True(this.Get<Panel>("panelNoMT4Found").Visible);

            this.Get<Button>("buttonIHavePortableInstallations").PerformClick();
            Assert.False(this.Get<Panel>("panelNoMT4Found").Visible);
            Assert.False(this.Get<Panel>("panelInitialPage").Visible);
            Assert.True(this.Get<Panel>("panel1").Enabled);
        }

        [Fact]
        public void A_missing_package_disables_Install_and_a_failed_install_says_so()
        {
            string mt4 = this.mt4s.Standard("A1", "C:\\MT4");
            // Reading the test assembly as the installer gives no usable package, and Install
            // starts disabled.
            this.Start(typeof(Form1Tests).Assembly.Location);
            Assert.False(this.Get<Button>("buttonInstall").Enabled);
            // The first form is disposed here because Start replaces the field that Dispose
            // releases.
            this.form.Dispose();

            // A plain file where the Libraries folder belongs makes the install fail.
            File.WriteAllText(Path.Combine(mt4, "MQL4", "Libraries"), "a file where a folder goes");
            this.Start();
            using (var dialogs = new DialogAnswerer(DialogAnswerer.Press(DialogResult.OK)))
            {
                this.Get<Button>("buttonEasyInstallation").PerformClick();
                Assert.Equal(new[] { Program.Resources.InstallationFailure }, dialogs.Texts);
            }
            // A failed install never starts explorer, so no log exists, and panel1 is usable
            // again.
            Assert.False(File.Exists(this.explorerLog));
            Assert.True(this.Get<Panel>("panel1").Enabled);
        }
    }
}
