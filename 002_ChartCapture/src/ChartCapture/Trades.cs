/*
 * Turns XML elements into trade and timed-text records, and holds the output settings for writing
 * trades as delimited lines. TradeRecord and TimedText each read one record per child element,
 * using attribute values or fallbacks, and return the results as arrays in document order.
 * TradeFormatter instances are shared per digit count through a static cache. Their fields stay
 * null until Configure runs, so a caller gets an instance from ForDigits, calls Configure, and
 * only then reads the label, pattern and format properties.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

namespace ChartCapture
{
    /// <summary>
    /// Immutable trade read from XML attributes. It orders by entry time alone, so two trades with
    /// the same entry time compare as equal.
    /// </summary>
    internal class TradeRecord : IComparable<TradeRecord>
    {
        static TradeRecord()
        {
            TradesName = XName.Get("Trades");
        }

        /// <summary>
        /// Element name set in the static constructor; the callers in this document never read it,
        /// since ParseTrades walks every child element whatever its name.
        /// </summary>
        public static readonly XName TradesName;
        private bool isBuy;
        private DateTime entryTime;
        private DateTime exitTime;
        private double entryPrice;
        private double exitPrice;
        /// <summary>
        /// Kept as raw attribute text, not parsed as a number, so it is passed on exactly as
        /// written in the XML.
        /// </summary>
        private string profitInPips;

        private TradeRecord(bool isBuy, DateTime entryTime, double entryPrice, DateTime exitTime, double exitPrice, string profitInPips)
        {
            this.isBuy = isBuy;
            this.entryTime = entryTime;
            this.exitTime = exitTime;
            this.entryPrice = entryPrice;
            this.exitPrice = exitPrice;
            this.profitInPips = profitInPips;
        }

        public bool IsBuy
        {
            get
            {
                return isBuy;
            }
        }

        public DateTime EntryTime
        {
            get
            {
                return entryTime;
            }
        }

        public double EntryPrice
        {
            get
            {
                return entryPrice;
            }
        }

        public DateTime ExitTime
        {
            get
            {
                return exitTime;
            }
        }

        public double ExitPrice
        {
            get
            {
                return exitPrice;
            }
        }

        public string ProfitInPips
        {
            get
            {
                return profitInPips;
            }
        }

        /// <summary>
        /// Reads one trade, giving each attribute a fallback: false for side, UnixEpoch for both
        /// times, NaN for both prices and "0.0" for profit.
        /// </summary>
        public static TradeRecord ParseTrade(XElement element)
        {
            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace;
            // any other text throws FormatException instead of falling back to a sell.
            bool isBuy = bool.Parse(XmlAttributeReader.GetStringAttribute(element, "IsBuy", "false"));
            DateTime entryTime = XmlAttributeReader.GetDateAttribute(element, "EntryTime", XmlAttributeReader.UnixEpoch);
            DateTime exitTime = XmlAttributeReader.GetDateAttribute(element, "ExitTime", XmlAttributeReader.UnixEpoch);
            double entryPrice = XmlAttributeReader.GetDoubleAttribute(element, "EntryPrice", double.NaN);
            double exitPrice = XmlAttributeReader.GetDoubleAttribute(element, "ExitPrice", double.NaN);
            string profitInPips = XmlAttributeReader.GetStringAttribute(element, "ProfitInPips", "0.0");
            return new TradeRecord(isBuy, entryTime, entryPrice, exitTime, exitPrice, profitInPips);
        }

        /// <summary>
        /// A null parent yields an empty array rather than an exception, so a missing section reads
        /// as no trades. Child elements are not filtered by name.
        /// </summary>
        public static TradeRecord[] ParseTrades(XElement parent)
        {
            List<TradeRecord> list = new List<TradeRecord>();
            if (parent != null)
            {
                foreach (XElement element in parent.Elements())
                {
                    list.Add(ParseTrade(element));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Used when sorting. A null other throws here, because its entryTime is read directly.
        /// </summary>
        public virtual int CompareTo(TradeRecord other)
        {
            return entryTime.CompareTo(other.entryTime);
        }
    }

    /// <summary>
    /// Text entry stamped with a time, taken from either plain or Base64-encoded XML content.
    /// </summary>
    internal class TimedText
    {
        static TimedText()
        {
            TextsName = XName.Get("Texts");
        }

        public static readonly XName TextsName;
        private string content;
        private DateTime time;

        private TimedText(DateTime time, string content)
        {
            this.content = content;
            this.time = time;
        }

        public string Content
        {
            get
            {
                return content;
            }
        }

        public DateTime Time
        {
            get
            {
                return time;
            }
        }

        /// <summary>
        /// Plain Content wins when present; EncodedContent is read only as the fallback.
        /// </summary>
        public static TimedText ParseText(XElement element)
        {
            DateTime time = XmlAttributeReader.GetDateAttribute(element, "Time", XmlAttributeReader.UnixEpoch);
            string content = XmlAttributeReader.GetStringAttribute(element, "Content", null);
            string encoded = XmlAttributeReader.GetStringAttribute(element, "EncodedContent", string.Empty);
            // The null check tells a missing Content apart from an empty one, so Content="" is
            // kept as an empty string. Any Base64 value that is not valid throws FormatException
            // from Convert.FromBase64String.
            string text = ((content != null) ? content : Encoding.UTF8.GetString(Convert.FromBase64String(encoded)));
            return new TimedText(time, text);
        }

        /// <summary>
        /// Mirrors ParseTrades: a null parent gives an empty array, and every child element is
        /// parsed in document order.
        /// </summary>
        public static TimedText[] ParseTexts(XElement parent)
        {
            List<TimedText> list = new List<TimedText>();
            if (parent != null)
            {
                foreach (XElement element in parent.Elements())
                {
                    list.Add(ParseText(element));
                }
            }
            return list.ToArray();
        }
    }

    /// <summary>
    /// Mutable bundle of output settings. Each field stays null or false until Configure runs.
    /// </summary>
    internal class TradeFormatter
    {
        /// <summary>
        /// Keyed by digit count. An instance is created on first request and then handed back to
        /// every later caller with the same key, so all of them share whatever Configure last set.
        /// </summary>
        private static readonly Dictionary<int, TradeFormatter> cache;
        private string longLabel;
        private string shortLabel;
        private string dateFormat;
        private string delimiter;
        private string priceFormat;
        private string lineFormat;
        private bool writeTexts;

        static TradeFormatter()
        {
            cache = new Dictionary<int, TradeFormatter>();
        }

        /// <summary>
        /// Any enum value without its own case falls back to "yyyy.MM.dd".
        /// </summary>
        private static string GetDatePattern(DateFormat format)
        {
            switch (format)
            {
                case DateFormat.YearMonthDayDot:
                    return "yyyy.MM.dd";
                case DateFormat.YearMonthDaySlash:
                    return "yyyy/MM/dd";
                case DateFormat.MonthDayYearDot:
                    return "MM.dd.yyyy";
                case DateFormat.MonthDayYearSlash:
                    return "MM/dd/yyyy";
                case DateFormat.DayMonthYearDot:
                    return "dd.MM.yyyy";
                case DateFormat.DayMonthYearSlash:
                    return "dd/MM/yyyy";
                // "d" is the .NET standard short-date format, so its output depends on the current
                // culture, unlike the fixed custom patterns above.
                case DateFormat.ShortDate:
                    return "d";
                default:
                    return "yyyy.MM.dd";
            }
        }

        /// <summary>
        /// Composite-format templates with indexes 0 to 7, always written with tabs. LineFormat
        /// swaps the tabs for the chosen delimiter later.
        /// </summary>
        private static string GetLinePattern(TradeFormat format)
        {
            switch (format)
            {
                case TradeFormat.Full:
                    return "{0}\t{1}\t{2}\t{3}\t{4}\t{5}";
                case TradeFormat.Compact:
                    return "{6}\t{0}\t{5}";
                case TradeFormat.Minimal:
                    return "{0}\t{5}";
                case TradeFormat.FullWithPrefix:
                    return "{7}\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}";
                case TradeFormat.CompactWithPrefix:
                    return "{7}\t{6}\t{0}\t{5}";
                case TradeFormat.MinimalWithPrefix:
                    return "{7}\t{0}\t{5}";
                case TradeFormat.Short:
                    return "{6}\t{0}";
                case TradeFormat.ShortWithPrefix:
                    return "{7}\t{6}\t{0}";
                default:
                    return "{0}\t{1}\t{2}\t{3}\t{4}\t{5}";
            }
        }

        /// <summary>
        /// Any style without its own case falls back to Buy and Sell. The two initial styles both
        /// use "S" for the short side.
        /// </summary>
        private void SetSideLabels(SideStyle style)
        {
            switch (style)
            {
                case SideStyle.LongShort:
                    longLabel = "Long";
                    shortLabel = "Short";
                    break;
                case SideStyle.LongShortInitial:
                    longLabel = "L";
                    shortLabel = "S";
                    break;
                case SideStyle.BuySell:
                    longLabel = "Buy";
                    shortLabel = "Sell";
                    break;
                case SideStyle.BuySellInitial:
                    longLabel = "B";
                    shortLabel = "S";
                    break;
                case SideStyle.Japanese:
                    longLabel = "買い";
                    shortLabel = "売り";
                    break;
                case SideStyle.JapaneseShort:
                    longLabel = "買";
                    shortLabel = "売";
                    break;
                default:
                    longLabel = "Buy";
                    shortLabel = "Sell";
                    break;
            }
        }

        private void SetDelimiter(Delimiter splitter)
        {
            switch (splitter)
            {
                case Delimiter.Tab:
                    delimiter = "\t";
                    break;
                case Delimiter.Comma:
                    delimiter = ",";
                    break;
                case Delimiter.Semicolon:
                    delimiter = ";";
                    break;
                case Delimiter.Space:
                    delimiter = " ";
                    break;
                // A full-width ideographic space, not an ASCII space.
                case Delimiter.FullWidthSpace:
                    delimiter = "　";
                    break;
                default:
                    delimiter = "\t";
                    break;
            }
        }

        /// <summary>
        /// Must run before the properties are read. The digits passed here set only the price
        /// format; they are separate from the cache key given to ForDigits.
        /// </summary>
        public void Configure(DateFormat dateFormat, SideStyle sideStyle, Delimiter delimiter, TradeFormat tradeFormat, int digits, bool writeTexts)
        {
            SetSideLabels(sideStyle);
            this.dateFormat = GetDatePattern(dateFormat);
            SetDelimiter(delimiter);
            lineFormat = GetLinePattern(tradeFormat);
            this.writeTexts = writeTexts;
            // For example, digits 3 gives "0.000", which formats 1.23456 as "1.235". A negative
            // value makes the string constructor throw ArgumentOutOfRangeException.
            priceFormat = "0." + new string('0', digits);
        }

        /// <summary>
        /// Hands back the cached instance as it is, so a newly created one is unconfigured until
        /// Configure is called on it.
        /// </summary>
        public static TradeFormatter ForDigits(int digits)
        {
            if (!cache.TryGetValue(digits, out var value))
            {
                value = new TradeFormatter();
                cache.Add(digits, value);
            }

            return value;
        }

        public string LongLabel
        {
            get
            {
                return longLabel;
            }
        }

        public string ShortLabel
        {
            get
            {
                return shortLabel;
            }
        }

        public string DateFormatPattern
        {
            get
            {
                return dateFormat;
            }
        }

        public string PriceFormat
        {
            get
            {
                return priceFormat;
            }
        }

        /// <summary>
        /// Computed on each read. A tab delimiter returns the stored pattern unchanged.
        /// </summary>
        public string LineFormat
        {
            get
            {
                if (delimiter == "\t")
                {
                    return lineFormat;
                }

                // For example, Compact with Comma turns "{6}\t{0}\t{5}" into "{6},{0},{5}". Only
                // tab characters are replaced, so the placeholders are untouched.
                return lineFormat.Replace("\t", delimiter);
            }
        }

        public bool WriteTexts
        {
            get
            {
                return writeTexts;
            }
        }
    }
}
