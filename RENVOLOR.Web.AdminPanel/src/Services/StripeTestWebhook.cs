/*
 * Checks a Stripe-style webhook signature header and offers small helpers for reading JSON strings
 * and checking ID shapes. Verify needs exactly one t= timestamp within five minutes of now. It
 * computes HMAC-SHA256 under the secret over the timestamp, a dot and the raw body, and accepts
 * when any v1= field matches in constant time.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace RENVOLOR.Web.AdminPanel.Services;

internal static class StripeTestWebhook
{
    public static bool Verify(byte[] body, string header, string secret, DateTimeOffset now)
    {
        string[] fields = header.Split(',', StringSplitOptions.TrimEntries);
        string[] times = fields.Where(field => field.StartsWith("t=", StringComparison.Ordinal)).ToArray();
        // NumberStyles.None allows no sign or spaces; for example, with now at 1000, timestamps
        // 700 through 1300 pass.
        if (times.Length != 1
            || !long.TryParse(times[0].AsSpan(2), NumberStyles.None, CultureInfo.InvariantCulture, out long timestamp)
            || timestamp < now.ToUnixTimeSeconds() - 300
            || timestamp > now.ToUnixTimeSeconds() + 300)
            return false;

        byte[] signedPrefix = Encoding.ASCII.GetBytes(times[0][2..] + ".");
        using IncrementalHash hmac = IncrementalHash.CreateHMAC(
            HashAlgorithmName.SHA256,
            Encoding.UTF8.GetBytes(secret));
        hmac.AppendData(signedPrefix);
        hmac.AppendData(body);
        byte[] expected = hmac.GetHashAndReset();
        foreach (string field in fields)
        {
            // Only v1 values of exactly 64 hex digits get decoded, so FromHexString cannot throw
            // here, and other schemes are skipped.
            if (field is null || field.Length != 3 + 64
                || !field.StartsWith("v1=", StringComparison.Ordinal)
                || !field[3..].All(Uri.IsHexDigit))
                continue;
            if (CryptographicOperations.FixedTimeEquals(
                expected,
                Convert.FromHexString(field[3..])))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns empty rather than throwing when the parent is not an object or the property is
    /// missing or not a string.
    /// </summary>
    public static string String(JsonElement parent, string property)
    {
        return parent.ValueKind == JsonValueKind.Object
            && parent.TryGetProperty(property, out var item)
            && item.ValueKind == JsonValueKind.String
            ? item.GetString() ?? string.Empty
            : string.Empty;
    }

    public static bool LooksLikeId(string value, string prefix)
    {
        // Requires at least one ASCII letter or digit after the prefix and at most 150 characters
        // in total.
        return value.Length > prefix.Length
            && value.Length <= 150
            && value.StartsWith(prefix, StringComparison.Ordinal)
            && value[prefix.Length..].All(char.IsAsciiLetterOrDigit);
    }
}
