/*
 * Turns an XML string into localized text for the value it currently selects. The root's
 * CurrentValue attribute picks the Values/Value elements whose Id matches, and only their
 * Parameter descendants are described: several named Parameters are joined with " | ", a single
 * one is localized alone. ConvertBack throws, so bindings must be one-way.
 */
using Infrastructure.Services;
using System;
using System.Linq;
using System.Windows.Data;
using System.Xml.Linq;

namespace Infrastructure.Converters
{
    /// <summary>
    /// Key value converter to bind description with current value.
    /// </summary>
    public class ValueByDescriptionConverter : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Single/double value converter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var xmlType = XElement.Parse(value.ToString());
            var currentValueId = xmlType.Attribute("CurrentValue").Value;
            // The Id comparison is exact string equality; when nothing matches, Last() below
            // throws InvalidOperationException.
            var matchingValues = from valueElement in xmlType.Elements("Values").Elements("Value")
                                 where valueElement.Attribute("Id").Value == currentValueId
                                 select valueElement;

            // The branch is chosen by counting Name attributes, but the text is built from
            // DisplayName attributes.
            if (matchingValues.Descendants("Parameter").Attributes("Name").Count() > 1)
            {
                var concatedDescription = string.Empty;
                foreach (var attribute in matchingValues.Descendants("Parameter").Attributes("DisplayName").ToList())
                {
                    concatedDescription = concatedDescription + LocalizedStrings.GetResourceValues(attribute.Value) + " | ";
                }

                // Removes the trailing " | " left by the loop.
                return concatedDescription.Remove(concatedDescription.Length - 3, 3);
            }
            else
            {
                var description = matchingValues.Descendants("Parameter").Attributes("DisplayName").Last().Value;
                return LocalizedStrings.GetResourceValues(description);
            }
        }

        /// <summary>
        /// Description converter is one way binding only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
