/*
 * Supplies the MIME types that the picker accepts, and classifies files by name.
 */
using System.Collections.Generic;

namespace Expriment2
{
    public interface IMediaFileTypeProvider
    {
        List<string> GetValidTypes();

        MediaType GetMediaType(string fileName);
    }
}
