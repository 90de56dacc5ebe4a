/*
 * Lays out a variable-length server-to-client packet that describes one chat command over a
 * caller-supplied byte span. The packet is a fixed 345-byte block followed by an array of 152-byte
 * parameter records. The public constructor writes the C2 header using the whole span length, so
 * the buffer should be sized with GetRequiredSize before it is built. Wrapping a received span
 * through the implicit conversion leaves its bytes untouched. Each property reads or writes its
 * field in place, and the indexer returns a nested view onto one parameter record.
 */
using System;
using System.Buffers.Binary;
using System.Numerics;
using System.Text;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct AvailableChatCommandRef
{
    private readonly Span<byte> _data;

    public AvailableChatCommandRef(Span<byte> data) : this(data, true) { }

    private AvailableChatCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        // The flag separates building a new packet, which overwrites the header, from viewing
        // existing bytes, which must keep the header they arrived with.
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The header length is the full span length rather than a fixed size, because the
            // number of parameter records varies.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x01;

    public C2HeaderWithSubCodeRef Header => new C2HeaderWithSubCodeRef(_data);

    public byte Index { get => _data[5]; set => _data[5] = value; }
    public byte Count { get => _data[6]; set => _data[6] = value; }
    public CharacterStatus MinimumCharacterStatus { get => (CharacterStatus)_data[7]; set => _data[7] = (byte)value; }
    public byte ParameterCount { get => _data[8]; set => _data[8] = value; }
    /// <summary>
    /// The strings use fixed slots: Command at 9–40, Name at 41–88 and Description at 89–344, so
    /// the parameter array begins at 345.
    /// </summary>
    public string Command { get => _data.ExtractString(9, 32, Encoding.UTF8); set => _data.Slice(9, 32).WriteString(value, Encoding.UTF8); }
    public string Name { get => _data.ExtractString(41, 48, Encoding.UTF8); set => _data.Slice(41, 48).WriteString(value, Encoding.UTF8); }
    public string Description { get => _data.ExtractString(89, 256, Encoding.UTF8); set => _data.Slice(89, 256).WriteString(value, Encoding.UTF8); }

    /// <summary>
    /// Record n starts at 345 + n * 152, so index 2 starts at 649. The slice runs to the end of the
    /// buffer, and the index is not compared with ParameterCount.
    /// </summary>
    public ChatCommandParameterRef this[int index] => new ChatCommandParameterRef(_data[(345 + index * ChatCommandParameterRef.Length)..]);

    public static implicit operator AvailableChatCommandRef(Span<byte> packet) => new AvailableChatCommandRef(packet, false);
    public static implicit operator Span<byte>(AvailableChatCommandRef packet) => packet._data;

    /// <summary>
    /// Example: three parameters need 3 * 152 + 345 = 801 bytes.
    /// </summary>
    public static int GetRequiredSize(int parametersCount) => parametersCount * ChatCommandParameterRef.Length + 345;

    /// <summary>
    /// Layout of one parameter record: required flag at 0, type at 1, strings at 2, 34 and 54,
    /// value reference at 102, range flag at 103, bounds at 104 and 112, and the group name at 120
    /// through 151, which adds up to Length.
    /// </summary>
    public readonly ref struct ChatCommandParameterRef
    {
        private readonly Span<byte> _data;

        public ChatCommandParameterRef(Span<byte> data) => _data = data;

        public static int Length => 152;

        public bool IsRequired
        {
            get => _data.GetBoolean();
            set => _data.SetBoolean(value);
        }

        public ChatCommandParameterType Type { get => (ChatCommandParameterType)_data[1]; set => _data[1] = (byte)value; }
        public string Name { get => _data.ExtractString(2, 32, Encoding.UTF8); set => _data.Slice(2, 32).WriteString(value, Encoding.UTF8); }
        public string ShortName { get => _data.ExtractString(34, 20, Encoding.UTF8); set => _data.Slice(34, 20).WriteString(value, Encoding.UTF8); }

        public string ValidValues
        {
            get => _data.ExtractString(54, 48, Encoding.UTF8);
            set => _data.Slice(54, 48).WriteString(value, Encoding.UTF8);
        }

        public ChatCommandValueReference ValueReference
        {
            get => (ChatCommandValueReference)_data[102];
            set => _data[102] = (byte)value;
        }

        public bool HasRange
        {
            get => _data[103..].GetBoolean();
            set => _data[103..].SetBoolean(value);
        }

        public ulong Minimum
        {
            // Both bounds are 8-byte little-endian values, so Minimum spans offsets 104–111 and
            // Maximum spans 112–119.
            get => BinaryPrimitives.ReadUInt64LittleEndian(_data[104..]);
            set => BinaryPrimitives.WriteUInt64LittleEndian(_data[104..], value);
        }

        public ulong Maximum
        {
            get => BinaryPrimitives.ReadUInt64LittleEndian(_data[112..]);
            set => BinaryPrimitives.WriteUInt64LittleEndian(_data[112..], value);
        }

        public string ValueReferenceGroupWith
        {
            get => _data.ExtractString(120, 32, Encoding.UTF8);
            set => _data.Slice(120, 32).WriteString(value, Encoding.UTF8);
        }
    }
}
