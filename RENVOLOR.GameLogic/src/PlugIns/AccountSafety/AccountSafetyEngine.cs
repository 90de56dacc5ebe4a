/*
 * Guards account actions with a four-digit PIN, wrong-try lockouts, per-item locks with a delayed
 * unlock, and login, address and trade history for each account. Every read and write of
 * AccountSafetyStore happens under Store.Lock, and changes go through Store.Update callbacks that
 * return a result together with a flag that is true only when this code modified the record.
 * Logins are keyed by a trimmed, lower-cased login. Successful logins and world entry maintain a
 * baseline address, which callers compare against to notice a change of address. Every reader
 * returns copies, so callers never hold live store objects outside the lock.
 */
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using BCrypt.Net;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.AccountSafety;

public sealed class AccountSafetyEngine
{
    /// <summary>
    /// The store's login history length is taken from configuration, and the time zone is resolved
    /// through MissionClock.
    /// </summary>
    public AccountSafetyEngine(AccountSafetyConfiguration configuration, AccountSafetyStore store) { Configuration = configuration; Store = store; store.LoginHistoryDays = configuration.LoginHistoryDays; TimeZone = new MissionClock(configuration.TimeZone, 0).TimeZone; }
    public AccountSafetyConfiguration Configuration { get; }
    public AccountSafetyStore Store { get; }
    public TimeZoneInfo TimeZone { get; }
    /// <summary>
    /// This is read on every HashPin call, so changing it affects only hashes made afterwards.
    /// </summary>
    public static int WorkFactor { get; set; } = 8;
    /// <summary>
    /// Accepts exactly four ASCII digits after trimming, then drops leading zeros through int
    /// parsing, so "0123" becomes "123". This matches PinOf(123), so both paths produce the same
    /// normalized text.
    /// </summary>
    public static string? NormalizePin(string? text) { var t = text?.Trim() ?? string.Empty; return t.Length == 4 && t.All(char.IsAsciiDigit) ? int.Parse(t, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) : null; }
    public static string? PinOf(int value) => value is < 0 or > 9999 ? null : value.ToString(CultureInfo.InvariantCulture);
    public static string HashPin(string normalizedPin) => BCrypt.Net.BCrypt.HashPassword(normalizedPin, WorkFactor);
    public static bool HasPin(string stored) => !string.IsNullOrWhiteSpace(stored);
    /// <summary>
    /// A stored value not starting with "$2" is compared as trimmed plain text. Otherwise BCrypt
    /// verifies it, and a salt BCrypt cannot parse counts as a mismatch rather than an error.
    /// </summary>
    public static bool PinMatches(string stored, string normalizedPin)
    {
        if (!HasPin(stored) || string.IsNullOrEmpty(normalizedPin)) return false;
        if (!stored.StartsWith("$2", StringComparison.Ordinal)) return string.Equals(stored.Trim(), normalizedPin, StringComparison.Ordinal);
        try { return BCrypt.Net.BCrypt.Verify(normalizedPin, stored, hashType: HashType.SHA384); } catch (SaltParseException) { return false; }
    }
    /// <summary>
    /// IPv4, including IPv4-mapped IPv6, keeps its first two octets followed by ".x.x". IPv6 keeps
    /// its first two colon groups. Non-address text keeps its first three characters, and text of
    /// three characters or fewer becomes "x".
    /// </summary>
    public static string Mask(string address)
    {
        if (string.IsNullOrWhiteSpace(address)) return "?";
        if (IPAddress.TryParse(address, out var ip))
        {
            if (ip.IsIPv4MappedToIPv6) ip = ip.MapToIPv4();
            if (ip.AddressFamily == AddressFamily.InterNetwork) return string.Join('.', ip.ToString().Split('.')[..2]) + ".x.x";
            var groups = ip.ToString().Split(':');
            return groups[0] + ":" + (groups.Length > 1 ? groups[1] : string.Empty) + ":x:x";
        }
        return address.Length > 3 ? address[..3] + "…" : "x";
    }
    /// <summary>
    /// Returns false when either address is blank or there is no previous entry. Addresses are
    /// compared after NormalizeAddress, so a mapped IPv6 form equals its IPv4 form.
    /// </summary>
    public static bool IsNewAddress(SafetyLoginEntry? previous, string address) => previous is not null && !string.IsNullOrWhiteSpace(previous.Address) && !string.IsNullOrWhiteSpace(address) && !string.Equals(NormalizeAddress(previous.Address), NormalizeAddress(address), StringComparison.OrdinalIgnoreCase);
    public static string NormalizeAddress(string address)
    {
        var trimmed = address.Trim();
        if (!IPAddress.TryParse(trimmed, out var ip)) return trimmed;
        return (ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4() : ip).ToString();
    }
    /// <summary>
    /// A ValuableMinimumLevel of 0 or less turns off the level rule. With a minimum of 9, a level 9
    /// item counts as valuable even if it is neither excellent nor ancient.
    /// </summary>
    public bool IsValuable(int level, bool excellent, bool ancient) => excellent || ancient || (Configuration.ValuableMinimumLevel > 0 && level >= Configuration.ValuableMinimumLevel);
    /// <summary>
    /// Any action other than the three named ones falls back to the valuable-items setting.
    /// </summary>
    public bool IsRequired(SafetyAction action) => action switch { SafetyAction.Vault => Configuration.RequireForVault, SafetyAction.Trade => Configuration.RequireForTrade, SafetyAction.PersonalStore => Configuration.RequireForPersonalStore, _ => Configuration.RequireForValuableItems };
    public string Local(DateTime utc, bool vietnamese) => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), TimeZone).ToString("ddd d MMM HH:mm", CultureInfo.GetCultureInfo(vietnamese ? "vi" : "en-AU"));
    public DateTime? LockedOutUntil(string login, DateTime now) { lock (Store.Lock) { var record = Find(login); return record?.LockedOutUntilUtc is { } until && until > now ? until : null; } }
    /// <summary>
    /// The BCrypt match runs before Store.Lock is taken, so the slow hash does not hold the lock.
    /// With MaxWrongTries 3, wrong PINs report 2, then 1 remaining; the third sets a lockout of
    /// LockoutMinutes from now and resets the counter. While a lockout is active, even a correct
    /// PIN gets LockedOut. Both limits are clamped to at least 1.
    /// </summary>
    public PinCheck CheckPin(string login, string stored, string? normalizedPin, DateTime now)
    {
        var maximum = Math.Max(1, Configuration.MaxWrongTries);
        if (!HasPin(stored)) return new(PinCheckResult.NoPin, maximum, null);
        var matches = PinMatches(stored, normalizedPin ?? string.Empty);
        var lockout = now.AddMinutes(Math.Max(1, Configuration.LockoutMinutes));
        lock (Store.Lock) return Store.Update(Key(login), true, record =>
        {
            var full = false;
            if (record.LockedOutUntilUtc is { } until)
            {
                if (until > now) return (new PinCheck(PinCheckResult.LockedOut, 0, until), false);
                // An expired lockout is cleared here, before the PIN is judged, so the account
                // starts again with a full set of tries.
                record.LockedOutUntilUtc = null;
                record.WrongTries = 0;
                full = true;
            }
            if (matches)
            {
                // A correct PIN writes to the record only if there were wrong tries to clear or an
                // expired lockout was just removed.
                full |= record.WrongTries > 0;
                record.WrongTries = 0;
                return (new PinCheck(PinCheckResult.Ok, maximum, null), full);
            }
            record.WrongTries++;
            if (record.WrongTries >= maximum)
            {
                record.WrongTries = 0;
                record.LockedOutUntilUtc = lockout;
                return (new PinCheck(PinCheckResult.LockedOut, 0, lockout), true);
            }
            return (new PinCheck(PinCheckResult.Wrong, maximum - record.WrongTries, null), true);
        }, new PinCheck(PinCheckResult.NoPin, maximum, null));
    }
    /// <summary>
    /// Leaves the record untouched when there is neither a wrong-try count nor a lockout to clear.
    /// </summary>
    public void ClearLockout(string login) { lock (Store.Lock) Store.Update(Key(login), false, record => { if (record.WrongTries == 0 && record.LockedOutUntilUtc is null) return (false, false); record.WrongTries = 0; record.LockedOutUntilUtc = null; return (true, true); }); }
    /// <summary>
    /// Setting a new PIN also wipes any wrong-try count and lockout.
    /// </summary>
    public void PinChanged(string login, DateTime now) { lock (Store.Lock) Store.Update(Key(login), true, record => { record.PinChangedAtUtc = now; record.WrongTries = 0; record.LockedOutUntilUtc = null; return (true, true); }); }
    public DateTime? PinChangedAt(string login) { lock (Store.Lock) return Find(login)?.PinChangedAtUtc; }
    /// <summary>
    /// An item with a pending unlock still counts as locked until its unlock time has passed and it
    /// is pruned.
    /// </summary>
    public bool IsLocked(string login, Guid itemId, DateTime now) { if (!Configuration.ItemLockEnabled || itemId == Guid.Empty) return false; lock (Store.Lock) return PruneLocks(login, now)?.Locks.Any(l => l.ItemId == itemId) == true; }
    public IReadOnlyList<SafetyItemLock> Locks(string login, DateTime now) { lock (Store.Lock) { var record = PruneLocks(login, now); return record is null ? Array.Empty<SafetyItemLock>() : record.Locks.Select(l => new SafetyItemLock { ItemId = l.ItemId, Description = l.Description, Character = l.Character, LockedAtUtc = l.LockedAtUtc, UnlockAtUtc = l.UnlockAtUtc }).ToList(); } }
    /// <summary>
    /// Locking an item whose unlock is pending cancels the unlock instead of adding a duplicate
    /// entry. The MaxLockedItems limit, clamped to at least 1, is checked only after expired
    /// entries are pruned.
    /// </summary>
    public ItemLockResult Lock(string login, Guid itemId, string description, string character, DateTime now)
    {
        if (!Configuration.ItemLockEnabled) return ItemLockResult.Off;
        var maximum = Math.Max(1, Configuration.MaxLockedItems);
        lock (Store.Lock) return Store.Update(Key(login), true, record =>
        {
            var pruned = Prune(record, now);
            var existing = record.Locks.FirstOrDefault(l => l.ItemId == itemId);
            if (existing is not null)
            {
                if (existing.UnlockAtUtc is null) return (ItemLockResult.AlreadyLocked, pruned);
                existing.UnlockAtUtc = null;
                return (ItemLockResult.UnlockCancelled, true);
            }
            if (record.Locks.Count >= maximum) return (ItemLockResult.TooMany, pruned);
            record.Locks.Add(new() { ItemId = itemId, Description = description, Character = character, LockedAtUtc = now });
            return (ItemLockResult.Locked, true);
        }, ItemLockResult.Off);
    }
    /// <summary>
    /// With UnlockWaitHours 24, an unlock started at 10:00 sets UnlockAtUtc to 10:00 the next day,
    /// and Prune removes the entry on the first access after that time. A wait of 0 or less, or
    /// item locking being off, removes the entry at once. Asking again while an unlock is pending
    /// returns the existing time and does not restart the wait.
    /// </summary>
    public (ItemLockResult Result, DateTime? UnlockAt) Unlock(string login, Guid itemId, DateTime now)
    {
        var immediate = Configuration.UnlockWaitHours <= 0 || !Configuration.ItemLockEnabled;
        var unlockAt = immediate ? now : now.AddHours(Configuration.UnlockWaitHours);
        lock (Store.Lock) return Store.Update(Key(login), false, record =>
        {
            var pruned = Prune(record, now);
            var entry = record.Locks.FirstOrDefault(l => l.ItemId == itemId);
            if (entry is null) return ((ItemLockResult.NotLocked, (DateTime?)null), pruned);
            if (entry.UnlockAtUtc is { } existing) return ((ItemLockResult.UnlockWaiting, existing), pruned);
            if (immediate) { record.Locks.Remove(entry); return ((ItemLockResult.Unlocked, null), true); }
            entry.UnlockAtUtc = unlockAt;
            return ((ItemLockResult.UnlockStarted, unlockAt), true);
        }, (ItemLockResult.NotLocked, null));
    }
    public bool RemoveLock(string login, Guid itemId) { lock (Store.Lock) return Store.Update(Key(login), false, record => { var removed = record.Locks.RemoveAll(l => l.ItemId == itemId) > 0; return (removed, removed); }); }
    /// <summary>
    /// A failed login on an account with no record returns null and records nothing. The return
    /// value is a copy of the first successful entry found in the stored list, read before this
    /// login is appended.
    /// </summary>
    public SafetyLoginEntry? RecordLogin(string login, string? address, string source, bool success, DateTime now)
    {
        if (string.IsNullOrWhiteSpace(login)) return null;
        var key = Key(login);
        lock (Store.Lock)
        {
            var existing = Store.Find(key, true);
            if (existing is null && !success) return null;
            var previous = existing?.Logins.FirstOrDefault(entry => entry.Success);
            var previousCopy = previous is null ? null : Copy(previous);
            var entry = new SafetyLoginEntry { AtUtc = now, Address = address ?? string.Empty, Source = source, Success = success };
            if (success)
            {
                var websiteBaseline = source == "website" ? Copy(entry) : null;
                Store.Update(key, true, record =>
                {
                    var changed = false;
                    // The earlier successful login seeds the baseline only when none exists. A
                    // website login then replaces the baseline with itself, while game logins
                    // leave it for EnterWorld.
                    if (record.Baseline is null && previousCopy is not null) { record.Baseline = Copy(previousCopy); changed = true; }
                    if (websiteBaseline is not null) { record.Baseline = Copy(websiteBaseline); changed = true; }
                    return (true, changed);
                }, false, refresh: false);
            }
            Store.AppendLogin(key, entry);
            return previousCopy;
        }
    }
    /// <summary>
    /// Reports whether the address differs from the baseline, then makes this address the new
    /// baseline with source "game". A blank address reports no change and keeps the old baseline.
    /// </summary>
    public (SafetyLoginEntry? Previous, bool Changed) EnterWorld(string login, string address, DateTime now)
    {
        if (string.IsNullOrWhiteSpace(login)) return (null, false);
        lock (Store.Lock) return Store.Update(Key(login), true, record =>
        {
            var previous = record.Baseline is null ? null : Copy(record.Baseline);
            var changed = IsNewAddress(previous, address);
            if (string.IsNullOrWhiteSpace(address)) return ((previous, changed), false);
            record.Baseline = new() { AtUtc = now, Address = address, Source = "game", Success = true };
            return ((previous, changed), true);
        }, (null, false));
    }
    public SafetyLoginEntry? Baseline(string login) { lock (Store.Lock) { var source = Find(login)?.Baseline; return source is null ? null : Copy(source); } }
    public IReadOnlyList<SafetyLoginEntry> Logins(string login, int count) { lock (Store.Lock) return Find(login)?.Logins.Take(Math.Max(0, count)).Select(l => new SafetyLoginEntry { AtUtc = l.AtUtc, Address = l.Address, Source = l.Source, Success = l.Success }).ToArray() ?? Array.Empty<SafetyLoginEntry>(); }
    private const int MaxTradesKept = 1000;
    /// <summary>
    /// The newest trade goes first. Trades older than TradeHistoryDays (at least 1) are dropped,
    /// and then everything past the first 1000 is removed.
    /// </summary>
    public void RecordTrade(string login, SafetyTradeEntry entry, DateTime now)
    {
        if (string.IsNullOrWhiteSpace(login)) return; entry.AtUtc = now; var oldest = now.AddDays(-Math.Max(1, Configuration.TradeHistoryDays));
        lock (Store.Lock) Store.Update(Key(login), true, record => { record.Trades.Insert(0, entry); record.Trades.RemoveAll(t => t.AtUtc < oldest); if (record.Trades.Count > MaxTradesKept) record.Trades.RemoveRange(MaxTradesKept, record.Trades.Count - MaxTradesKept); return (true, true); });
    }
    public IReadOnlyList<SafetyTradeEntry> Trades(string login, int count) { lock (Store.Lock) return Find(login)?.Trades.Take(Math.Max(0, count)).Select(t => new SafetyTradeEntry { AtUtc = t.AtUtc, Kind = t.Kind, Character = t.Character, Partner = t.Partner, PartnerLogin = t.PartnerLogin, Gave = t.Gave.ToList(), Got = t.Got.ToList(), ZenGave = t.ZenGave, ZenGot = t.ZenGot }).ToArray() ?? Array.Empty<SafetyTradeEntry>(); }
    /// <summary>
    /// Keys are already lower-cased by Key, so lower-casing the filter makes the substring match
    /// ignore case. Results are sorted ordinally before count is applied.
    /// </summary>
    public IReadOnlyList<string> KnownAccounts(string? filter, int count) { lock (Store.Lock) { var text = filter?.Trim().ToLowerInvariant() ?? string.Empty; return Store.Data.Accounts.Keys.Where(k => text.Length == 0 || k.Contains(text, StringComparison.Ordinal)).Order(StringComparer.Ordinal).Take(count).ToList(); } }
    /// <summary>
    /// Makes " ABC " and "abc" address the same record.
    /// </summary>
    private static string Key(string login) => login.Trim().ToLowerInvariant();
    private static SafetyLoginEntry Copy(SafetyLoginEntry entry) => new() { AtUtc = entry.AtUtc, Address = entry.Address, Source = entry.Source, Success = entry.Success };
    private static bool Prune(SafetyAccountRecord record, DateTime now) => record.Locks.RemoveAll(l => l.UnlockAtUtc is { } at && at <= now) > 0;
    private SafetyAccountRecord? Find(string login) => Store.Find(Key(login));
    /// <summary>
    /// Calls Store.Update only when some unlock time has passed, then looks the record up again so
    /// the caller sees the pruned state.
    /// </summary>
    private SafetyAccountRecord? PruneLocks(string login, DateTime now) { var key = Key(login); var record = Store.Find(key); if (record is not null && record.Locks.Any(l => l.UnlockAtUtc is { } at && at <= now)) Store.Update(key, false, r => (true, Prune(r, now)), false, refresh: false); return Store.Find(key); }
}
