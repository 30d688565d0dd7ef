/*
 * Calls PP's static methods on real borderless forms whose handles go into Target elements, then
 * checks the PNG and text files written to a temporary folder. xUnit makes a new instance per
 * test, so each test gets its own folder name and chart slots. Dispose releases the forms and
 * deletes the folder. Paths that open dialogs are answered through DialogAnswerer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ChartCapture;
using TestHelpers;
using Xunit;

namespace ChartCapture.Tests
{
    /// <summary>
    /// PP called as the host calls it, on stand-in chart windows.
    /// </summary>
    public sealed class PPTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder keeps runs apart. Nothing here creates it, so Saved and Dispose
        /// check that it exists first.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cc-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Five slots cover the most charts any test opens; Dispose releases each one even when an
        /// assertion failed.
        /// </summary>
        private readonly Form[] charts = new Form[5];

        public void Dispose()
        {
            foreach (Form chart in this.charts.Where(c => c != null))
            {
                chart.Dispose();
            }
            if (Directory.Exists(this.folder))
            {
                Directory.Delete(this.folder, true);
            }
        }

        private Form Chart(int index, int width, int height, Color background)
        {
            Form chart = new Form
            {
                BackColor = background,
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.Manual,
                Location = new Point(10 + 250 * index, 10),
                ClientSize = new Size(width, height),
            };
            // Show, Refresh and DoEvents run before returning so the window is on screen and
            // painted in its BackColor when its handle is used.
            chart.Show();
            chart.Refresh();
            Application.DoEvents();
            return this.charts[index] = chart;
        }

        private static string Target(Form chart, string symbol, string timeframe, string children = "")
        {
            // Masking with 0xFFFFFF drops alpha, so only the RGB value is sent; Window carries the
            // raw handle value.
            return $"<Target Symbol=\"{symbol}\" TimeframeText=\"{timeframe}\" Window=\"{chart.Handle}\" Background=\"{chart.BackColor.ToArgb() & 0xFFFFFF}\">{children}</Target>";
        }

        private bool Capture(string attributes, string children, int digits = 5)
        {
            // CursorTime is always filled in here. The date-picking test builds its own XML
            // instead and answers the dialogs.
            return PP.Capture($"<ChartCaptureSetting SaveFolder=\"{this.folder}\" CursorTime=\"1718357400\" {attributes}>{children}</ChartCaptureSetting>", digits);
        }

        private string[] Saved(string pattern)
        {
            // Sorting by path makes index 0 the lowest name, e.g. -0 before -1; a missing folder
            // gives an empty array.
            return Directory.Exists(this.folder) ? Directory.GetFiles(this.folder, pattern, SearchOption.AllDirectories).OrderBy(f => f).ToArray() : new string[0];
        }

        private static Size SizeOf(string png)
        {
            // Image.FromFile holds the file until disposed; releasing it lets Dispose delete the
            // folder.
            using (Image image = Image.FromFile(png))
            {
                return image.Size;
            }
        }

        [Fact]
        public void One_file_per_chart_saves_each_window_and_the_text()
        {
            PP.ConfigureTradeText((int)DateFormat.YearMonthDayDot, (int)SideStyle.BuySell, (int)Delimiter.Tab, (int)TradeFormat.Full, 5, true);
            string targets = Target(this.Chart(0, 120, 80, Color.Navy), "EURUSD", "H1") + Target(this.Chart(1, 100, 60, Color.Maroon), "USDJPY", "M5");

            Assert.True(this.Capture("SaveMode=\"OneFilePerChart\" FileNameBase=\"cap-\"", targets));

            string[] images = this.Saved("*.png");
            // Only the last six characters are compared because the start of each name varies. The
            // endings show one image per chart, numbered in Target order.
            Assert.Equal(new[] { "-0.png", "-1.png" }, images.Select(f => f.Substring(f.Length - 6)));
            Assert.Equal(new Size(120, 80), SizeOf(images[0]));
            Assert.Equal(new Size(100, 60), SizeOf(images[1]));
            using (Bitmap image = new Bitmap(images[1]))
            {
                // (50, 30) is the centre of the 100×60 second chart, so images[1] must be the
                // Maroon window.
                Assert.Equal(Color.Maroon.ToArgb(), image.GetPixel(50, 30).ToArgb());
            }
            Assert.Equal(images[0].Replace("-0.png", ".txt"), this.Saved("*.txt").Single());

            // {{ClipboardH}} in the interpolated string is the literal {ClipboardH}; the same
            // targets are reused.
            Assert.True(PP.Capture($"<ChartCaptureSetting SaveFolder=\"{{ClipboardH}}\" ShowImageCopiedToClipboardMessage=\"false\" CursorTime=\"1718357400\">{targets}</ChartCaptureSetting>", 5));
            Assert.True(Clipboard.ContainsImage());
        }

        [Fact]
        public void Single_file_layouts_stack_vertically_or_fill_a_grid()
        {
            string two = Target(this.Chart(0, 120, 80, Color.Navy), "A", "H1") + Target(this.Chart(1, 100, 60, Color.Teal), "B", "H1");
            Assert.True(this.Capture("SaveMode=\"SingleFileVertical\" FileNameBase=\"vertical-\"", two));
            // Vertical: the widest chart sets the width and the heights add up, giving 120 by 80 +
            // 60 = 140.
            Assert.Equal(new Size(120, 140), SizeOf(this.Saved("vertical-*.png").Single()));

            string three = two + Target(this.Chart(2, 100, 50, Color.Olive), "C", "H1");
            Assert.True(this.Capture("SaveMode=\"SingleFileLeftToRightTopToBottom\" FileNameBase=\"grid3-\"", three));
            // 220×130 matches two charts per row: 120 + 100 wide over 80 high, then the 100×50
            // chart, for 80 + 50 = 130.
            Assert.Equal(new Size(220, 130), SizeOf(this.Saved("grid3-*.png").Single()));

            string five = three + Target(this.Chart(3, 90, 40, Color.Purple), "D", "H1") + Target(this.Chart(4, 90, 40, Color.Gray), "E", "H1");
            Assert.True(this.Capture("SaveMode=\"2\" FileNameBase=\"grid5-\"", five));
            // Five charts match three per row: 120 + 100 + 100 = 320 wide, with rows 80 and 40
            // high, 120 in all.
            Assert.Equal(new Size(320, 120), SizeOf(this.Saved("grid5-*.png").Single()));
        }

        [Fact]
        public void The_text_holds_cursor_time_sorted_trades_and_texts_longer_than_the_threshold()
        {
            PP.ConfigureTradeText((int)DateFormat.DayMonthYearSlash, (int)SideStyle.LongShortInitial, (int)Delimiter.Comma, (int)TradeFormat.CompactWithPrefix, 3, true);
            string encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes("line one\r\nline two"));
            // "ab" has exactly 2 characters and is dropped by CaptureTextOnlyLongerThan=2, while
            // "abc" is kept. The third text arrives only Base64-encoded.
            string texts = "<Texts><Text Time=\"1718352000\" Content=\"ab\" /><Text Time=\"1718352000\" Content=\"abc\" />"
                + $"<Text Time=\"1718355600\" EncodedContent=\"{encoded}\" /></Texts>";
            // The buy entered at 1718352300 is earlier than the sell at 1718360000, so it is
            // listed first.
            string trades = "<Trades><Trade IsBuy=\"false\" EntryTime=\"1718360000\" ProfitInPips=\"-4.5\" />"
                + "<Trade IsBuy=\"true\" EntryTime=\"1718352300\" ProfitInPips=\"27.8\" /></Trades>";

            Assert.True(this.Capture("CaptureTextOnlyLongerThan=\"2\"", Target(this.Chart(0, 80, 60, Color.Black), "EURUSD", "H1", texts) + trades, 3));

            // Cursor time, blank line, trades, then texts. A one-line text follows its time after
            // a tab, and the multi-line one sits on its own lines between separator rows. The
            // final empty entry ends the file with a newline.
            string expected = string.Join(Environment.NewLine,
                "14/06/2024-09:30:00", "",
                "#### TRADES",
                "EURUSD,14/06/2024,L,27.8 pips",
                "EURUSD,14/06/2024,S,-4.5 pips",
                "# TEXTS",
                "14/06/2024-08:00:00\tabc",
                "========================================================",
                "14/06/2024-09:00:00",
                "line one\r\nline two",
                "========================================================", "");
            Assert.Equal(expected, File.ReadAllText(this.Saved("*.txt").Single()));
        }

        [Fact]
        public void Placeholders_in_folder_and_name_take_the_first_targets_symbol_and_timeframe()
        {
            PP.ConfigureTradeText(0, 0, 0, 0, 2, false);
            string targets = Target(this.Chart(0, 50, 40, Color.Black), "GBPUSD", "M15") + Target(this.Chart(1, 50, 40, Color.Black), "XAUUSD", "D1");

            // {symbol} and {Timeframe} differ in case; both come from the first Target, GBPUSD and
            // M15.
            Assert.True(PP.Capture($"<ChartCaptureSetting SaveFolder=\"{this.folder}/{{symbol}}\" FileNameBase=\"{{Timeframe}}-\" CursorTime=\"1718357400\">{targets}</ChartCaptureSetting>", 2));

            string image = this.Saved("*.png").First();
            Assert.Equal(Path.Combine(this.folder, "GBPUSD"), Path.GetDirectoryName(image));
            // After the placeholder result, the name carries the current date as yyyyMMdd.
            Assert.StartsWith("M15-" + DateTime.Now.ToString("yyyyMMdd"), Path.GetFileName(image));
            Assert.Empty(this.Saved("*.txt"));
        }

        [Fact]
        public void The_description_is_drawn_over_the_chart_only_when_asked()
        {
            string target = Target(this.Chart(0, 240, 120, Color.Black), "EURUSD", "H1");
            // 16777215 is 0xFFFFFF, white, so a drawn description stands out on the black chart;
            // each call closes FileNameBase itself.
            string attributes = "ChartDescriptionFontName=\"DejaVu Sans\" ChartDescriptionFontSize=\"20\" ChartDescriptionColor=\"16777215\" FileNameBase=\"";

            Assert.True(this.Capture(attributes + "plain-\"", target));
            Assert.True(this.Capture(attributes + "described-\" PrintDescription=\"true\"", target));

            Func<string, int> lit = pattern =>
            {
                using (Bitmap image = new Bitmap(this.Saved(pattern).Single()))
                {
                    // Counts non-black pixels in the band x 0–199, y 10–49, where the description
                    // should appear.
                    return Enumerable.Range(0, 200).SelectMany(x => Enumerable.Range(10, 40).Select(y => image.GetPixel(x, y).ToArgb())).Count(c => c != Color.Black.ToArgb());
                }
            };
            Assert.Equal(0, lit("plain-*.png"));
            Assert.True(lit("described-*.png") > 50);
        }

        [Fact]
        public void Without_cursor_time_the_user_picks_the_date_and_cancelling_captures_nothing()
        {
            PP.ConfigureTradeText((int)DateFormat.YearMonthDaySlash, 0, 0, 0, 5, true);
            // Without CursorTime the capture has to ask for a date; the viewport and default-view
            // times come with it.
            string settings = $"<ChartCaptureSetting SaveFolder=\"{this.folder}\" ChartViewportStart=\"1718236800\" ChartViewportEnd=\"1718409600\" DefaultChartViewTime=\"1718323200\" WaitAfterChartSizeChanged=\"300\">"
                + Target(this.Chart(0, 1000, 800, Color.Navy), "EURUSD", "H1") + "</ChartCaptureSetting>";
            Action<Form> countdown = form => { };

            using (var dialogs = new DialogAnswerer(countdown, DialogAnswerer.Press(DialogResult.Cancel)))
            {
                // Cancel makes the call return false, and, as checked next, nothing is saved.
                Assert.False(PP.Capture(settings, 5));
            }
            Assert.Empty(this.Saved("*"));

            using (var dialogs = new DialogAnswerer(countdown, DialogAnswerer.Press(DialogResult.OK)))
            {
                Assert.True(PP.Capture(settings, 5));
            }
            Assert.StartsWith("2024/06/14" + Environment.NewLine, File.ReadAllText(this.Saved("*.txt").Single()));
            // The countdown and the date picker stood at the screen's centre, over the chart.
            using (Bitmap image = new Bitmap(this.Saved("*.png").Single()))
            {
                // Forty points step 5 pixels diagonally from (540, 400) to (735, 595), about the
                // centre of the 1000×800 chart; each must still be Navy.
                Assert.All(Enumerable.Range(0, 40).Select(i => image.GetPixel(540 + 5 * i, 400 + 5 * i).ToArgb()), c => Assert.Equal(Color.Navy.ToArgb(), c));
            }
        }

        [Fact]
        public void Rendering_text_hands_back_bmp_bytes_and_empty_text_aborts_without_an_image()
        {
            // Cleared first so Assert.Same proves that this call set it.
            BmpImageStorage.LastRenderedBitmapData = null;
            string text, fontName;
            byte[] bitmap;
            int left, top, backgroundColor, textColor;
            float fontSize;

            Assert.Equal((int)DialogResult.OK, PP.EditText("Support\r\nzone", "DejaVu Sans", 12, 0xFFFFE0, 0, (int)TextAnchor.LeftUpper, 100, 100, false, out text, out bitmap, out left, out top, out fontName, out fontSize, out backgroundColor, out textColor));
            Assert.Equal("Support\r\nzone", Encoding.UTF8.GetString(Convert.FromBase64String(text)));
            Assert.Equal("BM", Encoding.ASCII.GetString(bitmap, 0, 2));
            Assert.Same(bitmap, BmpImageStorage.LastRenderedBitmapData);

            // The user drags the editor, picks another font and colours, and presses OK.
            Action<Form> edit = form =>
            {
                // The editor must hold exactly one TextBox; its font and colours become the
                // outputs.
                TextBox box = form.Controls.OfType<TextBox>().Single();
                form.Location = new Point(300, 250);
                box.Font = new Font("DejaVu Serif", 15);
                box.ForeColor = Color.FromArgb(0x12, 0x34, 0x56);
                box.BackColor = Color.FromArgb(0xAB, 0xCD, 0xEF);
                form.DialogResult = DialogResult.OK;
            };
            using (var dialogs = new DialogAnswerer(edit))
            {
                Assert.Equal((int)DialogResult.OK, PP.EditText("Note", "DejaVu Sans", 12, 0xFFFFE0, 0, 0, 100, 100, true, out text, out bitmap, out left, out top, out fontName, out fontSize, out backgroundColor, out textColor));
            }
            // Colours return as 0xRRGGBB integers, e.g. back colour (AB, CD, EF) gives 0xABCDEF.
            Assert.Equal(new object[] { "DejaVu Serif", 15f, 0xABCDEF, 0x123456 }, new object[] { fontName, fontSize, backgroundColor, textColor });
            Assert.InRange(left, 300, 310);
            // The position is reported slightly right of and below the form's (300, 250) location,
            // so only ranges are checked.
            Assert.InRange(top, 274, 300);

            using (var dialogs = new DialogAnswerer(DialogAnswerer.Press(DialogResult.OK)))
            {
                // Empty text with OK gives Abort, a null bitmap and an empty text output.
                Assert.Equal((int)DialogResult.Abort, PP.EditText("", "DejaVu Sans", 12, 0xFFFFE0, 0, 0, 100, 100, true, out text, out bitmap, out left, out top, out fontName, out fontSize, out backgroundColor, out textColor));
            }
            Assert.Null(bitmap);
            Assert.Equal("", text);
        }

        [Fact]
        public void The_licence_check_refuses_every_key_it_cannot_verify()
        {
            // The file is written beside the ChartCapture assembly and deleted in finally so no
            // later test sees it.
            string data = Path.Combine(Path.GetDirectoryName(typeof(PP).Assembly.Location), "ChartCapture.dat");
            Assert.False(PP.ValidateLicenseKey("*anything"));
            Assert.False(PP.ValidateLicenseKey("not base64!"));
            Assert.False(PP.ValidateLicenseKey("AAECAwQFBgc="));
            try
            {
                byte[] license = Encoding.Unicode.GetBytes("<License><Type>Full</Type><Licensee><Name>N</Name></Licensee></License>");
                File.WriteAllBytes(data, new byte[30599].Concat(license).ToArray());
                Assert.False(PP.ValidateLicenseKey(Convert.ToBase64String(new byte[96])));
            }
            finally
            {
                File.Delete(data);
            }
        }
    }
}
