using System;
using System.Globalization;
using Xamarin.Forms;

namespace FilmMaker.Converters
{
    /// <summary>
    /// A set flag shows in the theme's light primary colour, an unset one in the text colour.
    /// </summary>
    public class BoolToButtonColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Application.Current.Resources[(bool)value ? "PrimaryColorLight" : "PrimaryTextColor"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
