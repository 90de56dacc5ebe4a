using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using RENVOLOR.Integrity;

/// <summary>
/// The keys RENVOLOR accepts for updates: the integrity key embedded in this assembly plus the ones embedded under update-keys/, minus what
/// the embedded revoked.txt withdraws.
/// </summary>
internal sealed class UpdateTrust
{
    /// <summary>Public-key PEM → key id (16 hex digits, lowercase: the first half of sha256 over the DER of the key in the PEM).</summary>
    public UpdateTrust(IEnumerable<byte[]> publicKeysPem, IEnumerable<string>? revokedKeyIds = null)
    {
        // PEMs whose body is not base64 are dropped; two copies of the same key collapse into one
        // entry.
        var keys = new Dictionary<string, byte[]>(StringComparer.Ordinal);
        foreach (var key in publicKeysPem)
            if (KeyIdOf(key) is { } id) keys[id] = key;
        Keys = keys;
        Revoked = new HashSet<string>(revokedKeyIds ?? [], StringComparer.Ordinal);
    }

    /// <summary>What is embedded in this assembly (the integrity key and the keys under update-keys/).</summary>
    public static UpdateTrust Embedded => EmbeddedTrust.Value;
    /// <summary>
    /// Lazy reads the embedded resources only once, even when several threads ask at the same time.
    /// </summary>
    private static readonly Lazy<UpdateTrust> EmbeddedTrust = new(LoadEmbedded);

    public IReadOnlyDictionary<string, byte[]> Keys { get; }
    public IReadOnlySet<string> Revoked { get; }

    /// <summary>The key id of a PEM key (null when it isn't one). Both sides compute it, so a manifest can name the key without containing it.</summary>
    public static string? KeyIdOf(byte[] publicKeyPem)
    {
        try
        {
            var text = Encoding.ASCII.GetString(publicKeyPem);
            // Armor lines starting with ----- and all whitespace are dropped; the rest must be
            // base64.
            var der = Convert.FromBase64String(string.Concat(text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("-----", StringComparison.Ordinal))));
            // 32 hash bytes give 64 hex digits; the first 16 are the id.
            return Convert.ToHexString(SHA256.HashData(der)).ToLowerInvariant()[..16];
        }
        catch (FormatException) { return null; }
    }

    /// <summary>
    /// Checks a manifest against its <c>.sig</c> file: the key must be accepted (embedded and not revoked), and the signature over the manifest bytes must
    /// check out against that key. The message (null on success) is for the update log.
    /// </summary>
    public string? CheckSignature(byte[] manifest, byte[] signatureFile)
    {
        if (signatureFile is null || signatureFile.Length == 0) return "the update manifest has no signature";
        string keyId;
        byte[] signature;
        try
        {
            using var document = System.Text.Json.JsonDocument.Parse(signatureFile);
            var root = document.RootElement;
            // A non-integer version or a non-string algorithm throws, which is caught below.
            if (root.ValueKind != System.Text.Json.JsonValueKind.Object
                || !root.TryGetProperty("schemaVersion", out var version) || version.ValueKind != System.Text.Json.JsonValueKind.Number || version.GetInt32() != 1
                || !root.TryGetProperty("algorithm", out var algorithm) || algorithm.GetString() != "Ed25519"
                || !root.TryGetProperty("keyId", out var keyIdElement) || keyIdElement.ValueKind != System.Text.Json.JsonValueKind.String
                || !root.TryGetProperty("signature", out var signatureElement) || signatureElement.ValueKind != System.Text.Json.JsonValueKind.String)
                return "the signature file has an unknown format";
            keyId = keyIdElement.GetString()!;
            signature = Convert.FromBase64String(signatureElement.GetString()!);
        }
        catch (Exception ex) when (ex is System.Text.Json.JsonException or FormatException or InvalidOperationException)
        {
            return "the signature file can't be read";
        }
        // An Ed25519 signature is always 64 bytes; 16 is the length KeyIdOf produces.
        if (signature.Length != 64 || keyId is not { Length: 16 }) return "the signature file has an unknown format";
        // Revocation is checked first, so a withdrawn key is refused even while it is still
        // embedded.
        if (Revoked.Contains(keyId)) return "the update is signed with a withdrawn key (" + keyId + ")";
        // Keys are looked up by ordinal comparison, and their ids are lowercase, so an uppercase
        // keyId counts as unknown.
        if (!Keys.TryGetValue(keyId, out var key)) return "the update is signed with an unknown key (" + keyId + ")";
        return IntegrityVerifier.VerifySignature(manifest, signature, key) ? null : "the update manifest's signature is invalid (the manifest was changed)";
    }

    /// <summary>Collects the accepted signing keys and the withdrawn ones.</summary>
    private static UpdateTrust LoadEmbedded()
    {
        var keys = new List<byte[]>();
        // The integrity key is accepted for updates as well.
        if (IntegrityVerifier.LoadEmbeddedPublicKeyPem() is { } own) keys.Add(own);
        var revoked = new List<string>();
        var assembly = typeof(UpdateTrust).Assembly;
        foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("update-keys/", StringComparison.Ordinal)))
        {
            using var resource = assembly.GetManifestResourceStream(name)!;
            using var bytes = new MemoryStream();
            resource.CopyTo(bytes);
            if (name.EndsWith(".pem", StringComparison.OrdinalIgnoreCase)) keys.Add(bytes.ToArray());
            else if (name.EndsWith("revoked.txt", StringComparison.OrdinalIgnoreCase))
                revoked.AddRange(Encoding.UTF8.GetString(bytes.ToArray()).Split('\n').Select(l => l.Split('#')[0].Trim().ToLowerInvariant()).Where(l => l.Length == 16));
        }
        return new UpdateTrust(keys, revoked);
    }
}
