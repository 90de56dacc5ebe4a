using System.Security.Cryptography;
using System.Text;

/// <summary>The per-start token that lets the one-shot password command reach RENVOLOR's
/// loopback account endpoints. It rotates on every start and is written to the save
/// folder.</summary>
internal static class HostSetupSecret
{
    public const string FileName = "host-setup.token";
    public const string EnvironmentVariableName = "RENVOLOR_HOST_SETUP_TOKEN";
    public const string HeaderName = "X-RENVOLOR-Host-Token";

    public static string Create(string saveDir)
    {
        // 32 random bytes give 64 lowercase hex characters, which is always header-safe.
        string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
        try
        {
            // Never let the file be the reason the host failed to start.
            Directory.CreateDirectory(saveDir);
            // TryWriteAtomic reports most failures as false, and the catches below take the rest.
            // The token is returned even when the file is missing, so only the CLI is affected.
            WebsiteKeyFile.TryWriteAtomic(Path.Combine(saveDir, FileName), token);
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }

        return token;
    }

    /// <summary>
    /// An empty value on either side never matches, so an empty header cannot satisfy an unset
    /// token.
    /// </summary>
    public static bool Matches(string given, string expected)
        => !string.IsNullOrEmpty(given) && !string.IsNullOrEmpty(expected)
            && CryptographicOperations.FixedTimeEquals(
                Encoding.UTF8.GetBytes(given), Encoding.UTF8.GetBytes(expected));
}
