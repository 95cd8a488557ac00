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
               // The bound value must be XML text with a CurrentValue attribute and Values/Value
               // children, each Value having an Id.
               XElement element = XElement.Parse(value.ToString());

               string CurrentValueID = element.Attribute("CurrentValue").Value;

               var AllConfigurationValues = from conifgurationValue in element.Elements("Values").Elements("Value")
                                            where conifgurationValue.Attribute("Id").Value == CurrentValueID.ToString()
                                            select conifgurationValue;

               // Only the first Value whose Id matches is used; if none match, the original XML
               // string is returned unchanged.
               foreach (XElement _device in AllConfigurationValues)
               {
                   value = _device.Attribute("SevenSegmentDisplay").Value;
                   break;
               }

               return value;
           }

           public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
           {
               throw new NotImplementedException();
           }

        #endregion

    }
}
