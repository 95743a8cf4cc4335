/*
 * Exposes LiteDB file storage as async operations keyed by file id; each method runs the
 * synchronous LiteDB call on the thread pool through Task.Run, reading the database from
 * StorageInfo at call time.
 */
using System.IO;
using System.Threading.Tasks;
using LiteDB;

namespace Privivio.Storage.LiteDb
{

    public class LiteDbStorageManager<T> : IStorageManager<T> where T : LiteDbStorageInfo
    {
        public LiteDbStorageManager(T liteDbStorageInfo)
        {
            StorageInfo = liteDbStorageInfo;
        }
        /// <summary>
        /// Settable, so replacing it sends every later call to the new database.
        /// </summary>
        public T StorageInfo { get; set; }

        public async Task DeleteFile(string id)
        {
            await Task.Run(() => { return StorageInfo.Database.FileStorage.Delete(id); });
        }

        public async Task<bool> IsFileExists(string id)
        {
            return await Task.Run(() => { return StorageInfo.Database.FileStorage.Exists(id); });
        }

        public async Task<Stream> ReadFile(string id)
        {
            // The returned stream reads the stored file, and the caller is responsible for
            // disposing it.
            return await Task.Run(() => { return StorageInfo.Database.FileStorage.OpenRead(id); });
        }

        public async Task ReadFile(string id, Stream outputStream)
        {
            await Task.Run(() => { return StorageInfo.Database.FileStorage.Download(id, outputStream); });
        }

        public async Task WriteFile(string id, Stream data, long length = -1)
        {
            // The id is passed twice, so it is also the stored file name.
            await Task.Run(() => { return StorageInfo.Database.FileStorage.Upload(id, id, data); });
        }
    }
}
