/*
 * Adds synchronous and asynchronous disposal to a LiteDB-backed storage info, releasing the
 * database held by the base class. Dispose goes through Dispose(true), and DisposeAsync goes
 * through DisposeAsyncCore; both then suppress finalization.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LiteDB;

namespace Privivio.Storage.LiteDb
{
    public abstract class DisposableLiteDbStorageInfo : LiteDbStorageInfo, IStorageInfo, IDisposable, IAsyncDisposable
    {
        protected DisposableLiteDbStorageInfo(string databasePath) : base(databasePath)
        {
        }

        protected DisposableLiteDbStorageInfo(Stream databaseStream) : base(databaseStream)
        {
        }

        protected DisposableLiteDbStorageInfo(LiteDatabase database) : base(database)
        {
        }

        public async ValueTask DisposeAsync()
        {
            await this.DisposeAsyncCore();
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false, the database is left untouched. Overrides that skip the base call
        /// leave it open.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Database.Dispose();
            }
        }

        protected virtual async ValueTask DisposeAsyncCore()
        {
            // Async disposal is awaited when the database supports it; otherwise it falls back to
            // synchronous Dispose.
            if (this.Database is IAsyncDisposable disposable)
            {
                await disposable.DisposeAsync();
            }
            else
            {
                // The null-conditional call skips a null database.
                this.Database?.Dispose();
            }
        }
    }   
}
