/*
 * A picked file, given as its content URI string and that URI's last segment.
 */
namespace Expriment2.Providers
{
    public class FileInfo
    {
        public string FilePath { get; set; }

        public string FileName { get; set; }
    }
}
