/*
 * Shows a pitch percent as a whole number of semitones, and turns semitones back into a percent,
 * both through PitchProvider.
 */
using System;
using System.Globalization;
using Expriment2;
using Xamarin.Forms;

namespace FilmMaker.Converters
{
    /// <summary>
    /// A pitch percent as its nearest whole semitone.
    /// </summary>
    public class PitchToSemitoneLargeIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Math.Round rounds halves to even, so 0.5 semitones shows as 0 and 1.5 as 2.
            return (int)Math.Round(PitchProvider.PercentToSemitone((double)value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return PitchProvider.SemitoneToPercent(System.Convert.ToDouble(value));
        }
    }
}
