/*
 * Base for view models: a busy flag that raises a change notification on every set, and an
 * initialise hook.
 */
using System.Threading.Tasks;

namespace Expriment2.ViewModels.Base
{
    public abstract class ViewModelBase : ExtendedBindableObject
    {
        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public virtual Task InitialiseAsync(object navigationData)
        {
            // The default does nothing and completes at once; subclasses override it to load data.
            return Task.FromResult(false);
        }
    }
}
