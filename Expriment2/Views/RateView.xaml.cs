/*
 * Code-behind for another content view compiled from XAML, whose layout comes entirely from its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Expriment2.ViewModels;
using Expriment2.Views;
using Expriment2.ViewModels.Base;

namespace Expriment2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateView : ContentView
    {
        public RateView()
        {
            // Named elements from the markup stay null until this runs.
            InitializeComponent();
        }
    }
}
