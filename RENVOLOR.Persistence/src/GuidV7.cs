using System;
using System.Buffers.Binary;

namespace RENVOLOR.Persistence;

/// <summary>
/// RFC 9562 の UUIDv7 形式の <see cref="Guid"/> を生成します。
/// </summary>
public static class GuidV7
{
    /// <summary>
    /// 現在時刻 (<see cref="DateTimeOffset.UtcNow"/>) を基準に新しい v7 Guid を返します。
    /// </summary>
    public static Guid NewGuid()
        => NewGuid(DateTimeOffset.UtcNow);

    /// <summary>
    /// 指定したタイムスタンプを基準に新しい v7 Guid を返します。
    /// </summary>
    public static Guid NewGuid(DateTimeOffset dateTimeOffset)
    {
        // 1. スタック上に18バイトの領域を確保
        Span<byte> buffer = stackalloc byte[16 + 2];

        // The Int64 is written to buffer[0..8]. Its top two bytes fall before tsBytes, so
        // tsBytes[0..6] holds the low 48 bits of the millisecond time.
        Span<byte> tsBytes = buffer[2..];

        // 2. タイムスタンプ部の書き込み (先頭48ビットに Unix 時間 (ms) をビッグエンディアンで)
        var unixTime = dateTimeOffset.ToUnixTimeMilliseconds();
        // The buffer is always 18 bytes, so this write has room for 8 bytes.
        if (!BinaryPrimitives.TryWriteInt64BigEndian(buffer, unixTime))
        {
            throw new InvalidOperationException("Could not convert the timestamp to bytes.");
        }

        // 3. ランダム部の生成 (RandomNumberGenerator.Fill() を使う)
        System.Security.Cryptography.RandomNumberGenerator.Fill(tsBytes[6..]);

        // 4. バージョン4ビットの強制上書き (tsBytes[6] の上位4ビット)
        tsBytes[6] &= 0x0F;
        // Sets the high nibble to 7 (version 7), e.g. 0xA3 becomes 0x73.
        tsBytes[6] |= 0x70;

        // バリアント2ビットの強制上書き (tsBytes[8] の上位2ビットを 10 に)
        tsBytes[8] &= 0x3F;
        tsBytes[8] |= 0x80;

        // 5. Guidへの変換 (ReadOnlySpan<byte> を使用)
        return new Guid(tsBytes, true);	// UUID v7はビッグエンディアン
    }
}
