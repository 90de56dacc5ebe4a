/*
 * Variable-length guild action packet at subcode 0x13, where byte 4 holds the action as an enum
 * value and the remaining bytes hold a UTF-8 argument. The constructor writes the span's full
 * length into the header, so the span is sized first with GetRequiredSize and the fields are set
 * afterwards.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;
public readonly ref struct RenvolorGuildsActionRef
{
    private readonly Span<byte> _data;
    public RenvolorGuildsActionRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private RenvolorGuildsActionRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)data.Length;
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x13;

    public C1HeaderWithSubCodeRef Header => new(_data);
    /// <summary>
    /// The cast does not check that the byte is a defined enum member, so any value from 0 to 255
    /// comes through.
    /// </summary>
    public RenvolorGuildsAction.RenvolorGuildsActionType Action { get => (RenvolorGuildsAction.RenvolorGuildsActionType)_data[0x04]; set => _data[0x04] = (byte)value; }
    public string Argument { get => _data.ExtractString(0x05, _data.Length - 0x05, Encoding.UTF8); set => _data[0x05..].WriteString(value, Encoding.UTF8); }

    public static implicit operator RenvolorGuildsActionRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorGuildsActionRef packet)
        => packet._data;

    /* Helper functions */
    public static int GetRequiredSize(string content)
        => Encoding.UTF8.GetByteCount(content) + sizeof(byte) + 0x05;
    /// <summary>
    /// An argument of 20 UTF-8 bytes gives 20 + 1 + 5 = 26 bytes in total.
    /// </summary>
    public static int GetRequiredSize(int contentLength)
        => contentLength + sizeof(byte) + 0x05;
}
