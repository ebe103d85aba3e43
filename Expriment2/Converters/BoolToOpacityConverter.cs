/*
 * Maps a bool to an opacity for bindings, giving 1.0 for true and 0.4 for false.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FilmMaker.Converters
{
    /// <summary>
    /// True shows fully, false dimmed.
    /// </summary>
    public class BoolToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value throws on the unboxing cast.
            return (bool)value ? 1.0 : 0.4;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; writing back to the source throws.
            throw new NotSupportedException();
        }
    }
}
