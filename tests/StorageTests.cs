/*
 * Runs xUnit tests on the LiteDB-backed storage manager, using database files in a temporary
 * directory that each test class instance creates and that Dispose deletes recursively. Each test
 * builds a TestStorage and wraps it in a manager through the Manager helper. It writes UTF-8 byte
 * streams and reads them back as text. The tests cover round trips, copying into a caller's
 * stream, existence and deletion, sharing one database, and redirecting a manager by setting
 * StorageInfo. They also cover disposal, missing ids and rewrites.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using LiteDB;
using Privivio.Storage;
using Privivio.Storage.LiteDb;
using Xunit;

/// <summary>
/// Concrete subclass that gives the generic manager a type argument; each constructor only forwards
/// to the base.
/// </summary>
public class TestStorage : DisposableLiteDbStorageInfo
{
    public TestStorage(string path) : base(path) { }
    public TestStorage(Stream stream) : base(stream) { }
    public TestStorage(LiteDatabase database) : base(database) { }
}

public class StorageTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(dir, true);

    TestStorage OnFile(string name = "a.db") => new TestStorage(Path.Combine(dir, name));

    static IStorageManager<TestStorage> Manager(TestStorage storage) => new LiteDbStorageManager<TestStorage>(storage);

    static MemoryStream Bytes(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

    static async Task<string> Read(IStorageManager<TestStorage> manager, string id)
    {
        using var stream = await manager.ReadFile(id);
        // The reader itself is not disposed; the using on the returned stream closes the stream
        // when the method returns.
        return new StreamReader(stream).ReadToEnd();
    }

    [Fact]
    public async Task WriteFile_StoresBytesThatReadFileReturns()
    {
        using var storage = OnFile();
        var manager = Manager(storage);
        await manager.WriteFile("docs/a.txt", Bytes("first"));
        await manager.WriteFile("b.bin", Bytes("second"));
        Assert.Equal("first", await Read(manager, "docs/a.txt"));
        Assert.Equal("second", await Read(manager, "b.bin"));
    }

    [Fact]
    public async Task ReadFile_CopiesIntoCallerStream()
    {
        using var storage = OnFile();
        var manager = Manager(storage);
        await manager.WriteFile("a", Bytes("abc"));
        var output = new MemoryStream();
        await manager.ReadFile("a", output);
        Assert.Equal("abc", Encoding.UTF8.GetString(output.ToArray()));
    }

    [Fact]
    public async Task IsFileExists_AndDeleteFile()
    {
        using var storage = OnFile();
        var manager = Manager(storage);
        await manager.WriteFile("a", Bytes("1"));
        await manager.WriteFile("b", Bytes("2"));
        Assert.True(await manager.IsFileExists("a"));
        Assert.False(await manager.IsFileExists("c"));
        await manager.DeleteFile("a");
        // Deleting an id that was never written must not throw, and it must leave the other ids
        // intact.
        await manager.DeleteFile("c");
        Assert.False(await manager.IsFileExists("a"));
        Assert.True(await manager.IsFileExists("b"));
    }

    [Fact]
    public async Task StorageInfos_OnOneDatabaseShareFiles_AndStreamDatabaseKeepsFiles()
    {
        using var onStream = new TestStorage(new MemoryStream());
        await Manager(onStream).WriteFile("a", Bytes("shared"));
        // A second TestStorage over the same LiteDatabase sees the file written through the first,
        // with the database held only in memory.
        Assert.Equal("shared", await Read(Manager(new TestStorage(onStream.Database)), "a"));
    }

    [Fact]
    public async Task SettingStorageInfo_RedirectsLaterCalls()
    {
        using TestStorage first = OnFile(), second = OnFile("b.db");
        var manager = new LiteDbStorageManager<TestStorage>(first);
        manager.StorageInfo = second;
        await manager.WriteFile("a", Bytes("x"));
        // Queries FileStorage directly, so the assertion does not depend on the manager's own read
        // path.
        Assert.True(second.Database.FileStorage.Exists("a"));
        Assert.False(first.Database.FileStorage.Exists("a"));
    }

    [Fact]
    public async Task DisposeAndDisposeAsync_CloseTheDatabase()
    {
        var storage = OnFile();
        storage.Dispose();
        // After disposal, any access to the database must raise ObjectDisposedException.
        Assert.Throws<ObjectDisposedException>(() => storage.Database.FileStorage.Exists("a"));
        storage = OnFile("b.db");
        await storage.DisposeAsync();
        Assert.Throws<ObjectDisposedException>(() => storage.Database.FileStorage.Exists("a"));
    }

    [Fact]
    public async Task MissingIdThrows_AndRewritingReplacesContent()
    {
        using var storage = OnFile();
        var manager = Manager(storage);
        // Reading an absent id raises LiteDB's LiteException rather than returning a value.
        await Assert.ThrowsAsync<LiteException>(() => manager.ReadFile("missing"));
        await manager.WriteFile("a", Bytes("old content"));
        // The 3-byte rewrite after 11 bytes checks that the old content is replaced, with no
        // leftover tail such as " content".
        await manager.WriteFile("a", Bytes("new"));
        Assert.Equal("new", await Read(manager, "a"));
    }
}
