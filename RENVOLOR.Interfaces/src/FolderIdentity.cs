namespace RENVOLOR.Interfaces;

using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

/// <summary>
/// Identity of a game folder: a persisted install id kept inside this install, combined with the
/// folder path. Only the hash of the two is meant to leave the machine.
/// </summary>
public static class FolderIdentity
{
    public const string InstallIdFileName = "install-id";

    /// <summary>16-hex fingerprint of (installId, folder path). Changing the format would make
    /// every seen folder look unseen.</summary>
    public static string CodeOf(string installId, string folderPath)
    {
        ArgumentNullException.ThrowIfNull(installId);
        ArgumentNullException.ThrowIfNull(folderPath);
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(installId + "|" + folderPath));
        // SHA-256 gives 64 hex chars; the first 16 (8 bytes) are kept, lower-cased.
        return Convert.ToHexString(hash).Substring(0, 16).ToLowerInvariant();
    }

    /// <summary>
    /// The parent folder of the save directory, without trailing separators; upper-cased on Windows.
    /// </summary>
    public static string FolderOf(string saveDirectory)
    {
        // Trailing separators are stripped first, so "/srv/game/save/" and "/srv/game/save" both
        // give "/srv/game".
        var normalized = Path.GetFullPath(saveDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        // At a root GetDirectoryName returns null and the root itself is used.
        var main = Path.GetDirectoryName(normalized) ?? normalized;
        // The length check keeps the Unix root "/" from trimming to empty.
        main = main.Length > 1 ? main.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) : main;
        // Folding case on Windows makes differently cased spellings of one path hash alike.
        return OperatingSystem.IsWindows() ? main.ToUpperInvariant() : main;
    }

    /// <summary>Folder code for an install whose save directory is in hand; creates the install id
    /// when none exists yet.</summary>
    public static string CodeForSaveDirectory(string saveDirectory)
        => CodeOf(ReadOrCreateInstallId(saveDirectory), FolderOf(saveDirectory));

    public static string ReadOrCreateInstallId(string saveDirectory)
    {
        var file = Path.Combine(saveDirectory, InstallIdFileName);
        var existing = TryRead(file);
        if (existing is not null) return existing;
        Directory.CreateDirectory(saveDirectory);
        using var repairLock = SharedStateFile.Lock(file);
        // Re-read under the lock, since another process may have written a valid id after the
        // first check.
        existing = TryRead(file);
        if (existing is not null) return existing;
        // 16 random bytes give 32 hex chars, inside the 16–64 range TryRead accepts.
        var generated = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        // Process id plus a GUID keeps concurrent writers from sharing a temp file.
        var temp = Path.Combine(saveDirectory, InstallIdFileName + "." + Environment.ProcessId + "." + Guid.NewGuid().ToString("N") + ".tmp");
        File.WriteAllText(temp, generated);
        try
        {
            // Overwrite when the lock is held, or when the file present holds no valid id.
            File.Move(temp, file, overwrite: repairLock is not null || (File.Exists(file) && TryRead(file) is null));
            return generated;
        }
        catch (IOException) when (TryRead(file) is { } repaired)
        {
            return repaired;
        }
        finally
        {
            // After a successful move the temp is gone and File.Delete on a missing file does
            // nothing.
            File.Delete(temp);
        }
    }

    /// <summary>Accepts 16-64 ASCII hexadecimal characters after trimming; retries briefly while
    /// the file is in use.</summary>
    private static string? TryRead(string file)
    {
        // Up to 5 attempts 20 ms apart on IOException; on the last attempt IOException is caught
        // below and read as missing.
        for (int attempt = 0; attempt < 5; attempt++)
        {
            try
            {
                if (!File.Exists(file)) return null;
                // These share flags let the read proceed while another process holds or replaces
                // the file.
                using var stream = new FileStream(file, FileMode.Open, FileAccess.Read,
                    FileShare.ReadWrite | FileShare.Delete);
                using var reader = new StreamReader(stream);
                var value = reader.ReadToEnd().Trim();
                if (value is not null && value.Length is >= 16 and <= 64 && value.All(char.IsAsciiHexDigit))
                    return value;
                return null; // present but invalid: never a folder identity
            }
            catch (IOException) when (attempt < 4) { Thread.Sleep(20); }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                // Unreadable right now: treated as missing.
                return null;
            }
        }
        return null;
    }
}
