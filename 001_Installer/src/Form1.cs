/*
 * Shows a window that lists installations found by MT4Finder, each with a check box, and copies
 * the install package into the checked directories through InstallerEngine.Install. The
 * constructor applies localized texts and fonts from Program.Resources, fills their format items
 * with the package's name and version, and then rescans. Three overlays decide what the user sees
 * first: a page offering easy or expert installation, a notice when no installation was found, and
 * a warning label while one is running. panel1, which holds the list and the install button, stays
 * disabled until one of these is dismissed. Directories picked by hand are kept in
 * customMT4Installations so that every rescan keeps them.
 */
using InstallPackageReader;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Installer
{
    /// <summary>
    /// Extension that formats a Version either with plain Version.ToString or in a short
    /// major.minor style.
    /// </summary>
    internal static class VersionExtension
    {
        /// <summary>
        /// With the flag set, null gives "---", a version equal to a new parameterless Version
        /// gives "Multiple", and anything else prints the major number as is and the minor number
        /// padded to three digits, so 4.2 becomes "4.002". Without the flag it returns
        /// Version.ToString().
        /// </summary>
        public static string ToString(this Version version, bool useMetaTraderVersionFormat)
        {
            if(useMetaTraderVersionFormat)
            {
                if(version == null)
                {
                    return "---";
                }
                // Version's == operator compares the components by value, not by reference.
                if(version == new Version()) // Version 0.0.0.0
                {
                    return "Multiple";
                }
                return version.Major.ToString("0", CultureInfo.InvariantCulture) + "." + version.Minor.ToString("000", CultureInfo.InvariantCulture);
            }
            else
            {
                return version.ToString();
            }
        }
    }

    internal class Form1 : Form
    {
        /// <summary>
        /// One list row for one installation. It keeps the directory, the portable flag and whether
        /// an old SynchroChartLine was found. Two rows are equal when their directories match
        /// ignoring case, which is how rows added by hand are rejected as duplicates.
        /// </summary>
        private sealed class MT4InstallationListItem : ListViewItem, IEquatable<MT4InstallationListItem>
        {
            private MT4InstallationListItem(string mt4Directory, bool isPortableInstallation, bool hasBuggySynchroChartLine)
            {
                this.MT4Directory = mt4Directory;
                this.IsPortableInstallation = isPortableInstallation;
                this.HasBuggySynchroChartLine = hasBuggySynchroChartLine;
            }

            /// <summary>
            /// Row text is the installation name followed by the last segment of its directory, so
            /// name N in C:\X\Terminal1 reads "N (Terminal1)". The second column shows the RF1
            /// version in the short format.
            /// </summary>
            public static MT4InstallationListItem FromMT4Installation(MT4Finder.MT4Installation installation)
            {
                // The flag is set only when a SynchroChartLine is present and its version is below
                // 2.3: version 2.2 sets it, and 2.3 does not.
                var instance = new MT4InstallationListItem(installation.MT4Directory, installation.IsPortableInstallation, installation.SynchroChartLine != null && installation.SynchroChartLine.Version < new Version(2, 3))
                {
                    Text = installation.Name + " (" + Path.GetFileName(installation.MT4Directory) + ")",
                };
                instance.ToolTipText = instance.Text;
                // With no RF1, the null-conditional yields null and "---" is used. An RF1 whose
                // Version is null also shows "---", through the extension's null branch.
                instance.SubItems.Add(installation.RF1?.Version.ToString(true) ?? "---");

                return instance;
            }

            /// <summary>
            /// Uses an ordinal, case-insensitive comparison, so "C:\MT4" and "c:\mt4" count as the
            /// same installation. A null argument is never equal.
            /// </summary>
            public bool Equals(MT4InstallationListItem other)
            {
                if(other == null)
                {
                    return false;
                }
                return string.Equals(this.MT4Directory, other.MT4Directory, StringComparison.OrdinalIgnoreCase);
            }

            public override bool Equals(object obj)
            {
                return this.Equals(obj as MT4InstallationListItem);
            }

            /// <summary>
            /// Hashes with the same case-insensitive comparer that Equals uses, so equal rows
            /// always produce equal hash codes.
            /// </summary>
            public override int GetHashCode()
            {
                return StringComparer.OrdinalIgnoreCase.GetHashCode(this.MT4Directory);
            }

            public string MT4Directory { get; }
            public bool IsPortableInstallation { get; }
            public bool HasBuggySynchroChartLine { get; }
        }

        /// <summary>
        /// The running assembly's own file is what gets passed to InstallerEngine.Install as the
        /// package path.
        /// </summary>
        private readonly string installPackagePath = typeof(Form1).Assembly.Location;
        /// <summary>
        /// Latest scan result. The constructor argument is replaced by the first
        /// RefreshMT4InstallationList call.
        /// </summary>
        private MT4Finder.MT4Installation[] mt4s;
        private readonly string indicatorFileName;
        /// <summary>
        /// Directories added through the file dialog. They are kept apart so each refresh can
        /// re-read them with RunForPortable and append them after the scanned ones.
        /// </summary>
        private readonly List<MT4Finder.MT4Installation> customMT4Installations = new List<MT4Finder.MT4Installation>();

        public Form1(InstallPackage installPackage, MT4Finder.MT4Installation[] mt4s)
        {
            this.mt4s = mt4s;

            InitializeComponent();
            ApplyResources();

            // Sets an initial state in which the list is usable only when at least one
            // installation exists and none is running. Later steps may override this.
            this.panel1.Enabled = mt4s.Length > 0 && !InstallerEngine.IsMT4Running();
            this.panelNoMT4Found.Visible = mt4s.Length == 0;

            // While an installation is running, label2 is moved to the top-left corner and the
            // list is locked. Only buttonIgnoreMt4Running, revealed by clicking label2, unlocks
            // it.
            if(InstallerEngine.IsMT4Running())
            {
                this.label2.Location = new Point(0, 0);
                this.label2.Visible = true;
                this.panel1.Enabled = false;
            }
            else
            {
                this.label2.Visible = false;
            }

            // Without a package, the format items are filled with empty strings and installing is
            // disabled. The method returns before the list is filled, so indicatorFileName keeps
            // its default null.
            if(installPackage == null)
            {
                this.buttonInstall.Enabled = false;
                this.buttonInstall.Text = string.Format(CultureInfo.InvariantCulture, this.buttonInstall.Text, string.Empty, string.Empty);
                this.labelInstallMethodTitle.Text = string.Format(CultureInfo.InvariantCulture, this.labelInstallMethodTitle.Text, string.Empty);
                this.labelEasyInstallationDescriptions.Text = string.Format(CultureInfo.InvariantCulture, this.labelEasyInstallationDescriptions.Text, string.Empty);
                return;
            }
            else
            {
                // Format item 0 receives the software name and item 1 the version text.
                this.buttonInstall.Text = string.Format(CultureInfo.InvariantCulture, this.buttonInstall.Text, installPackage.SoftwareName, installPackage.VersionText);
                this.labelInstallMethodTitle.Text = string.Format(CultureInfo.InvariantCulture, this.labelInstallMethodTitle.Text, installPackage.SoftwareName);
                this.labelEasyInstallationDescriptions.Text = string.Format(CultureInfo.InvariantCulture, this.labelEasyInstallationDescriptions.Text, installPackage.SoftwareName);
            }

            this.indicatorFileName = installPackage.IndicatorFileName;
            // Rescans instead of using the array passed in, which this call replaces.
            this.RefreshMT4InstallationList(this.indicatorFileName);
            // The list stays disabled behind the initial page until the user picks easy or expert
            // installation.
            this.panel1.Enabled = false;
            this.label2.Location = new Point(0, 0);
            this.panelInitialPage.Visible = true;
        }

        /// <summary>
        /// Rebuilds the list by clearing it, rescanning with MT4Finder.Run, and then re-reading and
        /// appending each hand-added directory. The custom list is replaced with the refreshed
        /// results so the next refresh starts from current data. Because every row is created anew,
        /// all check marks are cleared. EndUpdate sits in finally so redrawing resumes even when a
        /// scan throws.
        /// </summary>
        private void RefreshMT4InstallationList(string indicatorFileName)
        {
            this.listView1.BeginUpdate();
            try
            {
                this.listView1.Items.Clear();
                this.mt4s = MT4Finder.Run(indicatorFileName);
                foreach(var mt4 in this.mt4s)
                {
                    this.listView1.Items.Add(MT4InstallationListItem.FromMT4Installation(mt4));
                }
                var installationList = new List<MT4Finder.MT4Installation>();
                foreach(var installation in this.customMT4Installations)
                {
                    var refreshedInstallation = MT4Finder.RunForPortable(indicatorFileName, installation.MT4Directory);
                    installationList.Add(refreshedInstallation);
                    this.listView1.Items.Add(MT4InstallationListItem.FromMT4Installation(refreshedInstallation));
                }
                this.customMT4Installations.Clear();
                this.customMT4Installations.AddRange(installationList);
            }
            finally
            {
                this.listView1.EndUpdate();
            }
        }

        /// <summary>
        /// Overwrites designer texts and fonts with the values from Program.Resources. It must run
        /// before the constructor's string.Format calls, because the format strings come from these
        /// resources.
        /// </summary>
        private void ApplyResources()
        {
            var resources = Program.Resources;
            this.Text = resources.Form1_Title;
            this.buttonInstall.Text = resources.Form1_buttonInstall_Text;
            this.buttonInstall.Font = resources.Form1_buttonInstall_Font;
            this.listView1.Font = resources.Form1_listview1_Font;
            this.columnHeader1.Text = resources.Form1_columnHeader1_Text;
            this.columnHeader4.Text = resources.Form1_columnHeader4_Text;
            this.label1.Text = resources.Form1_label1_Text;
            this.label1.Font = resources.Form1_label1_Font;
            this.label2.Text = resources.Form1_label2_Text;
            this.label2.Font = resources.Form1_label2_Font;
            this.labelInstallMethodTitle.Text = resources.Form1_InitialPageTitleHowDoYouWantToInstall;
            this.buttonEasyInstallation.Text = resources.Form1_InitialPageEasyInstallationButton;
            this.labelEasyInstallationDescriptions.Text = resources.Form1_InitialPageEasyInstallationDescription;
            this.buttonExpertInstallation.Text = resources.Form1_InitialPageExpertInstallationButton;
            this.buttonManuallyAddAnotherInstallation.Text = resources.Form1_buttonManuallyAddAnotherInstallation_Text;
            this.buttonIgnoreMt4Running.Text = resources.Form1_buttonIgnoreMt4Running_Text;
            this.buttonManuallyAddAnotherInstallation.Font = resources.Form1_buttonManuallyAddAnotherInstallation_Font;
            this.labelInstallMethodTitle.Font = resources.Form1_labelInstallMethodTitle_Font;
            this.buttonEasyInstallation.Font = resources.Form1_InitialPageInstallationButtons_Font;
            this.buttonExpertInstallation.Font = resources.Form1_InitialPageInstallationButtons_Font;
            this.labelEasyInstallationDescriptions.Font = resources.Form1_labelEasyInstallationDescriptions_Font;
            this.buttonSelectAll.Text = resources.Form1_buttonSelectAll_Text;
            this.buttonUnselectAll.Text = resources.Form1_buttonUnselectAll_Text;
            this.buttonIHavePortableInstallations.Text = resources.Form1_buttonIHavePortableInstallations_Text;
            this.buttonIHavePortableInstallations.Font = resources.Form1_buttonIHavePortableInstallations_Font;
            this.buttonTellMeHowToGetMT4.Text = resources.Form1_buttonTellMeHowToGetMT4_Text;
            this.buttonTellMeHowToGetMT4.Font = resources.Form1_buttonTellMeHowToGetMT4_Font;
            this.labelNoMT4Found.Text = resources.Form1_labelNoMT4Found_Text;
            this.labelNoMT4Found.Font = resources.Form1_labelNoMT4Found_Font;
        }

        /// <summary>
        /// Locks the list and collects the checked rows. It then installs, runs an uninstaller if
        /// one was returned, reports success, opens Explorer, and warns about an old
        /// SynchroChartLine. Any exception in these steps shows the failure message instead. The
        /// finally block runs even on the early return for an empty selection, so the list is
        /// always rescanned and unlocked.
        /// </summary>
        private void buttonInstall_Click(object sender, EventArgs e)
        {
            this.panel1.Enabled = false;
            try
            {
                MT4InstallationListItem[] selectedMT4Installations;
                bool hasBuggySynchroChartLine;
                string[] mt4Directories;
                string installedIndicatorFilePath;
                try
                {
                    // The cast holds because every row is added through FromMT4Installation.
                    selectedMT4Installations = this.listView1.Items.Cast<MT4InstallationListItem>().Where(d => d.Checked).ToArray();
                    hasBuggySynchroChartLine = selectedMT4Installations.Any(it => it.HasBuggySynchroChartLine);
                    mt4Directories = selectedMT4Installations.Select(d => d.MT4Directory).ToArray();

                    if(mt4Directories.Length == 0)
                    {
                        return;
                    }

                    // Both out values may come back empty. Each one is checked before it is used
                    // below.
                    InstallerEngine.Install(this.installPackagePath, mt4Directories, out installedIndicatorFilePath, out var uninstallerPath);
                    this.RefreshMT4InstallationList(this.indicatorFileName);

                    // The uninstaller receives the form's center point, for example Left 100 and
                    // Right 500 give x = 300. WaitForExit blocks this UI thread until that process
                    // ends.
                    if(!string.IsNullOrEmpty(uninstallerPath))
                    {
                        var x = (this.Left + this.Right) / 2;
                        var y = (this.Top + this.Bottom) / 2;
                        using(var uninstallerProcess = Process.Start(uninstallerPath, $"/installer:{x},{y}"))
                        {
                            uninstallerProcess.WaitForExit();
                        }
                    }

                    // Puts the form on top so the message box shows in front of other windows. The
                    // finally block resets it.
                    this.TopMost = true;
                    var message = string.Format(Program.Resources.InstallationSuccessful, installedIndicatorFilePath);
                    using(new CenterWinDialog(this))
                    {
                        MessageBox.Show(this, message, Program.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    // Selects the installed file in Explorer when its path is known, and otherwise
                    // opens the first chosen directory.
                    if(!string.IsNullOrEmpty(installedIndicatorFilePath))
                    {
                        using(Process.Start("explorer.exe", $"/select,\"{installedIndicatorFilePath}\""))
                        {
                        }
                    }
                    else
                    {
                        using(Process.Start("explorer.exe", mt4Directories[0]))
                        {
                        }
                    }

                    // Offers to open a web page when any checked row had a SynchroChartLine older
                    // than 2.3.
                    if(hasBuggySynchroChartLine)
                    {
                        using(new CenterWinDialog(this))
                        {
                            if(MessageBox.Show(this, Program.Resources.BuggySynchroChartLineFound, Program.Resources.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                                == DialogResult.Yes)
                            {
                                using(Process.Start("https://tools.example/synchro_chart_line/"))
                                {
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Catches exceptions from every step in the try, including the ones after
                    // Install such as starting Explorer.
                    this.TopMost = true;
                    using(new CenterWinDialog(this))
                    {
                        MessageBox.Show(this, Program.Resources.InstallationFailure, Program.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            finally
            {
                // Runs after success too, so the list shows the state after installing with all
                // check marks cleared.
                this.RefreshMT4InstallationList(this.indicatorFileName);
                this.panel1.Enabled = true;
                this.TopMost = false;
            }
        }

        /// <summary>
        /// Lets the user pick a terminal.exe and checks its folder with RunForPortable, where null
        /// means the folder is not a valid installation. A directory already in the list, matched
        /// ignoring case, is refused. Otherwise the row is added to both the list and
        /// customMT4Installations so later refreshes keep it.
        /// </summary>
        private void buttonManuallyAddAnotherInstallation_Click(object sender, EventArgs e)
        {
            using(new CenterWinDialog(this))
            using(var dialog = new OpenFileDialog() { CheckFileExists = true, Filter = "MT4|terminal.exe" })
            {
                if(dialog.ShowDialog() == DialogResult.OK)
                {
                    var terminalPath = dialog.FileName;
                    var mt4 = MT4Finder.RunForPortable(this.indicatorFileName, Path.GetDirectoryName(terminalPath));
                    if(mt4 == null)
                    {
                        MessageBox.Show(this, Program.Resources.NotValidMT4Installation, Program.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    var newItem = MT4InstallationListItem.FromMT4Installation(mt4);
                    if(this.listView1.Items.Cast<MT4InstallationListItem>().Any(i => i.Equals(newItem)))
                    {
                        MessageBox.Show(this, Program.Resources.MT4InstallationAlreadyAdded, Program.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    this.customMT4Installations.Add(mt4);
                    this.listView1.Items.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Counts down on each Click or DoubleClick event on label2. When it reaches zero after 30
        /// events, the ignore button appears. The counter then stays at zero, so this happens only
        /// once.
        /// </summary>
        private int ignoreMt4RunningCounter = 30;
        private void label2_MouseClick(object sender, EventArgs e)
        {
            if(this.ignoreMt4RunningCounter > 0)
            {
                if(--this.ignoreMt4RunningCounter == 0)
                {
                    this.buttonIgnoreMt4Running.Visible = true;
                }
            }
        }

        /// <summary>
        /// Unlocks the list despite a running installation and hides both the warning and this
        /// button.
        /// </summary>
        private void buttonIgnoreMt4Running_Click(object sender, EventArgs e)
        {
            this.panel1.Enabled = true;
            this.label2.Visible = false;
            this.buttonIgnoreMt4Running.Visible = false;
        }

        /// <summary>
        /// Hides the initial page and leaves the user to check rows by hand.
        /// </summary>
        private void buttonExpertInstallation_Click(object sender, EventArgs e)
        {
            this.panel1.Enabled = true;
            this.panelInitialPage.Visible = false;
        }

        /// <summary>
        /// Checks every non-portable row and leaves portable rows as they were, then runs the
        /// install handler synchronously through PerformClick. panel1 is enabled first because
        /// PerformClick raises Click only when the button can be selected.
        /// </summary>
        private void buttonEasyInstallation_Click(object sender, EventArgs e)
        {
            this.panel1.Enabled = true;
            foreach(MT4InstallationListItem it in this.listView1.Items)
            {
                if(!it.IsPortableInstallation)
                {
                    it.Checked = true;
                }
            }
            this.buttonInstall.PerformClick();
        }

        /// <summary>
        /// Checks every row, including portable ones.
        /// </summary>
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            foreach(MT4InstallationListItem it in this.listView1.Items)
            {
                it.Checked = true;
            }
        }

        private void buttonUnselectAll_Click(object sender, EventArgs e)
        {
            foreach(MT4InstallationListItem it in this.listView1.Items)
            {
                it.Checked = false;
            }
        }

        /// <summary>
        /// Opens a help web page through the shell's default handler. The using block disposes the
        /// returned Process object, which may be null.
        /// </summary>
        private void buttonTellMeHowToGetMT4_Click(object sender, EventArgs e)
        {
            using(Process.Start("https://indicators.example/fx/getting-started/#demo-account-and-MetaTrader_4"))
            {
            }
        }

        /// <summary>
        /// Hides the no-installation notice and then follows the expert path, so the user can add
        /// portable directories by hand.
        /// </summary>
        private void buttonIHavePortableInstallations_Click(object sender, EventArgs e)
        {
            this.panelNoMT4Found.Visible = false;
            this.panelInitialPage.Enabled = true;
            this.buttonExpertInstallation.PerformClick();
        }

        /// <summary>
        /// Disposes the component container when one exists, then lets the base Form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form's Designer generated code

        /// <summary>
        /// Designer-built layout: creates the controls, nests them in their panels and wires the
        /// event handlers. ApplyResources later replaces the texts and fonts set here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.buttonInstall = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.buttonManuallyAddAnotherInstallation = new Button();
            this.panel1 = new Panel();
            this.buttonUnselectAll = new Button();
            this.buttonSelectAll = new Button();
            this.buttonIgnoreMt4Running = new Button();
            this.panelInitialPage = new Panel();
            this.pictureBox1 = new PictureBox();
            this.labelInstallMethodTitle = new Label();
            this.labelEasyInstallationDescriptions = new Label();
            this.buttonExpertInstallation = new Button();
            this.buttonEasyInstallation = new Button();
            this.labelNoMT4Found = new Label();
            this.panelNoMT4Found = new Panel();
            this.pictureBox2 = new PictureBox();
            this.buttonTellMeHowToGetMT4 = new Button();
            this.buttonIHavePortableInstallations = new Button();
            this.panel1.SuspendLayout();
            this.panelInitialPage.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelNoMT4Found.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            //
            // listView1
            //
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.CheckBoxes = true;
            this.listView1.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader4});
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Name = "listView1";
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            //
            // columnHeader1
            //
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            //
            // columnHeader4
            //
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            //
            // buttonInstall
            //
            resources.ApplyResources(this.buttonInstall, "buttonInstall");
            this.buttonInstall.Name = "buttonInstall";
            this.buttonInstall.UseVisualStyleBackColor = true;
            this.buttonInstall.Click += new EventHandler(this.buttonInstall_Click);
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            //
            // label2
            //
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.Click += new EventHandler(this.label2_MouseClick);
            this.label2.DoubleClick += new EventHandler(this.label2_MouseClick);
            //
            // buttonManuallyAddAnotherInstallation
            //
            resources.ApplyResources(this.buttonManuallyAddAnotherInstallation, "buttonManuallyAddAnotherInstallation");
            this.buttonManuallyAddAnotherInstallation.Name = "buttonManuallyAddAnotherInstallation";
            this.buttonManuallyAddAnotherInstallation.UseVisualStyleBackColor = true;
            this.buttonManuallyAddAnotherInstallation.Click += new EventHandler(this.buttonManuallyAddAnotherInstallation_Click);
            //
            // panel1
            //
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.buttonUnselectAll);
            this.panel1.Controls.Add(this.buttonSelectAll);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.listView1);
            this.panel1.Controls.Add(this.buttonManuallyAddAnotherInstallation);
            this.panel1.Controls.Add(this.buttonInstall);
            this.panel1.Name = "panel1";
            //
            // buttonUnselectAll
            //
            resources.ApplyResources(this.buttonUnselectAll, "buttonUnselectAll");
            this.buttonUnselectAll.Name = "buttonUnselectAll";
            this.buttonUnselectAll.UseVisualStyleBackColor = true;
            this.buttonUnselectAll.Click += new EventHandler(this.buttonUnselectAll_Click);
            //
            // buttonSelectAll
            //
            resources.ApplyResources(this.buttonSelectAll, "buttonSelectAll");
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new EventHandler(this.buttonSelectAll_Click);
            //
            // buttonIgnoreMt4Running
            //
            resources.ApplyResources(this.buttonIgnoreMt4Running, "buttonIgnoreMt4Running");
            this.buttonIgnoreMt4Running.Name = "buttonIgnoreMt4Running";
            this.buttonIgnoreMt4Running.UseVisualStyleBackColor = true;
            this.buttonIgnoreMt4Running.Click += new EventHandler(this.buttonIgnoreMt4Running_Click);
            //
            // panelInitialPage
            //
            resources.ApplyResources(this.panelInitialPage, "panelInitialPage");
            this.panelInitialPage.Controls.Add(this.pictureBox1);
            this.panelInitialPage.Controls.Add(this.labelInstallMethodTitle);
            this.panelInitialPage.Controls.Add(this.labelEasyInstallationDescriptions);
            this.panelInitialPage.Controls.Add(this.buttonExpertInstallation);
            this.panelInitialPage.Controls.Add(this.buttonEasyInstallation);
            this.panelInitialPage.Name = "panelInitialPage";
            //
            // pictureBox1
            //
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::Installer.Properties.Resources.AppLogo;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            //
            // labelInstallMethodTitle
            //
            resources.ApplyResources(this.labelInstallMethodTitle, "labelInstallMethodTitle");
            this.labelInstallMethodTitle.Name = "labelInstallMethodTitle";
            //
            // labelEasyInstallationDescriptions
            //
            resources.ApplyResources(this.labelEasyInstallationDescriptions, "labelEasyInstallationDescriptions");
            this.labelEasyInstallationDescriptions.BackColor = Color.FromArgb(220, 255, 220);
            this.labelEasyInstallationDescriptions.Name = "labelEasyInstallationDescriptions";
            //
            // buttonExpertInstallation
            //
            resources.ApplyResources(this.buttonExpertInstallation, "buttonExpertInstallation");
            this.buttonExpertInstallation.Name = "buttonExpertInstallation";
            this.buttonExpertInstallation.UseVisualStyleBackColor = true;
            this.buttonExpertInstallation.Click += new EventHandler(this.buttonExpertInstallation_Click);
            //
            // buttonEasyInstallation
            //
            resources.ApplyResources(this.buttonEasyInstallation, "buttonEasyInstallation");
            this.buttonEasyInstallation.BackColor = Color.FromArgb(192, 255, 192);
            this.buttonEasyInstallation.Name = "buttonEasyInstallation";
            this.buttonEasyInstallation.UseVisualStyleBackColor = false;
            this.buttonEasyInstallation.Click += new EventHandler(this.buttonEasyInstallation_Click);
            //
            // labelNoMT4Found
            //
            resources.ApplyResources(this.labelNoMT4Found, "labelNoMT4Found");
            this.labelNoMT4Found.Name = "labelNoMT4Found";
            //
            // panelNoMT4Found
            //
            this.panelNoMT4Found.Controls.Add(this.pictureBox2);
            this.panelNoMT4Found.Controls.Add(this.buttonTellMeHowToGetMT4);
            this.panelNoMT4Found.Controls.Add(this.buttonIHavePortableInstallations);
            this.panelNoMT4Found.Controls.Add(this.labelNoMT4Found);
            resources.ApplyResources(this.panelNoMT4Found, "panelNoMT4Found");
            this.panelNoMT4Found.Name = "panelNoMT4Found";
            //
            // pictureBox2
            //
            this.pictureBox2.Image = global::Installer.Properties.Resources.ExclamationMark;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            //
            // buttonTellMeHowToGetMT4
            //
            resources.ApplyResources(this.buttonTellMeHowToGetMT4, "buttonTellMeHowToGetMT4");
            this.buttonTellMeHowToGetMT4.Name = "buttonTellMeHowToGetMT4";
            this.buttonTellMeHowToGetMT4.UseVisualStyleBackColor = true;
            this.buttonTellMeHowToGetMT4.Click += new EventHandler(this.buttonTellMeHowToGetMT4_Click);
            //
            // buttonIHavePortableInstallations
            //
            resources.ApplyResources(this.buttonIHavePortableInstallations, "buttonIHavePortableInstallations");
            this.buttonIHavePortableInstallations.Name = "buttonIHavePortableInstallations";
            this.buttonIHavePortableInstallations.UseVisualStyleBackColor = true;
            this.buttonIHavePortableInstallations.Click += new EventHandler(this.buttonIHavePortableInstallations_Click);
            //
            // Form1
            //
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelNoMT4Found);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panelInitialPage);
            this.Controls.Add(this.buttonIgnoreMt4Running);
            this.Controls.Add(this.panel1);
            this.Name = "Form1";
            this.ShowIcon = false;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelInitialPage.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelNoMT4Found.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
        }

        private IContainer components;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private Button buttonInstall;
        private ColumnHeader columnHeader4;
        private Label label1;
        private Label label2;
        private Button buttonManuallyAddAnotherInstallation;
        private Panel panel1;
        private Button buttonIgnoreMt4Running;
        private Panel panelInitialPage;
        private Label labelInstallMethodTitle;
        private Label labelEasyInstallationDescriptions;
        private Button buttonExpertInstallation;
        private Button buttonEasyInstallation;
        private PictureBox pictureBox1;
        private Button buttonUnselectAll;
        private Button buttonSelectAll;
        private Label labelNoMT4Found;
        private Panel panelNoMT4Found;
        private Button buttonTellMeHowToGetMT4;
        private Button buttonIHavePortableInstallations;
        private PictureBox pictureBox2;
        #endregion
    }
}
