namespace RENVOLOR.Network;

/// <summary>
/// The header of a C1 packet with a sub-code: type byte, a one-byte length, code and sub-code.
/// </summary>
public readonly struct C1HeaderWithSubCode
{
    private readonly Memory<byte> _data;

    public C1HeaderWithSubCode(Memory<byte> data) => _data = data;

    public byte Type { get => _data.Span[0]; set => _data.Span[0] = value; }

    public byte Length { get => _data.Span[1]; set => _data.Span[1] = value; }

    public byte Code { get => _data.Span[2]; set => _data.Span[2] = value; }

    public byte SubCode { get => _data.Span[3]; set => _data.Span[3] = value; }
}

/// <summary>
/// The span twin of <see cref="C1HeaderWithSubCode"/>; its members return references into the packet.
/// </summary>
public readonly ref struct C1HeaderWithSubCodeRef
{
    private readonly Span<byte> _data;

    public C1HeaderWithSubCodeRef(Span<byte> data) => _data = data;

    public ref byte Type => ref _data[0];

    public ref byte Length => ref _data[1];

    public ref byte Code => ref _data[2];

    public ref byte SubCode => ref _data[3];
}
