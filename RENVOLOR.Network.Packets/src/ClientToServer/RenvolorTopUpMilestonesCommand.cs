using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to request the character's Top-Up milestone state,
/// play back the next milestone's DeltaWay cutscene, or take a previously
/// "Owed" gift after inventory space was freed and a one-shot popup is shown.
/// RENVOLOR USES SUBCODE = 48 FOR THIS PACKET
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorTopUpMilestonesCommand
{
    private readonly Memory<byte> _data;

    /// <summary>
    /// There is no fixed Length; the header length is the whole buffer size, so size the buffer
    /// with GetRequiredSize before constructing.
    /// </summary>
    public RenvolorTopUpMilestonesCommand(Memory<byte> data) : this(data, true) { }

    private RenvolorTopUpMilestonesCommand(Memory<byte> data, bool initialize)
    {
        _data = data;

        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The C1 length field is one byte, so the buffer must stay within 255 bytes.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 48;

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorTopUpMilestonesActionType Action
    {
        get => (RenvolorTopUpMilestonesActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public string Argument
    {
        // Argument runs from byte 5 to the buffer's end, so its room depends on how the buffer was
        // sized.
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorTopUpMilestonesCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorTopUpMilestonesCommand packet) => packet._data;

    /// <summary>
    /// Five bytes of header and action, then the text, then one extra byte: "abc" needs 3 + 1 + 5 =
    /// 9.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;

    public enum RenvolorTopUpMilestonesActionType
    {
        /// <summary>
        /// Server should respond with the character's current milestone index.
        /// Argument is empty.
        /// </summary>
        Request = 0,

        /// <summary>
        /// Server should deliver the next milestone (cutscene + payLoad) to the
        /// character if their delivered-count is behind the latest paid purchase.
        /// Argument is empty.
        /// </summary>
        Claim = 1,

        /// <summary>
        /// Server should take any "Owed" payLoad for the character (sent when
        /// inventory was full at claim time) and deliver it. Argument is empty.
        /// </summary>
        TakeOwed = 2,
    }
}
