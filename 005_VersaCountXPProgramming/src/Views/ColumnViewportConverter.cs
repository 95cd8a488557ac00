using System;
using System.Windows.Controls;
using System.Windows.Data;
using Infrastructure.Services;
using System.Windows;

namespace VersaCountXPProgramming.Views
{
    /// <summary>
    /// Converts a height into a viewport rectangle of twice that height
    /// </summary>
    public class ColumnViewportConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            //Get the Value
            var heading = System.Convert.ToDouble(value, culture);

            //Return the Value
            return new Rect(0, 0, 1, heading * 2);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // This converter only works one way, so it suits only one-way bindings.
            throw new NotSupportedException("Source shouldn't be updated");
        }

        #endregion
    }
}
