/*
 * Main page; InitializeComponent builds its layout and bindings from the compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Expriment2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaSpeedChangerView : ContentPage
    {
        public MediaSpeedChangerView()
        {
            InitializeComponent();
        }
    }
}
