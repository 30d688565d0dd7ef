/*
 * Declares every localized string and font that the installer's window and dialogs read, so one
 * object supplies a whole language. ResourceFactory picks an implementation from a CultureInfo,
 * and callers work only through this interface without knowing which language class they hold.
 */
using System.Drawing;

namespace Installer.MyResources
{
    /// <summary>
    /// With no access modifier the interface is internal, so it and its implementations stay inside
    /// the installer assembly.
    /// </summary>
    interface IMyResources
    {
        string InstallationFailure { get; }
        string InstallationSuccessful { get; }
        string NotValidMT4Installation { get; }
        string MT4InstallationAlreadyAdded { get; }
        string AppTitle { get; }
        string AppFullName { get; }
        string AppPublisherName { get; }
        string Form1_Title { get; }
        /// <summary>
        /// Some implementations put format placeholders in these strings, such as {0} and {1} in
        /// the Japanese install button, so callers must format them before display.
        /// </summary>
        string Form1_buttonInstall_Text { get; }
        string Form1_columnHeader1_Text { get; }
        string Form1_columnHeader4_Text { get; }
        string Form1_label1_Text { get; }
        string Form1_label2_Text { get; }
        string Form1_buttonManuallyAddAnotherInstallation_Text { get; }
        string Form1_buttonIgnoreMt4Running_Text { get; }
        string Form1_InitialPageTitleHowDoYouWantToInstall { get; }
        string Form1_InitialPageEasyInstallationButton { get; }
        string Form1_InitialPageEasyInstallationDescription { get; }
        string Form1_InitialPageExpertInstallationButton { get; }
        string Form1_buttonSelectAll_Text { get; }
        string Form1_buttonUnselectAll_Text { get; }
        string Form1_buttonIHavePortableInstallations_Text { get; }
        string Form1_buttonTellMeHowToGetMT4_Text { get; }
        string Form1_labelNoMT4Found_Text { get; }
        string DotNetX86RegistryMissing { get; }
        string LicenseKeyWillBeSentByEmail { get; }
        string BuggySynchroChartLineFound { get; }

        /// <summary>
        /// Fonts are properties rather than shared fields; the Japanese implementation creates a
        /// new Font on every read.
        /// </summary>
        Font Form1_buttonInstall_Font { get; }
        Font Form1_listview1_Font { get; }
        Font Form1_label1_Font { get; }
        Font Form1_label2_Font { get; }
        Font Form1_buttonManuallyAddAnotherInstallation_Font { get; }
        Font Form1_labelInstallMethodTitle_Font { get; }
        Font Form1_InitialPageInstallationButtons_Font { get; }
        Font Form1_labelEasyInstallationDescriptions_Font { get; }
        Font Form1_buttonIHavePortableInstallations_Font { get; }
        Font Form1_buttonTellMeHowToGetMT4_Font { get; }
        Font Form1_labelNoMT4Found_Font { get; }
    }
}
