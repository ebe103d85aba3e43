/*
 * Resource dictionary for the dark theme; ThemeManager merges a single instance into the
 * application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Expriment2.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
