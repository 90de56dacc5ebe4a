using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// State of a map event.
/// </summary>
public readonly struct MapEventState
{
    private readonly Memory<byte> _data;

    public MapEventState(Memory<byte> data) : this(data, true) {}
    private MapEventState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)Math.Min(data.Length, Length);
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0x0B;
    /// <summary>
    /// Two body bytes after the header: the enable flag at 3 and the event at 4.
    /// </summary>
    public static int Length => 5;

    public C1Header Header => new (_data);

    /// <summary>
    /// Whether the event is available.
    /// </summary>
    public bool Enable
    {
        get => _data.Span[3..].GetBoolean();
        set => _data.Span[3..].SetBoolean(value);
    }

    /// <summary>
    /// The event for which the state is being sent.
    /// </summary>
    public Events Event
    {
        get => (Events)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public static implicit operator MapEventState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(MapEventState packet) => packet._data;

    /// <summary>
    /// Supported event types.
    /// </summary>
    public enum Events
    {
        /// <summary>
        /// No member is 0, so an all-zero body reads back as an unnamed Events value rather than
        /// either dragon.
        /// </summary>
        RedDragon = 0x1, GoldenDragon = 0x3
    }
}
