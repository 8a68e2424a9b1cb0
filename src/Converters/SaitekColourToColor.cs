using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using RATS3.ViewModels;

namespace RATS3.Converters
{
    /// <summary>
    /// Converts between a colour zone and the colour that shows it. As a multi-value converter it
    /// takes the zone's R, G and B, so a binding on the channels follows each edit.
    /// </summary>
    public class SaitekColourToColor : IValueConverter, IMultiValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ColourViewModel zone = value as ColourViewModel;

            return zone == null ? Colors.Black : Color.FromRgb(zone.R, zone.G, zone.B);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color colour = (Color)value;

            return new ColourViewModel() { R = colour.R, G = colour.G, B = colour.B };
        }

        #endregion

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 3 || !(values[0] is byte && values[1] is byte && values[2] is byte))
            {
                return Colors.Black;
            }

            return Color.FromRgb((byte)values[0], (byte)values[1], (byte)values[2]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            Color colour = (Color)value;

            return new object[] { colour.R, colour.G, colour.B };
        }

        #endregion
    }
}
