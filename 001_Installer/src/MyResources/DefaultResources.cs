/*
 * Supplies every user-facing string and font of the installer in English through IMyResources.
 * Every member is virtual, so a subclass can replace single entries and inherit the rest. Texts
 * with {0} or {1} are format strings that the caller fills. An ampersand in a button text marks
 * the next letter as that button's keyboard access key.
 */
using System.Drawing;

namespace Installer.MyResources
{
    /// <summary>
    /// The English wording and fonts, used for every culture but Japanese. The placeholders are the
    /// same as in JapaneseResources.
    /// </summary>
    class DefaultResources : IMyResources
    {
        public virtual string InstallationFailure => "The installation failed.";
        /// <summary>
        /// {0} stands on its own line, between the sentence that points to the licence file and the
        /// note on acceptance, so the filled value is shown by itself.
        /// </summary>
        public virtual string InstallationSuccessful => "The installation was successful.\r\n\r\nBefore you use this software, read and accept the licence terms. They are in the file on the next line.\r\n{0}\r\n\r\nIf you use this software, you are deemed to have accepted the licence terms.\r\nWhen this dialog closes, the location of the file with the licence terms opens.";
        public virtual string NotValidMT4Installation => "No MT4 installation was found at the given location.";
        public virtual string MT4InstallationAlreadyAdded => "This installation has already been added.";
        public virtual string AppTitle => "RF1";
        public virtual string AppFullName => "RF1 for MT4";
        public virtual string AppPublisherName => "soldanor";
        public virtual string Form1_Title => "RF1 Installer";
        public virtual string Form1_buttonInstall_Text => "&Install {0} {1} into the checked MT4s";
        public virtual string Form1_columnHeader1_Text => "MetaTrader 4 (data folder name)";
        public virtual string Form1_columnHeader4_Text => "RF1 version";
        public virtual string Form1_label1_Text => "RF1 installation status";
        /// <summary>
        /// Breaks its two sentences with \n alone, unlike the \r\n of the other multi-line texts
        /// here.
        /// </summary>
        public virtual string Form1_label2_Text => "MT4 is running.\nClose every MT4, then start the installer again.";
        public virtual string Form1_buttonManuallyAddAnotherInstallation_Text => "Manually &add another MT4...";
        public virtual string Form1_buttonIgnoreMt4Running_Text => "I&gnore the warning and go on installing";
        public virtual string Form1_InitialPageTitleHowDoYouWantToInstall => "How do you want to install {0}?";
        public virtual string Form1_InitialPageEasyInstallationButton => "&Easy installation (recommended)";
        /// <summary>
        /// {0} appears twice, and composite formatting fills both with the same argument.
        /// </summary>
        public virtual string Form1_InitialPageEasyInstallationDescription => "Choose easy installation unless one of these applies:\r\n- You have several MT4s and want to pick the ones to install {0} into\r\n- Your MT4 is a portable installation\r\nEasy installation finds the installed MetaTrader 4s (MT4) and installs {0} into all of them.";
        public virtual string Form1_InitialPageExpertInstallationButton => "E&xpert installation";
        public virtual string Form1_buttonSelectAll_Text => "&Select all";
        public virtual string Form1_buttonUnselectAll_Text => "U&nselect all";
        /// <summary>
        /// Form1_labelNoMT4Found_Text quotes this text and the one below without their ampersands,
        /// so a change here must be made there too.
        /// </summary>
        public virtual string Form1_buttonIHavePortableInstallations_Text => "&Go on: I have portable installations of MT4";
        public virtual string Form1_buttonTellMeHowToGetMT4_Text => "&Tell me how to get MetaTrader 4";
        public virtual string Form1_labelNoMT4Found_Text => "MetaTrader 4 does not seem to be installed.\r\n\r\nIf you have a portable installation of MetaTrader 4, click \"Go on: I have portable installations of MT4\".\r\nElse click \"Tell me how to get MetaTrader 4\" and get and install MetaTrader 4 first.\r\nThis software runs on MetaTrader 4.";
        public virtual string DotNetX86RegistryMissing => "The .NET Framework settings for 32-bit programs are missing, so RF1 cannot run.\r\n\r\nTo repair them, run this installer as administrator.\r\nClick OK to close the installer.\r\n\r\nThen start this installer again with \"Run as administrator\".";
        /// <summary>
        /// Concatenates AppTitle on each read, so a subclass that overrides AppTitle also changes
        /// the name in this text. The rest stays English unless this member is overridden as well.
        /// </summary>
        public virtual string LicenseKeyWillBeSentByEmail => "[If you have just bought a licence]\r\n\r\nThe licence key is sent to your e-mail address within the day after the seller has confirmed your payment (within two days after 17:30).\r\nIf no licence key arrives, look in your spam folder and in your other mailboxes.\r\n\r\nHave your licence key at hand before you go on.\r\n\r\n----------------\r\n\r\n[If you are trying " + AppTitle + "]\r\n\r\nThe trial version may be used for trying only.\r\nNo licence key is needed.\r\nIf you are asked for a licence key later, go on without entering anything.\r\n\r\nThe trial lasts 28 days (4 weeks) from the day of first use.\r\n\r\nRead the licence terms in the manual before you try it.\r\n";
        public virtual string BuggySynchroChartLineFound => "[Important] Update SynchroChart_Line to the latest version\r\n\r\nAn old version of SynchroChart_Line was found.\r\nUsed together with RF1, this version can hide RF1's buttons or freeze RF1.\r\n\r\nUpdate to SynchroChart_Line v2.3 or later.\r\n\r\nOpen the SynchroChart_Line web site to download the latest version?";

        /// <summary>
        /// Each font property builds a new Font on every read. No two reads share an object, and
        /// each caller owns, and may dispose, the Font it gets.
        /// </summary>
        public virtual Font Form1_buttonInstall_Font => new Font("Segoe UI", 10, FontStyle.Bold);
        public virtual Font Form1_listview1_Font => new Font("Segoe UI", 9);
        public virtual Font Form1_label1_Font => new Font("Segoe UI", 9, FontStyle.Bold);
        public virtual Font Form1_label2_Font => new Font("Segoe UI", 12, FontStyle.Bold);
        public virtual Font Form1_buttonManuallyAddAnotherInstallation_Font => new Font("Segoe UI", 9);
        public virtual Font Form1_labelInstallMethodTitle_Font => new Font("Segoe UI", 16, FontStyle.Bold);
        public virtual Font Form1_InitialPageInstallationButtons_Font => new Font("Segoe UI", 16, FontStyle.Bold);
        public virtual Font Form1_labelEasyInstallationDescriptions_Font => new Font("Segoe UI", 9);
        public virtual Font Form1_buttonIHavePortableInstallations_Font => new Font("Segoe UI", 12);
        public virtual Font Form1_buttonTellMeHowToGetMT4_Font => new Font("Segoe UI", 12);
        public virtual Font Form1_labelNoMT4Found_Font => new Font("Segoe UI", 10);
    }
}
