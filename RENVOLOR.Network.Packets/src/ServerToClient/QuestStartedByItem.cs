/*
 * Maps a twelve-byte message that carries a quest index onto a buffer the caller supplies. The
 * public constructor stamps type 193, code 246 and sub-code 4. The implicit cast from Memory<byte>
 * skips that header write, so received bytes can be read as they are.
 */
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct QuestStartedByItem
{
    private readonly Memory<byte> _data;

    public QuestStartedByItem(Memory<byte> data) : this(data, true) { }

    private QuestStartedByItem(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var headerData = Header;
            headerData.Type = HeaderType;
            headerData.Code = Code;
            headerData.Length = (byte)Math.Min(data.Length, Length);
            headerData.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 246;
    public static byte SubCode => 4;
    public static int Length => 12;

    public C1HeaderWithSubCode Header => new(_data);

    public uint QuestIndex
    {
        // The quest index is the little-endian uint in bytes 8 to 11. This struct does not expose
        // bytes 4 to 7, so they keep whatever the buffer holds.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Span[8..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Span[8..], value);
    }


    public static implicit operator QuestStartedByItem(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(QuestStartedByItem packet) => packet._data;
}
