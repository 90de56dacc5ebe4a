/*
 * Variable-length action packet: the header, one action byte at index 4 (only ClaimRewards = 1 is
 * named) and UTF-8 argument text from index 5 to the end of the buffer. GetRequiredSize gives the
 * buffer size to allocate, because the public constructor writes the buffer length into the
 * header.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: Top 10 Race action (subcode 25).
public readonly struct RenvolorTopRacesAction
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 25;

    private readonly Memory<byte> _data;

    public RenvolorTopRacesAction(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorTopRacesAction(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The byte cast limits the packet to 255 bytes; the length covers the whole buffer,
            // argument area included.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorTopRacesActionType Action
    {
        get => (RenvolorTopRacesActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public string Argument
    {
        get => _data.Span.ExtractString(5, _data.Length - 5,
            System.Text.Encoding.UTF8);
        // The writable area is only the bytes from offset 5 to the end of the buffer.
        set => _data.Slice(5).Span.WriteString(value, System.Text.Encoding.UTF8);
    }

    public static implicit operator RenvolorTopRacesAction(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorTopRacesAction packet) =>
        packet._data;

    public static int GetRequiredSize(string content) =>
        System.Text.Encoding.UTF8.GetByteCount(content) +
        sizeof(byte) + 5;

    public static int GetRequiredSize(int contentLength) =>
        contentLength + sizeof(byte) + 5;

    public enum RenvolorTopRacesActionType
    {
        ClaimRewards = 1,
    }
}
