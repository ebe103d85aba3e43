/*
 * Tracks a start and end point on a media timeline for looping. Only the two flags raise change
 * notifications through RaisePropertyChanged, while Start and End change silently.
 */
using System;
using Xamarin.Forms;

namespace Expriment2
{
    public class Loop : ExtendedBindableObject
    {

        public TimeSpan Start { get; set; }

        public TimeSpan End { get; set; }

        private Boolean _isStartSet = false;
        /// <summary>
        /// Flag for if loop start was set
        /// </summary>
        public Boolean IsStartSet
        {
            get
            {
                return _isStartSet;
            }
            set
            {
                _isStartSet = value;

                RaisePropertyChanged(() => IsStartSet);
            }
        }

        private Boolean _isEndSet = false;
        /// <summary>
        /// Flag for if loop end was set.
        /// </summary>
        public Boolean IsEndSet
        {
            get
            {
                return _isEndSet;
            }
            set
            {
                _isEndSet = value;

                RaisePropertyChanged(() => IsEndSet);
            }
        }

        /// <summary>
        /// Returns true once position reaches or passes End. While End is still zero, any
        /// non-negative position counts as being at the end.
        /// </summary>
        public bool IsAtLoopEnd(TimeSpan position)
        {
            return position >= End;
        }

        internal void Reset()
        {
            // Clears both flags first, which raises two notifications, and then zeroes both times.
            IsStartSet = IsEndSet = false;
            Start = End = TimeSpan.Zero;
        }
    }

}
