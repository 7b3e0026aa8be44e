/*
 * Each test feeds plain values to the Common helpers and checks an exact result or exception. The
 * table reads give the type's default for a missing key, but throw when the container is not of
 * the kind they expect. Split and ToReadableSize are called as extension methods. GetColor reads
 * from a fixed colour table. No test depends on another, and none shares state.
 */
using Common;
using Common.Tool;
using Xunit;

/// <summary>The shared library (Common): conversions, table reads, chunking, sizes and colours.</summary>
public class CommonTests
{
    [Fact]
    public void BytesRoundTripThroughToByteAndToData()
    {
        Assert.Equal(42, Tool.ToData<int>(Tool.ToByte(42)));
        Assert.Equal("名稱", Tool.ToData<string>(Tool.ToByte("名稱")));
        // The bytes of a non-numeric string, read back as an int, throw FormatException instead of
        // giving 0.
        Assert.Throws<FormatException>(() => Tool.ToData<int>(Tool.ToByte("not a number")));
    }

    [Fact]
    public void JsonRoundTripKeepsPublicProperties()
    {
        var info = new PlayerDBInfo { Account = "a1", Nickname = "小紅帽", Gold = 7 };
        var back = Tool.ToJsonData<PlayerDBInfo>(info.ToJsonByte());
        // The static Tool.ToJsonByte and the extension call on the object must produce the same
        // bytes.
        Assert.Equal(Tool.ToJsonByte(info), info.ToJsonByte());
        Assert.Equal(("a1", "小紅帽", 7), (back.Account, back.Nickname, back.Gold));
    }

    [Fact]
    public void DictionaryValueReadsByteKeysAndGivesDefaultWhenMissing()
    {
        object dict = new Dictionary<byte, object> { [1] = 5, [2] = "7" };
        Assert.Equal(5, Tool.DictionaryValue<int>(dict, 1));
        // The stored string "7" comes back as the int 7, so the read converts the value, not just
        // casts it.
        Assert.Equal(7, Tool.DictionaryValue<int>(dict, 2));
        Assert.Equal(0, Tool.DictionaryValue<int>(dict, 3));
        // A dictionary whose keys are not bytes is not treated as empty: the read throws
        // NullReferenceException.
        Assert.Throws<NullReferenceException>(() => Tool.DictionaryValue<int>(new Dictionary<string, object>(), 1));
    }

    [Fact]
    public void TypedDictionaryValueNeedsTheExactTypes()
    {
        object dict = new Dictionary<string, int> { ["a"] = 3 };
        // The int 3 stored under "a" comes back as the long 3L, because the third type argument is
        // the result type.
        Assert.Equal(3L, Tool.DictionaryValue<string, int, long>(dict, "a"));
        Assert.Equal(0L, Tool.DictionaryValue<string, int, long>(dict, "b"));
        // Naming object as the value type, when the dictionary holds ints, throws instead of
        // giving 0.
        Assert.Throws<NullReferenceException>(() => Tool.DictionaryValue<string, object, long>(dict, "a"));
    }

    [Fact]
    public void ServerHashtableValueReadsOnlySystemHashtables()
    {
        var table = new System.Collections.Hashtable { ["RoomType"] = 2 };
        Assert.Equal(2, Tool.ServerHashtableValue<int>(table, "RoomType"));
        Assert.Equal(0, Tool.ServerHashtableValue<int>(table, "Missing"));
        // A Photon Hashtable with the same key gives 0, because this read only looks into
        // System.Collections.Hashtable.
        Assert.Equal(0, Tool.ServerHashtableValue<int>(new ExitGames.Client.Photon.Hashtable { ["RoomType"] = 2 }, "RoomType"));
    }

    [Fact]
    public void ClientHashtableValueReadsBothHashtableKinds()
    {
        Assert.Equal(20, Tool.ClinetHashtableValue<int>(new ExitGames.Client.Photon.Hashtable { ["RoomTime"] = 20 }, "RoomTime"));
        // The string "20" in a System hashtable is converted to the int 20.
        Assert.Equal(20, Tool.ClinetHashtableValue<int>(new System.Collections.Hashtable { ["RoomTime"] = "20" }, "RoomTime"));
        Assert.Equal(0, Tool.ClinetHashtableValue<int>(new ExitGames.Client.Photon.Hashtable(), "RoomTime"));
        // An argument that is not a table at all gives 0 without throwing.
        Assert.Equal(0, Tool.ClinetHashtableValue<int>("not a table", "RoomTime"));
    }

    [Fact]
    public void SplitGivesFullChunksThenTheRest()
    {
        var chunks = Enumerable.Range(1, 7).Split(3).ToList();
        // Worked example: 7 items in chunks of 3 give 3, 3 and then the 1 left over.
        Assert.Equal(new[] { 3, 3, 1 }, chunks.Select(c => c.Count()));
        Assert.Equal(new[] { 1, 2, 3 }, chunks[0]);
        Assert.Equal(new[] { 7 }, chunks[2]);
    }

    [Fact]
    public void SplitChecksItsArgumentsAtTheCall()
    {
        // Neither result is ever enumerated, so Split must check its arguments when it is called,
        // not lazily.
        Assert.Throws<ArgumentNullException>(() => ((IEnumerable<int>)null).Split(2));
        Assert.Throws<ArgumentOutOfRangeException>(() => ((IEnumerable<int>)new[] { 1 }).Split(0));
    }

    [Fact]
    public void ReadableSizeStepsBy1024()
    {
        // 1024 bytes stay in B, so the unit steps up only above 1024. 1536 / 1024 = 1.5 gives KB,
        // and 2 * 1024 * 1024 bytes give 2 in MB. The expected text uses ToString("f2"), so the
        // decimal separator follows the current culture.
        Assert.Equal((1024.0).ToString("f2") + " B", new byte[1024].ToReadableSize());
        Assert.Equal((1.5).ToString("f2") + " KB", new byte[1536].ToReadableSize());
        Assert.Equal((2.0).ToString("f2") + " MB", new byte[2 * 1024 * 1024].ToReadableSize());
    }

    [Fact]
    public void GetColorFallsBackToTheFirstRowOutsideTheTable()
    {
        Assert.Equal(new byte[] { 255, 240, 80 }, ColorData.GetColor(1));
        Assert.Equal(new byte[] { 245, 50, 44 }, ColorData.GetColor(9));
        // Keys 10 and -1 lie outside the table and are expected to give the same bytes as key 1.
        Assert.Equal(new byte[] { 60, 177, 209 }, ColorData.GetColor(10));
        Assert.Equal(new byte[] { 60, 177, 209 }, ColorData.GetColor(-1));
    }
}
