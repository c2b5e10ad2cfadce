/*
 * Checks the frames ezRequestBuilder builds and how DecodeAck matches a reply to its request.
 * Plain frames and session frames are both covered; session frames put a 4-byte counter before the
 * payload and use different command codes. Frames are compared as hex strings.
 */
using System.Linq;
using braroRia.ezComm;
using Xunit;

public class ProtocolTests
{
    static string Hex(byte[] b)
    {
        return string.Concat(b.Select(x => x.ToString("X2")));
    }

    static ezRequestTrame Reply(ezRequestTrame request, byte cmd, int extra)
    {
        // Builds a reply from the request data with its last byte dropped and extra zero bytes
        // appended. For a get request that ends in length 2, extra = 2 swaps that length byte for
        // two value bytes.
        return new ezRequestTrame(cmd, request.data.Take(request.data.Length - 1).Concat(new byte[extra]).ToArray());
    }

    [Fact]
    public void PlainFrames()
    {
        // 0xA5, N, CMD, periph, idx low, idx high, ssIdx, then length or value, SUM
        Assert.Equal("A50501020501160226", Hex(ezRequestBuilder.BuildGetRequest(ezDicoPeriph.e_RoueSTM, 0x0105, 22, 2, false).toBytes()));
        // A set frame sends the value bytes in place of the length: N = 6, and SUM =
        // 06+02+01+05+00+1E+0A+0D = 0x43.
        Assert.Equal("A506020105001E0A0D43", Hex(ezRequestBuilder.BuildSetRequest(ezDicoPeriph.e_CmdMSP, 5, 30, 2, new byte[] { 0x0A, 0x0D }, false).toBytes()));
        // An empty value leaves four data bytes and SUM 04+03+00+05+00+00 = 0x0C.
        Assert.Equal("A50403000500000C", Hex(ezRequestBuilder.BuildSetLostRequest(ezDicoPeriph.e_CmdBox, 5, 0, 0, new byte[0], false).toBytes()));
    }

    [Fact]
    public void SessionFrames()
    {
        ezRequestTrame a = ezRequestBuilder.BuildGetRequest(ezDicoPeriph.e_RoueSTM, 5, 22, 1, true);
        ezRequestTrame b = ezRequestBuilder.BuildSetRequest(ezDicoPeriph.e_RoueSTM, 5, 22, 1, new byte[] { 9 }, true);
        Assert.Equal(0x41, a.cmd);
        Assert.Equal(0x42, b.cmd);
        // The session counter rises by one from one built frame to the next.
        Assert.Equal(System.BitConverter.ToUInt32(a.data, 0) + 1, System.BitConverter.ToUInt32(b.data, 0));
        Assert.Equal("0205001609", Hex(b.data.Skip(4).ToArray()));
        byte[] frame = b.toBytes();
        // The length byte 9 counts the 4 counter bytes plus the 5 payload bytes.
        Assert.Equal(9, frame[1]);
        Assert.Equal((byte)(frame.Skip(1).Take(frame.Length - 2).Sum(x => x)), frame[frame.Length - 1]);
    }

    [Fact]
    public void DecodeAckChecksCommandHeaderKeyAndLength()
    {
        foreach (bool session in new[] { false, true })
        {
            ezRequestTrame read = ezRequestBuilder.BuildGetRequest(ezDicoPeriph.e_RoueSTM, 5, 22, 2, session);
            // A reply is accepted only if its command is the request's command with 0x80 set, its
            // header matches and its value length matches. A short value, another command, null,
            // or a reply to another sub-index is each refused.
            Assert.True(ezRequestBuilder.DecodeAck(read, Reply(read, (byte)(read.cmd | 0x80), 2), session));
            Assert.False(ezRequestBuilder.DecodeAck(read, Reply(read, (byte)(read.cmd | 0x80), 1), session));
            Assert.False(ezRequestBuilder.DecodeAck(read, Reply(read, 0x7F, 2), session));
            Assert.False(ezRequestBuilder.DecodeAck(read, null, session));

            ezRequestTrame other = ezRequestBuilder.BuildGetRequest(ezDicoPeriph.e_RoueSTM, 5, 23, 2, session);
            Assert.False(ezRequestBuilder.DecodeAck(read, Reply(other, (byte)(read.cmd | 0x80), 2), session));
        }
        ezRequestTrame first = ezRequestBuilder.BuildSaveUserFlash(ezDicoPeriph.e_CmdMSP, true);
        ezRequestTrame second = ezRequestBuilder.BuildSaveUserFlash(ezDicoPeriph.e_CmdMSP, true);
        Assert.True(ezRequestBuilder.DecodeAck(first, new ezRequestTrame(0xC4, first.data), true));
        // The second build carries a later counter, so its data no longer matches the first
        // request and the reply is refused.
        Assert.False(ezRequestBuilder.DecodeAck(first, new ezRequestTrame(0xC4, second.data), true));
    }
}
