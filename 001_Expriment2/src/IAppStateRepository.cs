using System.Threading.Tasks;

namespace Expriment2
{
    public interface IAppStateRepository
    {
        AppState Load(string mediaFilelPath);

        Task Save(AppState appState);
    }
}
