/*
 * Exercises the packet layer. It checks the two-byte length of a C2 header, whole-packet writing
 * from a Connection into a pipe, and how the receive loop joins split input into packets and stops
 * at a byte it cannot frame.
 */
using System.Buffers;
using System.IO.Pipelines;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ServerToClient;

namespace RENVOLOR.Tests.Network;

public class PacketTests
{
    [Fact]
    public void C2LengthIsWrittenBigEndianAndReadBack()
    {
        // A 300-character argument pushes the size past 255, so the high length byte is non-zero
        // and both length bytes are really tested.
        var buffer = new byte[RenvolorMissionsState.GetRequiredSize(new string('x', 300))];
        var packet = new RenvolorMissionsState(buffer);

        Assert.Equal(buffer.Length, packet.Header.Length);
        // Byte 0 is the C2 type, bytes 1 and 2 are the length with the high byte first, and then
        // come code 0xF5 and the 0x09 that follows it.
        Assert.Equal(new byte[] { 0xC2, (byte)(buffer.Length >> 8), (byte)buffer.Length, 0xF5, 0x09 }, buffer[..5]);
    }

    [Fact]
    public async Task StateSenderWritesOneWholePacketIntoThePipe()
    {
        var input = new Pipe();
        var output = new Pipe();
        var connection = new Connection(input.Reader, output.Writer, null);
        // Non-ASCII letters make the round trip of packet.Json cover more than single-byte
        // characters.
        const string json = "{\"title\":\"Sự kiện\",\"id\":7}";

        await connection.SendRenvolorNewsNoticeAsync(json);

        var result = await output.Reader.ReadAsync();
        var buffer = result.Buffer;
        // TryReadPacket cuts one packet off the front and moves buffer past it; an empty remainder
        // shows that exactly one packet was written.
        Assert.True(Connection.TryReadPacket(ref buffer, out var sequence));
        Assert.True(buffer.IsEmpty);
        RenvolorNewsNoticeRef packet = sequence.ToArray().AsSpan();
        Assert.Equal(0xF5, packet.Header.Code);
        Assert.Equal(0x2A, packet.Header.SubCode);
        Assert.Equal(sequence.Length, packet.Header.Length);
        Assert.Equal(json, packet.Json);
    }

    [Fact]
    public async Task ReceiverJoinsSplitPacketsAndDropsTheConnectionOnAnUnknownHeader()
    {
        var input = new Pipe();
        var connection = new Connection(input.Reader, new Pipe().Writer, null);
        var received = new List<byte[]>();
        connection.PacketReceived += packet => { received.Add(packet.ToArray()); return ValueTask.CompletedTask; };
        var receiving = connection.BeginReceiveAsync();

        // The first write ends early: C1 05 declares 5 bytes but only 4 arrive. The next write
        // adds the missing 01, then a whole 4-byte C1 04 F5 08 packet, then 0x99 where a header
        // type is expected. The trailing 00 00 is never delivered.
        await input.Writer.WriteAsync(new byte[] { 0xC1, 0x05, 0xF5, 0x24 });
        await input.Writer.WriteAsync(new byte[] { 0x01, 0xC1, 0x04, 0xF5, 0x08, 0x99, 0x00, 0x00 });
        // The receive loop ends by itself at the bad byte; the 5 seconds only limit a hang.
        await receiving.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Equal(new[] { new byte[] { 0xC1, 0x05, 0xF5, 0x24, 0x01 }, new byte[] { 0xC1, 0x04, 0xF5, 0x08 } }, received);
        Assert.False(connection.Connected);
    }
}
