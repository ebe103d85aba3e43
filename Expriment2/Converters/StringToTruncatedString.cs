using System;
using System.Globalization;
using Xamarin.Forms;

namespace FilmMaker.Converters
{
    /// <summary>
    /// Cuts a text to the length given as the parameter (30 without one), ending it with "...".
    /// </summary>
    public class StringToTruncatedString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string ?? string.Empty;
            var length = parameter == null ? 30 : System.Convert.ToInt32(parameter);
            return text.Length <= length ? text : text.Substring(0, length) + "...";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
