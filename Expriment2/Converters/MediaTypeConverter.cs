using System;
using System.Globalization;
using Xamarin.Forms;

namespace FilmMaker.Converters
{
    /// <summary>
    /// Joins the app's MediaType and the player's, which have the same names.
    /// </summary>
    public class MediaTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (FormsVideoLibrary.MediaType)Enum.Parse(typeof(FormsVideoLibrary.MediaType), value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Expriment2.MediaType)Enum.Parse(typeof(Expriment2.MediaType), value.ToString());
        }
    }
}
