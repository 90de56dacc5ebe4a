/*
 * Carries JSON in a C2 packet with code 0xF5 and sub-code 0x0C, stored from offset 5 to the end of
 * the span. The public constructor writes the header using the span length, so build the span from
 * GetRequiredSize. The implicit conversion views received bytes without touching the header.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct RenvolorWorldBossesStateRef
{
    private readonly Span<byte> _data;

    public RenvolorWorldBossesStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorWorldBossesStateRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x0C;

    public C2HeaderWithSubCodeRef Header => new C2HeaderWithSubCodeRef(_data);

    public string Json
    {
        // Reading spans offset 5 to the end of the buffer, so the buffer length fixes how much is
        // decoded.
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorWorldBossesStateRef(Span<byte> packet) => new RenvolorWorldBossesStateRef(packet, false);
    public static implicit operator Span<byte>(RenvolorWorldBossesStateRef packet) => packet._data;

    /// <summary>
    /// For 200 bytes of encoded text the size is 200 + 1 + 5 = 206. The int overload skips encoding
    /// and uses the count it is given.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
