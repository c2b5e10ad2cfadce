/*
 * Checks description and configuration dictionaries through temporary files. A description written
 * to XML must load back both from a path and from a stream and compare equal to a new sample. A C
 * initializer table must load with its types mapped to EntryType values. A configuration must
 * survive XML, and its copy must not share entries with the original.
 */
using System.IO;
using braroRia.ezComm;
using braroRia.ezDico;
using Xunit;

public class DicoTests
{
    static string TempFile()
    {
        return Path.GetTempFileName();
    }

    static DicoDesc Sample()
    {
        DicoDesc dd = new DicoDesc();
        dd.entries.Add(new EntryDesc(ezDicoPeriph.e_CmdMSP, 8, 12, 2, EntryType.t_u16) { _name = "indiceSoft", _unit = "", Desc = "soft" });
        dd.entries.Add(new EntryDesc(ezDicoPeriph.e_RoueSTM, 300, 1, 4, EntryType.t_u8, 4) { _name = "tab", _unit = "V", Desc = string.Empty });
        return dd;
    }

    [Fact]
    public void DescToXmlAndBackFromFileAndStream()
    {
        string file = TempFile();
        Sample().toXml(file);
        // A table entry's type is written with its size in brackets: t_u8 with tab 4 becomes
        // t_u8[4].
        Assert.Contains("type=\"t_u8[4]\"", File.ReadAllText(file));

        DicoDesc fromStream;
        using (Stream s = File.OpenRead(file)) fromStream = new DicoDesc(s);
        foreach (DicoDesc dd in new[] { new DicoDesc(file), fromStream })
        {
            Assert.Equal(2, dd.entries.Count);
            EntryDesc ed = dd.getEntryDesc(ezDicoPeriph.e_RoueSTM, 300, 1);
            Assert.Equal(EntryType.t_u8, ed._type);
            // Reading back splits t_u8[4] into the type and a tab size of 4. The length also comes
            // back as 4.
            Assert.Equal(4, ed._tabSize);
            Assert.Equal(4, ed._length);
            Assert.Equal("tab", ed._name);
            Assert.Equal("", ed.Group);
            Assert.Equal(1, dd.getEntryDesc(ezDicoPeriph.e_CmdMSP, 8, 12)._tabSize);
            // Compares against a newly built sample, not the object that was written.
            Assert.True(dd.Compare(Sample()));
        }
    }

    [Fact]
    public void CompareLooksAtCountAndKeys()
    {
        DicoDesc other = Sample();
        other.entries[1]._ssIdx = 2;
        Assert.False(Sample().Compare(other));
        other.entries.RemoveAt(1);
        // Changing one key makes Compare false, and so does removing an entry, which changes the
        // count.
        Assert.False(Sample().Compare(other));
    }

    [Fact]
    public void LoadCodeFileReadsTheCTable()
    {
        string file = TempFile();
        // Each line has the form of a C initializer: periph, idx, ssIdx, type, size, four more
        // numbers and a quoted name.
        File.WriteAllLines(file, new[] {
            "{ e_RoueSTM, 5u, 22u, e_u8, 1u, 0u, 0u, 0u, \"curve ctrl\" },",
            "{ e_CmdMSP, 300u, 2u, e_string, 16u, 0u, 0u, 0u, \"name\" },",
            "{ e_CmdBox, 7u, 3u, e_byteTab, 6u, 0u, 0u, 0u, \"serial\" },",
        });
        DicoDesc dd = new DicoDesc();
        dd.LoadCodeFile(file);
        Assert.Equal(3, dd.entries.Count);
        EntryDesc ed = dd.getEntryDesc(ezDicoPeriph.e_RoueSTM, 5, 22);
        Assert.Equal(EntryType.t_u8, ed._type);
        Assert.Equal(1, ed._tabSize);
        // Spaces are removed from the name, so "curve ctrl" becomes curvectrl.
        Assert.Equal("curvectrl", ed._name);
        ed = dd.getEntryDesc(ezDicoPeriph.e_CmdMSP, 300, 2);
        // e_string with size 16 is expected as t_s16 with tab size 2. e_byteTab with size 6 is
        // expected as t_hexChar with tab size 6.
        Assert.Equal(EntryType.t_s16, ed._type);
        Assert.Equal(2, ed._tabSize);
        ed = dd.getEntryDesc(ezDicoPeriph.e_CmdBox, 7, 3);
        Assert.Equal(EntryType.t_hexChar, ed._type);
        Assert.Equal(6, ed._tabSize);

        // Both loaders ignore a missing file and keep the three entries already loaded.
        dd.LoadCodeFile(file + ".missing");
        dd.LoadXml(file + ".missing");
        Assert.Equal(3, dd.entries.Count);
    }

    static DicoConf Conf(string first, string second)
    {
        // Each call builds fresh descriptions, so two results share no objects and CompareTo has
        // to compare by value.
        DicoDesc dd = Sample();
        DicoConf dc = new DicoConf();
        dc.addEntryConf(new EntryConf(dd.entries[0]));
        dc.addEntryConf(new EntryConf(dd.entries[1]));
        dc._entries[0].setValueString(first);
        dc._entries[1].setValueString(second);
        return dc;
    }

    [Fact]
    public void ConfToXmlAndBack()
    {
        string file = TempFile();
        Conf("7", "1;2;3;4").toXml(file);
        DicoConf dc = new DicoConf(file);
        Assert.Equal(2, dc._entries.Count);
        Assert.Equal("1;2;3;4", dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 300, 1).getValueString());
        Assert.True(dc.CompareTo(Conf("7", "1;2;3;4"), true));
    }

    [Fact]
    public void CopyStaysApartAndCompareTo()
    {
        DicoConf source = Conf("7", "1;2;3;4");
        DicoConf copy = new DicoConf(source);
        // Changing the copy must leave the source at 7, so the copy constructor cannot share
        // entries with its source.
        copy._entries[0].setValueString("8");
        Assert.Equal("7", source._entries[0].getValueString());
        Assert.False(source.CompareTo(copy));

        // an entry missing here fails only with All
        DicoConf part = new DicoConf();
        part.addEntryConf(new EntryConf(source._entries[0]));
        Assert.True(part.CompareTo(source));
        Assert.False(part.CompareTo(source, true));
    }
}
