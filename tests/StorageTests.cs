using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using LiteDB;
using Privivio.Storage;
using Privivio.Storage.LiteDb;
using Xunit;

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

    static MemoryStream Bytes(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

    static async Task<string> Read(IStorageManager<TestStorage> manager, string id)
    {
        using var stream = await manager.ReadFile(id);
        return new StreamReader(stream).ReadToEnd();
    }

    [Fact]
    public async Task WriteFile_StoresBytesThatReadFileReturns()
    {
        using var storage = OnFile();
        IStorageManager<TestStorage> manager = new LiteDbStorageManager<TestStorage>(storage);
        await manager.WriteFile("docs/a.txt", Bytes("first"));
        await manager.WriteFile("b.bin", Bytes("second"));
        Assert.Equal("first", await Read(manager, "docs/a.txt"));
        Assert.Equal("second", await Read(manager, "b.bin"));
    }
}
