/*
 * Maps a five-byte C1 packet with code 0xAF and sub-code 0x01 onto a span, holding one result byte
 * after the four header bytes. Building through the constructor writes the header, while
 * converting from a span reads the bytes as they are.
 */
using System;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct ChaosCastleEnterResultRef
{
    private readonly Span<byte> _data;

    public ChaosCastleEnterResultRef(Span<byte> data) : this(data, true) { }

    private ChaosCastleEnterResultRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // A buffer longer than 5 bytes still reports 5 in its header.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xAF;

    public static byte SubCode => 0x01;

    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public ChaosCastleEnterResult.EnterResult Result
    {
        // The enum value is stored as a single byte, so only values that fit in one byte survive a
        // round trip.
        get => (ChaosCastleEnterResult.EnterResult)_data[4];
        set => _data[4] = (byte)value;
    }

    public static implicit operator ChaosCastleEnterResultRef(Span<byte> packet) => new ChaosCastleEnterResultRef(packet, false);
    public static implicit operator Span<byte>(ChaosCastleEnterResultRef packet) => packet._data;
}
