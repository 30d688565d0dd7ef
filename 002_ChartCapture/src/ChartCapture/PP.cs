using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ChartCapture
{
    /// <summary>
    /// The entry points that the MT4 indicator (the host) calls. Enum values and colours arrive
    /// as the host's numbers; colours are RGB values, made opaque here.
    /// </summary>
    public static class PP
    {
        /// <summary>
        /// Sets how trades and texts are written for charts with the given number of digits.
        /// </summary>
        public static void ConfigureTradeText(int dateFormat, int sideStyle, int delimiter, int tradeFormat, int digits, bool writeTexts)
        {
            TradeFormatter.ForDigits(digits).Configure((DateFormat)dateFormat, (SideStyle)sideStyle, (Delimiter)delimiter, (TradeFormat)tradeFormat, digits, writeTexts);
        }

        /// <summary>
        /// Captures the charts that a ChartCaptureSetting XML names. Returns false when the XML
        /// is no ChartCaptureSetting or nothing was captured.
        /// </summary>
        public static bool Capture(string settingsXml, int digits)
        {
            ChartCaptureSettings settings = ChartCaptureSettings.Parse(XElement.Parse(settingsXml));
            if (settings == null)
            {
                return false;
            }
            return ScreenshotWriter.Capture(settings, TradeFormatter.ForDigits(digits));
        }

        /// <summary>
        /// Shows the text editor at the given screen position (edit), or renders the text without
        /// showing it. Returns the DialogResult as a number; the text comes back as UTF-8 Base64,
        /// and a rendered image as BMP bytes, which BmpImageStorage also keeps. What the user
        /// left in the editor comes back too: the text box's screen position, the font and the
        /// colours as RGB values.
        /// </summary>
        public static int EditText(string text, string fontName, float fontSize, int backgroundColor, int textColor, int anchor, int left, int top, bool edit, out string userTextBase64, out byte[] bitmapData,
            out int textBoxLeft, out int textBoxTop, out string userFontName, out float userFontSize, out int userBackgroundColor, out int userTextColor)
        {
            Point location = new Point(left, top);
            using (MyMultilineText editor = new MyMultilineText(new Font(fontName, fontSize), text, Color.FromArgb(backgroundColor | unchecked((int)0xFF000000)), Color.FromArgb(textColor | unchecked((int)0xFF000000)), (TextAnchor)anchor, Screen.FromPoint(location)))
            {
                editor.Location = location;
                DialogResult result = edit ? editor.ShowDialog() : editor.Draw();
                userTextBase64 = editor.UserTextBase64;
                Point textBoxLocation = editor.TextBoxScreenLocation;
                textBoxLeft = textBoxLocation.X;
                textBoxTop = textBoxLocation.Y;
                userFontName = editor.UserFont.Name;
                userFontSize = editor.UserFont.Size;
                userBackgroundColor = editor.TextBoxBackColor & 0xFFFFFF;
                userTextColor = editor.TextBoxTextColor & 0xFFFFFF;
                bitmapData = null;
                if (editor.RenderedImage != null)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        editor.RenderedImage.Save(stream, ImageFormat.Bmp);
                        bitmapData = stream.ToArray();
                    }
                    BmpImageStorage.LastRenderedBitmapData = bitmapData;
                }
                return (int)result;
            }
        }

        public static bool ValidateLicenseKey(string licenseKey)
        {
            return new LicenseInfo().ValidateLicenseKey(licenseKey);
        }
    }
}
