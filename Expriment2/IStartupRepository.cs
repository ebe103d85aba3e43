/*
 * Remembers the last media path; AppStatePersister treats a null Load result as no file.
 */
using System.Threading.Tasks;

namespace Expriment2
{
    public interface IStartupRepository
    {
        Task<string> Load();

        Task Update(string mediaFilePath);
    }
}
