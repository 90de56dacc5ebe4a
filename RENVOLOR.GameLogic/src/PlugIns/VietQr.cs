using System.Globalization;
using System.Text;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The VietQR static payload (EMVCo), which any Vietnamese bank's app scans to transfer
/// to the specified account, pre-filled with the amount and the message.
/// </summary>
public static class VietQr
{
    /// <summary>
    /// Builds a VietQR static payload to transfer the specified amount to the specified account
    /// at the bank with the specified BIN, pre-filled with the message, e.g. a unique code the
    /// funding service reports back in the bank notification and matches to the transaction.
    /// </summary>
    /// <param name="bin">The BIN of the receiving bank, e.g. 970436 for Vietcombank.</param>
    /// <param name="account">The account number receiving the deposit.</param>
    /// <param name="accountName">The account holder name to assert after the scan.</param>
    /// <param name="amount">The amount to transfer in VND.</param>
    /// <param name="message">The message carried by the transfer, e.g. the funding code.</param>
    public static string BuildPayload(string bin, string account, string accountName, decimal amount, string message)
    {
        // Both must be non-null, since they are trimmed below; the name and message may be null,
        // because SanitizeAscii turns null into an empty string.
        ArgumentNullException.ThrowIfNull(bin);
        ArgumentNullException.ThrowIfNull(account);

        // NAPAS consumer account information: GUID + BIN + account number.
        var consumer = Tlv("00", bin.Trim()) + Tlv("01", account.Trim());
        // The consumer TLV is nested whole inside tag 01, so its two-digit length counts the inner
        // tags and lengths too.
        var merchant = Tlv("00", "A000000727") + Tlv("01", consumer) + Tlv("02", "QRIBFTTA");

        // The amount becomes whole VND, floored and never negative: 12345.9 gives 12345, and -5
        // gives 0. A decimal beyond the long range throws on the cast.
        var value = (long)Math.Max(0m, Math.Floor(amount));

        var payload = new StringBuilder()
            .Append(Tlv("00", "01"))                                     // payload format indicator
            .Append(Tlv("01", value > 0 ? "12" : "11"))                  // static (dynamic when amount)
            .Append(Tlv("38", merchant))
            .Append(Tlv("53", "704"))                                    // VND
            ;
        // Tag 54 is written only for a positive amount. At zero it is left out, so the payer
        // enters the amount.
        if (value > 0)
        {
            payload.Append(Tlv("54", value.ToString(CultureInfo.InvariantCulture)));
        }

        payload.Append(Tlv("58", "VN"));

        // The name and the message are sanitized to satisfy the alphabet of the fields, and
        // then truncated. Vietnamese-specific characters are transliterated.
        var name = Cut(SanitizeAscii(accountName), 25);
        // An empty field is skipped rather than written with length 00.
        if (name.Length > 0)
        {
            payload.Append(Tlv("59", name));
        }

        var purpose = Cut(SanitizeAscii(message), 50);
        // The purpose is nested as tag 08 inside tag 62, capped at 50 characters.
        if (purpose.Length > 0)
        {
            payload.Append(Tlv("62", Tlv("08", purpose)));
        }

        // "6304" is the tag and length of the CRC field itself. It must be in the checksummed
        // text, and the four hex digits then complete the field.
        var body = payload.Append("6304").ToString();
        return body + Crc16CcittFalse(body);
    }

    /// <summary>
    /// Computes the 4-digit hexadecimal CRC16-CCITT (FALSE) checksum of the specified text, the way EMVCo requires it.
    /// </summary>
    public static string Crc16CcittFalse(string text)
    {
        ArgumentNullException.ThrowIfNull(text);

        // The register starts at 0xFFFF with polynomial 0x1021 and no bit reflection.
        var crc = 0xFFFF;
        foreach (var ch in text)
        {
            // Each char is fed as one byte, so the checksum holds only for ASCII text.
            crc ^= ch << 8;
            for (var i = 0; i < 8; i++)
            {
                // The mask keeps the register at 16 bits after each shift.
                crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
        }
        // The result is always four uppercase hex digits, zero-padded: 0x1D0 gives "01D0".
        return crc.ToString("X4", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Removes the diacritics from the specified text and limits the character set to what
    /// VietQR requires in the merchant and additional data fields.
    /// </summary>
    public static string SanitizeAscii(string text)
    {
        // FormD splits accented letters into a base letter plus combining marks, which the loop
        // then drops: "Cà phê" becomes "Ca phe".
        var normalized = (text ?? string.Empty).Normalize(NormalizationForm.FormD);
        var builder = new StringBuilder(normalized.Length);
        var pendingSpace = false;

        foreach (var ch in normalized)
        {
            if (ch is >= '\u0300' and <= '\u036F')
            {
                continue; // combining mark
            }

            var mapped = ch switch
            {
                _ when ch < 32 => ' ',
                '\u0111' => 'd',
                '\u0110' => 'D',
                _ when ch > 126 => ' ',
                _ => ch,
            };

            if (char.IsWhiteSpace(mapped))
            {
                pendingSpace = true;
                continue;
            }

            // Runs of whitespace collapse to one space. A leading space is dropped because the
            // builder is still empty, and a trailing one is never flushed: "  a   b " gives "a b".
            if (pendingSpace && builder.Length > 0)
            {
                builder.Append(' ');
            }

            pendingSpace = false;
            builder.Append(mapped);
        }

        return builder.ToString();
    }

    /// <summary>
    /// The length is written as exactly two digits, so a value must stay under 100 characters for
    /// the layout to parse.
    /// </summary>
    private static string Tlv(string tag, string value) =>
        tag + value.Length.ToString("00", CultureInfo.InvariantCulture) + value;

    /// <summary>
    /// This counts UTF-16 chars; after SanitizeAscii each one is a single byte.
    /// </summary>
    private static string Cut(string text, int length) => text.Length <= length ? text : text[..length];
}
