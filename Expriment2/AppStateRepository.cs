/*
 * Loads and saves AppState records through App.Database, matched by media file path.
 */
using SQLite;
using System;
using Xamarin.Forms;
using System.Xml.Serialization;
using System.Threading.Tasks;

namespace Expriment2
{
    public class AppStateRepository : IAppStateRepository
    {
        public AppState Load(string mediaFilePath)
        {
            // Result blocks the calling thread until the query finishes. When no row matches, a
            // new default AppState with ID 0 is returned.
            var appState = App.Database.GetAppStateByMediaFilePathAsync(mediaFilePath).Result;

            if (appState == null)
            {
                appState = new AppState();
            }

            return appState;
        }

        public async Task Save(AppState appState)
        {
            // The value the database save returns is copied back into ID.
            appState.ID = await App.Database.SaveAppStateAsync(appState);
        }
    }
}
