using System;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

// The vault's PIN: setting, removing it and unlocking the vault with it. No file of the first commit gives them, so
// their codes were chosen (see the README): code F2, as the item move.

/// <summary>
/// Sets the vault's PIN: the PIN in the 10 bytes from offset 4, the account's password (UTF-8) from offset 14 to the end.
/// </summary>
public readonly ref struct VaultPinSetRequestRef
{
    private readonly Span<byte> _data;

    public VaultPinSetRequestRef(Span<byte> data) : this(data, true) { }

    private VaultPinSetRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Size the span with GetRequiredSize: its length becomes the packet length.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0xA0;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string Pin
    {
        get => _data.ExtractString(4, 10, Encoding.UTF8);
        set => _data.Slice(4, 10).WriteString(value, Encoding.UTF8);
    }

    public string Password
    {
        get => _data.ExtractString(14, _data.Length - 14, Encoding.UTF8);
        set => _data[14..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator VaultPinSetRequestRef(Span<byte> packet) => new VaultPinSetRequestRef(packet, false);
    public static implicit operator Span<byte>(VaultPinSetRequestRef packet) => packet._data;

    /// <summary>
    /// Counts the UTF-8 bytes of the password, its terminator and the 14 bytes ahead of it.
    /// </summary>
    public static int GetRequiredSize(string password) => Encoding.UTF8.GetByteCount(password) + 1 + 14;
}

/// <summary>
/// Removes the vault's PIN: the account's password (UTF-8) from offset 4 to the end.
/// </summary>
public readonly ref struct VaultPinRemoveRequestRef
{
    private readonly Span<byte> _data;

    public VaultPinRemoveRequestRef(Span<byte> data) : this(data, true) { }

    private VaultPinRemoveRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Size the span with GetRequiredSize: its length becomes the packet length.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0xA1;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string Password
    {
        get => _data.ExtractString(4, _data.Length - 4, Encoding.UTF8);
        set => _data[4..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator VaultPinRemoveRequestRef(Span<byte> packet) => new VaultPinRemoveRequestRef(packet, false);
    public static implicit operator Span<byte>(VaultPinRemoveRequestRef packet) => packet._data;

    /// <summary>
    /// Counts the UTF-8 bytes of the password, its terminator and the 4 bytes ahead of it.
    /// </summary>
    public static int GetRequiredSize(string password) => Encoding.UTF8.GetByteCount(password) + 1 + 4;
}

/// <summary>
/// Unlocks the vault with its PIN: the PIN in the 10 bytes from offset 4.
/// </summary>
public readonly ref struct VaultUnlockRequestRef
{
    private readonly Span<byte> _data;

    public VaultUnlockRequestRef(Span<byte> data) : this(data, true) { }

    private VaultUnlockRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0xA2;

    public static int Length => 14;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string Pin
    {
        get => _data.ExtractString(4, 10, Encoding.UTF8);
        set => _data.Slice(4, 10).WriteString(value, Encoding.UTF8);
    }

    public static implicit operator VaultUnlockRequestRef(Span<byte> packet) => new VaultUnlockRequestRef(packet, false);
    public static implicit operator Span<byte>(VaultUnlockRequestRef packet) => packet._data;
}
