/*
 * Stores and enforces moderation records (account and character bans, account and per-character
 * chat mutes, and network or device blocks) as JSON payloads in feature rows of a player state row
 * backend, and formats player-facing notices for them. Issue and Lift write records and the lookup
 * methods read them; every read or write runs under one lock object per backend instance. Network
 * and device targets are never stored raw: they are normalized and turned into an HMAC under a
 * per-backend salt row that is created on first use. The login lookup needs that salt whenever
 * enforced network or device rows exist, and fails with an exception if the salt row is missing.
 */
using System.Globalization;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Moderation;

/// <summary>
/// Canonical ban, unban, temporary mute, and login-block logic for RENVOLOR admin tools.
/// Records are stored as feature rows in the player state row backend.
/// </summary>
public sealed class BanManagerService
{
    public const string BanFeature = "moderation.ban";
    public const string SaltFeature = "moderation.salt";
    private const string SaltScopeId = "identity";
    /// <summary>
    /// One options instance is used both to write and to read records, so stored property names
    /// stay camelCase and round-trip through the same policy.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
    /// <summary>
    /// Holds one lock object per backend instance, so separate service instances over the same
    /// backend still exclude each other; the weak table does not keep a backend alive.
    /// </summary>
    private static readonly ConditionalWeakTable<IRenvolorPlayerStateRowBackend, object> Gates = new();

    /// <summary>Serialized salt row (<c>{ "salt": "&lt;64 hex&gt;" }</c>).</summary>
    private sealed record SaltRow(string Salt);

    private static BanManagerService? defaultInstance;

    /// <summary>
    /// Every record, the salt row and all lookups go through this one backend; the service keeps no
    /// cache of its own.
    /// </summary>
    private readonly IRenvolorPlayerStateRowBackend backend;

    public BanManagerService(IRenvolorPlayerStateRowBackend backend) =>
        this.backend = backend;

    /// <summary>
    /// Default process-wide singleton: follows the backend registered for the local launcher save.
    /// </summary>
    public static BanManagerService Default
    {
        // Built lazily on first access from the state file under the application base directory,
        // then cached in the static field for later calls.
        get
        {
            var configured = defaultInstance;
            if (configured is not null)
                return configured;

            var path = Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json");
            return defaultInstance = new BanManagerService(RenvolorPlayerStateRowStoreRegistry.GetBackend(path));
        }
    }

