using System.Text;

namespace RENVOLOR.Network;

/// <summary>
/// Reads and writes the string and flag fields of packets.
/// </summary>
public static class SpanExtensions
{
    /// <summary>
    /// Reads a string field of at most <paramref name="maxLength"/> bytes from <paramref name="startIndex"/>;
    /// it ends at the first NUL byte or at the end of the field.
    /// </summary>
    public static string ExtractString(this Span<byte> span, int startIndex, int maxLength, Encoding encoding)
    {
        var field = span.Slice(startIndex, maxLength);
        var end = field.IndexOf((byte)0);
        return encoding.GetString(end < 0 ? field : field[..end]);
    }

    /// <summary>
    /// Writes <paramref name="value"/> into the field, cut to the field's size, and zeroes the rest of the
    /// field, so a shorter string is NUL-terminated. A null string writes an empty field.
    /// </summary>
    public static void WriteString(this Span<byte> span, string? value, Encoding encoding)
    {
        var bytes = encoding.GetBytes(value ?? string.Empty);
        var count = Math.Min(bytes.Length, span.Length);
        bytes.AsSpan(0, count).CopyTo(span);
        span[count..].Clear();
    }

    /// <summary>
    /// Reads a flag stored in the first byte of the span.
    /// </summary>
    public static bool GetBoolean(this Span<byte> span) => span[0] != 0;

    /// <summary>
    /// Stores a flag as 1 or 0 in the first byte of the span.
    /// </summary>
    public static void SetBoolean(this Span<byte> span, bool value) => span[0] = value ? (byte)1 : (byte)0;
}
