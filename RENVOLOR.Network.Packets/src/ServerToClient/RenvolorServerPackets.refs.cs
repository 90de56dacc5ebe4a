using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The VIP state, answering a VIP request (sub-code 37) with the same request id.
/// C2 F5 26: 5-byte header, a 4-byte request id, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorVipStateRef
{
    private readonly Span<byte> _data;

    public RenvolorVipStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorVipStateRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x26;

    public C2HeaderWithSubCodeRef Header => new(_data);

    /// <summary>
    /// The id of the request this answers, little-endian at offset 5.
    /// </summary>
    public uint RequestId
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data[5..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data[5..], value);
    }

    public string? Json
    {
        get => _data.ExtractString(9, _data.Length - 9, Encoding.UTF8);
        set => _data[9..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorVipStateRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorVipStateRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header and request id, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 9;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 9;
}

/// <summary>
/// The gift box state, answering a gift box request (sub-code 39) with the same request id.
/// C2 F5 28: 5-byte header, a 4-byte request id, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorGiftBoxStateRef
{
    private readonly Span<byte> _data;

    public RenvolorGiftBoxStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorGiftBoxStateRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x28;

    public C2HeaderWithSubCodeRef Header => new(_data);

    /// <summary>
    /// The id of the request this answers, little-endian at offset 5.
    /// </summary>
    public uint RequestId
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data[5..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data[5..], value);
    }

    public string? Json
    {
        get => _data.ExtractString(9, _data.Length - 9, Encoding.UTF8);
        set => _data[9..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorGiftBoxStateRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorGiftBoxStateRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header and request id, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 9;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 9;
}

/// <summary>
/// Tells the player of a ban, as JSON; sending it does not close the connection.
/// C2 F5 29: 5-byte header, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorBanNoticeRef
{
    private readonly Span<byte> _data;

    public RenvolorBanNoticeRef(Span<byte> data) : this(data, true) { }

    private RenvolorBanNoticeRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x29;

    public C2HeaderWithSubCodeRef Header => new(_data);

    public string? Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorBanNoticeRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorBanNoticeRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/// <summary>
/// A news notice for the chat box, as JSON.
/// C2 F5 2A: 5-byte header, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorNewsNoticeRef
{
    private readonly Span<byte> _data;

    public RenvolorNewsNoticeRef(Span<byte> data) : this(data, true) { }

    private RenvolorNewsNoticeRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x2A;

    public C2HeaderWithSubCodeRef Header => new(_data);

    public string? Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorNewsNoticeRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorNewsNoticeRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/// <summary>
/// The escrow state, as JSON; twin of <see cref="RenvolorEscrowState"/>.
/// C2 F5 4D: 5-byte header, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorEscrowStateRef
{
    private readonly Span<byte> _data;

    public RenvolorEscrowStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorEscrowStateRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x4D;

    public C2HeaderWithSubCodeRef Header => new(_data);

    public string? Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorEscrowStateRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorEscrowStateRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/// <summary>
/// The vault page state, as JSON; twin of <see cref="RenvolorVaultPageState"/>.
/// C2 F5 4F: 5-byte header, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorVaultPageStateRef
{
    private readonly Span<byte> _data;

    public RenvolorVaultPageStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorVaultPageStateRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x4F;

    public C2HeaderWithSubCodeRef Header => new(_data);

    public string? Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorVaultPageStateRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorVaultPageStateRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/// <summary>
/// The item stack state, answering an item stack command (sub-code 80).
/// C2 F5 51: 5-byte header, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorItemStackStateRef
{
    private readonly Span<byte> _data;

    public RenvolorItemStackStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorItemStackStateRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x51;

    public C2HeaderWithSubCodeRef Header => new(_data);

    public string? Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorItemStackStateRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorItemStackStateRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/// <summary>
/// The arena travel state, answering an arena travel request (sub-code 82).
/// C2 F5 53: 5-byte header, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorArenaTravelStateRef
{
    private readonly Span<byte> _data;

    public RenvolorArenaTravelStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorArenaTravelStateRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x53;

    public C2HeaderWithSubCodeRef Header => new(_data);

    public string? Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorArenaTravelStateRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorArenaTravelStateRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/// <summary>
/// The bug report state, answering a bug report command (sub-code 84).
/// C2 F5 55: 5-byte header, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorBugReportStateRef
{
    private readonly Span<byte> _data;

    public RenvolorBugReportStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorBugReportStateRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x55;

    public C2HeaderWithSubCodeRef Header => new(_data);

    public string? Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorBugReportStateRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorBugReportStateRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/// <summary>
/// The ultimate auto-play policy, as JSON; twin of <see cref="RenvolorUltimateAutoPlayPolicy"/>.
/// C2 F5 57: 5-byte header, then NUL-terminated UTF-8 JSON to the end of the span.
/// </summary>
public readonly ref struct RenvolorUltimateAutoPlayPolicyRef
{
    private readonly Span<byte> _data;

    public RenvolorUltimateAutoPlayPolicyRef(Span<byte> data) : this(data, true) { }

    private RenvolorUltimateAutoPlayPolicyRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x57;

    public C2HeaderWithSubCodeRef Header => new(_data);

    public string? Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorUltimateAutoPlayPolicyRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(RenvolorUltimateAutoPlayPolicyRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes (null counts as empty): header, the JSON and one terminator.
    /// </summary>
    public static int GetRequiredSize(string? content) => Encoding.UTF8.GetByteCount(content ?? string.Empty) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
