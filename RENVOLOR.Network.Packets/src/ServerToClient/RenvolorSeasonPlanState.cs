/*
 * Carries UTF-8 JSON text after a C2 header with type 194, code 245 and sub-code 63, with the text
 * beginning at byte 5. Outgoing packets are constructed, which writes the header from the buffer
 * size, and then filled through Json. Incoming bytes are wrapped through the implicit cast and
 * left unchanged.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorSeasonPlanState
{
    private readonly Memory<byte> _data;

    public RenvolorSeasonPlanState(Memory<byte> data) : this(data, true) { }

    private RenvolorSeasonPlanState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var headerData = Header;
            headerData.Type = HeaderType;
            headerData.Code = Code;
            headerData.Length = (ushort)data.Length;
            headerData.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 194;
    public static byte Code => 245;
    public static byte SubCode => 63;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorSeasonPlanState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorSeasonPlanState packet) => packet._data;
    /// <summary>
    /// Adds the 5 bytes before the text and one byte after it to the UTF-8 length. A 3-byte text
    /// needs 9 bytes.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
