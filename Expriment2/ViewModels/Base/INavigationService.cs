using System.Threading.Tasks;

namespace Expriment2.ViewModels.Base
{
    public interface INavigationService
    {
        /// <summary>
        /// Shows the main page and initialises its view model.
        /// </summary>
        Task InitializeAsync();
    }
}
