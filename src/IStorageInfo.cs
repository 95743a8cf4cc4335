/*
 * Declares an empty marker interface that bounds the storage manager's type parameter.
 */
namespace Privivio.Storage
{
    public interface IStorageInfo
    {
    }
}
