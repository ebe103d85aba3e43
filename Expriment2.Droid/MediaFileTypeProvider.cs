/*
 * Accepts audio and video MIME patterns as valid media types, and classifies every file name as
 * audio.
 */
using System.Collections.Generic;
using System.Linq;

namespace Expriment2.Droid
{
	public class MediaFileTypeProvider: IMediaFileTypeProvider
	{
		public List<string> GetValidTypes()
		{
			string[] types = { "audio/*", "video/*" };
			return types.ToList();
		}

		public MediaType GetMediaType(string fileName)
		{
			return MediaType.Audio;
		}
	}
}
