using System;
using System.Windows.Input;
using Expriment2.ViewModels.Base;
using Xamarin.Forms;

namespace Expriment2.ViewModels
{
    public class RateViewModel : ViewModelBase
    {
        /// <summary>
        /// The app's page in the store, where the user can rate it.
        /// </summary>
        public const string StoreUri = "market://details?id=com.companyname.expriment2";

        public ICommand RateAppCommand => new Command(() => Device.OpenUri(new Uri(StoreUri)));
    }
}
