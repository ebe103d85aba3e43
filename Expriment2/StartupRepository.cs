/*
 * Remembers the last opened media file path in Application.Current.Properties under one fixed key.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Expriment2
{
    public class StartupRepository : IStartupRepository
    {

        readonly string MEDIA_NAME = "last_media_file";

        /// <summary>
        /// Returns null when nothing was stored. It awaits nothing, so it completes synchronously.
        /// </summary>
        public async Task<string> Load()
        {
            string file = null;

            if (Application.Current.Properties.ContainsKey(MEDIA_NAME))
            {
                // The cast throws if the stored value is not a string.
                file = (string)Application.Current.Properties[MEDIA_NAME];
            }

            return file;
        }

        public async Task Update(string mediaFilePath)
        {
            Application.Current.Properties[MEDIA_NAME] = mediaFilePath;

            // Persists the properties dictionary so the path is still there after a restart.
            await Application.Current.SavePropertiesAsync();
        }
    }

}
