using System.Linq;
using Expriment2.Themes;
using Xamarin.Forms;

namespace XFThemes
{
    public static class ThemeManager
    {
        /// <summary>
        /// Puts the dark theme among the application's resources, unless it is there already.
        /// </summary>
        public static void LoadTheme()
        {
            var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
            if (!mergedDictionaries.OfType<DarkTheme>().Any())
            {
                mergedDictionaries.Add(new DarkTheme());
            }
        }
    }
}
