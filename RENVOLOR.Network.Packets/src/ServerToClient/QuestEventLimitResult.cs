/*
 * Wraps a five-byte message with one payload byte, Result, at offset 4 right after the header.
 * Building through the constructor writes type 193, code 246, sub-code 0 and the clamped length.
 * Casting from Memory<byte> reads an existing packet and leaves its header alone.
 */
namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct QuestEventLimitResult
{
    private readonly Memory<byte> _data;

    public QuestEventLimitResult(Memory<byte> data) : this(data, true) { }

    private QuestEventLimitResult(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 0;
    public static int Length => 5;

    public C1HeaderWithSubCode Header => new(_data);

    /// <summary>
    /// Reads and writes byte 4 directly in the shared buffer, so a buffer shorter than 5 bytes
    /// throws on access.
    /// </summary>
    public byte Result { get => _data.Span[4]; set => _data.Span[4] = value; }


    public static implicit operator QuestEventLimitResult(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(QuestEventLimitResult packet) => packet._data;
}
