using System.Buffers.Binary;

namespace RENVOLOR.Network;

/// <summary>
/// The header of a C2 packet with a sub-code: type byte, a big-endian two-byte length, code and sub-code.
/// </summary>
public readonly struct C2HeaderWithSubCode
{
    private readonly Memory<byte> _data;

    public C2HeaderWithSubCode(Memory<byte> data) => _data = data;

    public byte Type { get => _data.Span[0]; set => _data.Span[0] = value; }

    public ushort Length
    {
        get => BinaryPrimitives.ReadUInt16BigEndian(_data.Span[1..]);
        set => BinaryPrimitives.WriteUInt16BigEndian(_data.Span[1..], value);
    }

    public byte Code { get => _data.Span[3]; set => _data.Span[3] = value; }

    public byte SubCode { get => _data.Span[4]; set => _data.Span[4] = value; }
}

/// <summary>
/// The span twin of <see cref="C2HeaderWithSubCode"/>. Type, code and sub-code return references into
/// the packet; the length is two bytes in network order, so it is a property.
/// </summary>
public readonly ref struct C2HeaderWithSubCodeRef
{
    private readonly Span<byte> _data;

    public C2HeaderWithSubCodeRef(Span<byte> data) => _data = data;

    public ref byte Type => ref _data[0];

    public ushort Length
    {
        get => BinaryPrimitives.ReadUInt16BigEndian(_data[1..]);
        set => BinaryPrimitives.WriteUInt16BigEndian(_data[1..], value);
    }

    public ref byte Code => ref _data[3];

    public ref byte SubCode => ref _data[4];
}