    /// <summary>Formats an expiry instant for Sydney local wall time.</summary>
    public static string FormatSydneyExpiry(DateTime? expiresAtUtc, bool vietnamese)
    {
        // A null expiry means a permanent record, so it gets a fixed label instead of a date.
        if (expiresAtUtc is null)
            return vietnamese ? "Vĩnh viễn" : "Permanent";

        var zone = ResolveSydneyZone();
        // SpecifyKind forces the Utc kind first, because ConvertTimeFromUtc rejects a value whose
        // kind is Local; stored values are treated as UTC whatever kind they were read back with.
        var local = TimeZoneInfo.ConvertTimeFromUtc(
            DateTime.SpecifyKind(expiresAtUtc.Value, DateTimeKind.Utc), zone);
        // Produces text such as 05/03/2025 14:30 (Sydney); invariant culture keeps the digits and
        // separators the same on every host.
        return local.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture) + " (Sydney)";
    }

    /// <summary>Player-facing notice line without a JSON envelope.</summary>
    public static string FormatPlayerNotice(BanRecord record, bool vietnamese)
    {
        ArgumentNullException.ThrowIfNull(record);
        var when = FormatSydneyExpiry(record.ExpiresAtUtc, vietnamese);
        var reason = vietnamese ? record.ReasonVi : record.ReasonEn;
        // The default branch covers AccountBan and any kind not listed above, so new kinds fall
        // back to the account-ban wording.
        return record.Kind switch
        {
            BanTargetKind.AccountMute or BanTargetKind.CharacterMute => vietnamese
                ? $"Bạn đang bị cấm chat ({when}). Lý do: {reason}"
                : $"You are muted ({when}). Reason: {reason}",
            BanTargetKind.CharacterBan => vietnamese
                ? $"Nhân vật đang bị khóa ({when}). Lý do: {reason}"
                : $"Character is banned ({when}). Reason: {reason}",
            BanTargetKind.NetworkBan or BanTargetKind.DeviceBan => vietnamese
                ? $"Kết nối hoặc thiết bị này đang bị hạn chế ({when}). Lý do: {reason}"
                : $"This network or device is blocked ({when}). Reason: {reason}",
            _ => vietnamese
                ? $"Tài khoản đang bị khóa ({when}). Lý do: {reason}"
                : $"Account is banned ({when}). Reason: {reason}",
        };
    }

    /// <summary>Structured notice JSON body.</summary>
    public static string BuildNoticeJson(BanRecord record)
    {
        ArgumentNullException.ThrowIfNull(record);
        // Carries both languages and both the raw round-trip ("O") expiry and the Sydney wall-time
        // text, so a client can show either form without formatting it again.
        var notice = new
        {
            kind = record.Kind.ToString(),
            reasonEn = record.ReasonEn,
            reasonVi = record.ReasonVi,
            expiresAtUtc = record.ExpiresAtUtc?.ToString("O", CultureInfo.InvariantCulture),
            permanent = record.ExpiresAtUtc is null,
            expiresAtSydneyEn = FormatSydneyExpiry(record.ExpiresAtUtc, vietnamese: false),
            expiresAtSydneyVi = FormatSydneyExpiry(record.ExpiresAtUtc, vietnamese: true),
            messageEn = FormatPlayerNotice(record, vietnamese: false),
            messageVi = FormatPlayerNotice(record, vietnamese: true),
        };
        return JsonSerializer.Serialize(notice, JsonOptions);
    }

    /// <summary>Records a new enforced ban/mute row.</summary>
    public BanRecord Issue(
        BanTargetKind kind,
        string targetInput,
        string reasonEn,
        string reasonVi,
        string issuedBy,
        DateTime nowUtc,
        DateTime? expiresAtUtc)
    {
        // Both timestamps must have UTC kind; a null expiry is allowed and means permanent.
        if (nowUtc.Kind != DateTimeKind.Utc
            || expiresAtUtc is not null && expiresAtUtc.Value.Kind != DateTimeKind.Utc)
            throw new ArgumentException("Timestamps must be UTC.", nameof(nowUtc));
        // The expiry must be strictly later than now; equal to now is rejected.
        if (expiresAtUtc is not null && expiresAtUtc.Value <= nowUtc)
            throw new ArgumentException("Expiry must be in the future.", nameof(expiresAtUtc));

        // A null target becomes empty and fails the check below; after trimming, the target must
        // be 1 to 256 characters.
        var target = targetInput?.Trim() ?? string.Empty;
        if (string.IsNullOrWhiteSpace(target) || target.Length > 256)
            throw new ArgumentException("Target is required.", nameof(targetInput));

        // Each reason falls back to the other: with reasonEn blank and reasonVi " spam ", both en
        // and vi become "spam". Only when both are blank does the check below throw.
        var en = !string.IsNullOrWhiteSpace(reasonEn) ? reasonEn.Trim() : reasonVi?.Trim() ?? string.Empty;
        var vi = string.IsNullOrWhiteSpace(reasonVi) ? en : reasonVi!.Trim();
        if (string.IsNullOrWhiteSpace(en) || en.Length > 300 || vi.Length > 300)
            throw new ArgumentException("A valid reason is required (1-300 characters).", nameof(reasonEn));

        var issuer = string.IsNullOrWhiteSpace(issuedBy) ? "admin" : issuedBy.Trim();

        // Taken before the salt read so that two concurrent first network or device bans cannot
        // each create a different salt row.
        lock (Gates.GetValue(backend, static _ => new object()))
        {
            string targetKey;
            string displayTarget;

            if (kind is BanTargetKind.NetworkBan or BanTargetKind.DeviceBan)
            {
                // Creates the salt row if it is missing, so the first salted ban also writes the
                // salt.
                var salt = EnsureOrLoadSaltLocked(nowUtc);
                var prefix = kind == BanTargetKind.NetworkBan ? "ip:" : "dev:";
                var normalized = NormalizeIdentity(target, kind == BanTargetKind.NetworkBan);
                var hash = HashIdentity(salt, prefix, normalized);
                targetKey = prefix + hash;
                // The hash is 64 hex characters; the display keeps the prefix, the first 12 of
                // them and an ellipsis, so the raw address or device id is never written to the
                // record.
                displayTarget = prefix + hash[..12] + "…";
            }
            else
            {
                // Non-salted kinds key on a prefixed, trimmed, lower-cased target, while the
                // display keeps the trimmed text as the admin typed it.
                targetKey = NormalizeTargetKey(kind, target);
                displayTarget = target;
            }

            // The new id is also the row's scope id, which is how Lift later writes back to the
            // same row.
            var id = Guid.NewGuid().ToString("N");

            var record = new BanRecord(
                Id: id,
                Kind: kind,
                TargetKey: targetKey,
                TargetDisplay: displayTarget,
                ReasonEn: en,
                ReasonVi: vi,
                CreatedAtUtc: nowUtc,
                ExpiresAtUtc: expiresAtUtc,
                IssuedBy: issuer,
                Active: true,
                LeavesCharacterStatus: !(kind == BanTargetKind.CharacterBan && expiresAtUtc is not null));

            // The row itself has no expiry; enforcement time lives only in the serialized record.
            var row = new RenvolorFeatureRow(
                BanFeature,
                id,
                JsonSerializer.Serialize(record, JsonOptions),
                nowUtc,
                ExpiresAtUtc: null);

            // Writes a batch of one row with an empty second list.
            backend.UpsertBatch([row], []);
            return record;
        }
    }

    /// <summary>Soft-lifts a stored ban record.</summary>
    public BanRecord? Lift(string recordId, string liftedBy, string unbanReason, DateTime nowUtc)
    {
        // Both the id and a non-blank unban reason are required before the lock is taken.
        if (string.IsNullOrWhiteSpace(recordId) || string.IsNullOrWhiteSpace(unbanReason))
            throw new ArgumentException("Record id and unban reason are required.");

        lock (Gates.GetValue(backend, static _ => new object()))
        {
            // Loads every record and matches by id, so the cost grows with the total number of
            // stored records.
            var existing = LoadAllLocked().FirstOrDefault(r => r.Id == recordId);
            if (existing is null)
                return null;
            // An already lifted record is returned unchanged, so a repeated Lift keeps the first
            // lifter, time and reason.
            if (!existing.Active)
                return existing;

            // A soft lift: the record stays stored with Active false plus the lift details, and
            // later lookups skip it.
            var updated = existing with
            {
                Active = false,
                LiftedAtUtc = nowUtc,
                LiftedBy = string.IsNullOrWhiteSpace(liftedBy) ? "admin" : liftedBy.Trim(),
                UnbanReason = unbanReason.Trim(),
            };

            // Same feature and the same id as scope id that Issue wrote, so the upsert replaces
            // the original row.
            var row = new RenvolorFeatureRow(
                BanFeature,
                updated.Id,
                JsonSerializer.Serialize(updated, JsonOptions),
                nowUtc,
                ExpiresAtUtc: null);

            backend.UpsertBatch([row], []);
            return updated;
        }
    }

    /// <summary>Paginates ban records with optional kind and active filters.</summary>
    public (IReadOnlyList<BanRecord> Items, int Total) Search(
        string? query,
        BanTargetKind? kindFilter,
        bool activeOnly,
        DateTime nowUtc,
        int offset = 0,
        int limit = 50)
    {
        var q = query?.Trim();
        // Bounds the paging input: offset -5 becomes 0, limit 0 becomes 1 and limit 500 becomes
        // 200.
        var skip = Math.Max(0, offset);
        var take = Math.Clamp(limit, 1, 200);

        lock (Gates.GetValue(backend, static _ => new object()))
        {
            // The text search matches TargetDisplay, not the key, so a network or device record
            // can only be found by its shown hash prefix, never by the raw address.
            var filtered = LoadAllLocked()
                .Where(r => kindFilter is null || r.Kind == kindFilter.Value)
                .Where(r => !activeOnly || r.IsEnforcedAt(nowUtc))
                .Where(r => string.IsNullOrWhiteSpace(q)
                    || r.TargetDisplay.Contains(q, StringComparison.OrdinalIgnoreCase)
                    || r.ReasonEn.Contains(q, StringComparison.OrdinalIgnoreCase)
                    || r.ReasonVi.Contains(q, StringComparison.OrdinalIgnoreCase)
                    || r.IssuedBy.Contains(q, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(r => r.CreatedAtUtc)
                .ToArray();

            var slice = filtered.Skip(skip).Take(take).ToArray();
            // Total counts every filtered record before paging, so callers can work out the page
            // count.
            return (slice, filtered.Length);
        }
    }

    /// <summary>Active account ban matching login name, or salted network/device match during a login handshake.</summary>
    public BanRecord? FindActiveLoginBlock(string? loginName, string? ipAddress, string? deviceId, DateTime nowUtc)
    {
        var acct = loginName?.Trim();
        lock (Gates.GetValue(backend, static _ => new object()))
        {
            // Precedence is fixed: an enforced account ban wins first, then a network ban, then a
            // device ban, and within each kind the newest record is returned.
            var all = LoadAllLocked();
            if (all.Count == 0)
                return null;

            if (!string.IsNullOrWhiteSpace(acct))
            {
                var acctKey = NormalizeTargetKey(BanTargetKind.AccountBan, acct);
                var acctBan = all
                    .Where(r => r.Kind == BanTargetKind.AccountBan && r.TargetKey == acctKey && r.IsEnforcedAt(nowUtc))
                    .OrderByDescending(r => r.CreatedAtUtc)
                    .FirstOrDefault();
                if (acctBan is not null)
                    return acctBan;
            }

            // The salt is read only when an enforced network or device row exists, so logins do
            // not touch the salt row when there is nothing to match.
            var needsNetworkSalt = all.Any(r =>
                r.Kind is BanTargetKind.NetworkBan or BanTargetKind.DeviceBan && r.IsEnforcedAt(nowUtc));
            if (!needsNetworkSalt)
                return null;

            // If network or device rows exist but the salt row is missing, this throws instead of
            // letting the login through; a salt returned here is always used for both checks
            // below.
            var salt = TryLoadSaltFailClosedLocked(requireIfAnyBanExists: true);
            if (!string.IsNullOrWhiteSpace(ipAddress) && salt is not null)
            {
                // Hashes with the same prefix and normalization that Issue used, so the computed
                // key equals the stored TargetKey for the same address.
                var netKey = "ip:" + HashIdentity(salt, "ip:", NormalizeIdentity(ipAddress, isNetwork: true));
                var netBan = all
                    .Where(r => r.Kind == BanTargetKind.NetworkBan && r.TargetKey == netKey && r.IsEnforcedAt(nowUtc))
                    .OrderByDescending(r => r.CreatedAtUtc)
                    .FirstOrDefault();
                if (netBan is not null)
                    return netBan;
            }

            if (!string.IsNullOrWhiteSpace(deviceId) && salt is not null)
            {
                var devKey = "dev:" + HashIdentity(salt, "dev:", NormalizeIdentity(deviceId, isNetwork: false));
                var devBan = all
                    .Where(r => r.Kind == BanTargetKind.DeviceBan && r.TargetKey == devKey && r.IsEnforcedAt(nowUtc))
                    .OrderByDescending(r => r.CreatedAtUtc)
                    .FirstOrDefault();
                if (devBan is not null)
                    return devBan;
            }

            return null;
        }
    }

    /// <summary>Active character ban for a name.</summary>
    public BanRecord? FindActiveCharacterBan(string? characterName, DateTime nowUtc)
    {
        // A blank name cannot match any key, so it returns before any lock or load.
        if (string.IsNullOrWhiteSpace(characterName))
            return null;

        var key = NormalizeTargetKey(BanTargetKind.CharacterBan, characterName);
        lock (Gates.GetValue(backend, static _ => new object()))
        {
            return LoadAllLocked()
                .Where(r => r.Kind == BanTargetKind.CharacterBan && r.TargetKey == key && r.IsEnforcedAt(nowUtc))
                .OrderByDescending(r => r.CreatedAtUtc)
                .FirstOrDefault();
        }
    }

    /// <summary>
    /// Active chat mute for the sender — account-wide or
    /// selective per-character (<see cref="BanTargetKind.CharacterMute"/>).
    /// </summary>
    public BanRecord? FindActiveChatMute(string? loginName, string? characterName, DateTime nowUtc)
    {
        // Either key may be absent; a mute on the account or on the named character is enough, and
        // the newest enforced match is returned.
        var acctKey = string.IsNullOrWhiteSpace(loginName)
            ? null
            : NormalizeTargetKey(BanTargetKind.AccountMute, loginName);
        var charKey = string.IsNullOrWhiteSpace(characterName)
            ? null
            : NormalizeTargetKey(BanTargetKind.CharacterMute, characterName);
        if (acctKey is null && charKey is null)
            return null;

        lock (Gates.GetValue(backend, static _ => new object()))
        {
            return LoadAllLocked()
                .Where(r => r.IsEnforcedAt(nowUtc))
                .Where(r => (acctKey is not null && r.Kind == BanTargetKind.AccountMute && r.TargetKey == acctKey)
                         || (charKey is not null && r.Kind == BanTargetKind.CharacterMute && r.TargetKey == charKey))
                .OrderByDescending(r => r.CreatedAtUtc)
                .FirstOrDefault();
        }
    }

    /// <summary>Returns true when an active account ban exists for the login name.</summary>
    public bool HasOtherActiveAccountBan(string loginName, DateTime nowUtc)
    {
        // True when any enforced account ban matches the normalized login name.
        var key = NormalizeTargetKey(BanTargetKind.AccountBan, loginName);
        lock (Gates.GetValue(backend, static _ => new object()))
        {
            return LoadAllLocked().Any(r => r.Kind == BanTargetKind.AccountBan && r.TargetKey == key && r.IsEnforcedAt(nowUtc));
        }
    }

    /// <summary>True when the login name has only expired account bans.</summary>
    public bool HasExpiredAccountBanOnly(string loginName, DateTime nowUtc) =>
        HasExpiredOnlyBan(BanTargetKind.AccountBan, loginName, nowUtc);

    /// <summary>
    /// True when the character has only expired character bans; bans that leave the character status
    /// are not counted.
    /// </summary>
    public bool HasExpiredCharacterBanOnly(string characterName, DateTime nowUtc) =>
        HasExpiredOnlyBan(
            BanTargetKind.CharacterBan,
            characterName,
            nowUtc,
            setsStatus: static r => !r.LeavesCharacterStatus);

    private bool HasExpiredOnlyBan(
        BanTargetKind kind,
        string? target,
        DateTime nowUtc,
        Func<BanRecord, bool>? setsStatus = null)
    {
        // A blank target counts as having no expired ban.
        if (string.IsNullOrWhiteSpace(target))
            return false;

        var key = NormalizeTargetKey(kind, target);
        lock (Gates.GetValue(backend, static _ => new object()))
        {
            var rows = LoadAllLocked()
                .Where(r => r.Kind == kind && r.TargetKey == key)
                .ToList();
            // Returns false when there are no records for the target or when any of them is still
            // enforced.
            if (rows.Count == 0 || rows.Any(r => r.IsEnforcedAt(nowUtc)))
                return false;

            // True only when some record still has Active set (it was never lifted) but its expiry
            // is at or before now; lifted and permanent records never count.
            return rows.Any(r =>
                r.Active
                && r.ExpiresAtUtc is { } e
                && e <= nowUtc
                && (setsStatus is null || setsStatus(r)));
        }
    }

    private string? TryLoadSaltFailClosedLocked(bool requireIfAnyBanExists)
    {
        // The salt lives in a single row under a fixed feature and scope id.
        var saltRow = FindRow(SaltFeature, SaltScopeId);
        if (saltRow is not null && !string.IsNullOrWhiteSpace(saltRow.PayloadJson))
        {
            return JsonSerializer.Deserialize<SaltRow>(saltRow.PayloadJson, JsonOptions)?.Salt;
        }

        if (requireIfAnyBanExists)
        {
            // Any network or device row counts here, lifted or expired included, because their
            // keys were hashed with the missing salt and can no longer be matched.
            var anyNetOrDev = LoadAllLocked().Any(r =>
                r.Kind is BanTargetKind.NetworkBan or BanTargetKind.DeviceBan);
            if (anyNetOrDev)
                throw new InvalidDataException(
                    "Moderation network/device salt is missing while salted ban rows exist.");
        }

        return null;
    }

    private string EnsureOrLoadSaltLocked(DateTime nowUtc)
    {
        var existing = TryLoadSaltFailClosedLocked(requireIfAnyBanExists: true);
        if (existing is not null)
            return existing;

        // 32 random bytes become a 64-character lower-case hex salt that is stored as text.
        var bytes = RandomNumberGenerator.GetBytes(32);
        var salt = Convert.ToHexString(bytes).ToLowerInvariant();
        var json = JsonSerializer.Serialize(new SaltRow(salt), JsonOptions);
        var row = new RenvolorFeatureRow(SaltFeature, SaltScopeId, json, nowUtc, ExpiresAtUtc: null);

        backend.UpsertBatch([row], []);
        return salt;
    }

    private List<BanRecord> LoadAllLocked()
    {
        // Records whose payload deserializes to null are skipped instead of failing the whole
        // load.
        var rows = backend.LoadAll(BanFeature);
        var list = new List<BanRecord>(rows.Count);
        foreach (var row in rows)
        {
            var record = JsonSerializer.Deserialize<BanRecord>(row.PayloadJson, JsonOptions);
            if (record is not null)
                list.Add(record);
        }

        return list;
    }

    private RenvolorFeatureRow? FindRow(string feature, string scopeId) =>
        backend.LoadAll(feature).SingleOrDefault(row => row.ScopeId == scopeId);

    private static string NormalizeTargetKey(BanTargetKind kind, string target)
    {
        // Account bans and account mutes share the acct: prefix, and character bans and mutes
        // share char:; queries tell them apart by Kind.
        var prefix = kind switch
        {
            BanTargetKind.AccountBan or BanTargetKind.AccountMute => "acct:",
            BanTargetKind.CharacterBan or BanTargetKind.CharacterMute => "char:",
            BanTargetKind.NetworkBan => "ip:",
            BanTargetKind.DeviceBan => "dev:",
            _ => "other:",
        };

        // A target such as " Alice " under AccountBan becomes "acct:alice", so lookups ignore case
        // and surrounding spaces.
        return prefix + target.Trim().ToLowerInvariant();
    }

    private static string NormalizeIdentity(string value, bool isNetwork)
    {
        var trimmed = value.Trim();
        // A parsable address is rewritten in canonical form, and an IPv4-mapped IPv6 address is
        // collapsed to plain IPv4, so both spellings of one address hash the same; unparsable
        // input falls back to trimmed lower case.
        if (isNetwork && IPAddress.TryParse(trimmed, out var ip))
        {
            if (ip.IsIPv4MappedToIPv6)
                ip = ip.MapToIPv4();
            return ip.ToString().ToLowerInvariant();
        }

        return trimmed.ToLowerInvariant();
    }

    private static string HashIdentity(string saltHex, string prefix, string normalized)
    {
        // The HMAC key is the UTF-8 bytes of the hex text itself, not the decoded bytes, so the
        // salt must be kept exactly as stored.
        var key = Encoding.UTF8.GetBytes(saltHex);
        // The prefix is hashed together with the value, so the same string used as an address and
        // as a device id gives different keys.
        var data = Encoding.UTF8.GetBytes(prefix + normalized);
        var mac = HMACSHA256.HashData(key, data);
        return Convert.ToHexString(mac).ToLowerInvariant();
    }

    private static TimeZoneInfo ResolveSydneyZone()
    {
        try
        {
            // The IANA id is tried first and the Windows id second; if neither exists on the host,
            // the second lookup's exception reaches the caller.
            return TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
        }
        catch (TimeZoneNotFoundException)
        {
            return TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
        }
    }
}
