/*
 * Binding converter that uses the bound value's string form as a resource key and returns its
 * localized text, or an empty string if the lookup throws. ConvertBack always throws.
 */
using System;
using System.Windows.Data;
using Infrastructure.Services;
using System.Globalization;

namespace Infrastructure.Converters
{
    public class LanguageConverter: IValueConverter
    {
        #region IValueConverter Members

           public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
           {
               return LocalizedStrings.GetResourceValues(value.ToString()); 
           }

           public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
           {
               throw new NotImplementedException();

           }

        #endregion

    }
}
