/*
 * Converts pitch between a percent of the original and equal-tempered semitones, where one
 * semitone is a factor of 2^(1/12), about 1.0595. It also steps a percent to the next whole
 * semitone below or above it.
 */
using System;

namespace Expriment2
{
    public class PitchProvider
    {
        /// <summary>
        /// PITCH_UP is the ratio for one semitone up, and PITCH_DOWN is its reciprocal, about
        /// 0.9439.
        /// </summary>
        static double PITCH_UP = Math.Pow(2.0, 1.0/12);
        static double PITCH_DOWN = 1.0 / Math.Pow(2.0, 1.0 / 12);

        public static double PercentToSemitone(double percent)
        {
            double semitone = 0;

            if (percent == 100)
            {
                semitone = 0;
            } else
            if (percent > 100)
            {
                // For example, 200 percent gives log base 1.0595 of 2, which is 12 semitones.
                semitone = Math.Log(percent / 100, PITCH_UP);
            } else 
            if (percent < 100)
            {
                // The log of a ratio below 1 in a base below 1 is positive, so it is negated. For
                // example, 50 percent gives -12.
                semitone = Math.Log(percent / 100, PITCH_DOWN) * -1;
            }

            return semitone;
        }

        public static double SemitoneToPercent(double semitone)
        {

            double percentValue = 0;

            if (semitone < 0)
            {
                // PITCH_DOWN raised to |s| equals PITCH_UP raised to s, so -12 gives 50 percent.
                percentValue = Math.Pow(PITCH_DOWN, Math.Abs(semitone)) * 100;
            } else
            if (semitone > 0)
            {
                percentValue = Math.Pow(PITCH_UP, semitone) * 100;
            } else
            {
                //parameter == 0
                percentValue = 100;
            }

            return percentValue;
        }

        internal static double NextLowestSemitone(double pitchPercent)
        {
            double value = 0;

            double semitone = PercentToSemitone(pitchPercent);

            // The sign is -1 for zero as well, but a zero semitone is whole and takes the else
            // branch.
            int sig = semitone > 0 ? 1 : -1;

            // A semitone more than 0.001 from its nearest integer is fractional and snaps toward
            // the lower whole semitone. For example, 105 percent is about 0.845 semitones, which
            // floors to 0 and gives 100. Likewise 95 percent is about -0.888, which ceils to -1
            // and gives about 94.39.
            if (Math.Abs(semitone - Convert.ToInt32(semitone)) >= 0.001)
            {
                var abssemi = Math.Abs(semitone);

                if (semitone <= 0)
                {
                    value = SemitoneToPercent(Math.Ceiling(abssemi) * sig);
                } else
                {
                    value = SemitoneToPercent(Math.Floor(abssemi) * sig);
                }
            }
            else
            {
                // A whole semitone steps down by one, so 100 percent gives about 94.39.
                value = SemitoneToPercent(semitone - 1);
            }

            return value;
        }

        internal static double NextHighestSemitone(double pitchPercent)
        {
            double value = 0;

            double semitone = PercentToSemitone(pitchPercent);

            int sig = semitone > 0 ? 1 : -1;

            // Fractional semitones snap upward. For example, 105 percent (about 0.845) ceils to 1,
            // giving about 105.95, and 95 percent (about -0.888) floors its magnitude to 0, giving
            // 100.
            if (Math.Abs(semitone - Convert.ToInt32(semitone)) >= 0.001)
            {
                var abssemi = Math.Abs(semitone);

                if (semitone >= 0)
                {
                    value = SemitoneToPercent(Math.Ceiling(abssemi) * sig);
                }
                else
                {
                    value = SemitoneToPercent(Math.Floor(abssemi) * sig);
                }
            }
            else
            {
                // A whole semitone steps up by one, so 100 percent gives about 105.95.
                value = SemitoneToPercent(semitone + 1);
            }

            return value;
        }
    }
}
