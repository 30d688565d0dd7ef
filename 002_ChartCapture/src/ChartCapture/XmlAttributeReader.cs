using System;
using System.Globalization;
using System.Xml.Linq;

namespace ChartCapture
{
    /// <summary>
    /// Reads the attributes of the settings XML. A missing attribute gives the default passed in;
    /// a malformed value throws.
    /// </summary>
    internal static class XmlAttributeReader
    {
        /// <summary>
        /// MQL datetime values count whole seconds from this moment.
        /// </summary>
        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);

        public static string GetStringAttribute(XElement element, string name, string defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            return (attribute != null) ? attribute.Value : defaultValue;
        }

        public static uint GetUIntAttribute(XElement element, string name, uint defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            return (attribute != null) ? uint.Parse(attribute.Value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static double GetDoubleAttribute(XElement element, string name, double defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            return (attribute != null) ? double.Parse(attribute.Value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static DateTime GetDateAttribute(XElement element, string name, DateTime defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            return (attribute != null) ? UnixEpoch.AddSeconds(long.Parse(attribute.Value, CultureInfo.InvariantCulture)) : defaultValue;
        }
    }
}
