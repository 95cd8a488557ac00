/*
 * Turns a counter mode id into display text. Each conversion reloads Data\MasterData.xml through
 * XmlHandler and reads the CounterModes of the first Device only.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Xml.Linq;
using System.Globalization;

namespace Infrastructure.Converters
{
    public class CounterModeConverter:IValueConverter
    {
        #region IValueConverter Members

           public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
           {
               XElement element = Infrastructure.Services.XmlHandler.LoadXmlData(@"Data\MasterData.xml");

               var counterModes = from counter in element.Element("Devices").Element("Device").Element("CounterModes").Elements("CounterMode")
                          where counter.Attribute("Id").Value == value.ToString()
                          select counter;

               // ElementAt(0) throws if no CounterMode Id equals value.ToString(); with duplicate
               // Ids, the first in document order is used.
               element= counterModes.ElementAt(0);

               // DisplayName is used as a resource key, and the Name attribute is returned when
               // that key gives empty text or the lookup throws.
               return Infrastructure.Services.LocalizedStrings.GetResourceValues( element.Attribute("DisplayName").Value,element.Attribute("Name").Value);
           }

           public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
           {
               throw new NotImplementedException();
           }

        #endregion

    }
}
