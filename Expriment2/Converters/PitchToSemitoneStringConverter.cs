using System;
using System.Globalization;
using Expriment2;
using Xamarin.Forms;

namespace FilmMaker.Converters
{
    /// <summary>
    /// A pitch percent as its semitones with one decimal and a sign, such as "+1.0".
    /// </summary>
    public class PitchToSemitoneStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return PitchProvider.PercentToSemitone((double)value).ToString("+0.0;-0.0;0.0", CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
