/*
 * Checks parsing and formatting rules directly on the settings, text, trade and formatter types,
 * plus the exception and module helper types, without opening any window. Each test builds its
 * input in place from XML literals or constructed objects and asserts on the returned values.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using b;
using ChartCapture;
using Xunit;

namespace ChartCapture.Tests
{
    public class RulesTests
    {
        [Fact]
        public void Settings_read_clipboard_markers_opaque_colours_and_children_in_document_order()
        {
            ChartCaptureSettings settings = ChartCaptureSettings.Parse(XElement.Parse(
                "<ChartCaptureSetting SaveMode=\"SingleFileVertical\" SaveFolder=\"{clipboardH}\" ChartDescriptionColor=\"255\">"
                + "<Target Symbol=\"A\" Background=\"65280\" /><Trades><Trade EntryTime=\"20\" /></Trades><Other />"
                + "<Target Symbol=\"B\" /><Trades><Trade EntryTime=\"10\" /><Trade EntryTime=\"30\" /></Trades></ChartCaptureSetting>"));

            // The lower-case {clipboardH} still counts as the clipboard marker: it clears
            // SaveFolder and sets UseClipboardHandle.
            Assert.Null(settings.SaveFolder);
            Assert.True(settings.UseClipboardHandle);
            Assert.Equal(ChartCaptureSettings.SaveMode.SingleFileVertical, settings.SaveMode2);
            // ChartDescriptionColor 255 is read as 0xRRGGBB, so it gives blue, with alpha forced
            // to 255.
            Assert.Equal(Color.FromArgb(255, 0, 0, 255), settings.DescriptionColor);
            Assert.Equal(new[] { "A", "B" }, settings.Targets.Select(t => t.Symbol));
            // Background 65280 (0x00FF00) becomes opaque green; a Target without one becomes
            // opaque black.
            Assert.Equal(Color.FromArgb(255, 0, 255, 0), settings.Targets[0].Background);
            Assert.Equal(Color.FromArgb(255, 0, 0, 0), settings.Targets[1].Background);
            // Trades from both Trades elements land in Indicators in document order, 20, 10, 30,
            // unsorted; the Other element is skipped.
            Assert.Equal(new[] { 20, 10, 30 }, settings.Indicators.Select(t => (int)(t.EntryTime - XmlAttributeReader.UnixEpoch).TotalSeconds));

            ChartCaptureSettings plain = ChartCaptureSettings.Parse(XElement.Parse("<ChartCaptureSetting SaveFolder=\"{CLIPBOARD}\" />"));
            Assert.Null(plain.SaveFolder);
            // {CLIPBOARD} also clears SaveFolder but leaves UseClipboardHandle false.
            Assert.False(plain.UseClipboardHandle);
            Assert.Equal("{Desktop}", ChartCaptureSettings.Parse(XElement.Parse("<ChartCaptureSetting />")).SaveFolder);
        }

        [Fact]
        public void Settings_refuse_a_wrong_root_and_a_file_name_with_invalid_characters()
        {
            // Any root other than ChartCaptureSetting gives null rather than an exception.
            Assert.Null(ChartCaptureSettings.Parse(XElement.Parse("<MetatraderCaptureSetting />")));
            // A '/' in FileNameBase throws ArgumentException during parsing.
            Assert.Throws<ArgumentException>(() => ChartCaptureSettings.Parse(XElement.Parse("<ChartCaptureSetting FileNameBase=\"a/b\" />")));
        }

        [Fact]
        public void Texts_prefer_Content_and_trades_fill_missing_values_with_defaults()
        {
            TimedText[] texts = TimedText.ParseTexts(XElement.Parse(
                "<Texts><Text Content=\"\" EncodedContent=\"eA==\" /><Text EncodedContent=\"eA==\" Time=\"60\" /></Texts>"));
            // An empty Content wins over EncodedContent. Only the second text, which lacks
            // Content, takes its value from EncodedContent.
            Assert.Equal(new[] { "", "x" }, texts.Select(t => t.Content));
            // Time counts seconds from UnixEpoch, so 60 is one minute after it.
            Assert.Equal(XmlAttributeReader.UnixEpoch.AddMinutes(1), texts[1].Time);
            // A null Texts element gives an empty array, not an exception.
            Assert.Empty(TimedText.ParseTexts(null));

            TradeRecord trade = TradeRecord.ParseTrade(XElement.Parse("<Trade IsBuy=\"TRUE\" ExitPrice=\"1.5\" />"));
            Assert.True(trade.IsBuy);
            // A missing EntryTime comes back as UnixEpoch and a missing price as NaN.
            Assert.Equal(XmlAttributeReader.UnixEpoch, trade.EntryTime);
            Assert.True(double.IsNaN(trade.EntryPrice));
            Assert.Equal(1.5, trade.ExitPrice);
            Assert.Equal("0.0", trade.ProfitInPips);
            // IsBuy accepts TRUE in capitals but rejects yes with FormatException.
            Assert.Throws<FormatException>(() => TradeRecord.ParseTrade(XElement.Parse("<Trade IsBuy=\"yes\" />")));
        }

        [Fact]
        public void The_formatter_builds_layouts_delimiters_labels_and_price_digits()
        {
            TradeFormatter formatter = TradeFormatter.ForDigits(4);
            formatter.Configure(DateFormat.MonthDayYearDot, SideStyle.JapaneseShort, Delimiter.FullWidthSpace, TradeFormat.MinimalWithPrefix, 4, true);
            // LineFormat is a composite format string: the indexes pick the fields and the U+3000
            // full-width space joins them.
            Assert.Equal("{7}　{0}　{5}", formatter.LineFormat);
            Assert.Equal("MM.dd.yyyy", formatter.DateFormatPattern);
            // Four digits make the price format round 1.23456 to 1.2346.
            Assert.Equal("1.2346", 1.23456.ToString(formatter.PriceFormat));
            Assert.Equal(new[] { "買", "売" }, new[] { formatter.LongLabel, formatter.ShortLabel });
            // ForDigits returns the same instance for the same digits, so Configure on it changes
            // what every holder of that instance sees.
            Assert.Same(formatter, TradeFormatter.ForDigits(4));

            formatter.Configure(DateFormat.ShortDate, SideStyle.LongShort, Delimiter.Tab, TradeFormat.Short, 0, false);
            // The second Configure replaces the whole layout, labels included.
            Assert.Equal("{6}\t{0}", formatter.LineFormat);
            Assert.Equal("Short", formatter.ShortLabel);
        }

        [Fact]
        public void A_handler_exception_keeps_its_nested_exception_through_serialization_and_in_its_text()
        {
            var error = new ModuleLoadExceptionHandlerException("load failed", new InvalidOperationException("primary"), new IOException("nested"));
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, error);
            stream.Position = 0;
            // A BinaryFormatter round trip must keep NestedException, so it is written and read
            // back.
            var copy = (ModuleLoadExceptionHandlerException)formatter.Deserialize(stream);

            Assert.Equal("nested", copy.NestedException.Message);
            string text = copy.ToString();
            // ToString uses \n line breaks and frames the primary and the nested exception each
            // between Start and End marker lines.
            Assert.StartsWith("\nb.ModuleLoadExceptionHandlerException: load failed\n--- Start of primary exception ---\nSystem.InvalidOperationException: primary\n", text);
            Assert.EndsWith("--- End of primary exception ---\n\n--- Start of nested exception ---\nSystem.IO.IOException: nested\n--- End of nested exception ---\n", text);
        }

        [Fact]
        public void Module_pieces_keep_dictionary_slots_and_run_unload_handlers_newest_first()
        {
            int first = DictionaryPool.CreateDictionary();
            Assert.Equal(first + 1, DictionaryPool.CreateDictionary());
            DictionaryPool.ClearDictionary(first);
            DictionaryPool.ClearDictionary(-1);
            DictionaryPool.ClearDictionary(first + 100);
            // Clearing a slot, or passing -1 or an unknown number, neither throws nor frees a
            // number for reuse: the next one is still first + 2.
            Assert.Equal(first + 2, DictionaryPool.CreateDictionary());

            var order = new System.Collections.Generic.List<int>();
            ModuleUninitializer._ModuleUninitializer.AddHandler((s, e) => order.Add(1));
            ModuleUninitializer._ModuleUninitializer.AddHandler((s, e) => order.Add(2));
            // The private unload handler is invoked by reflection; handlers added later must run
            // first.
            typeof(ModuleUninitializer).GetMethod("SingletonDomainUnload", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(ModuleUninitializer._ModuleUninitializer, new object[] { null, EventArgs.Empty });
            Assert.Equal(new[] { 2, 1 }, order.Skip(order.Count - 2));
        }
    }
}
