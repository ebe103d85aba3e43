/*
 * Saves and restores a MediaSpeedChangerViewModel's per-file settings; both TryLoad methods return
 * false when nothing is stored.
 */
using System.Threading.Tasks;
using Expriment2.ViewModels;

namespace Expriment2.Operations
{
    public interface IAppStatePersister
    {
        bool TryLoad(string mediaFilePath, MediaSpeedChangerViewModel viewModel);

        Task Save(MediaSpeedChangerViewModel viewModel);

        bool TryLoadInitialState(MediaSpeedChangerViewModel viewModel);
    }
}
