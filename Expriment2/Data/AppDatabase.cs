using System.Threading.Tasks;
using SQLite;

namespace Expriment2.Data
{
    /// <summary>
    /// The SQLite store of the per-file settings. The async calls run off the UI thread and never
    /// resume on it, so callers may block on them.
    /// </summary>
    public class AppDatabase
    {
        readonly SQLiteAsyncConnection _database;

        public AppDatabase(string dbPath)
        {
            _database = new SQLiteAsyncConnection(dbPath);
            _database.CreateTableAsync<AppState>().Wait();
        }

        public Task<AppState> GetAppStateByMediaFilePathAsync(string mediaFilePath)
        {
            return _database.Table<AppState>().Where(a => a.MediaFilePath == mediaFilePath).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Inserts a new row or updates the one with the same ID, and returns the row's ID.
        /// </summary>
        public async Task<int> SaveAppStateAsync(AppState appState)
        {
            if (appState.ID != 0)
            {
                await _database.UpdateAsync(appState).ConfigureAwait(false);
            }
            else
            {
                await _database.InsertAsync(appState).ConfigureAwait(false);
            }
            return appState.ID;
        }
    }
}
