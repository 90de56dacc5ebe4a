using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to request a character rename.
/// RENVOLOR USES SUBCODE = 22 FOR THIS PACKET
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct CharacterRenameRequest
{
    private readonly Memory<byte> _data;
    public CharacterRenameRequest(Memory<byte> data) : this(data, true) { }
    private CharacterRenameRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Records the smaller of buffer size and 24, so a larger buffer still reports 24.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }
    
    public static byte HeaderType => 193;
    /// <summary>
    /// Uses code 243, not the 245 shared by most packets in this set.
    /// </summary>
    public static byte Code => 243;
    public static byte SubCode => 22;
    /// <summary>
    /// OldName takes bytes 4 to 13 and NewName bytes 14 to 23, ten UTF-8 bytes each: 4 + 10 + 10 =
    /// 24.
    /// </summary>
    public static int Length => 24;
    
    public C1HeaderWithSubCode Header => new(_data);
    
    /// <summary>
    /// The current name of the character (should be the active character, but can be blank since it should was included for legacy reasons).
    /// </summary>
    public string OldName { get => _data.Span.ExtractString(4, 10, Encoding.UTF8);
        set => _data.Slice(4, 10).Span.WriteString(value, Encoding.UTF8);
    }
    
    /// <summary>
    /// The requested new name of the character.
    /// </summary>
    public string NewName
    {
        get => _data.Span.ExtractString(14, 10, Encoding.UTF8);
        set => _data.Slice(14, 10).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator CharacterRenameRequest(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(CharacterRenameRequest packet) => packet._data;
}
