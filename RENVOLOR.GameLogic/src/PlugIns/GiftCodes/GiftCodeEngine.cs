using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.TopRaces;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>
/// Gift codes: a short text, typed in the game, which pays out coins and/or goods.
/// </summary>
/// <remarks>
/// <para>
/// A code pays out once per account or once per character, as its limit says, and can further be
/// restricted per network, per device, by level, resets and class.
/// </para>
/// <para>
/// Everything is checked against the store under its one lock, and decided and recorded together, so
/// two people racing for the last use of a code can't both get it.
/// </para>
/// </remarks>
public sealed class GiftCodeEngine
{
    /// <summary>Names the gift codes as the grantor of what they pay out.</summary>
    public const string GrantedBy = "RENVOLOR gift codes";

    /// <summary>
    /// Codes longer than this are never generated, and Redeem counts longer typed text as a wrong
    /// try without looking it up.
    /// </summary>
    public const int MaximumCodeLength = 32;

    /// <summary>
    /// Matches typed codes after Normalize; the upper bound equals MaximumCodeLength.
    /// </summary>
    private static readonly Regex CodePattern = new("^[A-Z0-9_-]{3,32}$", RegexOptions.Compiled);

    /// <summary>Letters and digits without the confusables (0/O, 1/I/L).</summary>
    public const string RandomAlphabet = "ABCDEFGHJKMNPQRSTUVWXYZ23456789";

    /// <summary>Every code typed, mapped to the code it belongs to and whether it's one of its batch. Rebuilt when the codes change.</summary>
    private Dictionary<string, (GiftCodeDefinition Code, bool Batch)>? _index;
    /// <summary>
    /// Starts at -1 so the first lookup always builds the index.
    /// </summary>
    private int _indexVersion = -1;

    public GiftCodeEngine(GiftCodesConfiguration configuration, GiftCodeStore store)
    {
        Configuration = configuration;
        Store = store;
        Clock = new MissionClock(configuration.TimeZone, 0);
    }

    public GiftCodesConfiguration Configuration { get; }
    public GiftCodeStore Store { get; }
    public MissionClock Clock { get; }

    // ---- codes -----------------------------------------------------------------------------------

