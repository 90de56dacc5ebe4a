/*
 * Variable-length world boss action with subcode 13: four header bytes, an action byte at index 4
 * and a UTF-8 argument spanning the rest of the buffer. The buffer has to be allocated at its
 * final size before the public constructor runs, since the header length is read from it.
 * GetRequiredSize computes that size.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: RENVOLOR world boss action.
public readonly struct RenvolorWorldBossesAction
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 13;

    private readonly Memory<byte> _data;

    public RenvolorWorldBossesAction(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorWorldBossesAction(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorWorldBossesActionType Action
    {
        get => (RenvolorWorldBossesActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public string Argument
    {
        // The range runs to the end of the buffer, so any bytes after the text are included in
        // what is decoded.
        get => _data.Span.ExtractString(5, _data.Length - 5,
            System.Text.Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, System.Text.Encoding.UTF8);
    }

    public static implicit operator RenvolorWorldBossesAction(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorWorldBossesAction packet) =>
        packet._data;

    /// <summary>
    /// "5" is 1 UTF-8 byte, giving 1 + 1 + 5 = 7.
    /// </summary>
    public static int GetRequiredSize(string content) =>
        System.Text.Encoding.UTF8.GetByteCount(content) +
        sizeof(byte) + 5;

    public static int GetRequiredSize(int contentLength) =>
        contentLength + sizeof(byte) + 5;

    public enum RenvolorWorldBossesActionType
    {
        ClaimRewards = 1,
    }
}
