/*
 * Copies a media file's speed, pitch, A-B loop and position between the view model and
 * IAppStateRepository, and records that file in IStartupRepository as the one to reopen. Save
 * first reads the existing row, so a saved file keeps its ID, then writes the settings and
 * afterwards the startup path. TryLoadInitialState reads the startup path and sets the source and
 * title, then shares Apply with TryLoad.
 */
using System.Threading.Tasks;
using Expriment2.ViewModels;

namespace Expriment2.Operations
{
    /// <summary>
    /// Keeps the player's settings per media file, and the last file opened.
    /// </summary>
    public class AppStatePersister : IAppStatePersister
    {
        private readonly IAppStateRepository _appStateRepository;
        private readonly IStartupRepository _startupRepository;

        public AppStatePersister(IAppStateRepository appStateRepository, IStartupRepository startupRepository)
        {
            _appStateRepository = appStateRepository;
            _startupRepository = startupRepository;
        }

        /// <summary>
        /// Applies the settings saved for the file; false when none are saved.
        /// </summary>
        public bool TryLoad(string mediaFilePath, MediaSpeedChangerViewModel viewModel)
        {
            return Apply(_appStateRepository.Load(mediaFilePath), viewModel);
        }

        private static bool Apply(AppState appState, MediaSpeedChangerViewModel viewModel)
        {
            // ID 0 marks a row that was never saved, so the view model keeps its current settings.
            if (appState.ID == 0)
            {
                return false;
            }

            viewModel.Speed = appState.Speed;
            viewModel.Pitch = appState.Pitch;
            // The loop is changed in place, since LoopManager exposes it only through a getter.
            var loop = viewModel.LoopManager.Loop;
            loop.Start = appState.LoopStart;
            loop.End = appState.LoopEnd;
            loop.IsStartSet = appState.LoopIsStartSet;
            loop.IsEndSet = appState.LoopIsEndSet;
            viewModel.Position = appState.Position;
            return true;
        }

        public async Task Save(MediaSpeedChangerViewModel viewModel)
        {
            // Nothing is saved until a media file is open.
            if (string.IsNullOrEmpty(viewModel.MediaSource))
            {
                return;
            }

            // Loading first lets a saved file's row keep its ID, so the save updates it rather
            // than adding another.
            var appState = _appStateRepository.Load(viewModel.MediaSource);
            appState.MediaFilePath = viewModel.MediaSource;
            appState.MediaFileName = viewModel.MediaTitle;
            appState.Speed = viewModel.Speed;
            appState.Pitch = viewModel.Pitch;
            var loop = viewModel.LoopManager.Loop;
            appState.LoopStart = loop.Start;
            appState.LoopEnd = loop.End;
            appState.LoopIsStartSet = loop.IsStartSet;
            appState.LoopIsEndSet = loop.IsEndSet;
            appState.Position = viewModel.Position;

            await _appStateRepository.Save(appState);
            await _startupRepository.Update(viewModel.MediaSource);
        }

        /// <summary>
        /// Opens the last file with its settings; false when there is none.
        /// </summary>
        public bool TryLoadInitialState(MediaSpeedChangerViewModel viewModel)
        {
            // .Result blocks the calling thread until the startup path is read.
            var mediaFilePath = _startupRepository.Load().Result;
            if (mediaFilePath == null)
            {
                return false;
            }

            var appState = _appStateRepository.Load(mediaFilePath);
            // The source and title are set even when Apply then finds no saved settings, so the
            // last file still opens.
            viewModel.MediaSource = mediaFilePath;
            viewModel.MediaTitle = appState.MediaFileName;
            return Apply(appState, viewModel);
        }
    }
}
