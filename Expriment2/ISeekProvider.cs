/*
 * Reads and moves the playback position; LoopManager seeks through it.
 */
using System;

namespace Expriment2
{
    public interface ISeekProvider
    {
        TimeSpan GetPosition();

        void SetPosition(TimeSpan position);
    }
}
