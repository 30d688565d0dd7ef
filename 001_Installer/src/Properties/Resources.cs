using System.Drawing;

namespace Installer.Properties
{
    /// <summary>
    /// The installer's images. Both are blank placeholders for the missing art, the size of the
    /// picture boxes that show them.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap AppLogo
        {
            get { return new Bitmap(64, 64); }
        }

        internal static Bitmap ExclamationMark
        {
            get { return new Bitmap(64, 64); }
        }
    }
}
