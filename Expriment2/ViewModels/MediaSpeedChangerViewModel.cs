/*
 * Holds the state behind the media playback controls: the selected media's source, title,
 * position, duration, speed and pitch, each raising a change notification when set. It listens on
 * MessagingCenter for three messages. When the app sleeps it saves state through the persister.
 * When a file is picked it resets the controls and asks the persister to restore saved settings
 * for that path. When picking fails it shows the error text. The view model hands itself to a
 * LoopManager as the seek provider, and each Position change asks that manager to apply the loop.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TimeSpan = System.TimeSpan;
using Expriment2.Messaging;
using Expriment2.Operations;
using Expriment2.ViewModels.Base;
using Xamarin.Forms;
using Expriment2.Providers;

namespace Expriment2.ViewModels
{
    public class MediaSpeedChangerViewModel : ViewModelBase, ISeekProvider
    {
        #region Fields
        private string _mediaTitle = "No media selected";
        private string _error;
        private bool _mediaLoaded;

        private LoopManager _loopManager;
        private TimeSpan _position = TimeSpan.Zero;
        private TimeSpan _duration = TimeSpan.FromMinutes(30);
        private IAppStatePersister _appStatePersister;

        private string _mediaSource;
        private int _speed;
        private double _pitch;
        private MediaType _mediaType;
        #endregion
        #region Properties

        #region IPropertyViewModel Properties

       /// <summary>
       /// The loop manager is created before the subscriptions because the pick-file handler calls
       /// ResetControls, which resets the loop manager.
       /// </summary>
       public MediaSpeedChangerViewModel(IAppStatePersister appStatePersister)
        {
            _appStatePersister = appStatePersister;
            _loopManager = new LoopManager(this);
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            // The async lambdas are fire-and-forget handlers, so each awaited method catches its
            // own exceptions.
            MessagingCenter.Subscribe<App>(this, Message.Sleep.ToString(), async (sender) =>
            {
                await SaveAppState();
            });

            MessagingCenter.Subscribe<PickMediaViewModel, FileInfo>(this, Message.PickFile.ToString(), async (sender, arg) =>
            {
                await SetMediaAndTryToLoadSavedState(arg);
            });

            MessagingCenter.Subscribe<PickMediaViewModel, string>(this, Message.PickMediaError.ToString(), DisplayMediaError);
        }

        private void DisplayMediaError(PickMediaViewModel sender, string errorMessage)
        {
            ErrorMsg = errorMessage;
        }

        public string ErrorMsg
        {
            get { return _error; }
            set
            {
                _error = value;
                RaisePropertyChanged(() => ErrorMsg);
            }
        }

        public string MediaTitle
        {
            get => _mediaTitle;
            set
            {
                _mediaTitle = value;
                RaisePropertyChanged(() => MediaTitle);
            }
        }
        
        public bool MediaLoaded
        {
            get { return _mediaLoaded; }
            set
            {
                _mediaLoaded = value;
                RaisePropertyChanged(() => MediaLoaded);
            }
        }

        /// <summary>
        /// Every assignment notifies first and then runs the loop check, including assignments made
        /// through SetPosition. The null check covers assignments made while _loopManager is still
        /// unassigned.
        /// </summary>
        public TimeSpan Position
        {
            get { return _position; }
            set
            {
                _position = value;
                RaisePropertyChanged(() => Position);

                if (_loopManager != null)
                {
                    _loopManager.DoLoop();
                }
            }
        }

        public TimeSpan Duration
        {
            get { return _duration; }
            set
            {
                _duration = value;
                RaisePropertyChanged(() => Duration);
            }
        }

        public string MediaSource
        {
            get { return _mediaSource; }
            set
            {
                _mediaSource = value;
                RaisePropertyChanged(() => MediaSource);
            }
        }

        /// <summary>
        /// The reset commands write 100 here, so 100 is the neutral speed that ResetControls
        /// restores.
        /// </summary>
        public int Speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                RaisePropertyChanged(() => Speed);
            }
        }

        public double Pitch
        {
            get { return _pitch; }
            set
            {
                _pitch = value;
                RaisePropertyChanged(() => Pitch);
            }
        }

        public MediaType MediaType
        {
            get { return _mediaType; }
            set
            {
                _mediaType = value;
                RaisePropertyChanged(() => MediaType);
            }
        }
        #endregion


        public LoopManager LoopManager => _loopManager;
        #endregion
        
        #region Commands

        /// <summary>
        /// Each read of a command property builds a new Command instance around the same loop
        /// manager.
        /// </summary>
        public ICommand ToggleStartLoopCommand => new Command(() =>
        {
            _loopManager.ToggleStart();
        });

        public ICommand ToggleEndLoopCommand => new Command(() =>
        {
            _loopManager.ToggleEnd();
        });

        public ICommand ResetSpeedCommand => new Command(() =>
        {
            Speed = 100;
        });

        public ICommand ResetPitchCommand => new Command(() =>
        {
            Pitch = 100;
        });

        public ICommand SemitoneStepDownCommand => new Command(() =>
        {
            // The provider's result replaces Pitch, so repeated presses step on from the value
            // just set.
            Pitch = PitchProvider.NextLowestSemitone(Pitch);
        });
        public ICommand SemitoneStepUpCommand => new Command(() =>
        {
            Pitch = PitchProvider.NextHighestSemitone(Pitch);
        });

        public ICommand ResetSettingsCommand => new Command(() =>
        {
            ResetControls();
        });


        #endregion

        /// <summary>
        /// Contains no await, so it runs synchronously. Defaults are applied first, and a throwing
        /// initial load applies them again.
        /// </summary>
        public override async Task InitialiseAsync(object navigationData)
        {
            SetDefaultState();
            TryLoadInitialState();
        }

        /// <summary>
        /// Source and title are set before the reset so that TryLoad can overwrite speed, pitch and
        /// loop with values saved for this path. A NullReferenceException leaves whatever was
        /// already assigned. Any other exception restores defaults and clears the title, while
        /// MediaSource keeps the new path.
        /// </summary>
        private async Task SetMediaAndTryToLoadSavedState(FileInfo fileInfo)
        {
            IsBusy = true;

            try
            {
                MediaSource = fileInfo.FilePath;
                MediaTitle = fileInfo.FileName;
                
                ResetControls();
                
                _appStatePersister.TryLoad(fileInfo.FilePath, this);
            }
            catch (NullReferenceException)
            {
                // Do nothing
            }
            catch (Exception)
            {
                SetDefaultState();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Also reached from ResetSettingsCommand. It always puts speed and pitch at 100 and clears
        /// the loop.
        /// </summary>
        public void ResetControls()
        {
            Speed = 100;
            Pitch = 100;
            LoopManager.Reset();
        }

        /// <summary>
        /// MediaTitle becomes an empty string here, not the field's initial text.
        /// </summary>
        private void SetDefaultState()
        {
            ResetControls();

            MediaTitle = string.Empty;
            MediaLoaded = false;
        }

        /// <summary>
        /// Save failures are discarded, so the sleep handler never faults. IsBusy is cleared
        /// whether the save succeeds or not.
        /// </summary>
        private async Task SaveAppState()
        {
            try
            {
                IsBusy = true;
                await _appStatePersister.Save(this);
            }
            catch (Exception)
            {
                // swallow
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void TryLoadInitialState()
        {
            try
            {
                _appStatePersister.TryLoadInitialState(this);
            }
            catch (Exception)
            {
                SetDefaultState();
            }
        }

        /// <summary>
        /// This is the ISeekProvider read used by the loop manager. It returns the same value the
        /// Position property holds.
        /// </summary>
        public TimeSpan GetPosition()
        {
            return Position;
        }

        /// <summary>
        /// Goes through the Position setter, so the notification and the loop check run on every
        /// seek.
        /// </summary>
        public void SetPosition(TimeSpan position)
        {
            Position = position;
        }
    }
}
