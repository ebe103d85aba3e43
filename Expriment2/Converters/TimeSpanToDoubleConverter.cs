/*
 * Lets a double property bind to a TimeSpan by its seconds: 1 min 30 s gives 90.0, and 90.0 gives
 * back 1 min 30 s.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FilmMaker.Converters
{
    /// <summary>
    /// A TimeSpan as its seconds, and back.
    /// </summary>
    public class TimeSpanToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((TimeSpan)value).TotalSeconds;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed straight to double, so a float or int throws here.
            return TimeSpan.FromSeconds((double)value);
        }
    }
}
