/*
 * Per-file settings store; AppStatePersister expects Load to give ID 0, not null, for unsaved
 * files.
 */
using System.Threading.Tasks;

namespace Expriment2
{
    public interface IAppStateRepository
    {
        AppState Load(string mediaFilePath);

        Task Save(AppState appState);
    }
}
