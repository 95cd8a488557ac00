using System;
using System.Xml.Linq;
using System.Windows.Data;
using System.Windows;

namespace Infrastructure.Converters
{
    /// <summary>
    /// The Class AsteriskConverter to show the Asterisk.
    /// </summary>
    public sealed class AsteriskConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Visibility</returns>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a Value element two levels below the element that holds the
            // DefaultValue attribute, e.g. Parameter/Values/Value.
            XElement element = ((XElement)value).Parent.Parent;

            // Ids are compared as strings, so "01" and "1" do not match.
            if (element.Attribute("DefaultValue").Value == ((XElement)value).Attribute("Id").Value)
            {
                return Visibility.Visible;
            }
            else
            {
                // Hidden keeps the asterisk's layout space, so rows stay aligned whether or not
                // the mark is shown.
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Convert the back the current value.
        /// </summary>
        /// <param name="value">The Value</param>
        /// <param name="targetType">The Target Type</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="culture">The culture</param>
        /// <returns>The returns a new version of current value type.</returns>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

    }
}
