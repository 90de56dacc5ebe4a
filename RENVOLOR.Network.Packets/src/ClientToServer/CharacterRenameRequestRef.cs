namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 24-byte layout under code 0xF3: OldName and NewName are two 10-byte UTF-8 fields at
/// offsets 4 and 14.
/// </summary>
public readonly ref struct CharacterRenameRequestRef
{
    private readonly Span<byte> _data;

    public CharacterRenameRequestRef(Span<byte> data) : this(data, true) { }

    private CharacterRenameRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A span under 24 bytes records its own length, and the NewName setter then throws on
            // its slice.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF3;

    public static byte SubCode => 0x16;

    public static int Length => 24;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string OldName
    {
        get => _data.ExtractString(4, 10, System.Text.Encoding.UTF8);
        // Each name is limited by its own slice, so writing OldName can never spill into NewName.
        set => _data.Slice(4, 10).WriteString(value, System.Text.Encoding.UTF8);
    }

    public string NewName
    {
        get => _data.ExtractString(14, 10, System.Text.Encoding.UTF8);
        set => _data.Slice(14, 10).WriteString(value, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a CharacterRenameRequest.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this CharacterRenameRequest.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator CharacterRenameRequestRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing CharacterRenameRequest in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(CharacterRenameRequestRef packet) => packet._data;
}
