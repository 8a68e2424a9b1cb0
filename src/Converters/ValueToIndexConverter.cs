/*
 * Shifts values by one between a 1-based stored value and a 0-based display index, so a value of 3
 * converts to index 2 and index 2 converts back to 3.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RATS3.Converters
{
    /// <summary>
    /// Converter used to translate between profile handling values and display values.
    /// </summary>
    public class ValueToIndexConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
		    try
		    {
                return System.Convert.ToInt32(value) - 1;
		    }
		    catch
		    {
                // A value that cannot become an Int32 (wrong format, type or range) yields
                // UnsetValue instead of throwing out of the binding.
                return DependencyProperty.UnsetValue;
		    }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
		    try
		    {
                return System.Convert.ToInt32(value) + 1;
		    }
		    catch
		    {
                return DependencyProperty.UnsetValue;
		    }
        }
        #endregion        
    }
}
