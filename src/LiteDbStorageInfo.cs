/*
 * Abstract base that opens a LiteDB database from a path or stream, or takes a built one, and
 * exposes it for storage managers.
 */
using System.IO;
using LiteDB;

namespace Privivio.Storage.LiteDb
{

    public abstract class LiteDbStorageInfo : IStorageInfo
    {
        protected LiteDbStorageInfo(string databasePath)
        {
            Database = new LiteDatabase(databasePath);

        }
        protected LiteDbStorageInfo(Stream databaseStream)
        {
            Database = new LiteDatabase(databaseStream);
        }
        protected LiteDbStorageInfo(LiteDatabase database)
        {
            Database = database;
        }

        /// <summary>
        /// Set once by whichever constructor ran; it is virtual, so a subclass can return another
        /// instance.
        /// </summary>
        public virtual  LiteDatabase Database { get; } 
    }
}
