using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.OpenSsl;

namespace RENVOLOR.Integrity;

/// <summary>
/// SignatureInvalid and ManifestInvalid always refuse startup, and FileMismatch refuses unless
/// mismatches are allowed. Ok and Unsigned never refuse.
/// </summary>
public enum IntegrityStatus
{
    /// <summary>The manifest and signature verify; every listed file matches.</summary>
    Ok,
    /// <summary>No manifest or no signature: a development/unsigned build. Not an alert.</summary>
    Unsigned,
    /// <summary>The manifest or signature does not verify against the trusted key.</summary>
    SignatureInvalid,
    /// <summary>The manifest could not be parsed.</summary>
    ManifestInvalid,
    /// <summary>The manifest verifies but files differ or are missing.</summary>
    FileMismatch,
    /// <summary>The program that hosts the game (its shell) is missing from the install.</summary>
    ShellMissing,
    /// <summary>The installed build has been changed: its files no longer match what was shipped.</summary>
    Tampered,
    /// <summary>The store of keys the build verifies against is missing.</summary>
    KeyStoreMissing,
}

/// <param name="MismatchedFiles">Relative paths that failed (changed or missing), when any.</param>
public sealed record IntegrityResult(IntegrityStatus Status, string Message, IReadOnlyList<string> MismatchedFiles)
{
    /// <summary>Whether startup should be refused: a signed manifest that fails to verify, or a
    /// mismatch unless mismatches are allowed.</summary>
    public bool ShouldRefuseStartup(bool allowOnMismatch) =>
        Status switch
        {
            IntegrityStatus.SignatureInvalid or IntegrityStatus.ManifestInvalid => true,
            IntegrityStatus.FileMismatch => !allowOnMismatch,
            _ => false,
        };
}

/// <summary>
/// Sha256 is compared case-insensitively with the lowercase hex digest of the file, so hex in
/// either case matches.
/// </summary>
public sealed record IntegrityManifestEntry(string Path, string Sha256);

/// <summary>
/// Verifies the signed build manifest against a public key embedded in this assembly.
/// A development build with no signed manifest reports
/// <see cref="IntegrityStatus.Unsigned"/> rather than failing.
/// </summary>
public static class IntegrityVerifier
{
    public const string ManifestFileName = "RENVOLOR.integrity.json";
    public const string SignatureFileName = "RENVOLOR.integrity.sig";
    private const string EmbeddedPublicKeyResourceSuffix = "integrity-pub.pem";

    /// <summary>The fork's Ed25519 public key embedded in this assembly, or null when
    /// no key is embedded.</summary>
    public static byte[]? LoadEmbeddedPublicKeyPem() =>
        LoadEmbeddedPem(EmbeddedPublicKeyResourceSuffix);

    /// <summary>The player-licence key, or null.</summary>
    public static byte[]? LoadEmbeddedLicenceKeyPem() =>
        LoadEmbeddedPem("licence-pub.pem");

    /// <summary>The legacy build key, or null if not embedded.</summary>
    public static byte[]? LoadEmbeddedLegacyBuildKeyPem() =>
        LoadEmbeddedPem("legacy-build-pub.pem");

    /// <summary>
    /// Verify the signed manifest in <paramref name="manifestDir"/> against the files
    /// under <paramref name="contentRoot"/>, using the given (trusted) public key.
    /// </summary>
    public static IntegrityResult VerifyFolder(string manifestDir, string contentRoot, byte[] publicKeyPem)
    {
        var manifestPath = Path.Combine(manifestDir, ManifestFileName);
        var signaturePath = Path.Combine(manifestDir, SignatureFileName);
        var manifestBytes = File.Exists(manifestPath) ? File.ReadAllBytes(manifestPath) : null;
        byte[]? signature = null;
        if (File.Exists(signaturePath))
        {
            try
            {
                // Surrounding whitespace such as a trailing newline is trimmed before decoding. A
                // signature file that isn't valid Base64 counts as no signature, so the build
                // reports Unsigned rather than SignatureInvalid.
                signature = Convert.FromBase64String(File.ReadAllText(signaturePath).Trim());
            }
            catch (FormatException)
            {
                signature = null;
            }
        }
        return Verify(manifestBytes, signature, publicKeyPem, path =>
        {
            // Manifest paths are resolved under contentRoot. A file that doesn't exist gives null,
            // which Verify reports as missing.
            var full = Path.GetFullPath(Path.Combine(contentRoot, path));
            return File.Exists(full) ? File.ReadAllBytes(full) : null;
        });
    }