    /// <summary>Upper case, no spaces; what a typed code is compared as and stored as.</summary>
    public static string Normalize(string text) =>
        new string((text ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();

    /// <summary>Letters, digits, dash and underscore only.</summary>
    public static bool IsValidCode(string code) => CodePattern.IsMatch(code);

    /// <summary>
    /// What a granted reward is filed against: the code, and who is paid for it. With
    /// <see cref="GiftCodeLimit.OncePerCharacter"/> that's each character even if one account makes
    /// several of them, so two characters on one account both get paid; otherwise it's the account,
    /// so a second character on the same account is paid nothing.
    /// </summary>
    public static string Reference(GiftCodeDefinition code, GiftCodeRedeemer who) =>
        code.Limit == GiftCodeLimit.OncePerCharacter
            ? "giftcode:" + code.Id + ":c:" + who.CharacterId
            : "giftcode:" + code.Id + ":a:" + who.Login.ToLowerInvariant();

    /// <summary>
    /// A fresh run of codes: <paramref name="prefix"/> then <paramref name="length"/> characters from
    /// <see cref="RandomAlphabet"/>, with no two alike and none clashing with a code already taken.
    /// </summary>
    /// <remarks>
    /// Put the campaign's name in the prefix (<c>SUMMER-</c>, <c>MEGA-</c>, …) so the codes read as such.
    /// </remarks>
    public static List<string> GenerateCodes(string prefix, int count, int length, ISet<string> taken)
    {
        // The prefix goes through the same normalizing as typed codes, so "summer- " becomes
        // "SUMMER-".
        prefix = Normalize(prefix);

        // Never longer than the whole code is allowed to be, whatever the prefix says.
        length = Math.Clamp(length, 4, MaximumCodeLength - prefix.Length);

        var result = new List<string>(count);
        var text = new StringBuilder(prefix.Length + length);
        var tries = 0;

        // For count 50 the loop gives up after 6000 attempts.
        while (result.Count < count)
        {
            // A clash is rare; this only guards against an alphabet too small for the count asked.
            if (++tries > count * 100 + 1000)
                throw new InvalidOperationException("Not enough unique codes could be made; use more letters.");

            text.Clear().Append(prefix);
            for (var i = 0; i < length; i++)
                text.Append(RandomAlphabet[RandomNumberGenerator.GetInt32(RandomAlphabet.Length)]);

            var code = text.ToString();
            // Adding to taken also rules out duplicates within this run and carries the new codes
            // into later calls with the same set.
            if (taken.Add(code))
                result.Add(code);
        }

        return result;
    }

    /// <summary>A new code's random key.</summary>
    public static string NewId() => Convert.ToHexString(RandomNumberGenerator.GetBytes(6)).ToLowerInvariant();

    // ---- when --------------------------------------------------------------------------------------

    /// <summary>When the code opens, in UTC; <c>null</c> for a code with no opening time.</summary>
    public DateTime? StartUtc(GiftCodeDefinition code)
    {
        var local = TopRaceEngine.ParseLocal(code.Start);
        return local == null ? null : TopRaceEngine.LocalToUtc(local.Value, Clock.TimeZone);
    }

    /// <summary>When the code closes, in UTC; <c>null</c> for a code with no closing time.</summary>
    public DateTime? EndUtc(GiftCodeDefinition code)
    {
        var local = TopRaceEngine.ParseLocal(code.End);
        return local == null ? null : TopRaceEngine.LocalToUtc(local.Value, Clock.TimeZone);
    }

    // ---- queries ---------------------------------------------------------------------------------

    /// <summary>Times the code has been redeemed.</summary>
    public int UsesOf(string codeId)
    {
        lock (Store.Lock)
            return Store.Data.Uses.GetValueOrDefault(codeId);
    }

    /// <summary>Networks (n:) and devices (d:) that have claimed the code.</summary>
    public (int Accounts, int Characters) IdentityUsesOf(string codeId)
    {
        lock (Store.Lock)
        {
            if (!Store.Data.Claims.TryGetValue(codeId, out var claims)) return (0, 0);
            return (claims.Count(c => c.StartsWith("n:", StringComparison.Ordinal)),
                    claims.Count(c => c.StartsWith("d:", StringComparison.Ordinal)));
        }
    }

    /// <summary>Every code that can be typed.</summary>
    public HashSet<string> AllCodes()
    {
        // A copy, so callers never hold the index that IndexLocked rebuilds.
        lock (Store.Lock)
            return new HashSet<string>(IndexLocked().Keys, StringComparer.Ordinal);
    }

    /// <summary>The code a typed string is, whether it's one of its batch, or null.</summary>
    public (GiftCodeDefinition Code, bool Batch)? Find(string text)
    {
        lock (Store.Lock)
            return IndexLocked().TryGetValue(Normalize(text), out var hit) ? hit : null;
    }

    /// <summary>Whether this person could use the code right now — no prize, nothing recorded.</summary>
    public GiftCodeResult Check(GiftCodeDefinition code, GiftCodeRedeemer who, DateTime nowUtc)
    {
        lock (Store.Lock)
            return CheckLocked(code, batchCode: null, who, nowUtc);
    }

    /// <summary>
    /// Pay out whatever the typed code is worth to this person, if they can take it.
    /// <paramref name="source"/> is where it was typed and is logged.
    /// </summary>
    // ---- redeeming ---------------------------------------------------------------------------------

    public GiftCodeOutcome Redeem(string text, GiftCodeRedeemer who, DateTime nowUtc, string source)
    {
        var code = Normalize(text);
        // Lower-cased so wrong tries and account claims are keyed the same however the login is
        // typed.
        var login = who.Login.ToLowerInvariant();

        lock (Store.Lock)
        {
            var data = Store.Data;

            // Too many wrong codes from one account within the window and the codes are out of reach
            // until the oldest of them rolls off. A code that worked isn't a wrong one.
            var window = TimeSpan.FromMinutes(Math.Max(1, Configuration.WrongTriesWindowMinutes));
            var limit = Math.Max(1, Configuration.WrongTriesLimit);
            var tries = data.WrongTries.GetValueOrDefault(login) ?? [];

            // A try exactly one window old has already expired. The store is only marked changed
            // when something was dropped.
            if (tries.RemoveAll(t => nowUtc - t >= window) > 0)
                Store.Changed();

            // Example: limit 5, window 15 minutes. After five wrong tries the account is locked
            // until 15 minutes after the oldest of them.
            if (tries.Count >= limit)
                return new GiftCodeOutcome(
                    GiftCodeResult.TooManyTries, null, null, null, null,
                    0,
                    tries.Min() + window);

            // Overlong text is a wrong try even if a stored definition happens to normalize to it.
            if (code.Length > MaximumCodeLength || !IndexLocked().TryGetValue(code, out var hit))
            {
                tries.Add(nowUtc);
                // Stored back because a login with no earlier tries got a fresh list above.
                data.WrongTries[login] = tries;
                Store.Changed();
                // The try that reaches the limit already reports the lockout and when it lifts,
                // rather than Invalid with zero tries left.
                return tries.Count >= limit
                    ? new GiftCodeOutcome(
                        GiftCodeResult.TooManyTries, null, null, null, null,
                        0,
                        tries.Min() + window)
                    : new GiftCodeOutcome(GiftCodeResult.Invalid, null, null, null, null, limit - tries.Count, null);
            }

            var found = hit.Code;

            // Only a batch hit passes the typed code, so the single-use batch check applies only
            // to batch codes.
            var blocked = CheckLocked(found, hit.Batch ? code : null, who, nowUtc);
            if (blocked != GiftCodeResult.Ok)
                return new GiftCodeOutcome(blocked, found, null, null, null, limit - tries.Count, null);

            var reference = Reference(found, who);

            // Use up the code and record the claims before anything is handed out, so a crash in
            // between at worst loses a reward but never pays one twice.
            data.Uses[found.Id] = data.Uses.GetValueOrDefault(found.Id) + 1;
            if (!data.Claims.TryGetValue(found.Id, out var used))
            {
                used = new HashSet<string>(StringComparer.Ordinal);
                data.Claims[found.Id] = used;
            }
            // Account and character claims are both recorded whatever the limit, and CheckLocked
            // picks which one to test.
            used.Add("a:" + login);
            used.Add("c:" + who.CharacterId);
            var seat = GiftCodeIdentity.NetworkClaim(data.IdentitySalt, who.NetworkAddress);
            if (seat != null) used.Add(seat);
            var device = GiftCodeIdentity.DeviceClaim(data.IdentitySalt, who.DeviceId);
            if (device != null) used.Add(device);
            // Marks this batch code as spent, so BatchCodeUsed stops any second use of it.
            if (hit.Batch) data.UsedBatchCodes[code] = reference;

            var entry = new GiftCodeLogEntry
            {
                AtUtc = nowUtc,
                CodeId = found.Id,
                Code = code,
                Login = who.Login,
                CharacterId = who.CharacterId,
                CharacterName = who.CharacterName,
                Source = source,
                Reference = reference
            };
            // The log is kept newest first. LogOf and BatchCsv rely on that, and trimming drops
            // the oldest. At least 10 entries are always kept.
            data.Log.Insert(0, entry);
            var kept = Math.Max(10, Configuration.LogKept);
            if (data.Log.Count > kept) data.Log.RemoveRange(kept, data.Log.Count - kept);

            // Coins belong to the login and wait to be paid to the account. Goods go to the
            // character, to be taken at their next login.
            GiftCodePendingCoins? coins = null;
            // An undefined coin type or a zero amount queues no coins at all.
            if (found.Reward.Coins > 0 && Enum.IsDefined(found.Reward.CoinType))
            {
                coins = new GiftCodePendingCoins
                {
                    Reference = reference,
                    Login = who.Login,
                    CoinType = found.Reward.CoinType,
                    Amount = found.Reward.Coins,
                    Reason = $"Gift code {code}"
                };
                data.PendingCoins.Add(coins);
            }

            GiftCodeOwedReward? goods = null;
            if (found.Reward.HasGoods)
            {
                // The code's worth is a snapshot of what it was when it was used, so changing it
                // afterwards neither pays out twice nor underpays.
                goods = new GiftCodeOwedReward
                {
                    Reference = reference + ":goods",
                    CodeId = found.Id,
                    Code = code,
                    Zen = Math.Max(0, found.Reward.Zen),
                    Items = found.Reward.Items.Where(i => i.Count > 0).Select(Copy).ToList()
                };
                if (!data.Owed.TryGetValue(who.CharacterId, out var owed))
                {
                    owed = [];
                    data.Owed[who.CharacterId] = owed;
                }
                // The reference already holds the code and the payee, so the same reward is never
                // owed twice.
                if (owed.All(o => o.Reference != goods.Reference))
                    owed.Add(goods);
            }

            Store.Changed();
            return new GiftCodeOutcome(GiftCodeResult.Ok, found, entry, coins, goods, limit - tries.Count, null);
        }
    }

    // ---- what's owed -------------------------------------------------------------------------------

    /// <summary>An account's coins went through; stop applying them.</summary>
    public void CoinsGiven(string reference)
    {
        lock (Store.Lock)
        {
            // Removes every pending entry with this reference. An unknown reference changes
            // nothing.
            if (Store.Data.PendingCoins.RemoveAll(c => c.Reference == reference) > 0)
                Store.Changed();
        }
    }

    public List<GiftCodePendingCoins> PendingCoins()
    {
        lock (Store.Lock)
            return Store.Data.PendingCoins.ToList();
    }

    /// <summary>A character's unpaid rewards, oldest first.</summary>
    public List<GiftCodeOwedReward> Owed(string characterId)
    {
        lock (Store.Lock)
            return Store.Data.Owed.TryGetValue(characterId, out var owed) ? owed.ToList() : [];
    }

    /// <summary>Take a character's unpaid rewards, leaving them none. Called while they are in the game.</summary>
    public List<GiftCodeOwedReward> TakeOwed(string characterId)
    {
        lock (Store.Lock)
        {
            // The list leaves the store here. If granting fails, ReturnOwed is what puts it back.
            if (!Store.Data.Owed.Remove(characterId, out var owed)) return [];
            Store.Changed();
            return owed;
        }
    }

    /// <summary>Put rewards back after a failed grant, ahead of anything received since.</summary>
    public void ReturnOwed(string characterId, IReadOnlyCollection<GiftCodeOwedReward> rewards)
    {
        if (rewards.Count == 0) return;
        lock (Store.Lock)
        {
            if (!Store.Data.Owed.TryGetValue(characterId, out var owed))
            {
                owed = [];
                Store.Data.Owed[characterId] = owed;
            }
            // Newest first, each one back at the very front, so the order comes out unchanged. A
            // reward already there isn't added twice.
            foreach (var reward in rewards.Reverse())
                if (owed.All(o => o.Reference != reward.Reference))
                    owed.Insert(0, reward);
            Store.Changed();
        }
    }

    /// <summary>An account's redemptions, newest first.</summary>
    public List<GiftCodeLogEntry> LogOf(string login, int count)
    {
        lock (Store.Lock)
            return Store.Data.Log.Where(e => string.Equals(e.Login, login, StringComparison.OrdinalIgnoreCase))
                .Take(count).ToList();
    }

    /// <summary>The public codes: enabled, not a batch, not ended and not used up, earliest opening first.</summary>
    public List<GiftCodeDefinition> PublicCodes(DateTime nowUtc)
    {
        lock (Store.Lock)
            return Store.Data.Codes
                .Where(c => c.Public && c.Enabled && !c.IsBatch && c.Code.Length > 0
                    && (EndUtc(c) is not { } end || end > nowUtc)
                    && (c.MaxUses <= 0 || Store.Data.Uses.GetValueOrDefault(c.Id) < c.MaxUses))
                .OrderBy(c => StartUtc(c) ?? DateTime.MinValue).ToList();
    }

    // ---- csv -------------------------------------------------------------------------------------

    /// <summary>
    /// One row per code. A single code is one row with whether it was used; a batch is one row per
    /// code, with whether it was used, by which account and character, and when.
    /// </summary>
    public string BatchCsv(GiftCodeDefinition code)
    {
        lock (Store.Lock)
        {
            // The log tells who used each typed code.
            var who = Store.Data.Log.Where(e => e.CodeId == code.Id)
                .GroupBy(e => e.Code, StringComparer.Ordinal).ToDictionary(g => g.Key, g => g.First(), StringComparer.Ordinal);

            var csv = new StringBuilder("code,used,account,character,used_at_sydney\r\n");
            // A plain code is exported as its normalized text, and its account, character and time
            // cells are left blank.
            foreach (var batchCode in code.IsBatch ? code.BatchCodes : [Normalize(code.Code)])
            {
                var used = code.IsBatch
                    ? Store.Data.UsedBatchCodes.ContainsKey(batchCode)
                    : Store.Data.Uses.GetValueOrDefault(code.Id) > 0;
                who.TryGetValue(batchCode, out var entry);
                // The kind is forced to UTC because ConvertTimeFromUtc throws on a Local-kind
                // value. The result is shown in the clock's time zone.
                var at = entry == null ? "" : TimeZoneInfo.ConvertTimeFromUtc(
                        DateTime.SpecifyKind(entry.AtUtc, DateTimeKind.Utc), Clock.TimeZone)
                    .ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                csv.Append(Csv(batchCode)).Append(',').Append(used ? "yes" : "no").Append(',')
                    .Append(code.IsBatch ? Csv(entry?.Login) : "").Append(',')
                    .Append(code.IsBatch ? Csv(entry?.CharacterName) : "").Append(',')
                    .Append(code.IsBatch ? at : "").Append("\r\n");
            }
            return csv.ToString();
        }
    }

    /// <summary>Escapes a value for CSV; commas, quotes and line breaks are what it exists for.</summary>
    private static string Csv(string? value)
    {
        // A cell that starts with = + - or @ is read as a formula by Excel, so a crafted character
        // name (// @SetLevel 400 …) would be one click away from running when a spreadsheet of this
        // export is opened. A leading apostrophe reads as text and isn't itself shown.
        if (string.IsNullOrEmpty(value)) return "";
        var text = value.Length > 0 && "=+-@".Contains(value[0], StringComparison.Ordinal)
            ? "'" + value
            : value;
        if (text.IndexOfAny([',', '"', '\r', '\n']) < 0) return text;
        // Quotes inside the value are doubled, as CSV requires inside a quoted cell.
        return "\"" + text.Replace("\"", "\"\"", StringComparison.Ordinal) + "\"";
    }

    /// <summary>
    /// Copies every field into a new item, so an owed reward shares no object with the code's
    /// definition.
    /// </summary>
    private static GiftCodeItem Copy(GiftCodeItem item) => new()
    {
        Group = item.Group, Number = item.Number, Level = item.Level, Count = item.Count,
        Durability = item.Durability, Skill = item.Skill, Luck = item.Luck,
        OptionLevel = item.OptionLevel, ExcellentOptions = item.ExcellentOptions
    };

    // ---- internals --------------------------------------------------------------------------------

    /// <param name="batchCode">The specific batch code, null for a plain one.</param>
    private GiftCodeResult CheckLocked(GiftCodeDefinition code, string? batchCode, GiftCodeRedeemer who, DateTime nowUtc)
    {
        // Rules are checked in this order, and the first one that fails is the result returned.
        var data = Store.Data;

        if (!code.Enabled) return GiftCodeResult.Disabled;

        // The opening instant is already open. The closing instant is already ended.
        if (StartUtc(code) is { } opens && nowUtc < opens) return GiftCodeResult.NotStarted;
        if (EndUtc(code) is { } closes && nowUtc >= closes) return GiftCodeResult.Ended;

        // A batch code is single-use even when its code isn't.
        if (batchCode != null && data.UsedBatchCodes.ContainsKey(batchCode)) return GiftCodeResult.BatchCodeUsed;
        if (code.MaxUses > 0 && data.Uses.GetValueOrDefault(code.Id) >= code.MaxUses) return GiftCodeResult.UsedUp;

        data.Claims.TryGetValue(code.Id, out var used);
        if (used != null)
        {
            // OncePerAccount is the zero value, so codes without a limit set mean exactly that.
            if (code.Limit == GiftCodeLimit.OncePerAccount && used.Contains("a:" + who.Login.ToLowerInvariant()))
                return GiftCodeResult.AlreadyUsedAccount;
            if (code.Limit == GiftCodeLimit.OncePerCharacter && used.Contains("c:" + who.CharacterId))
                return GiftCodeResult.AlreadyUsedCharacter;
        }

        var address = GiftCodeIdentity.NetworkClaim(data.IdentitySalt, who.NetworkAddress);
        var deviceId = GiftCodeIdentity.DeviceClaim(data.IdentitySalt, who.DeviceId);

        // With a per-network limit, a player whose address can't be parsed is refused, since there
        // would be nothing to record.
        if (code.OncePerNetwork && address == null) return GiftCodeResult.NetworkAddressUnknown;
        if (code.OncePerNetwork && address != null && used?.Contains(address) == true) return GiftCodeResult.AlreadyUsedNetwork;
        if (code.OncePerDevice && deviceId != null && used?.Contains(deviceId) == true) return GiftCodeResult.AlreadyUsedDevice;

        if (code.MinLevel > 0 && who.Level < code.MinLevel) return GiftCodeResult.LevelTooLow;
        if (code.MaxLevel > 0 && who.Level > code.MaxLevel) return GiftCodeResult.LevelTooHigh;
        if (code.MinResets > 0 && who.Resets < code.MinResets) return GiftCodeResult.ResetsTooLow;
        // A negative MaxResets means no cap, so 0 allows only characters with no resets.
        if (code.MaxResets >= 0 && who.Resets > code.MaxResets) return GiftCodeResult.ResetsTooHigh;
        if (code.Classes.Count > 0 && !code.Classes.Contains((TopRaceClass)TopRaceEngine.ClassOf(who.ClassNumber)))
            return GiftCodeResult.WrongClass;

        return GiftCodeResult.Ok;
    }

    /// <summary>Every code a person can type, normalized as typed codes are.</summary>
    private Dictionary<string, (GiftCodeDefinition Code, bool Batch)> IndexLocked()
    {
        // The index belongs to this engine and must only be read or rebuilt under Store.Lock. A
        // change to Store.CodesVersion forces a rebuild.
        if (_index != null && _indexVersion == Store.CodesVersion) return _index;

        _index = new Dictionary<string, (GiftCodeDefinition Code, bool Batch)>(StringComparer.Ordinal);
        foreach (var code in Store.Data.Codes)
        {
            // A batch is typed only as its batch codes.
            if (!code.IsBatch)
            {
                var plain = Normalize(code.Code);
                // With TryAdd, when two definitions normalize to the same text the first one
                // listed in the store wins.
                if (plain.Length > 0) _index.TryAdd(plain, (code, false));
            }
            foreach (var batchCode in code.BatchCodes)
                _index.TryAdd(Normalize(batchCode), (code, true));
        }

        _indexVersion = Store.CodesVersion;
        return _index;
    }
}
