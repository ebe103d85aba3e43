using System;
using System.Globalization;
using Xamarin.Forms;

namespace FilmMaker.Converters
{
    /// <summary>
    /// True for audio, which shows the audio placeholder in place of a picture.
    /// </summary>
    public class MediaTypeToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Expriment2.MediaType)value == Expriment2.MediaType.Audio;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
