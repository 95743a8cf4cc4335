/*
 * Declares asynchronous delete, existence check, read and write operations on files addressed by
 * string id, over a storage-info type.
 */
using System.IO;
using System.Threading.Tasks;

namespace Privivio.Storage
{
    public interface IStorageManager<T> where T : IStorageInfo
    {
        Task DeleteFile(string id);

        Task<bool> IsFileExists(string id);

        Task<Stream> ReadFile(string id);

        /// <summary>
        /// Copies the content into a caller-supplied stream instead of returning one.
        /// </summary>
        Task ReadFile(string id, Stream outputStream);

        Task WriteFile(string id, Stream data, long length = -1);
    }
}
