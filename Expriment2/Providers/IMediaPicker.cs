using System.Threading.Tasks;

namespace Expriment2.Providers
{
    public interface IMediaPicker
    {
        /// <summary>
        /// Asks the user for a media file; null when the user cancels.
        /// </summary>
        Task<FileInfo> Pick();
    }
}
