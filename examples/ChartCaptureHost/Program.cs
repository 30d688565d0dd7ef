// Stand-in for MT4, the host program that loads ChartCapture.dll through the product's
// indicator. It opens plain chart windows and calls PP as the indicator would.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ChartCapture;

namespace ChartCaptureHost
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // The digit count is optional and defaults to 5; it goes both to ConfigureTradeText
            // and to PP.Capture.
            if (args.Length >= 2 && args[0] == "capture")
            {
                return Capture(args[1], args.Length > 2 ? int.Parse(args[2], CultureInfo.InvariantCulture) : 5);
            }
            if (args.Length == 1 && args[0] == "text")
            {
                return EditText();
            }
            // Any other argument shape prints usage and exits with 2, apart from the 0 and 1 that
            // Capture returns.
            Console.Error.WriteLine("usage: ChartCaptureHost.exe capture <settings.xml> [digits] | text");
            return 2;
        }

        /// <summary>
        /// Opens one chart window per Target, puts its handle into the Target's Window and
        /// captures with the trade text written as tab-separated full lines.
        /// </summary>
        static int Capture(string settingsPath, int digits)
        {
            XDocument settings = XDocument.Load(settingsPath);
            List<Form> charts = new List<Form>();
            foreach (XElement target in settings.Root.Elements("Target"))
            {
                // A missing Background reads as 0. OR-ing 0xFF000000 makes the colour opaque, and
                // unchecked lets that constant, too large for int, be cast.
                int background = int.Parse((string)target.Attribute("Background") ?? "0", CultureInfo.InvariantCulture);
                Form chart = new ChartWindow(Color.FromArgb(background | unchecked((int)0xFF000000)))
                {
                    Text = (string)target.Attribute("Symbol"),
                    Location = new Point(20 + 440 * charts.Count, 20),
                };
                chart.Show();
                // Refresh paints the line now instead of waiting for a later paint message.
                chart.Refresh();
                // The handle is written back into the loaded XML as Window, so the settings string
                // passed to PP.Capture carries it.
                target.SetAttributeValue("Window", chart.Handle.ToInt64());
                charts.Add(chart);
            }
            // Pending messages are processed so every window has drawn before the call below.
            Application.DoEvents();
            PP.ConfigureTradeText(0, 2, 0, 0, digits, true);
            bool captured = PP.Capture(settings.Root.ToString(), digits);
            Console.WriteLine("Capture returned " + captured);
            // The windows are closed only after the call has returned.
            foreach (Form chart in charts)
            {
                chart.Close();
            }
            return captured ? 0 : 1;
        }

        static int EditText()
        {
            string userTextBase64;
            byte[] bitmapData;
            int left, top, backgroundColor, textColor;
            string fontName;
            float fontSize;
            // Every result except the returned code comes back through out parameters.
            int result = PP.EditText("Support zone\r\nwatch 1.0750", "DejaVu Sans", 12, 0xFFFFE0, 0x000080, 0, 200, 200, true, out userTextBase64, out bitmapData, out left, out top, out fontName, out fontSize, out backgroundColor, out textColor);
            // Casting the int to DialogResult prints the member name, e.g. OK.
            Console.WriteLine("EditText returned " + (DialogResult)result);
            // The text comes back as Base64 of its UTF-8 bytes.
            Console.WriteLine("Text: " + Encoding.UTF8.GetString(Convert.FromBase64String(userTextBase64)));
            // A null bitmap is printed as 0 bytes.
            Console.WriteLine("BMP bytes: " + (bitmapData == null ? 0 : bitmapData.Length));
            Console.WriteLine("Text box at: " + left + ", " + top);
            Console.WriteLine("Font: " + fontName + " " + fontSize.ToString(CultureInfo.InvariantCulture));
            // X6 pads to six hex digits, e.g. 128 prints as 000080.
            Console.WriteLine("Colours (RGB): back 0x" + backgroundColor.ToString("X6") + ", text 0x" + textColor.ToString("X6"));
            return 0;
        }

        /// <summary>
        /// A stand-in chart: its background colour and a rising line.
        /// </summary>
        class ChartWindow : Form
        {
            public ChartWindow(Color background)
            {
                this.BackColor = background;
                this.ClientSize = new Size(420, 300);
                this.StartPosition = FormStartPosition.Manual;
                this.Paint += (sender, e) =>
                {
                    using (Pen pen = new Pen(Color.LimeGreen, 3))
                    {
                        // The line runs from 10 px inside the bottom-left corner up to 40 px below
                        // the top, 10 px from the right edge.
                        e.Graphics.DrawLine(pen, 10, this.ClientSize.Height - 10, this.ClientSize.Width - 10, 40);
                    }
                };
            }
        }
    }
}
