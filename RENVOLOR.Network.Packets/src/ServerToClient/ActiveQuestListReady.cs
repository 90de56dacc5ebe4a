/*
 * Lays out a four-byte server-to-client message that has only a C1 header with sub-code, over a
 * buffer the caller owns. The public constructor writes type 193, code 246, sub-code 32 and the
 * length. The implicit cast from Memory<byte> wraps bytes that were already received and does not
 * rewrite them.
 */
namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct ActiveQuestListReady
{
    private readonly Memory<byte> _data;

    public ActiveQuestListReady(Memory<byte> data) : this(data, true) { }

    private ActiveQuestListReady(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var headerData = Header;
            headerData.Type = HeaderType;
            headerData.Code = Code;
            // The length is clamped to the buffer size: a 3-byte buffer records 3, and an 8-byte
            // buffer still records 4.
            headerData.Length = (byte)Math.Min(data.Length, Length);
            headerData.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 246;
    public static byte SubCode => 32;
    public static int Length => 4;

    public C1HeaderWithSubCode Header => new(_data);


    public static implicit operator ActiveQuestListReady(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(ActiveQuestListReady packet) => packet._data;
}
