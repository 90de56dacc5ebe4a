namespace RENVOLOR.Network;

/// <summary>
/// The header of a C1 packet: type byte, a one-byte length, then the code.
/// </summary>
public readonly struct C1Header
{
    private readonly Memory<byte> _data;

    public C1Header(Memory<byte> data) => _data = data;

    public byte Type { get => _data.Span[0]; set => _data.Span[0] = value; }

    public byte Length { get => _data.Span[1]; set => _data.Span[1] = value; }

    public byte Code { get => _data.Span[2]; set => _data.Span[2] = value; }
}

/// <summary>
/// The header of a C1 packet over a span. The members return references, so
/// <c>Header.Type = …</c> writes into the packet even though the header itself is a temporary.
/// </summary>
public readonly ref struct C1HeaderRef
{
    private readonly Span<byte> _data;

    public C1HeaderRef(Span<byte> data) => _data = data;

    public ref byte Type => ref _data[0];

    public ref byte Length => ref _data[1];

    public ref byte Code => ref _data[2];
}
