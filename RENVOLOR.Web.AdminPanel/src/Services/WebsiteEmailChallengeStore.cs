/*
 * Keeps one email-change challenge per account as a JSON row keyed by the account id. The row
 * holds the new address encrypted with data protection, plus SHA-256 fingerprints of the salted
 * code, the password hash and the old address. Create makes a random code, stores the challenge in
 * the "sending" state and hands the code back to the caller. Verify returns the new address only
 * for a challenge in the "pending" or "applying" state whose attempts, expiry, password and code
 * still hold.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.DataProtection;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Services;

public sealed record WebsiteEmailChallenge(
    string ProtectedEmail,
    string CodeHash,
    string Salt,
    string PasswordHash,
    string OldEmailHash,
    DateTime ExpiresAtUtc,
    DateTime NextSendAtUtc,
    int Attempts,
    string State);

public sealed class WebsiteEmailChallengeStore
{
    private readonly IRenvolorPlayerStateRowBackend _rows;
    private readonly IDataProtector _protector;

    public WebsiteEmailChallengeStore(
        IRenvolorPlayerStateRowBackend rows,
        IDataProtectionProvider protection)
    {
        _rows = rows;
        _protector = protection.CreateProtector("RENVOLOR.Website.EmailChallenge.v1");
    }

    public WebsiteEmailChallenge? Read(Guid id)
    {
        string feature = Feature(id);
        // SingleOrDefault gives null when no row exists and throws if the feature holds more than
        // one row.
        var row = _rows.LoadAll(feature).SingleOrDefault();
        return row is null ? null : JsonSerializer.Deserialize<WebsiteEmailChallenge>(row.PayloadJson);
    }

    public (WebsiteEmailChallenge Challenge, string Code) Create(
        Account account,
        string email,
        DateTime nowUtc)
    {
        // Twelve random bytes give a 24-character uppercase hex code, which the length check and
        // ToUpperInvariant in Verify depend on.
        string code = Convert.ToHexString(RandomNumberGenerator.GetBytes(12));
        string salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        // The code expires after 15 minutes, and the next send is allowed only after one minute.
        var challenge = new WebsiteEmailChallenge(
            _protector.Protect(email),
            Fingerprint(salt + code),
            salt,
            Fingerprint(account.PasswordHash),
            Fingerprint(account.EMail),
            nowUtc.AddMinutes(15),
            nowUtc.AddMinutes(1),
            0,
            "sending");
        Write(account.GetId(), challenge, nowUtc);
        return (challenge, code);
    }

    public void Write(Guid id, WebsiteEmailChallenge challenge, DateTime nowUtc)
    {
        // The row carries the challenge's expiry, so its stored lifetime follows ExpiresAtUtc.
        _rows.UpsertBatch([
            new RenvolorFeatureRow(
                Feature(id),
                id.ToString("N"),
                JsonSerializer.Serialize(challenge),
                nowUtc,
                challenge.ExpiresAtUtc)
        ], []);
    }

    public string? Verify(Account account, WebsiteEmailChallenge challenge, string code, DateTime nowUtc)
    {
        if (challenge.State is not ("pending" or "applying")
            || challenge.Attempts >= 5
            || nowUtc >= challenge.ExpiresAtUtc
            || code.Length != 24
            || Fingerprint(account.PasswordHash) != challenge.PasswordHash
            || !CryptographicOperations.FixedTimeEquals(
                Encoding.ASCII.GetBytes(Fingerprint(challenge.Salt + code.ToUpperInvariant())),
                Encoding.ASCII.GetBytes(challenge.CodeHash)))
            return null;
        string address = _protector.Unprotect(challenge.ProtectedEmail);
        // The address is returned if the account still has the old address. In the "applying"
        // state it is also returned if the account already holds the new one.
        bool changedAddress = Fingerprint(account.EMail) == challenge.OldEmailHash;
        bool appliedAddress = challenge.State == "applying" && account.EMail == address;
        return (changedAddress || appliedAddress) && WebsiteMailSettingsStore.IsAddress(address)
            ? address
            : null;
    }

    private static string Feature(Guid id) => $"website.email.{id:N}";
    private static string Fingerprint(string value) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value)));
}
