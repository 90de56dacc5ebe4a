/*
 * Builds or reads one entry of the chat-command list as a variable-length packet that sits
 * directly on a caller-owned byte buffer. Every property reads or writes a fixed offset in that
 * buffer. The public constructor stamps the C2 header with subcode and the total length. The
 * implicit conversion from Memory<byte> wraps an existing packet without changing it. To build
 * one, size the buffer with GetRequiredSize for the parameter count, construct it, set the fields,
 * then fill each parameter block through the indexer.
 */
using System.Buffers.Binary;
using System.Text;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// A Chat command that the user can use.
/// </summary>
public readonly struct AvailableChatCommand
{
    /// <summary>
    /// Memory&lt;byte&gt; refers to the caller's bytes rather than holding a copy, so every setter
    /// changes the caller's buffer.
    /// </summary>
    private readonly Memory<byte> _data;

    public AvailableChatCommand(Memory<byte> data) : this(data, true) {}
    /// <summary>
    /// Only the public constructor passes true. The conversion operator passes false, so a received
    /// packet keeps its header as it arrived.
    /// </summary>
    private AvailableChatCommand(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The header length is the whole buffer size, so any spare bytes at the end count as
            // packet bytes; the ushort cast keeps only the low 16 bits.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x01;

    public C2HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// The index of this command in the command array.
    /// </summary>
    public byte Index
    {
        get => _data.Span[5];
        set => _data.Span[5] = value;
    }

    /// <summary>
    /// The number of available commands.
    /// </summary>
    public byte Count
    {
        get => _data.Span[6];
        set => _data.Span[6] = value;
    }

    /// <summary>
    /// The minimum character status that the player needs to use this command.
    /// </summary>
    public CharacterStatus MinimumCharacterStatus
    {
        get => (CharacterStatus)_data.Span[7];
        set => _data.Span[7] = (byte)value;
    }

    /// <summary>
    /// The number of parameters for this command.
    /// </summary>
    public byte ParameterCount
    {
        get => _data.Span[8];
        set => _data.Span[8] = value;
    }

    /// <summary>
    /// Command name.
    /// </summary>
    public string Command
    {
        // The fields sit back to back: 9+32 = 41, 41+48 = 89, 89+256 = 345, which is the fixed
        // size used by the indexer and GetRequiredSize. Slicing each setter to its width stops a
        // write from reaching the next field.
        get => _data.Span.ExtractString(9, 32, Encoding.UTF8);
        set => _data.Slice(9, 32).Span.WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Localized command name.
    /// </summary>
    public string Name
    {
        get => _data.Span.ExtractString(41, 48, Encoding.UTF8);
        set => _data.Slice(41, 48).Span.WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Localized command description.
    /// </summary>
    public string Description
    {
        get => _data.Span.ExtractString(89, 256, Encoding.UTF8);
        set => _data.Slice(89, 256).Span.WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Parameter i starts at 345 + i*152, so index 2 starts at byte 649. The slice runs to the
    /// buffer end, and a start past the end throws.
    /// </summary>
    public ChatCommandParameter this[int index] => new (_data.Slice(345 + (index * ChatCommandParameter.Length)));

    public static implicit operator AvailableChatCommand(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(AvailableChatCommand packet) => packet._data;

    /// <summary>
    /// For 3 parameters this gives 3*152 + 345 = 801 bytes.
    /// </summary>
    public static int GetRequiredSize(int parametersCount) => parametersCount * ChatCommandParameter.Length + 345;

    /// <summary>
    /// Its offsets count from the start of its own block, not from the start of the packet.
    /// </summary>
    public readonly struct ChatCommandParameter
    {
        private readonly Memory<byte> _data;

        public ChatCommandParameter(Memory<byte> data) => _data = data;

        /// <summary>
        /// The fields fill 0 to 151 exactly: bytes 0 and 1, Name 2–33, ShortName 34–53, ValidValues
        /// 54–101, bytes 102 and 103, Minimum 104–111, Maximum 112–119, ValueReferenceGroupWith
        /// 120–151.
        /// </summary>
        public static int Length => 152;

        public bool IsRequired
        {
            get => _data.Span.GetBoolean();
            set => _data.Span.SetBoolean(value);
        }

        public ChatCommandParameterType Type
        {
            get => (ChatCommandParameterType)_data.Span[1];
            set => _data.Span[1] = (byte)value;
        }

        public string Name
        {
            get => _data.Span.ExtractString(2, 32, Encoding.UTF8);
            set => _data.Slice(2, 32).Span.WriteString(value, Encoding.UTF8);
        }

        public string ShortName
        {
            get => _data.Span.ExtractString(34, 20, Encoding.UTF8);
            set => _data.Slice(34, 20).Span.WriteString(value, Encoding.UTF8);
        }

        public string ValidValues
        {
            get => _data.Span.ExtractString(54, 48, Encoding.UTF8);
            set => _data.Slice(54, 48).Span.WriteString(value, Encoding.UTF8);
        }

        public ChatCommandValueReference ValueReference
        {
            get => (ChatCommandValueReference)_data.Span[102];
            set => _data.Span[102] = (byte)value;
        }

        public bool HasRange
        {
            get => _data.Span[103..].GetBoolean();
            set => _data.Span[103..].SetBoolean(value);
        }

        public ulong Minimum
        {
            // Minimum and Maximum are read and written little-endian whatever the host byte order.
            get => BinaryPrimitives.ReadUInt64LittleEndian(_data.Span[104..]);
            set => BinaryPrimitives.WriteUInt64LittleEndian(_data.Span[104..], value);
        }

        public ulong Maximum
        {
            get => BinaryPrimitives.ReadUInt64LittleEndian(_data.Span[112..]);
            set => BinaryPrimitives.WriteUInt64LittleEndian(_data.Span[112..], value);
        }

        public string ValueReferenceGroupWith
        {
            get => _data.Span.ExtractString(120, 32, Encoding.UTF8);
            set => _data.Slice(120, 32).Span.WriteString(value, Encoding.UTF8);
        }
    }
}
