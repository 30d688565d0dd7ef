/*
 * Builds a settings object from one XML element through the static FromXml factory, reading each
 * attribute via XmlAttributeReader with a fallback default. Numbers and window handles are parsed
 * with the invariant culture, and colours are forced opaque. Nested trade and text elements are
 * handed to the TradeRecord and TimedText parsers. Properties have private setters, so FromXml is
 * the only code here that fills them.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using System.Globalization;

namespace ChartCapture
{
    class CaptureSettings
    {
        public bool PrintDescription { get; private set; }
        public DateTime ChartViewportStart { get; private set; }
        public DateTime ChartViewportEnd { get; private set; }
        public DateTime DefaultChartViewTime { get; private set; }
        public string ChartDescriptionFontName { get; private set; }
        public float ChartDescriptionFontSize { get; private set; }
        public Color ChartDescriptionColor { get; private set; }
        public string SaveFolder { get; private set; }
        public string FileNameBase { get; private set; }
        public string ImageAppPath { get; private set; }
        public string TextAppPath { get; private set; }
        public uint CaptureTextOnlyLongerThan { get; private set; }
        public bool OpenImageAfterCapture { get; private set; }
        /// <summary>
        /// Handle of the window to capture, parsed from a decimal string; zero when the attribute
        /// is absent.
        /// </summary>
        private IntPtr window;
        public IntPtr Window { get { return window; } }
        private IntPtr chartDescWindow;
        public IntPtr ChartDescriptionWindowHandle { get { return chartDescWindow; } }
        public Color BackgroundColor { get; private set; }
        public double ChartAreaHeight { get; private set; }
        public bool ShowImageCopiedToClipboardMessage { get; private set; }
        public TradeRecord[] ChartObjectSettings { get; private set; }
        public TimedText[] IndicatorSettings { get; private set; }
        public DateTime CursorTime { get; private set; }
        public string Symbol { get; private set; }
        public bool SaveToClipboardHistory { get; private set; }

        public static CaptureSettings FromXml(XElement element)
        {
            // A wrongly named element gives null rather than an exception, so callers must check
            // the result.
            if (element.Name != "MetatraderCaptureSetting")
                return null;
            var result = new CaptureSettings();
            string folder = XmlAttributeReader.GetStringAttribute(element, "SaveFolder", "{Desktop}");
            // The two clipboard tokens clear the folder, so SaveFolder being null means clipboard
            // output; {ClipboardH} also turns on history. Any other value leaves
            // SaveToClipboardHistory at its default false.
            if(String.Equals(folder, "{Clipboard}", StringComparison.OrdinalIgnoreCase))
            {
                folder = null;
                result.SaveToClipboardHistory = false;
            }
            else if(String.Equals(folder, "{ClipboardH}", StringComparison.OrdinalIgnoreCase))
            {
                folder = null;
                result.SaveToClipboardHistory = true;
            }

            // Other values, including the default {Desktop} placeholder, are stored exactly as
            // read, with no expansion here.
            result.SaveFolder = folder;
            var fileNameBase = XmlAttributeReader.GetStringAttribute(element, "FileNameBase", "RF1Capture-");
            // Only the file name part is checked, so a value such as "a/b" throws, while the
            // default passes.
            if (fileNameBase.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException("File name has invalid character(s).");
            }
            result.FileNameBase = fileNameBase;
            result.ChartDescriptionFontName = XmlAttributeReader.GetStringAttribute(element, "ChartDescriptionFontName", "MS Gothic");
            result.ChartDescriptionFontSize = float.Parse(
                XmlAttributeReader.GetStringAttribute(element, "ChartDescriptionFontSize", "36"),
                CultureInfo.InvariantCulture);
            // The attribute is a decimal 0xRRGGBB value, and OR-ing in 0xff000000 forces full
            // alpha. For example, "255" becomes 0xFF0000FF, which is opaque blue, and the default
            // "0" becomes opaque black.
            result.ChartDescriptionColor = Color.FromArgb(
                int.Parse(
                    XmlAttributeReader.GetStringAttribute(element, "ChartDescriptionColor", "0"),
                    CultureInfo.InvariantCulture
                ) | (unchecked((int)0xff000000))
            );
            // bool.Parse accepts only "true" or "false" in any letter case; anything else throws
            // FormatException.
            result.PrintDescription = bool.Parse(XmlAttributeReader.GetStringAttribute(element, "PrintDescription", "false"));
            result.ChartViewportStart = XmlAttributeReader.GetDateAttribute(element, "ChartViewportStart", XmlAttributeReader.UnixEpoch);
            result.ChartViewportEnd = XmlAttributeReader.GetDateAttribute(element, "ChartViewportEnd", XmlAttributeReader.UnixEpoch);
            result.DefaultChartViewTime = XmlAttributeReader.GetDateAttribute(element, "DefaultChartViewTime", XmlAttributeReader.UnixEpoch);
            result.OpenImageAfterCapture = bool.Parse(XmlAttributeReader.GetStringAttribute(element, "OpenImageAfterCapture", "false"));
            result.ImageAppPath = XmlAttributeReader.GetStringAttribute(element, "ImageAppPath", "");
            result.TextAppPath = XmlAttributeReader.GetStringAttribute(element, "TextAppPath", "");
            // Defaults to 2 when the attribute is missing.
            result.CaptureTextOnlyLongerThan = XmlAttributeReader.GetUIntAttribute(element, "CaptureTextOnlyLongerThan", 2U);
            // The value is read as a 64-bit integer. In a 32-bit process the IntPtr constructor
            // throws OverflowException for values that do not fit.
            result.window = new IntPtr(Convert.ToInt64(
                XmlAttributeReader.GetStringAttribute(element, "Window", "0"),
                CultureInfo.InvariantCulture
            ));
            result.chartDescWindow = new IntPtr(Convert.ToInt64(
                XmlAttributeReader.GetStringAttribute(element, "ChartDescriptionWindow", "0"),
                CultureInfo.InvariantCulture
            ));
            // This uses the same opaque-alpha rule as ChartDescriptionColor, but parses with
            // Convert.ToInt32.
            result.BackgroundColor = Color.FromArgb(
                Convert.ToInt32(
                    XmlAttributeReader.GetStringAttribute(element, "Background", "0"),
                    CultureInfo.InvariantCulture
                ) | (unchecked((int)0xff000000))
            );
            // Defaults to 1 when the attribute is missing. A non-numeric value throws
            // FormatException.
            result.ChartAreaHeight = double.Parse(XmlAttributeReader.GetStringAttribute(element, "ChartAreaHeight", "1"),CultureInfo.InvariantCulture);
            result.ShowImageCopiedToClipboardMessage = bool.Parse(XmlAttributeReader.GetStringAttribute(element, "ShowImageCopiedToClipboardMessage", "true"));
            // element.Element gives null when the child is missing, and that null is passed
            // straight to the parser.
            result.ChartObjectSettings = TradeRecord.ParseTrades(element.Element(TradeRecord.TradesName));
            result.IndicatorSettings = TimedText.ParseTexts(element.Element(TimedText.TextsName));
            // Like the viewport dates, this falls back to the Unix epoch when the attribute is
            // missing.
            result.CursorTime = XmlAttributeReader.GetDateAttribute(element, "CursorTime", XmlAttributeReader.UnixEpoch);
            result.Symbol = XmlAttributeReader.GetStringAttribute(element, "Symbol", "");
            return result;
        }
    }
}
