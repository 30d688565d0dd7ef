/*
 * Captures the client area of each chart window from the screen, stamps a symbol and timeframe
 * label on each image, and builds a text of the cursor time, sorted trades and timed texts.
 * Capture drives the whole run: optional countdown and redraw, the cursor time (taken from
 * settings or chosen in a date dialog), the screen copies, then one of three save modes. Without a
 * save folder, images and text go to the clipboard through CopyToClipboard; with one, they become
 * PNG and TXT files that OpenCapturedFiles can open afterwards. Capture owns every captured bitmap
 * and disposes of them all in its finally block, so each clipboard path hands over a copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ChartCapture
{
    internal class ScreenshotWriter
    {
        /// <summary>
        /// Blocks the calling thread outright, so no window messages are pumped while it waits,
        /// unlike the DoEvents calls around it.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern void Sleep(uint milliseconds);

        /// <summary>
        /// Gives the client rectangle in client coordinates, so left and top come back as 0 and
        /// right and bottom are the width and height.
        /// </summary>
        [DllImport("user32.dll")]
        private unsafe static extern int GetClientRect(HWND__* hWnd, tagRECT* lpRect);

        /// <summary>
        /// Converts a client point to screen coordinates in place; Capture passes (0,0) to get the
        /// screen position of the client area's top-left corner.
        /// </summary>
        [DllImport("user32.dll")]
        private unsafe static extern int ClientToScreen(HWND__* hWnd, Point* lpPoint);

        /// <summary>
        /// A null update rectangle and a zero region handle make the flags apply to the whole
        /// window.
        /// </summary>
        [DllImport("user32.dll")]
        private unsafe static extern int RedrawWindow(HWND__* hWnd, tagRECT* lprcUpdate, IntPtr hrgnUpdate, uint flags);

        // RDW_INVALIDATE | RDW_ERASE | RDW_ALLCHILDREN | RDW_UPDATENOW
        private const uint RedrawFlags = 0x0001 | 0x0004 | 0x0080 | 0x0100;

        /// <summary>
        /// Captures the client area of every target window and saves the images, with the cursor
        /// time, the trades and the texts, as the settings say: PNG (and TXT) files under the save
        /// folder, or the clipboard when there is no folder. Returns false when nothing was
        /// captured, as when the user cancels the choice of the date.
        /// </summary>
        public unsafe static bool Capture(ChartCaptureSettings settings, TradeFormatter formatter)
        {
            ChartCaptureSettings.Target[] targets = settings.Targets;
            // With no targets nothing is shown or captured, not even the countdown or the date
            // dialog.
            if (targets.Length == 0)
            {
                return false;
            }
            // The countdown form is modal, so the capture waits until it closes; a wait of 0 skips
            // it.
            if (settings.WaitAfterChartSizeChanged > 0)
            {
                ShowCountdown(settings.WaitAfterChartSizeChanged);
            }
            if (settings.ForceRedrawAfterChartSizeChanged)
            {
                foreach (ChartCaptureSettings.Target target in targets)
                {
                    RedrawWindow(target.Window, null, IntPtr.Zero, RedrawFlags);
                }
            }
            string cursorPositionText;
            // A cursor time equal to the Unix epoch counts as "no cursor time" and leads to the
            // date dialog, whose result holds only a date, while FormatTimestamp adds "-HH:mm:ss".
            if (settings.CursorTime != XmlAttributeReader.UnixEpoch)
            {
                cursorPositionText = FormatTimestamp(formatter.DateFormatPattern, settings.CursorTime);
            }
            else
            {
                bool cancelled;
                cursorPositionText = SelectDate(settings.ViewportStart, settings.ViewportEnd, settings.DefaultChartViewTime, formatter.DateFormatPattern, out cancelled);
                if (cancelled)
                {
                    return false;
                }
            }
            // The charts first paint what the closed dialogs uncovered, as RDW_UPDATENOW and the
            // desktop's own buffers make sure of on Windows. Under X the first pass sends the
            // dialogs' removal, and the repaint requests come back a moment later.
            System.Windows.Forms.Application.DoEvents();
            Sleep(100u);
            System.Windows.Forms.Application.DoEvents();
            // Declared outside the try so the finally block disposes of every bitmap added so far,
            // even when a later step throws.
            List<Image> images = new List<Image>();
            try
            {
                List<TimedText> texts = new List<TimedText>();
                foreach (ChartCaptureSettings.Target target in targets)
                {
                    tagRECT rect;
                    Point origin = Point.Empty;
                    // Width and height come straight from right and bottom, because the client
                    // rectangle always starts at (0,0).
                    GetClientRect(target.Window, &rect);
                    ClientToScreen(target.Window, &origin);
                    Bitmap image = new Bitmap(rect.right - rect.left, rect.bottom - rect.top);
                    images.Add(image);
                    using (Graphics graphics = Graphics.FromImage(image))
                    {
                        // Copies screen pixels rather than asking the window to paint, so anything
                        // lying over the chart at this moment ends up in the image.
                        graphics.CopyFromScreen(origin.X, origin.Y, 0, 0, image.Size);
                    }
                    if (settings.PrintDescription)
                    {
                        // The label is placed inside the upper ChartAreaHeight fraction of the
                        // image; for a 600-pixel-high capture and a fraction of 0.75 the area is
                        // 450 pixels high.
                        tagRECT chartArea = new tagRECT { left = 0, top = 0, right = image.Width, bottom = (int)(image.Height * target.ChartAreaHeight) };
                        DrawTextOnImage(image, target.Symbol + " " + target.TimeframeText, settings.DescriptionFontName, settings.DescriptionFontSize, false, settings.DescriptionColor, target.Background, &chartArea);
                    }
                    texts.AddRange(target.Annotations);
                }
                // Trades and file names use only the first target's symbol; settings.Indicators is
                // sorted in place by FormatTrades, and the texts of all targets are merged into
                // one list.
                string capturedText = FormatTrades(formatter, targets[0].Symbol, settings.Indicators) + FormatTexts(formatter, texts.ToArray(), (int)settings.CaptureTextOnlyLongerThan);

                // A null SaveFolder stays null here, which selects the clipboard paths below
                // instead of files.
                string captureFileDirectory = ReplacePlaceholders(settings.SaveFolder, targets[0].Symbol, targets[0].TimeframeText);
                string captureFilePathBase = null;
                if (captureFileDirectory != null)
                {
                    // The timestamp is appended directly to the file name base with no separator,
                    // so a base of "chart_" gives a path ending in "chart_" followed by a
                    // yyyyMMdd-HHmmss stamp.
                    captureFilePathBase = Path.Combine(captureFileDirectory, ReplacePlaceholders(settings.FileNameBase, targets[0].Symbol, targets[0].TimeframeText) + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture));
                }
                bool showMessage = settings.ShowImageCopiedToClipboardMessage;
                bool copySeparately = settings.UseClipboardHandle;
                bool writeTexts = formatter.WriteTexts;
                bool result;
                // -1 tells OpenCapturedFiles to open the combined base.png; the per-window mode
                // sets 0 so it opens the first image, base-0.png.
                int imageSuffixNumber = -1;
                switch (settings.SaveMode2)
                {
                    case ChartCaptureSettings.SaveMode.SingleFileVertical:
                        result = CombineImagesVertically(images, captureFileDirectory, captureFilePathBase, cursorPositionText, capturedText, showMessage, copySeparately, writeTexts);
                        break;
                    case ChartCaptureSettings.SaveMode.SingleFileLeftToRightTopToBottom:
                        result = CombineImagesInGrid(images, captureFileDirectory, captureFilePathBase, cursorPositionText, capturedText, showMessage, copySeparately, writeTexts);
                        break;
                    default:
                        // Any save mode other than the two combined ones writes one PNG per
                        // window, numbered in target order.
                        for (int i = 0; i < images.Count; i++)
                        {
                            if (captureFilePathBase != null)
                            {
                                Directory.CreateDirectory(captureFileDirectory);
                                // Images are numbered from 0, giving base-0.png, base-1.png and so
                                // on beside a single base.txt.
                                images[i].Save(captureFilePathBase + "-" + i.ToString(CultureInfo.InvariantCulture) + ".png");
                            }
                            else
                            {
                                // The clipboard keeps the image it is given; a copy outlives the disposal below.
                                CopyToClipboard(new Bitmap(images[i]), cursorPositionText, capturedText, copySeparately, writeTexts);
                            }
                        }
                        if (captureFilePathBase != null)
                        {
                            if (writeTexts)
                            {
                                // The text file is written once after all images, not per image.
                                File.WriteAllText(captureFilePathBase + ".txt", BuildClipboardText(cursorPositionText, capturedText));
                            }
                        }
                        else if (showMessage)
                        {
                            ShowCopiedMessage();
                        }
                        // Set even in clipboard mode; OpenCapturedFiles ignores it there because
                        // the path base is null.
                        imageSuffixNumber = 0;
                        result = true;
                        break;
                }
                OpenCapturedFiles(captureFilePathBase, settings.OpenImageAfterCapture, settings.ImageAppPath, settings.TextAppPath, imageSuffixNumber);
                return result;
            }
            finally
            {
                // Every clipboard path received its own Bitmap copy, so disposing of the captured
                // images here does not affect the clipboard contents.
                foreach (Image image in images)
                {
                    image.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws one line of text near the left edge of targetRect, either at the top or at the
        /// bottom, whichever band below the text width holds fewer pixels that differ from
        /// backgroundColor. The brush, font and graphics are disposed in the finally block even
        /// when measuring, scanning or drawing throws.
        /// </summary>
        private unsafe static void DrawTextOnImage(Bitmap targetImage, string textToDraw, string fontName, float fontSize, bool bold, Color color, Color backgroundColor, tagRECT* targetRect)
        {
            System.Drawing.Graphics graphics = null;
            System.Drawing.Font font = null;
            SolidBrush solidBrush = null;
            try
            {
                int textTop;
                graphics = System.Drawing.Graphics.FromImage(targetImage);
                FontStyle fontStyle;
                if (!bold)
                {
                    fontStyle = FontStyle.Regular;
                }
                else
                {
                    fontStyle = FontStyle.Bold;
                }
                font = new Font(fontName, fontSize, fontStyle);
                solidBrush = new SolidBrush(color);
                SizeF sizeF = graphics.MeasureString(textToDraw, font);
                // The area is clipped to the image height so the scans never read rows below the
                // bitmap.
                int bottom = Math.Min(targetRect->bottom, targetImage.Height);
                int top = targetRect->top;
                int height = bottom - top;
                // The text starts 10 pixels in from the area's left edge, and the scans cover
                // exactly the measured text width from there.
                int left = targetRect->left + 10;
                int upperBusyPixels = 0;
                int lowerBusyPixels = 0;
                // The upper band runs from 16 pixels below the top to the middle of the area minus
                // 8; with top 0 and height 400 it scans rows 16 to 191.
                for (int i = top + 16; i < (height - 16) / 2 + targetRect->top; i++)
                {
                    for (int j = left; j < left + sizeF.Width; j++)
                    {
                        if (targetImage.GetPixel(j, i) != backgroundColor)
                        {
                            upperBusyPixels++;
                        }
                    }
                }
                // The lower band ends at the area's bottom edge; with top 0 and height 400 it
                // starts at 400 - 192 - 1 = 207 and scans rows 207 to 399.
                for (int k = height + (targetRect->top - (height - 16) / 2) - 1; k < targetRect->top + height; k++)
                {
                    for (int l = left; l < left + sizeF.Width; l++)
                    {
                        if (targetImage.GetPixel(l, k) != backgroundColor)
                        {
                            lowerBusyPixels++;
                        }
                    }
                }
                // Ties, including both counts at 0, put the text at the top.
                if (upperBusyPixels > lowerBusyPixels)
                {
                    // Bottom placement aligns the text's measured height with the area's bottom
                    // edge; top placement uses a fixed 15-pixel offset.
                    textTop = (int)(targetRect->top + height - sizeF.Height);
                }
                else
                {
                    textTop = targetRect->top + 15;
                }
                graphics.DrawString(textToDraw, font, solidBrush, left, textTop);
            }
            finally
            {
                if (solidBrush != null)
                {
                    solidBrush.Dispose();
                }
                if (font != null)
                {
                    font.Dispose();
                }
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
        }
        /// <summary>
        /// Stacks the images top to bottom, each at the left edge, in a bitmap as wide as the
        /// widest image and as tall as all heights together; for 800x600 and 1000x400 the result is
        /// 1000x1000. It then saves it or copies it to the clipboard, returning false only when
        /// there is nothing to draw.
        /// </summary>
        private static bool CombineImagesVertically(List<Image> images, string captureFileDirectory, string captureFilePathBase, string cursorPositionText, string capturedText, bool showMessage, bool copySeparately, bool writeTexts)
        {
            int width = 0;
            int height = 0;
            int i = 0;
            if (0 < images.Count)
            {
                do
                {
                    if (width < images[i].Width)
                    {
                        width = images[i].Width;
                    }
                    height += images[i].Height;
                    i++;
                }
                while (i < images.Count);
                // An empty list or a total width or height of 0 ends up at the final return false
                // without touching files or the clipboard.
                if (width != 0 && height != 0)
                {
                    Image image = new Bitmap(width, height);
                    Graphics graphics = System.Drawing.Graphics.FromImage(image);
                    int top = 0;
                    int index = 0;
                    if (0 < images.Count)
                    {
                        do
                        {
                            Rectangle source = new Rectangle(0, 0, images[index].Width, images[index].Height);
                            Rectangle destination = new Rectangle(0, top, images[index].Width, images[index].Height);
                            graphics.DrawImage(images[index], destination, source, GraphicsUnit.Pixel);
                            top += images[index].Height;
                            index++;
                        }
                        while (index < images.Count);
                    }
                    // The drawing surface is released before the combined image is saved or
                    // copied.
                    graphics.Dispose();
                    try
                    {
                        if (captureFilePathBase != null)
                        {
                            Directory.CreateDirectory(captureFileDirectory);
                            image.Save(captureFilePathBase + ".png");
                            if (writeTexts)
                            {
                                File.WriteAllText(captureFilePathBase + ".txt", ScreenshotWriter.BuildClipboardText(cursorPositionText, capturedText));
                            }
                        }
                        else
                        {
                            // The clipboard keeps the image it is given; a copy outlives the disposal below.
                            ScreenshotWriter.CopyToClipboard(new Bitmap(image), cursorPositionText, capturedText, copySeparately, writeTexts);
                            if (showMessage)
                            {
                                ScreenshotWriter.ShowCopiedMessage();
                            }
                        }
                        // The finally block still disposes of the combined image after this
                        // return.
                        return true;
                    }
                    finally
                    {
                        image.Dispose();
                    }
                }
            }
            
            return false;
        }
        /// <summary>
        /// Lays the images out in rows from left to right and top to bottom, with one, two or three
        /// columns by count. Each row is as tall as its tallest image, and the result is as wide as
        /// the widest row.
        /// </summary>
        private static bool CombineImagesInGrid(List<Image> images, string captureFileDirectory, string captureFilePathBase, string cursorPositionText, string capturedText, bool showMessage, bool copySeparately, bool writeTexts)
        {
            // 1 image gives 1 column, 2 to 4 give 2, and 5 or more give 3; five 800x600 images
            // become a 2400x1200 grid of a full row of three and a row of two.
            int columns = ((images.Count <= 1) ? 1 : ((images.Count > 4) ? 3 : 2));
            int width = 0;
            int height = 0;
            int rowWidth = 0;
            int rowHeight = 0;
            int i = 0;
            if (0 < images.Count)
            {
                do
                {
                    rowWidth += images[i].Width;
                    if (rowHeight < images[i].Height)
                    {
                        rowHeight = images[i].Height;
                    }
                    // A row closes after every columns-th image, adding its width to the maximum
                    // and its height to the total.
                    if ((i + 1) % columns == 0)
                    {
                        if (width < rowWidth)
                        {
                            width = rowWidth;
                        }
                        height += rowHeight;
                        rowWidth = 0;
                        rowHeight = 0;
                    }
                    i++;
                }
                while (i < images.Count);
                // Adds a last row that did not fill all columns, such as the two images of the
                // five-image example.
                if (rowWidth != 0 && rowHeight != 0)
                {
                    if (width < rowWidth)
                    {
                        width = rowWidth;
                    }
                    height += rowHeight;
                }
                if (width != 0 && height != 0)
                {
                    Image image = new Bitmap(width, height);
                    Graphics graphics = System.Drawing.Graphics.FromImage(image);
                    int left = 0;
                    int tallest = 0;
                    int top = 0;
                    int index = 0;
                    if (0 < images.Count)
                    {
                        do
                        {
                            Rectangle source = new Rectangle(0, 0, images[index].Width, images[index].Height);
                            // Images in a row are placed directly after one another, and shorter
                            // ones leave blank space below them.
                            Rectangle destination = new Rectangle(left, top, images[index].Width, images[index].Height);
                            graphics.DrawImage(images[index], destination, source, GraphicsUnit.Pixel);
                            if (tallest < images[index].Height)
                            {
                                tallest = images[index].Height;
                            }
                            left += images[index].Width;
                            // The drawing pass wraps at the same count as the sizing pass, so
                            // positions match the computed canvas.
                            if ((index + 1) % columns == 0)
                            {
                                left = 0;
                                top += tallest;
                                tallest = 0;
                            }
                            index++;
                        }
                        while (index < images.Count);
                    }
                    graphics.Dispose();
                    try
                    {
                        if (captureFilePathBase != null)
                        {
                            Directory.CreateDirectory(captureFileDirectory);
                            image.Save(captureFilePathBase + ".png");
                            if (writeTexts)
                            {
                                File.WriteAllText(captureFilePathBase + ".txt", ScreenshotWriter.BuildClipboardText(cursorPositionText, capturedText));
                            }
                        }
                        else
                        {
                            // The clipboard keeps the image it is given; a copy outlives the disposal below.
                            ScreenshotWriter.CopyToClipboard(new Bitmap(image), cursorPositionText, capturedText, copySeparately, writeTexts);
                            if (showMessage)
                            {
                                ScreenshotWriter.ShowCopiedMessage();
                            }
                        }
                        return true;
                    }
                    finally
                    {
                        image.Dispose();
                    }
                }
            }
            
            return false;
        }
        /// <summary>
        /// Does nothing unless opening is enabled and files were saved, which a null path base
        /// rules out.
        /// </summary>
        private static void OpenCapturedFiles(string captureFilePathBase, bool openFiles, string imageViewerPath, string textViewerPath, int imageSuffixNumber)
        {
            if (openFiles && !(captureFilePathBase == null))
            {
                Process imageProcess = null;
                Process textProcess = null;
                try
                {
                    try
                    {
                        string suffix;
                        if (imageSuffixNumber < 0)
                        {
                            suffix = "";
                        }
                        else
                        {
                            suffix = "-" + imageSuffixNumber.ToString(CultureInfo.InvariantCulture);
                        }
                        string imagePath = captureFilePathBase + suffix + ".png";
                        if (string.IsNullOrEmpty(imageViewerPath))
                        {
                            // With no viewer set, the file path itself is started.
                            imageProcess = Process.Start(imagePath);
                        }
                        else
                        {
                            // The path is wrapped in quotes so folders with spaces reach the
                            // viewer as one argument.
                            imageProcess = Process.Start(imageViewerPath, "\"" + imagePath + "\"");
                        }
                        string textPath = captureFilePathBase + ".txt";
                        // The text file exists only when texts were written, so it is opened only
                        // then.
                        if (File.Exists(textPath))
                        {
                            if (string.IsNullOrEmpty(textViewerPath))
                            {
                                textProcess = Process.Start(textPath);
                            }
                            else
                            {
                                textProcess = Process.Start(textViewerPath, "\"" + textPath + "\"");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in starting either file becomes a warning box with the
                        // exception message, in English and Japanese, and the capture still counts
                        // as done.
                        string caption = "RF1";
                        string japaneseMessage = "画像ファイル、またはテキストファイルを開けませんでした。";
                        MessageBox.Show("Failed to open the image or text file with the application." + Environment.NewLine + japaneseMessage + Environment.NewLine + ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                finally
                {
                    // Disposing of a Process object only releases its handle; the started viewers
                    // keep running.
                    if (imageProcess != null)
                    {
                        imageProcess.Dispose();
                    }
                    if (textProcess != null)
                    {
                        textProcess.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Lets the user pick one day between the viewport's start and end dates and returns it
        /// formatted with dateFormat only, with no time part. The cancelled flag tells Capture to
        /// stop.
        /// </summary>
        private static string SelectDate(DateTime rangeStart, DateTime rangeEnd, DateTime defaultSelection, string dateFormat, out bool cancelled)
        {
            cancelled = false;
            // A start date after the end date throws ArgumentException, with cancelled already set
            // to true.
            if (rangeStart.Date > rangeEnd.Date)
            {
                cancelled = true;
                throw new ArgumentException();
            }
            // A single-day range returns at once without a dialog.
            if (rangeStart.Date == rangeEnd.Date)
            {
                return rangeStart.ToString(dateFormat);
            }
            List<string> list = new List<string>();
            // Both ends are included, so a range over three calendar days gives three entries.
            for (DateTime date = rangeStart.Date; date <= rangeEnd.Date; date = date.AddDays(1.0))
            {
                list.Add(date.ToString(dateFormat));
            }
            MyDatePicker myDatePicker = null;
            try
            {
                // If several days format to the same text, the last one is preselected; with no
                // match the last day is.
                int selectedIndex = list.LastIndexOf(defaultSelection.ToString(dateFormat));
                if (selectedIndex == -1)
                {
                    selectedIndex = list.Count - 1;
                }
                myDatePicker = new MyDatePicker(list.ToArray(), selectedIndex);
                // Any result other than OK, including closing the dialog, counts as cancelled and
                // gives an empty string.
                if (myDatePicker.ShowDialog() != DialogResult.OK)
                {
                    cancelled = true;
                    return string.Empty;
                }
                // A one-second pause separates the dialog's closing from the return, and so from
                // the screen capture that follows.
                Sleep(1000u);
                return myDatePicker.SelectedItemText;
            }
            finally
            {
                if (myDatePicker != null)
                {
                    myDatePicker.Dispose();
                }
            }
        }
        /// <summary>
        /// Builds the "#### TRADES" block, one line per trade through the configurable LineFormat;
        /// an empty array gives an empty string with no header.
        /// </summary>
        private static string FormatTrades(TradeFormatter globalSettings, string additionalText, TradeRecord[] trades)
        {
            string result;
            if (trades.Length == 0)
            {
                result = string.Empty;
            }
            else
            {
                // Sorts the caller's array in place using TradeRecord's own comparison, so the
                // settings' array keeps the new order afterwards.
                Array.Sort<TradeRecord>(trades);
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("#### TRADES");
                for (int i = 0; i < trades.Length; i++)
                {
                    TradeRecord trade = trades[i];
                    // Format slots are {0} long or short label, {1} entry date-time, {2} entry
                    // price, {3} exit date-time, {4} exit price, {5} profit with " pips", {6}
                    // entry date only and {7} additionalText, which Capture fills with the symbol.
                    stringBuilder.AppendLine(string.Format(globalSettings.LineFormat, new object[]
                    {
                        trade.IsBuy ? globalSettings.LongLabel : globalSettings.ShortLabel,
                        trade.EntryTime.ToString(globalSettings.DateFormatPattern) + trade.EntryTime.ToString("-HH:mm:ss"),
                        trade.EntryPrice.ToString(globalSettings.PriceFormat),
                        trade.ExitTime.ToString(globalSettings.DateFormatPattern) + trade.ExitTime.ToString("-HH:mm:ss"),
                        trade.ExitPrice.ToString(globalSettings.PriceFormat),
                        trade.ProfitInPips + " pips",
                        trade.EntryTime.ToString(globalSettings.DateFormatPattern),
                        additionalText
                    }));
                }
                result = stringBuilder.ToString();
            }
            return result;
        }
        /// <summary>
        /// Builds the "# TEXTS" block in array order; the header appears whenever the array is not
        /// empty, even if the length rule skips every text.
        /// </summary>
        private static string FormatTexts(TradeFormatter globalSettings, TimedText[] texts, int captureTextsOnlyLongerThan)
        {
            string result;
            if (texts.Length == 0)
            {
                result = string.Empty;
            }
            else
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("# TEXTS");
                char[] anyOf = "\r\n".ToCharArray();
                for (int i = 0; i < texts.Length; i++)
                {
                    TimedText timedText = texts[i];
                    // Only texts strictly longer than the limit are kept, so a limit of 0 keeps
                    // every non-empty text and a limit of 5 drops a five-character text.
                    if (timedText.Content.Length > captureTextsOnlyLongerThan)
                    {
                        // Texts with a line break are framed by separator lines, with their time
                        // on a line of its own.
                        if (timedText.Content.IndexOfAny(anyOf) >= 0)
                        {
                            stringBuilder.AppendLine("========================================================");
                            stringBuilder.AppendLine(timedText.Time.ToString(globalSettings.DateFormatPattern) + timedText.Time.ToString("-HH:mm:ss"));
                            stringBuilder.AppendLine(timedText.Content);
                            stringBuilder.AppendLine("========================================================");
                        }
                        else
                        {
                            // Single-line texts become one line: the time, a tab, then the
                            // content.
                            stringBuilder.AppendLine(timedText.Time.ToString(globalSettings.DateFormatPattern) + timedText.Time.ToString("-HH:mm:ss") + "\t" + timedText.Content);
                        }
                    }
                }
                result = stringBuilder.ToString();
            }
            return result;
        }
        /// <summary>
        /// Puts the image, and when texts are wanted the text as well, on the clipboard. In
        /// combined mode both go in one data object, and a failure is retried after 100 ms up to 10
        /// attempts in all. In separate mode the date part of the cursor text goes in first as its
        /// own clipboard entry, then the image, and any failure is rethrown at once.
        /// </summary>
        private static void CopyToClipboard(Image image, string cursorPositionText, string text, bool copySeparately, bool writeTexts)
        {
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    System.Windows.Forms.Application.DoEvents();
                    // Each attempt starts from an empty clipboard, so a failed attempt leaves
                    // nothing half-set behind.
                    System.Windows.Forms.Clipboard.Clear();
                    if (copySeparately)
                    {
                        // Separate mode copies the date text only when texts are enabled and a
                        // cursor text exists.
                        if (writeTexts && !string.IsNullOrEmpty(cursorPositionText))
                        {
                            DataObject dataObject = new DataObject();
                            // Keeps the part before the first '-', which drops FormatTimestamp's
                            // "-HH:mm:ss" unless the date pattern itself contains a '-'.
                            dataObject.SetText(cursorPositionText.Split(new char[]
                            {
                                '-'
                            })[0]);
                            // Here the clipboard call does its own retrying, 10 times at 100 ms
                            // intervals, and copy=true keeps the data after the application exits.
                            System.Windows.Forms.Clipboard.SetDataObject(dataObject, true, 10, 100);
                            // The image is set 250 ms after the text, as a second entry that
                            // replaces the text on the clipboard.
                            Sleep(250u);
                        }
                        DataObject imageObject = new DataObject();
                        imageObject.SetImage(image);
                        System.Windows.Forms.Clipboard.SetDataObject(imageObject, true, 10, 100);
                    }
                    else
                    {
                        DataObject dataObject = new DataObject();
                        dataObject.SetImage(image);
                        if (writeTexts)
                        {
                            string cursorText;
                            if (string.IsNullOrEmpty(cursorPositionText))
                            {
                                cursorText = string.Empty;
                            }
                            else
                            {
                                // In combined mode the cursor text is prefixed with "CURSOR = "
                                // and followed by a blank line, unlike the file text from
                                // BuildClipboardText.
                                cursorText = "CURSOR = " + cursorPositionText + Environment.NewLine + Environment.NewLine;
                            }
                            dataObject.SetText(cursorText + text);
                        }
                        // Zero retries here leaves all retrying to the outer loop.
                        System.Windows.Forms.Clipboard.SetDataObject(dataObject, true, 0, 0);
                    }
                    break;
                }
                catch (Exception)
                {
                    // Combined-mode failures on attempts 1 to 9 sleep and retry; the 10th failure,
                    // or any separate-mode failure, propagates to Capture.
                    if (!copySeparately && i != 9)
                    {
                        Sleep(100u);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }
        public static void ShowCopiedMessage()
        {
            string japaneseMessage = "画像、テキスト、トレードがクリップボードにコピーされました。";
            MessageBox.Show("Image, texts and trades have been copied to the clipboard." + Environment.NewLine + Environment.NewLine + japaneseMessage);
        }
        /// <summary>
        /// Puts the cursor text and a blank line before the other text; a null or empty cursor text
        /// returns the other text unchanged.
        /// </summary>
        public static string BuildClipboardText(string cursorPositionText, string otherText)
        {
            if (!string.IsNullOrEmpty(cursorPositionText))
            {
                return cursorPositionText + Environment.NewLine + Environment.NewLine + otherText;
            }
            return otherText;
        }
        /// <summary>
        /// Shows the countdown form modally and returns only after it closes, disposing of it
        /// either way.
        /// </summary>
        public static void ShowCountdown(uint wait)
        {
            Form form = null;
            try
            {
                form = new TimeoutForm((int)wait);
                form.ShowDialog();
            }
            finally
            {
                if (form != null)
                {
                    form.Dispose();
                }
            }
        }
        /// <summary>
        /// In "-HH:mm:ss" the ':' is a custom-format time separator, so it follows the current
        /// culture like the date pattern does.
        /// </summary>
        public static string FormatTimestamp(string dateFormat, DateTime t)
        {
            return t.ToString(dateFormat) + t.ToString("-HH:mm:ss");
        }
        /// <summary>
        /// Expands placeholders in a folder or file name; null stays null, which Capture treats as
        /// "no folder". "{Desktop}" is expanded only when it is the whole string or is followed by
        /// a backslash.
        /// </summary>
        public static string ReplacePlaceholders(string source, string symbolName, string timeframeName)
        {
            string result;
            if (source == null)
            {
                result = null;
            }
            else
            {
                if (source.Equals("{Desktop}", StringComparison.OrdinalIgnoreCase) || source.StartsWith("{Desktop}\\", StringComparison.OrdinalIgnoreCase))
                {
                    // Substring(9) removes the nine characters of "{Desktop}" and keeps the
                    // backslash, so "{Desktop}\{Symbol}" becomes the desktop path, a backslash and
                    // "{Symbol}".
                    source = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + source.Substring(9);
                }
                Tuple<string, string>[] placeholders = new Tuple<string, string>[]
                {
                    Tuple.Create<string, string>("{Symbol}", symbolName),
                    Tuple.Create<string, string>("{Timeframe}", timeframeName)
                };
                for (int i = 0; i < placeholders.Length; i++)
                {
                    // The match ignores case, and only the first occurrence of each placeholder is
                    // replaced; with symbol "ABC", "{symbol}_{Symbol}" becomes "ABC_{Symbol}".
                    int start = source.IndexOf(placeholders[i].Item1, StringComparison.OrdinalIgnoreCase);
                    if (start >= 0)
                    {
                        int end = start + placeholders[i].Item1.Length;
                        source = source.Substring(0, start) + placeholders[i].Item2 + source.Substring(end);
                    }
                }
                result = source;
            }
            return result;
        }
    }
}
