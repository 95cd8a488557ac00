using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Xml.Linq;

namespace Infrastructure.Converters
{
    /// <summary>
    /// Key value pair converter to bind description with current value.
    /// </summary>
    public class CurrentValueByIdConverter : IValueConverter
    {
        /// <summary>
        /// Single/double value converter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects an XML fragment with a CurrentValue attribute, matched by string against
            // each Value's Id.
            var xmlType = XElement.Parse(value.ToString());
            var currentValueId = xmlType.Attribute("CurrentValue").Value;
            var matchingValues = from valueElement in xmlType.Elements("Values").Elements("Value")
                                 where valueElement.Attribute("Id").Value == currentValueId
                                 select valueElement;

            // Returns the SevenSegmentDisplay text of the last matching Value; Last() throws when
            // no Value matches or the attribute is missing.
            return matchingValues.Attributes("SevenSegmentDisplay").Last().Value;
        }

        /// <summary>
        /// Description converter is one way binding only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
