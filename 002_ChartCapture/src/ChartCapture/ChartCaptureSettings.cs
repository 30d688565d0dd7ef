/*
 * Builds a read-only capture configuration from an XML element named ChartCaptureSetting. Parse
 * reads each attribute through XmlAttributeReader and falls back to a default when the attribute
 * is absent. It then walks the child elements: trade-record groups go to TradeRecord.ParseTrades,
 * and the rest go to Target.Parse, which drops any element not named Target. Malformed numbers,
 * booleans, enum names or file names throw, so a bad attribute aborts the whole parse rather than
 * yielding a partial object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;
using System.IO;

namespace ChartCapture
{
	/// <summary>
	/// Giving access to parameters of chart capture settings.
	/// </summary>
	class ChartCaptureSettings
	{
		/// <summary>
		/// Describes one chart window to capture. Its fields are only set inside Parse, and
		/// afterwards they are exposed only through getters.
		/// </summary>
		public class Target
		{
			private	string symbol;
			private	string timeframeText;
			private	IntPtr window;
			private	Color	backgroundColor;
			private	double	chartAreaHeightRatio;
			private	TimedText[]	annotations;

			public string Symbol { get { return symbol; } }
			public string TimeframeText { get { return timeframeText; } }
			/// <summary>
			/// The stored handle is cast through int before it becomes the pointer. GC.KeepAlive
			/// keeps this Target reachable until the handle value has been read.
			/// </summary>
			public unsafe HWND__	*Window { get { unsafe { int w = (int)(window.ToInt64()); GC.KeepAlive(this); return((HWND__ *)w); } } }
			public Color Background { get { return(backgroundColor); } }
			public double ChartAreaHeight { get { return(chartAreaHeightRatio); } }
			public TimedText[] Annotations { get { return(annotations); } }

			public static Target Parse(XElement targetElement)
			{
				// Returning null for other element names lets the settings parser try every child
				// element here and silently skip the ones that are not targets.
				if(targetElement.Name != "Target") return(null);

				Target	result = new Target();
				result.symbol                            = XmlAttributeReader.GetStringAttribute(targetElement, "Symbol", "");
				result.timeframeText                     = XmlAttributeReader.GetStringAttribute(targetElement, "TimeframeText", "");
				// The Window attribute is parsed as a decimal Int64 using invariant culture, so a
				// hex form such as "0x1A2B" throws FormatException. The default "0" yields
				// IntPtr.Zero.
				result.window                            = new IntPtr(Convert.ToInt64(XmlAttributeReader.GetStringAttribute(targetElement, "Window", "0"), CultureInfo.InvariantCulture));
				// ORing with 0xFF000000 forces alpha to 255, so a plain RGB integer becomes an
				// opaque colour. For example, 16711680 (0xFF0000) becomes opaque red.
				result.backgroundColor                   = Color.FromArgb(Convert.ToInt32(XmlAttributeReader.GetStringAttribute(targetElement, "Background", "0"), CultureInfo.InvariantCulture) | (unchecked((Int32)0xFF000000)));
				// Invariant culture makes "0.5" parse the same way whatever the machine locale is.
				// A missing attribute gives a ratio of 1.
				result.chartAreaHeightRatio              = Double.Parse(XmlAttributeReader.GetStringAttribute(targetElement, "ChartAreaHeight", "1"), CultureInfo.InvariantCulture);
				result.annotations                       = TimedText.ParseTexts(targetElement.Element(TimedText.TextsName));

				return(result);
			}

			public static string Dump(Target[] targets)
			{
				System.Text.StringBuilder	result = new System.Text.StringBuilder();
				for(int j = 0; j < targets.Length; j++)
				{
					Target	t = targets[j];
					// The handle is padded to at least eight hex digits and the ratio is shown to
					// three decimals. A target with handle 0x1A2B and ratio 1 prints as
					// "0x00001A2B, ..., 1.000}".
					result.AppendLine("{ " + t.symbol + ", " + t.timeframeText + ", " + "0x" + t.window.ToString("X8") + ", " + t.backgroundColor.ToString() + ", " + t.chartAreaHeightRatio.ToString("0.000") + "}");
				}
				return(result.ToString());
			}
		}

		public enum SaveMode
		{
			OneFilePerChart,
			SingleFileVertical,
			SingleFileLeftToRightTopToBottom,
		}

		private Target[]	targets;
		public Target[] Targets { get { return(targets); } }

		private SaveMode	saveMode;
		/// <summary>
		/// This property cannot be named SaveMode because the nested enum already uses that member
		/// name.
		/// </summary>
		public SaveMode SaveMode2 { get { return(saveMode); } }

		private bool	openImageAfterCapture;
		public bool OpenImageAfterCapture { get { return(openImageAfterCapture); } }

		private DateTime	chartViewportStart;
		private DateTime	chartViewportEnd;
		private DateTime	chartViewportDefault;

		public DateTime ViewportStart { get { return(chartViewportStart); } }
		public DateTime ViewportEnd { get { return(chartViewportEnd); } }
		public DateTime DefaultChartViewTime { get { return(chartViewportDefault); } }

		private string	fontName;
		public string DescriptionFontName { get { return(fontName); } }

		private float	fontSize;
		public float DescriptionFontSize { get { return(fontSize); } }

		private Color	fontColor;
		public Color DescriptionColor { get { return(fontColor); } }

		private string	imageAppPath;
		private string	textAppPath;
		private string	saveFolder;
		private string	saveFilenameBase;
		private bool	printDescription;
		private uint	minSourceTextLengthForCaptureTargetText;
		private uint	mstWaitAfterChartSizeChanged;
		private bool	forceRedrawAfterChartSizeChanged;
		private bool	showImageCopiedToClipboardMessage;
		public string ImageAppPath { get { return(imageAppPath); } }
		public string TextAppPath { get { return(textAppPath); } }
		public string SaveFolder { get { return(saveFolder); } }
		public string FileNameBase { get { return(saveFilenameBase); } }
		public bool PrintDescription { get { return(printDescription); } }
		public uint CaptureTextOnlyLongerThan { get { return(minSourceTextLengthForCaptureTargetText); } }
		public uint WaitAfterChartSizeChanged { get { return(mstWaitAfterChartSizeChanged); } }
		public bool ForceRedrawAfterChartSizeChanged { get { return(forceRedrawAfterChartSizeChanged); } }
		public bool ShowImageCopiedToClipboardMessage { get { return(showImageCopiedToClipboardMessage); } }

		private TradeRecord[]	indicators;
		public TradeRecord[] Indicators { get { return(indicators); } }

		private DateTime	defaultCursorTime;
		public DateTime CursorTime { get { return(defaultCursorTime); } }

		/// <summary>
		/// This is true only when SaveFolder is "{ClipboardH}". Plain "{Clipboard}" and every
		/// folder value leave it false.
		/// </summary>
		private bool	useClipboardHandle;
		public bool UseClipboardHandle { get { return(useClipboardHandle); } }
		
		public static ChartCaptureSettings Parse(XElement element)
		{
			if(element.Name != "ChartCaptureSetting") return(null);

			ChartCaptureSettings	result = new ChartCaptureSettings();
			// Enum.Parse accepts either a member name or a number, so the default "0" selects
			// OneFilePerChart. An unknown name throws, while an undefined number is accepted and
			// cast as is.
			result.saveMode                              = (SaveMode)Enum.Parse(typeof(SaveMode), XmlAttributeReader.GetStringAttribute(element, "SaveMode", "0"));
			string	tempSaveFolder                       =                        XmlAttributeReader.GetStringAttribute(element, "SaveFolder", "{Desktop}");
			// Both clipboard tokens are matched case-insensitively and store a null save folder to
			// mean clipboard output. Any other value, including the default "{Desktop}" token, is
			// stored unchanged.
			if(StringComparer.OrdinalIgnoreCase.Equals(tempSaveFolder, "{Clipboard}"))
			{
				tempSaveFolder = null;
				result.useClipboardHandle = false;
			}
			else if(StringComparer.OrdinalIgnoreCase.Equals(tempSaveFolder, "{ClipboardH}"))
			{
				tempSaveFolder = null;
				result.useClipboardHandle = true;
			}
			result.saveFolder                            = tempSaveFolder;
			string	tempSaveFilenameBase                 =                        XmlAttributeReader.GetStringAttribute(element, "FileNameBase", "RF1Capture-");
			// A base name containing a character that is invalid in file names, such as "a/b" or
			// "x:y", throws ArgumentException and stops the parse.
			if(tempSaveFilenameBase.IndexOfAny(Path.GetInvalidFileNameChars())>=0) throw new ArgumentException("File name has invalid character(s).");
			result.saveFilenameBase                      = tempSaveFilenameBase;
			result.fontName                              =                        XmlAttributeReader.GetStringAttribute(element, "ChartDescriptionFontName", "MS Gothic");
			result.fontSize                              = float.Parse(           XmlAttributeReader.GetStringAttribute(element, "ChartDescriptionFontSize", "36"), CultureInfo.InvariantCulture);
			// The colour is parsed as a decimal integer with alpha forced to 255, the same way as
			// a target background. The default 0 gives opaque black.
			result.fontColor                             = Color.FromArgb(int.Parse(XmlAttributeReader.GetStringAttribute(element, "ChartDescriptionColor", "0"), CultureInfo.InvariantCulture) | unchecked((int)0xFF000000));
			// Boolean.Parse accepts only "true" or "false", ignoring case. Values like "1" or
			// "yes" throw FormatException.
			result.printDescription                      = Boolean.Parse(         XmlAttributeReader.GetStringAttribute(element, "PrintDescription", "false"));
			// Each of the three viewport times falls back to XmlAttributeReader.UnixEpoch when its
			// attribute is missing.
			result.chartViewportStart                    = XmlAttributeReader.GetDateAttribute(element, "ChartViewportStart", XmlAttributeReader.UnixEpoch);
			result.chartViewportEnd                      = XmlAttributeReader.GetDateAttribute(element, "ChartViewportEnd", XmlAttributeReader.UnixEpoch);
			result.chartViewportDefault                  = XmlAttributeReader.GetDateAttribute(element, "DefaultChartViewTime", XmlAttributeReader.UnixEpoch);
			result.openImageAfterCapture                 = Boolean.Parse(         XmlAttributeReader.GetStringAttribute(element, "OpenImageAfterCapture", "false"));
			result.imageAppPath                          =                        XmlAttributeReader.GetStringAttribute(element, "ImageAppPath", "");
			result.textAppPath                           =                        XmlAttributeReader.GetStringAttribute(element, "TextAppPath", "");
			// With the default of 2, this threshold applies whenever the attribute is omitted.
			result.minSourceTextLengthForCaptureTargetText = XmlAttributeReader.GetUIntAttribute(element, "CaptureTextOnlyLongerThan", 2u);
			result.mstWaitAfterChartSizeChanged          = XmlAttributeReader.GetUIntAttribute(element, "WaitAfterChartSizeChanged", 0u);
			result.forceRedrawAfterChartSizeChanged      = Boolean.Parse(         XmlAttributeReader.GetStringAttribute(element, "ForceRedrawAfterChartSizeChanged", "true"));
			result.showImageCopiedToClipboardMessage     = Boolean.Parse(         XmlAttributeReader.GetStringAttribute(element, "ShowImageCopiedToClipboardMessage", "true"));

			// Children are processed in document order, so targets and trade records keep their
			// relative order within each list. Elements that are neither trade groups nor Target
			// are ignored.
			XElement[]	nodes = element.Elements().ToArray();
			var	targetList    = new List<Target>();
			var	indicatorList = new List<TradeRecord>();
			for(int j = 0; j < nodes.Length; j++)
			{
				if(nodes[j].Name == TradeRecord.TradesName)
				{
					// AddRange merges records from several trade-group elements into one flat
					// array.
					indicatorList.AddRange(TradeRecord.ParseTrades(nodes[j]));
				}
				else
				{
					Target t = Target.Parse(nodes[j]);
					if(t!=null) targetList.Add(t);
				}
			}
			result.targets                               = targetList.ToArray();
			result.indicators                            = indicatorList.ToArray();
			// CursorTime is an attribute rather than a child element, so reading it after the loop
			// gives the same result as reading it earlier.
			result.defaultCursorTime                     = XmlAttributeReader.GetDateAttribute(element, "CursorTime", XmlAttributeReader.UnixEpoch);

			return(result);
		}
	}
}
