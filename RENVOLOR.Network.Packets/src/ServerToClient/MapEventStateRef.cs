/*
 * Wraps a five-byte C1 packet with code 0x0B made of an enable flag and an event byte. The public
 * constructor writes the header, while the span conversion keeps the existing bytes.
 */
using System;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct MapEventStateRef
{
    private readonly Span<byte> _data;

    public MapEventStateRef(Span<byte> data) : this(data, true) { }

    private MapEventStateRef(Span<byte> data, bool initialize)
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

    public static int Length => 5;

    public C1HeaderRef Header => new C1HeaderRef(_data);

    /// <summary>
    /// This packet has no sub-code, so the first field sits at offset 3, right after the three
    /// header bytes.
    /// </summary>
    public bool Enable
    {
        get => _data[3..].GetBoolean();
        set => _data[3..].SetBoolean(value);
    }

    public MapEventState.Events Event
    {
        get => (MapEventState.Events)_data[4];
        set => _data[4] = (byte)value;
    }

    public static implicit operator MapEventStateRef(Span<byte> packet) => new MapEventStateRef(packet, false);
    public static implicit operator Span<byte>(MapEventStateRef packet) => packet._data;
}
