/*
 * Holds the portal's settings with their defaults, plus the request shapes for signing in with a
 * Google credential and for registering an account.
 */
namespace RENVOLOR;

internal sealed class PortalOptions
{
    /// <summary>The environment variable which points <see cref="GoogleTokenInfoUrl"/> elsewhere (a stand-in, say).</summary>
    public const string GoogleTokenInfoVariableName = "RENVOLOR_GOOGLE_TOKEN_INFO";

    public string ApiBaseUrl { get; set; } = "http://127.0.0.1:8095";
    public string ApiKeyFile { get; set; } = "../save/api-key.txt";
    public string StartingCoinType { get; set; } = "WCoinC";
    public int StartingCoins { get; set; } = 1000;
    public int RegistrationsPerHourPerAddress { get; set; } = 5;
    public int ConnectServerPort { get; set; } = 44406;
    public string GoogleTokenInfoUrl { get; set; } = "https://oauth2.googleapis.com/tokeninfo";
}

/// <summary>
/// Only Credential is non-nullable, so a sign-in request may carry just the credential without a
/// login name or passwords.
/// </summary>
internal sealed record GoogleSignInRequest(
    string Credential,
    string? LoginName,
    string? Password,
    string? NewPassword);

/// <summary>
/// EMail is the only optional field; LoginName and Password are non-nullable strings.
/// </summary>
internal sealed record RegisterRequest(
    string LoginName,
    string Password,
    string? EMail);
