/*
 * Sends Web Push notifications. SendAsync encrypts a JSON payload for one subscription with the
 * aes128gcm content encoding and signs a VAPID token with the server's P-256 key pair. It posts
 * both to the subscription endpoint and reports whether delivery worked and whether the
 * subscription should be dropped. Keys travel as unpadded base64url strings, in the form
 * GenerateVapidKeyPair produces.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.EventAlerts;

/// <summary>RFC 8291/8292-compatible Web Push builder for strict aes128gcm endpoints.</summary>
public static class WebPushCrypto
{
    private const int RecordSize = 4096;

    /// <summary>
    /// Returns the public key as a 65-byte uncompressed point (87 base64url characters) and the
    /// private scalar as raw bytes (43 characters for 32 bytes).
    /// </summary>
    public static (string PublicKey, string PrivateKey) GenerateVapidKeyPair()
    {
        using ECDsa ecdsa = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        ECParameters p = ecdsa.ExportParameters(includePrivateParameters: true);
        return (
            ToBase64Url(EncodeUncompressedPoint(p.Q)),
            ToBase64Url(p.D!)
        );
    }

    public static string CreateVapidAuthorizationHeader(
        Uri endpoint,
        string subject,
        string publicKeyBase64Url,
        string privateKeyBase64Url,
        DateTimeOffset utcNow)
    {
        // The audience is the endpoint's origin only: path and query are dropped, and Authority
        // keeps a port only when it is not the scheme's default.
        string aud = $"{endpoint.Scheme}://{endpoint.Authority}";
        string header = JsonSerializer.Serialize(new { typ = "JWT", alg = "ES256" });
        // The token expires 12 hours after utcNow, in Unix seconds. A blank subject falls back to
        // a fixed mailto contact; any other subject is trimmed.
        string claims = JsonSerializer.Serialize(
            new
            {
                aud,
                exp = utcNow.AddHours(12).ToUnixTimeSeconds(),
                sub = string.IsNullOrWhiteSpace(subject) ? "mailto:admin@push-sender.example" : subject.Trim()
            });

        string unsigned = ToBase64Url(Encoding.UTF8.GetBytes(header)) + "." + ToBase64Url(Encoding.UTF8.GetBytes(claims));
        byte[] publicKey = FromBase64Url(publicKeyBase64Url);
        byte[] privateKey = FromBase64Url(privateKeyBase64Url);
        using var ecdsa = ECDsa.Create(new ECParameters
        {
            Curve = ECCurve.NamedCurves.nistP256,
            Q = DecodeUncompressedPoint(publicKey),
            D = privateKey
        });
        // ES256 needs the fixed 64-byte r||s form rather than the DER encoding; 64 bytes become 86
        // base64url characters.
        byte[] signature = ecdsa.SignData(
            Encoding.ASCII.GetBytes(unsigned),
            HashAlgorithmName.SHA256,
            DSASignatureFormat.IeeeP1363FixedFieldConcatenation);
        string jwt = unsigned + "." + ToBase64Url(signature);
        return "vapid t=" + jwt + ", k=" + publicKeyBase64Url;
    }

    /// <summary>
    /// A fresh random salt and a fresh sender key pair are made on every call, so the same payload
    /// never encrypts to the same bytes twice.
    /// </summary>
    public static byte[] EncryptPayloadAes128Gcm(
        ReadOnlySpan<byte> payloadUtf8,
        string p256dhBase64Url,
        string authBase64Url)
    {
        byte[] uaPublic = FromBase64Url(p256dhBase64Url);
        byte[] authSecret = FromBase64Url(authBase64Url);
        byte[] salt = RandomNumberGenerator.GetBytes(16);
        using ECDiffieHellman sender = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
        byte[] serverPublic = EncodeUncompressedPoint(sender.ExportParameters(includePrivateParameters: false).Q);
        using ECDiffieHellman receiver = ECDiffieHellman.Create(new ECParameters
        {
            Curve = ECCurve.NamedCurves.nistP256,
            Q = DecodeUncompressedPoint(uaPublic)
        });
        byte[] sharedSecret = sender.DeriveRawSecretAgreement(receiver.PublicKey);
        // The key info is the label, then the subscriber's public key, then the sender's; swapping
        // the two keys would derive a key the receiver cannot match.
        byte[] infoPrefix = "WebPush: info\0"u8.ToArray();
        byte[] keyInfo = new byte[infoPrefix.Length + uaPublic.Length + serverPublic.Length];
        infoPrefix.CopyTo(keyInfo, 0);
        uaPublic.CopyTo(keyInfo, infoPrefix.Length);
        serverPublic.CopyTo(keyInfo, infoPrefix.Length + uaPublic.Length);
        // The auth secret salts the first HKDF step, which yields a 32-byte key; the random salt
        // then derives a 16-byte AES key and a 12-byte nonce from that key.
        byte[] prk = HKDF.DeriveKey(HashAlgorithmName.SHA256, sharedSecret, 32, authSecret, keyInfo);
        byte[] cek = HKDF.DeriveKey(HashAlgorithmName.SHA256, prk, 16, salt, "Content-Encoding: aes128gcm\0"u8.ToArray());
        byte[] nonce = HKDF.DeriveKey(HashAlgorithmName.SHA256, prk, 12, salt, "Content-Encoding: nonce\0"u8.ToArray());
        // A trailing delimiter byte of 2 marks this as the final record with no padding, so a
        // 100-byte payload encrypts as 101 bytes.
        byte[] plaintext = new byte[payloadUtf8.Length + 1];
        payloadUtf8.CopyTo(plaintext);
        plaintext[^1] = 2;
        byte[] ciphertext = new byte[plaintext.Length];
        byte[] tag = new byte[16];
        using (var gcm = new AesGcm(cek, 16))
            gcm.Encrypt(nonce, plaintext, ciphertext, tag);

        // The header is 16 salt bytes, 4 record-size bytes, 1 key-length byte and the 65-byte
        // sender key, 86 bytes in all; a 100-byte payload yields 86 + 101 + 16 = 203 bytes. The
        // record-size bytes are big-endian 0x00001000, that is 4096, matching RecordSize.
        int headerLength = 16 + 4 + 1 + serverPublic.Length;
        byte[] body = new byte[headerLength + ciphertext.Length + tag.Length];
        salt.CopyTo(body, 0);
        body[16] = 0;
        body[17] = 0;
        body[18] = 16;
        body[19] = 0;
        body[20] = (byte)serverPublic.Length;
        serverPublic.CopyTo(body, 21);
        ciphertext.CopyTo(body, headerLength);
        tag.CopyTo(body, headerLength + ciphertext.Length);
        return body;
    }

    public static async Task<(bool Success, bool ShouldDelete)> SendAsync(
        HttpClient http,
        EventAlertSubscription subscription,
        string payloadJson,
        string subject,
        string publicKey,
        string privateKey,
        CancellationToken cancellationToken)
    {
        // An endpoint that does not parse as an absolute URI is reported as failed and deletable,
        // without sending any request.
        if (!Uri.TryCreate(subscription.Endpoint, UriKind.Absolute, out var endpoint))
            return (false, true);

        byte[] body = EncryptPayloadAes128Gcm(Encoding.UTF8.GetBytes(payloadJson), subscription.P256dh, subscription.Auth);
        string authorization = CreateVapidAuthorizationHeader(endpoint, subject, publicKey, privateKey, DateTimeOffset.UtcNow);
        using var req = new HttpRequestMessage(HttpMethod.Post, endpoint);
        req.Headers.TryAddWithoutValidation("Authorization", authorization);
        req.Headers.TryAddWithoutValidation("TTL", "300");
        req.Content = new ByteArrayContent(body);
        req.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
        req.Content.Headers.ContentEncoding.Add("aes128gcm");
        using var response = await http.SendAsync(req, cancellationToken).ConfigureAwait(false);
        if (response.IsSuccessStatusCode)
            return (true, false);

        // Only 404 and 410 mark the subscription for deletion; other failures, such as 429 or
        // server errors, return false for both values.
        bool deleteSubscription = response.StatusCode is System.Net.HttpStatusCode.Gone or System.Net.HttpStatusCode.NotFound;
        return (false, deleteSubscription);
    }

    public static string ToBase64Url(ReadOnlySpan<byte> bytes)
        => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>
    /// Restores padding from the length: a 43-character key has remainder 3, gains one "=", and
    /// decodes to 32 bytes. A remainder of 1 is not valid base64, and Convert throws
    /// FormatException.
    /// </summary>
    public static byte[] FromBase64Url(string base64Url)
    {
        string base64 = base64Url.Replace('-', '+').Replace('_', '/');
        switch (base64.Length % 4)
        {
            case 2: base64 += "=="; break;
            case 3: base64 += "="; break;
        }
        return Convert.FromBase64String(base64);
    }

    /// <summary>
    /// Writes the 4 prefix, then X and Y right-aligned in 32-byte slots, so a coordinate exported
    /// shorter than 32 bytes is left-padded with zeros.
    /// </summary>
    private static byte[] EncodeUncompressedPoint(ECPoint q)
    {
        byte[] buffer = new byte[65];
        buffer[0] = 4;
        byte[] x = q.X!;
        byte[] y = q.Y!;
        Array.Copy(x, 0, buffer, 1 + (32 - x.Length), x.Length);
        Array.Copy(y, 0, buffer, 33 + (32 - y.Length), y.Length);
        return buffer;
    }

    /// <summary>
    /// Accepts only the 65-byte form starting with 4, so a 33-byte compressed point is rejected.
    /// </summary>
    private static ECPoint DecodeUncompressedPoint(byte[] bytes)
    {
        if (bytes.Length != 65 || bytes[0] != 4)
            throw new CryptographicException("Expected 65-byte uncompressed P-256 EC point.");
        return new ECPoint { X = bytes[1..33], Y = bytes[33..65] };
    }
}
