/*
 * Adapts a VideoPlayer to ISeekProvider by reading and writing the player's Position property
 * directly.
 */
using System;
using FormsVideoLibrary;

namespace Expriment2
{
    public class MediaPlayerSeekProvider : ISeekProvider
    {
        VideoPlayer _videoPlayer;

        /// <summary>
        /// The player is stored without a check and dereferenced on every call, so it must not be
        /// null.
        /// </summary>
        public MediaPlayerSeekProvider(VideoPlayer videoPlayer)
        {
            _videoPlayer = videoPlayer;
        }

        public TimeSpan GetPosition()
        {
            return _videoPlayer.Position;
        }

        public void SetPosition(TimeSpan position)
        {
            _videoPlayer.Position = position;
        }

    }

}
