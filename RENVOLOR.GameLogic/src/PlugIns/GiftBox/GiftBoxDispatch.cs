/*
 * Records gift letters for a set of accounts as feature rows in a player-state backend, and reads
 * them back by account, by page, by single letter, or as one send's audience. Send validates its
 * input and hashes the request with SHA-256. Under a lock per backend, it either replays an
 * earlier send with the same identifier or writes one proof row and one letter row per recipient
 * in a single batch. Every reader takes the same lock and checks that each decoded letter belongs
 * to the requested account. Letter scopes are "account:send" in compact hex, so prefix lookups
 * find an account's letters and suffix lookups find a send's letters.
 */
using System.Runtime.CompilerServices;
using System.Linq;
using System.Text;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

/// <summary>
/// Stores account-scoped immutable gift-box letters.
/// </summary>
public sealed class GiftBoxDispatch(IRenvolorPlayerStateRowBackend backend)
{
    public const string SendFeature = "giftBox.send";
    public const string LetterFeature = "giftBox.letter";
    private static readonly JsonSerializerOptions JsonOptions =
        new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
    /// <summary>
    /// One lock object per backend instance, shared by every dispatcher that wraps that backend.
    /// ConditionalWeakTable does not keep the backend alive.
    /// </summary>
    private static readonly ConditionalWeakTable<IRenvolorPlayerStateRowBackend, object> Gates = [];

