/*
 * Runs the injected IMediaPicker and reports the outcome over MessagingCenter. A non-null FileInfo
 * is sent as PickFile, which MediaSpeedChangerViewModel subscribes to. Most failures are sent as
 * PickMediaError with a fixed message. IsBusy stays true for the duration of the pick.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Expriment2.Messaging;
using Expriment2.Operations;
using Expriment2.Providers;
using Expriment2.ViewModels.Base;
using Xamarin.Forms;
using TimeSpan = System.TimeSpan;

namespace Expriment2.ViewModels
{
    public class PickMediaViewModel : ViewModelBase
    {
        private IMediaPicker _mediaPicker;
        
        public PickMediaViewModel(IMediaPicker mediaPicker)
        {
            _mediaPicker = mediaPicker;
        }

        public ICommand PickMediaCommand => new Command(async () => await PickMedia());
        
        private async Task PickMedia()
        {
            IsBusy = true;
            try
            {
                var fileInfo = await _mediaPicker.Pick();
                // A null result sends no message, so listeners keep their current media.
                if (fileInfo != null)
                {
                    MessagingCenter.Send(this, Message.PickFile.ToString(), fileInfo);
                }
            }
            catch (NullReferenceException)
            {
                // Do nothing.
            }
            catch (Exception)
            {
                // A NullReferenceException is dropped silently, but any other exception is
                // reported with this fixed text.
                MessagingCenter.Send(this, Message.PickMediaError.ToString(), "Could not load media.");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
