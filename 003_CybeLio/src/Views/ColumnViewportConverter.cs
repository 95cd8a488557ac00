using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CybeLio.Views
{
    /// <summary>
    /// This class is responsible for the Viewport3D binding
    /// </summary>
    public class ColumnViewportConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Convert this value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws if the bound value cannot be converted to a double in the given culture.
            Double scaleByScreenScale = System.Convert.ToDouble(value, culture);
            // The height is twice the value, with width fixed at 1. For example, 0.5 gives Rect(0,
            // 0, 1, 1).
            return new Rect(0.0, 0.0, 1.0, scaleByScreenScale * 2.0);
        }

        /// <summary>
        /// Converts the value back
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way only, and writing back is refused.
            throw new NotSupportedException("Source shouldn't be updated");
        }

        #endregion
    }
}
