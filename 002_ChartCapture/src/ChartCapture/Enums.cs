namespace ChartCapture
{
    /// <summary>
    /// The date layouts of the trade and text lines. The host passes the member's number.
    /// </summary>
    internal enum DateFormat
    {
        YearMonthDayDot,
        YearMonthDaySlash,
        MonthDayYearDot,
        MonthDayYearSlash,
        DayMonthYearDot,
        DayMonthYearSlash,
        ShortDate,
    }

    /// <summary>
    /// The labels written for the two sides of a trade.
    /// </summary>
    internal enum SideStyle
    {
        LongShort,
        LongShortInitial,
        BuySell,
        BuySellInitial,
        Japanese,
        JapaneseShort,
    }

    internal enum Delimiter
    {
        Tab,
        Comma,
        Semicolon,
        Space,
        FullWidthSpace,
    }

    /// <summary>
    /// The columns of one trade line; see TradeFormatter.GetLinePattern.
    /// </summary>
    internal enum TradeFormat
    {
        Full,
        Compact,
        Minimal,
        FullWithPrefix,
        CompactWithPrefix,
        MinimalWithPrefix,
        Short,
        ShortWithPrefix,
    }

    /// <summary>
    /// The anchor point of a text object as MT4 numbers it (ENUM_ANCHOR_POINT). It is passed
    /// through from the host and kept with the text box.
    /// </summary>
    public enum TextAnchor
    {
        LeftUpper = 0,
        Left = 1,
        LeftLower = 2,
        Lower = 3,
        RightLower = 4,
        Right = 5,
        RightUpper = 6,
        Upper = 7,
        Center = 8,
    }
}