    public int Send(
        Guid id,
        string actor,
        string reason,
        IEnumerable<Guid> accountIds,
        string titleEn,
        string titleVi,
        string messageEn,
        string messageVi,
        GiftCodeReward reward,
        DateTime nowUtc,
        DateTime? expiresAtUtc = null)
    {
        ArgumentNullException.ThrowIfNull(accountIds);
        ArgumentNullException.ThrowIfNull(reward);
        // Deduplicating and sorting makes the audience canonical, so a retry listing the same
        // accounts in another order, or with repeats, gives the same fingerprint. For example, [B,
        // A, A] becomes [A, B].
        var recipients = accountIds.Distinct().Order().ToArray();
        if (id == Guid.Empty || recipients.Length is < 1 or > 10_000 ||
            recipients.Contains(Guid.Empty) ||
            !ValidText(actor, 256) || !ValidText(reason, 500) ||
            !ValidText(titleEn, 100) || !ValidText(titleVi, 100) ||
            !ValidText(messageEn, 2_000) || !ValidText(messageVi, 2_000) ||
            nowUtc.Kind != DateTimeKind.Utc ||
            (expiresAtUtc is { } expiresAtInvariantUtc &&
                expiresAtInvariantUtc.Kind != DateTimeKind.Utc))
            throw new ArgumentException("The gift box send arguments are invalid.");
        ValidateReward(reward);
        var request = new SendRequest(
            actor, reason, recipients, titleEn, titleVi, messageEn, messageVi,
            Clone(reward), expiresAtUtc);
        // The fingerprint covers every argument except the operation id and nowUtc, so a retry
        // sent later still matches the stored proof.
        var fingerprint = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(
            Encoding.UTF8.GetBytes(JsonSerializer.Serialize(request, JsonOptions))));
        lock (Gates.GetValue(backend, _ => new object()))
        {
            var scopeId = id.ToString("N");
            var existing = FindRow(SendFeature, scopeId);
            // An existing proof row makes Send idempotent: the stored recipient count is returned
            // and nothing is written again. A different payload under the same id is rejected.
            if (existing is not null)
            {
                var proof = JsonSerializer.Deserialize<SendProof>(
                                existing.PayloadJson, JsonOptions) ??
                            throw new InvalidOperationException(
                                "The gift box send proof is unreadable.");
                if (proof.Fingerprint != fingerprint)
                    throw new InvalidOperationException(
                        "The gift box operation identifier belongs to another send.");
                return proof.Recipients;
            }
            // The deadline is checked only after the replay branch, so a retry of a committed send
            // still succeeds once its expiry has passed.
            if (expiresAtUtc is { } expiresAt && expiresAt <= nowUtc)
                throw new ArgumentException("The gift box deadline must be in the future.");
            // The proof stores the fingerprint, the recipient count and the full sorted audience,
            // which ReadFrozenAudience later reads back.
            var proofRow = new RenvolorFeatureRow(
                SendFeature, scopeId,
                JsonSerializer.Serialize(
                    new SendProof(
                        fingerprint, recipients.Length, actor, reason, recipients),
                    JsonOptions),
                nowUtc);
            // The proof row goes first, and the capacity of n+1 holds it plus one letter per
            // recipient.
            var rows = new List<RenvolorFeatureRow>(recipients.Length + 1) { proofRow };
            foreach (var accountId in recipients)
            {
                // Every letter gets the same cloned reward instance and the send id as its own Id,
                // which ReadLetter and ReadFrozenAudience rely on.
                var letter = new GiftBoxLetter(
                    id, accountId, titleEn, titleVi, messageEn, messageVi,
                    request.Reward, nowUtc, expiresAtUtc);
                rows.Add(new RenvolorFeatureRow(
                    LetterFeature, $"{accountId:N}:{scopeId}",
                    JsonSerializer.Serialize(letter, JsonOptions), nowUtc));
            }
            // All rows are handed to the backend in one call, with an empty second list.
            backend.UpsertBatch(rows, Array.Empty<(string, string)>());
            return recipients.Length;
        }
    }

    /// <summary>
    /// Scans every letter row and keeps those whose scope starts with "account:". The decoded
    /// AccountId is checked again, and the result is ordered newest first, with ties broken by Id.
    /// </summary>
    public IReadOnlyList<GiftBoxLetter> Read(Guid accountId)
    {
        if (accountId == Guid.Empty)
            throw new ArgumentException(
                "A recipient account is required.", nameof(accountId));
        lock (Gates.GetValue(backend, _ => new object()))
        {
            var prefix = $"{accountId:N}:";
            return backend.LoadAll(LetterFeature)
                .Where(row => row.ScopeId.StartsWith(prefix, StringComparison.Ordinal))
                .Select(row => JsonSerializer.Deserialize<GiftBoxLetter>(
                    row.PayloadJson, JsonOptions) ?? throw new InvalidOperationException(
                        "A gift box letter is unreadable."))
                .Where(letter => letter.AccountId == accountId)
                .OrderByDescending(letter => letter.SentAtUtc)
                .ThenBy(letter => letter.Id)
                .ToArray();
        }
    }

    /// <summary>
    /// Recovers a committed send's exact immutable audience.
    /// </summary>
    public IReadOnlyList<Guid> ReadFrozenAudience(Guid sendId)
    {
        // Returns null when no proof exists for the id. Otherwise it returns the audience sorted
        // by Guid, or throws when that audience cannot be fully trusted.
        if (sendId == Guid.Empty)
            throw new ArgumentException(
                "A gift box send identifier is required.", nameof(sendId));
        lock (Gates.GetValue(backend, _ => new object()))
        {
            var scopeId = sendId.ToString("N");
            var proofRow = FindRow(SendFeature, scopeId);
            if (proofRow is null)
                return null;
            var proof = JsonSerializer.Deserialize<SendProof>(
                proofRow.PayloadJson, JsonOptions) ??
                throw new InvalidDataException(
                    "The original gift box audience proof is unreadable.");
            var accountIds = proof.AccountIds;
            // When the stored proof has no AccountIds (the record default), the audience is
            // rebuilt from letter rows whose scope ends in ":send" and whose decoded Id equals the
            // send id.
            if (accountIds is null)
                accountIds = backend.LoadAll(LetterFeature)
                    .Where(letter => letter.ScopeId.EndsWith(
                        ":" + scopeId, StringComparison.Ordinal))
                    .Select(letter => JsonSerializer.Deserialize<GiftBoxLetter>(
                        letter.PayloadJson, JsonOptions) ??
                        throw new InvalidDataException(
                            "An original gift box audience letter is unreadable."))
                    .Where(letter => letter.Id == sendId)
                    .Select(letter => letter.AccountId)
                    .Order()
                    .ToArray();
            // The audience must hold 1 to 10,000 distinct non-empty ids and match the recorded
            // count. A partial audience throws instead of being returned.
            if (proof.Recipients is < 1 or > 10_000 ||
                accountIds.Length != proof.Recipients ||
                accountIds.Contains(Guid.Empty) ||
                accountIds.Distinct().Count() != accountIds.Length)
                throw new InvalidDataException(
                    "The original gift box audience is incomplete; " +
                    "no new send may replace it.");
            return accountIds.OrderBy(id => id).ToArray();
        }
    }

    /// <summary>
    /// Looks up the one row keyed "account:letter". It returns null when that row is missing and
    /// throws when the decoded letter names another account or id.
    /// </summary>
    public GiftBoxLetter ReadLetter(Guid accountId, Guid letterId)
    {
        if (accountId == Guid.Empty || letterId == Guid.Empty)
            throw new ArgumentException(
                "An account and letter identifier are required.");
        lock (Gates.GetValue(backend, _ => new object()))
        {
            var row = FindRow(LetterFeature, $"{accountId:N}:{letterId:N}");
            if (row is null) return null;
            var letter = JsonSerializer.Deserialize<GiftBoxLetter>(
                             row.PayloadJson, JsonOptions) ??
                         throw new InvalidDataException(
                             "The owned gift box letter is unreadable.");
            return letter.AccountId == accountId && letter.Id == letterId
                ? letter
                : throw new InvalidDataException(
                    "The gift box letter does not match its account scope.");
        }
    }

    /// <summary>
    /// Pages through an account's inbox. The offset must be zero or more and the limit 1 to 101.
    /// </summary>
    public IReadOnlyList<GiftBoxLetter> ReadPage(
        Guid accountId, int offset, int limit)
    {
        if (accountId == Guid.Empty || offset < 0 || limit is < 1 or > 101)
            throw new ArgumentException(
                "An account and bounded inbox page are required.");
        lock (Gates.GetValue(backend, _ => new object()))
        {
            var prefix = $"{accountId:N}:";
            // A query-capable backend pages on its side. The fallback loads every letter row,
            // orders it by UpdatedAtUtc descending and then by scope ordinally, and skips and
            // takes in memory.
            var rows = backend is IRenvolorPlayerStateRowQueryBackend queryBackend
                ? queryBackend.LoadScopePage(
                    LetterFeature, prefix, offset, limit)
                : backend.LoadAll(LetterFeature)
                    .Where(row => row.ScopeId.StartsWith(
                        prefix, StringComparison.Ordinal))
                    .OrderByDescending(row => row.UpdatedAtUtc)
                    .ThenBy(row => row.ScopeId, StringComparer.Ordinal)
                    .Skip(offset).Take(limit)
                    .ToArray();
            // Row count and ownership are checked again after loading, so a backend page that is
            // too large, or holds another account's letter, throws instead of leaking data.
            if (rows.Count > limit)
                throw new InvalidDataException(
                    "The gift box backend exceeded its bounded page.");
            var letters = rows.Select(row => JsonSerializer.Deserialize<GiftBoxLetter>(
                    row.PayloadJson, JsonOptions) ?? throw new InvalidDataException(
                        "A gift box inbox letter is unreadable."))
                .ToArray();
            return letters.Any(letter => letter.AccountId != accountId)
                ? throw new InvalidDataException(
                    "The gift box backend returned another account's letter.")
                : letters;
        }
    }

    /// <summary>
    /// Rejects null, blank and over-long text, and any control character other than newline,
    /// carriage return and tab.
    /// </summary>
    private static bool ValidText(string text, int maximum) =>
        !string.IsNullOrWhiteSpace(text) && text.Length <= maximum &&
        !text.Any(character => char.IsControl(character) &&
            character is not '\n' and not '\r' and not '\t');

    /// <summary>
    /// The JSON round trip builds a separate reward object, so later changes to the caller's
    /// instance cannot alter the fingerprint or the stored letters.
    /// </summary>
    private static GiftCodeReward Clone(GiftCodeReward reward) =>
        JsonSerializer.Deserialize<GiftCodeReward>(
            JsonSerializer.Serialize(reward, JsonOptions), JsonOptions);

    /// <summary>
    /// Limits: coins 0 to 1,000,000, zen 0 to 2,000,000,000, at most 50 item entries, and item
    /// counts summing to no more than 50. For example, two items with counts 30 and 25 each pass
    /// alone, but their sum of 55 fails. An empty reward is also rejected.
    /// </summary>
    private static void ValidateReward(GiftCodeReward reward)
    {
        if (!Enum.IsDefined(reward.CoinType) ||
            reward.Coins is < 0 or > 1_000_000 ||
            reward.Zen is < 0 or > 2_000_000_000 ||
            reward.Items is null ||
            reward.Items.Count > 50 ||
            reward.IsEmpty ||
            reward.Items.Any(item => item is null ||
                item.Group is < 0 or > 15 || item.Number is < 0 or > 511 ||
                item.Level > 15 || item.Count is < 1 or > 50 ||
                item.OptionLevel > 7 || item.ExcellentOptions > 63) ||
            reward.Items.Sum(item => item.Count) > 50)
            throw new ArgumentException("The gift box reward is invalid.", nameof(reward));
    }

    /// <summary>
    /// Without a query backend, all rows of the feature are loaded, and SingleOrDefault throws if
    /// two rows share the scope.
    /// </summary>
    private RenvolorFeatureRow FindRow(string feature, string scopeId) =>
        backend is IRenvolorPlayerStateRowQueryBackend queryBackend
            ? queryBackend.FindRow(feature, scopeId)
            : backend.LoadAll(feature).SingleOrDefault(row => row.ScopeId == scopeId);

    /// <summary>
    /// The exact shape that is serialized and hashed into the send fingerprint. Changing its
    /// members changes every fingerprint, so replays of earlier sends stop matching.
    /// </summary>
    private sealed record SendRequest(
        string Actor,
        string Reason,
        Guid[] AccountIds,
        string TitleEn,
        string TitleVi,
        string MessageEn,
        string MessageVi,
        GiftCodeReward Reward,
        DateTime? ExpiresAtUtc);

    /// <summary>
    /// AccountIds defaults to null, which makes ReadFrozenAudience fall back to scanning letter
    /// rows.
    /// </summary>
    private sealed record SendProof(
        string Fingerprint,
        int Recipients,
        string Actor,
        string Reason,
        Guid[] AccountIds = null);
}
