/*
 * Builds and reads mission action packets whose length depends on the argument text. The action
 * byte and the string share the caller's span, and the header's length byte is copied from the
 * span's size, so sizing with GetRequiredSize before construction ties that length to the
 * argument's encoded size.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Variable-length packet wrapping missions actions.
// Layout: [C1][len][F5][0A][action:1][argument:string]
// The argument runs to the end of the packet.
public readonly ref struct RenvolorMissionsActionRef
{
    private readonly Span<byte> _data;
    public RenvolorMissionsActionRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private RenvolorMissionsActionRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // Spans longer than 255 bytes wrap when cast, so 260 becomes 4.
            Header.Length = (byte)data.Length;
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x0A;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public RenvolorMissionsAction.RenvolorMissionsActionType Action { get => (RenvolorMissionsAction.RenvolorMissionsActionType)_data[0x04]; set => _data[0x04] = (byte)value; }
    /// <summary>
    /// The getter passes every byte from offset 5 to the end to ExtractString, including the spare
    /// byte that GetRequiredSize adds.
    /// </summary>
    public string Argument { get => _data.ExtractString(0x05, _data.Length - 0x05, Encoding.UTF8); set => _data[0x05..].WriteString(value, Encoding.UTF8); }

    public static implicit operator RenvolorMissionsActionRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorMissionsActionRef packet)
        => packet._data;

    /* Helper functions */
    public static int GetRequiredSize(string content)
        => Encoding.UTF8.GetByteCount(content) + sizeof(byte) + 0x05;
    /// <summary>
    /// Takes an already measured byte count; 0 gives 6, which is the header, the action byte and
    /// one spare byte.
    /// </summary>
    public static int GetRequiredSize(int contentLength)
        => contentLength + sizeof(byte) + 0x05;
}
