/*
 * Binding converter for XML text whose CurrentValue attribute holds an Id. It returns the
 * SevenSegmentDisplay attribute of the first Values/Value child with that Id. ConvertBack always
 * throws.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Xml.Linq;
using System.Globalization;

namespace Infrastructure.Converters
{
    public class ValueByIdConverter:IValueConverter
    {
        #region IValueConverter Members

           public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
           {
               XElement element = XElement.Parse(value.ToString());

               string currentValueId = element.Attribute("CurrentValue").Value;

               var matchingValues = from configurationValue in element.Elements("Values").Elements("Value")
                                    where configurationValue.Attribute("Id").Value == currentValueId
                                    select configurationValue;

               // Only the first match is used: with CurrentValue="2" and Values containing Ids 1,
               // 2 and 2, the text comes from the first Id 2.
               foreach (XElement matchingValue in matchingValues)
               {
                   value = matchingValue.Attribute("SevenSegmentDisplay").Value;
                   break;
               }

               // If nothing matches, the original bound value comes back unchanged, not the parsed
               // element.
               return value;
           }

           public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
           {
               throw new NotImplementedException();
           }

        #endregion

    }
}