    /// <summary>Verify a manifest's bytes and signature, hashing each listed file (via
    /// <paramref name="readFile"/>) against the manifest. The pure, testable core.</summary>
    public static IntegrityResult Verify(byte[]? manifestBytes, byte[]? signature, byte[] publicKeyPem,
        Func<string, byte[]?> readFile)
    {
        // An absent or empty manifest or signature is checked first, so a development build is
        // reported as Unsigned and never as SignatureInvalid.
        if (manifestBytes is null || manifestBytes.Length == 0 ||
            signature is null || signature.Length == 0)
        {
            return new IntegrityResult(IntegrityStatus.Unsigned,
                "RENVOLOR integrity: no signed manifest found (unsigned/development build).",
                Array.Empty<string>());
        }
        // The signature covers the raw manifest bytes, so it is checked before parsing. Any byte
        // change, even whitespace, fails here.
        if (!VerifySignature(manifestBytes, signature, publicKeyPem))
        {
            return new IntegrityResult(IntegrityStatus.SignatureInvalid,
                "RENVOLOR integrity: the manifest signature is INVALID — the manifest or signature was altered.",
                Array.Empty<string>());
        }
        IReadOnlyList<IntegrityManifestEntry> list;
        string buildStamp;
        try
        {
            (buildStamp, list) = ParseManifest(manifestBytes);
        }
        catch (JsonException)
        {
            return new IntegrityResult(IntegrityStatus.ManifestInvalid,
                "RENVOLOR integrity: the manifest could not be parsed.", Array.Empty<string>());
        }

        var mismatches = new List<string>();
        // Every entry is checked instead of stopping at the first failure, so the result lists all
        // missing and changed files.
        foreach (var entry in list)
        {
            var bytes = readFile(entry.Path);
            if (bytes is null)
            {
                mismatches.Add(entry.Path + " (missing)");
                continue;
            }
            var hash = Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();
            if (!string.Equals(hash, entry.Sha256, StringComparison.OrdinalIgnoreCase))
            {
                mismatches.Add(entry.Path + " (changed)");
            }
        }
        if (mismatches.Count > 0)
        {
            return new IntegrityResult(IntegrityStatus.FileMismatch,
                $"RENVOLOR integrity: {mismatches.Count} file(s) do not match the signed manifest ({buildStamp}).",
                mismatches);
        }
        return new IntegrityResult(IntegrityStatus.Ok,
            $"RENVOLOR integrity: verified {list.Count} file(s) against the signed manifest ({buildStamp}).",
            Array.Empty<string>());
    }

    /// <summary>Ed25519-verify a signature over a message with a PEM public key.</summary>
    public static bool VerifySignature(byte[] message, byte[] signature, byte[] publicKeyPem)
    {
        try
        {
            using var reader = new StringReader(Encoding.UTF8.GetString(publicKeyPem));
            // A PEM that holds no object, or anything other than an Ed25519 public key, returns
            // false instead of throwing.
            if (new PemReader(reader).ReadObject() is not Ed25519PublicKeyParameters key) return false;
            var verifier = new Ed25519Signer();
            verifier.Init(false, key);
            verifier.BlockUpdate(message, 0, message.Length);
            return verifier.VerifySignature(signature);
        }
        catch (Exception ex) when (ex is IOException or FormatException or ArgumentException)
        {
            // Malformed key or PEM data gives false. Exception types not listed here still
            // propagate.
            return false;
        }
    }

    private static (string BuildStamp, IReadOnlyList<IntegrityManifestEntry> Files) ParseManifest(byte[] manifestBytes)
    {
        using var doc = JsonDocument.Parse(manifestBytes);
        var root = doc.RootElement;
        // A missing or null buildStamp becomes empty. It is used only in the result messages.
        var buildStamp = root.TryGetProperty("buildStamp", out var stampElement) ? stampElement.GetString() ?? string.Empty : string.Empty;
        var files = new List<IntegrityManifestEntry>();
        // A missing or non-array files property gives an empty list, so a signed manifest with no
        // files verifies as Ok with zero files.
        if (root.TryGetProperty("files", out var filesElement) && filesElement.ValueKind == JsonValueKind.Array)
        {
            foreach (var element in filesElement.EnumerateArray())
            {
                var path = element.TryGetProperty("path", out var p) ? p.GetString() : null;
                var sha = element.TryGetProperty("sha256", out var s) ? s.GetString() : null;
                // Entries that lack a path or a hash are skipped and are not counted as
                // mismatches.
                if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(sha))
                    files.Add(new IntegrityManifestEntry(path, sha));
            }
        }
        return (buildStamp, files);
    }

    private static byte[]? LoadEmbeddedPem(string suffix)
    {
        var asm = typeof(IntegrityVerifier).Assembly;
        var name = asm.GetManifestResourceNames()
            .FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
        if (name is null) return null;
        using var stream = asm.GetManifestResourceStream(name);
        if (stream is null) return null;
        using var ms = new MemoryStream();
        stream.CopyTo(ms);
        return ms.ToArray();
    }
}
