using System;

namespace Expriment2.Operations
{
    /// <summary>
    /// Marks an A-B loop on the position of an ISeekProvider and seeks back to its start once
    /// playback passes its end.
    /// </summary>
    public class LoopManager
    {
        private readonly ISeekProvider _seekProvider;

        public LoopManager(ISeekProvider seekProvider)
        {
            _seekProvider = seekProvider;
        }

        public Loop Loop { get; } = new Loop();

        /// <summary>
        /// Seeks to the loop start when both marks are set and the position has reached the end.
        /// An end before the start makes no loop, since seeking to the start would land at the
        /// end again.
        /// </summary>
        public void DoLoop()
        {
            if (Loop.IsStartSet && Loop.IsEndSet && Loop.Start < Loop.End
                && Loop.IsAtLoopEnd(_seekProvider.GetPosition()))
            {
                _seekProvider.SetPosition(Loop.Start);
            }
        }

        /// <summary>
        /// Sets the loop start at the current position, or clears it when it is set.
        /// </summary>
        public void ToggleStart()
        {
            Loop.Start = Loop.IsStartSet ? TimeSpan.Zero : _seekProvider.GetPosition();
            Loop.IsStartSet = !Loop.IsStartSet;
        }

        /// <summary>
        /// Sets the loop end at the current position, or clears it when it is set.
        /// </summary>
        public void ToggleEnd()
        {
            Loop.End = Loop.IsEndSet ? TimeSpan.Zero : _seekProvider.GetPosition();
            Loop.IsEndSet = !Loop.IsEndSet;
        }

        public void Reset()
        {
            Loop.Reset();
        }
    }
}
