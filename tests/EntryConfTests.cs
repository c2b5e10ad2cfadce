/*
 * Checks how EntryConf turns semicolon-separated text into little-endian bytes and back for
 * several entry types, byte lengths and element counts, and that every setter raises
 * OnValueChange. Each case builds a fresh entry through Conf, sets one form and reads the other.
 */
using System;
using System.Linq;
using braroRia.ezComm;
using braroRia.ezDico;
using Xunit;

public class EntryConfTests
{
    /// <summary>
    /// Every entry sits at the same address, e_RoueSTM 1 40; only the type, the byte length and the
    /// tab count change between cases.
    /// </summary>
    static EntryConf Conf(EntryType type, byte length, ushort tab)
    {
        return new EntryConf(new EntryDesc(ezDicoPeriph.e_RoueSTM, 1, 40, length, type, tab));
    }

    static string Hex(byte[] b)
    {
        // Two uppercase hex digits per byte with no separator, so {0x9C, 0xFF} gives "9CFF".
        return string.Concat(b.Select(x => x.ToString("X2")));
    }

    /// <summary>
    /// Elements are little-endian: 550 = 0x0226 gives "2602", and -100 as Int16 = 0xFF9C gives
    /// "9CFF". The byte length, not the type, sets the element size: e_UInt16 with length 1 stores
    /// 30 as the single byte "1E".
    /// </summary>
    [Theory]
    [InlineData(EntryType.e_UInt16, 10, 5, "0;4;5;550;1280", "00000400050026020005")]
    [InlineData(EntryType.e_Int16, 4, 2, "-100;100", "9CFF6400")]
    [InlineData(EntryType.t_u16, 2, 1, "65436", "9CFF")]
    [InlineData(EntryType.t_s32, 4, 0, "-2", "FEFFFFFF")]
    [InlineData(EntryType.e_Bool, 1, 1, "True", "01")]
    [InlineData(EntryType.e_UInt16, 1, 1, "30", "1E")]
    [InlineData(EntryType.t_hexChar, 3, 3, "0A;FF;10", "0AFF10")]
    public void TextAndBytesRoundTrip(EntryType type, byte length, ushort tab, string text, string hex)
    {
        EntryConf ec = Conf(type, length, tab);
        ec.setValueString(text);
        Assert.Equal(hex, Hex(ec.getValueByteTab()));

        // Decoding the first entry's bytes must give back the exact input text, so each row uses
        // the form getValueString produces, such as "True" and no leading zeros.
        EntryConf back = Conf(type, length, tab);
        back.setValueByteTab(ec.getValueByteTab());
        Assert.Equal(text, back.getValueString());
    }

    [Fact]
    public void BytesFollowTheElementSizeAndFit()
    {
        EntryConf ec = Conf(EntryType.t_u16, 2, 1);
        // written from any integer text that fits, read back by the type's sign
        ec.setValueString("-100");
        Assert.Equal("9CFF", Hex(ec.getValueByteTab()));
        ec.setValueString("70000");
        // 70000 does not fit in two bytes and yields zeros rather than the truncated 0x1170.
        Assert.Equal("0000", Hex(ec.getValueByteTab()));
        ec.setValueString("");
        // Empty text still leaves a buffer of the entry's full byte length.
        Assert.Equal(2, ec.getValueByteTab().Length);

        EntryConf b = Conf(EntryType.e_Bool, 1, 1);
        b.setValueByteTab(new byte[] { 5 });
        // Any nonzero byte reads as True.
        Assert.Equal("True", b.getValueString());
        b.setValueByteTab(new byte[] { 0 });
        Assert.Equal("False", b.getValueString());
    }

    [Fact]
    public void EverySetRaisesOnValueChange()
    {
        EntryConf ec = Conf(EntryType.e_Byte, 1, 1);
        int raised = 0;
        ec.OnValueChange += (s, e) => { Assert.Same(ec, s); raised++; };
        ec.setValueString("3");
        // Setting the same value again still raises the event, so the count reaches 3.
        ec.setValueString("3");
        ec.setValueByteTab(new byte[] { 4 });
        Assert.Equal(3, raised);
        Assert.Equal("4", ec.getValueString());
    }
}
