/*
 * Makes MediaSpeedChangerView the main page, then initialises its view model with no navigation
 * data.
 */
using System.Threading.Tasks;
using Expriment2.Views;
using Xamarin.Forms;

namespace Expriment2.ViewModels.Base
{
    public class NavigationService : INavigationService
    {
        public Task InitializeAsync()
        {
            var page = new MediaSpeedChangerView();
            Application.Current.MainPage = page;
            // The page's BindingContext must already hold a ViewModelBase, or this cast throws.
            return ((ViewModelBase)page.BindingContext).InitialiseAsync(null);
        }
    }
}
