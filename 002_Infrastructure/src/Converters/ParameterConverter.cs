/*
 * One-way converter that turns an XML string into localized display text. Convert parses the bound
 * value's text; when more than one Parameter descendant has a Name attribute, it joins the
 * localized text of each Parameter DisplayName with " | ", otherwise it localizes the last
 * DisplayName found. ConvertBack throws NotSupportedException.
 */
using Infrastructure.Services;
using System;
using System.Linq;
using System.Windows.Data;
using System.Xml.Linq;

namespace Infrastructure.Converters
{
    public class ParameterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var xmlType = XElement.Parse(value.ToString());
            if (xmlType.Descendants("Parameter").Attributes("Name").Count() > 1)
            {
                var concatedDescription = string.Empty;
                foreach (var attribute in xmlType.Descendants("Parameter").Attributes("DisplayName").ToList())
                {
                    concatedDescription = concatedDescription + LocalizedStrings.GetResourceValues(attribute.Value) + " | ";
                }

                // Drops the final " | ": names A and B build "A | B | " and return "A | B".
                return concatedDescription.Remove(concatedDescription.Length - 3, 3);
            }
            else
            {
                var description = xmlType.Descendants("Parameter").Attributes("DisplayName").Last().Value;
                return LocalizedStrings.GetResourceValues(description);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
