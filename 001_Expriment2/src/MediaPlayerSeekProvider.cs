using System;
using FormsVideoLibrary;

namespace Expriment2
{
    public class MediaPlayerSeekProvider : ISeekProvider
    {
        VideoPlayer _videoPLayer;

        /// <summary>
        /// Adapts the player's Position property to ISeekProvider, letting looping read and seek
        /// through the interface.
        /// </summary>
        public MediaPlayerSeekProvider(VideoPlayer videoPlayer)
        {
            _videoPLayer = videoPlayer;
        }

        public TimeSpan GetPosition()
        {
            return _videoPLayer.Position;
        }

        public void SetPosition(TimeSpan position)
        {
            _videoPLayer.Position = position;
        }

    }

}
