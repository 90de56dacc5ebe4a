/*
 * Represents a four-byte message with only a header: the public constructor writes type 193, code
 * 243, sub-code 37 and the clamped length, and nothing follows the header. The cast from
 * Memory<byte> wraps received bytes without rewriting them, and the cast back returns the same
 * buffer.
 */
namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct SoccerGoal
{
    private readonly Memory<byte> _data;

    public SoccerGoal(Memory<byte> data) : this(data, true) { }

    private SoccerGoal(Memory<byte> data, bool initialize)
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
    public static byte Code => 243;
    public static byte SubCode => 37;
    public static int Length => 4;

    public C1HeaderWithSubCode Header => new(_data);


    public static implicit operator SoccerGoal(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(SoccerGoal packet) => packet._data;
}
