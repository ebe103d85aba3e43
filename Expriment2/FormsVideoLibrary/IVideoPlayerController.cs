using System;

namespace FormsVideoLibrary
{
    /// <summary>
    /// The properties that only the platform renderer sets.
    /// </summary>
    public interface IVideoPlayerController
    {
        VideoStatus Status { get; set; }

        TimeSpan Duration { get; set; }

        MediaType Type { get; set; }
    }
}
