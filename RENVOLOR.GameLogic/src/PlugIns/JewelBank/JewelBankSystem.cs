
/*
 * Holds the jewel bank's configuration entries, log records and pending withdrawals, plus the
 * engine that applies deposit and withdrawal rules to them. Reads go through the store's Read
 * callback and changes through its Mutate callback. Each rule check inside Deposit and TryWithdraw
 * runs in the same callback as the change it guards. Logins match case-insensitively but are kept
 * under the spelling first stored, jewel keys are stored under their configured spelling, and the
 * log keeps at most 500 entries, newest first.
 */
namespace RENVOLOR.GameLogic.PlugIns.JewelBank;

/// <summary>
/// One bankable jewel. Group and Number identify the item, and MaxCapacity caps the stored amount
/// per login; the engine treats any value below 1 as 1.
/// </summary>
public sealed class JewelBankEntryConfig
{
    [System.ComponentModel.DataAnnotations.StringLength(24)]
    public string Key { get; set; } = string.Empty;
    [System.ComponentModel.DataAnnotations.StringLength(64)]
    public string NameEn { get; set; } = string.Empty;
    [System.ComponentModel.DataAnnotations.StringLength(64)]
    public string NameVi { get; set; } = string.Empty;
    [System.ComponentModel.DataAnnotations.Range(0, 15)]
    public byte Group { get; set; }
    [System.ComponentModel.DataAnnotations.Range(0, 511)]
    public short Number { get; set; }
    public bool Enabled { get; set; } = true;
    [System.ComponentModel.DataAnnotations.Range(1, 1_000_000)]
    public int MaxCapacity { get; set; } = 10_000;
}

public sealed class JewelBankLogEntry
{
    public DateTime AtUtc { get; set; }
    public string LoginName { get; set; } = string.Empty;
    public string Action { get; set; } = string.Empty;
    public string Detail { get; set; } = string.Empty;
    public int Amount { get; set; }
    public string Source { get; set; } = "game";
}

/// <summary>
/// A withdrawal queued by TryWithdraw. Quantity drops as ConsumePending reports deliveries, and the
/// entry is removed once it reaches zero.
/// </summary>
public sealed class JewelBankPendingWithdrawal
{
    public string Id { get; set; } = string.Empty;
    public string LoginName { get; set; } = string.Empty;
    public string JewelKey { get; set; } = string.Empty;
    public int Quantity { get; set; }
    public DateTime CreatedAtUtc { get; set; }
}

/// <summary>
/// Rule engine for the jewel bank. Holds no game-thread resources; all IO
/// goes through <see cref="JewelBankStore"/>.
/// </summary>
public sealed class JewelBankEngine
{
    /// <summary>
    /// Enabled gates only CanDeposit, Deposit and TryWithdraw. Reads, ConsumePending and
    /// RecordClearMaster run regardless.
    /// </summary>
    public JewelBankEngine(JewelBankConfiguration configuration, JewelBankStore store, bool enabled)
    {
        Configuration = configuration;
        Store = store;
        Enabled = enabled;
    }

    public JewelBankConfiguration Configuration { get; }
    public JewelBankStore Store { get; }
    public bool Enabled { get; }

    /// <summary>
    /// Trims the input and ignores case and disabled entries. Deposit and TryWithdraw store under
    /// the returned entry's Key, so " soul " and "Soul" land on one balance.
    /// </summary>
    public JewelBankEntryConfig? FindByKey(string key)
    {
        if (string.IsNullOrWhiteSpace(key)) return null;
        return Configuration.Jewels.FirstOrDefault(j => j.Enabled
            && string.Equals(j.Key, key.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    public JewelBankEntryConfig? FindByItem(byte group, short number)
        => Configuration.Jewels.FirstOrDefault(j => j.Enabled && j.Group == group && j.Number == number);

    /// <summary>
    /// An unknown login gives an empty dictionary, and amounts of zero or less are left out.
    /// </summary>
    public Dictionary<string, int> GetBalances(string loginName)
    {
        return Store.Read(data =>
        {
            var result = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var login = NormalizeLogin(data, loginName);
            if (login is null || !data.Accounts.TryGetValue(login, out var accounts)) return result;
            foreach (var (key, amount) in accounts)
                if (amount > 0) result[key] = amount;
            return result;
        });
    }

    /// <summary>
    /// Compares the raw login case-insensitively with each entry rather than going through
    /// NormalizeLogin.
    /// </summary>
    public IReadOnlyList<JewelBankPendingWithdrawal> PeekPending(string loginName)
        => Store.Read(data => data.PendingWithdrawals
            .Where(p => string.Equals(p.LoginName, loginName, StringComparison.OrdinalIgnoreCase) && p.Quantity > 0).ToList());

    /// <summary>
    /// The balance is read in a separate callback, so Deposit repeats the capacity check inside its
    /// own change. With MaxCapacity 10000 and a balance of 9998, quantity 2 gives 10000 and Ok,
    /// while quantity 3 gives 10001 and CapacityExceeded.
    /// </summary>
    public JewelBankResult CanDeposit(string loginName, string jewelKey, int quantity)
    {
        if (!Enabled) return JewelBankResult.Disabled;
        var cfg = FindByKey(jewelKey);
        if (cfg is null) return JewelBankResult.JewelNotAllowed;
        if (quantity <= 0) return JewelBankResult.InvalidAmount;
        var current = GetBalance(loginName, cfg.Key);
        // The long sum cannot overflow near int.MaxValue, and a MaxCapacity of 0 or less acts as
        // 1.
        return (long)current + quantity <= Math.Max(1, cfg.MaxCapacity)
            ? JewelBankResult.Ok
            : JewelBankResult.CapacityExceeded;
    }

    public JewelBankResult Deposit(string loginName, string jewelKey, int quantity, string source, DateTime utcNow)
    {
        if (!Enabled) return JewelBankResult.Disabled;
        var cfg = FindByKey(jewelKey);
        if (cfg is null) return JewelBankResult.JewelNotAllowed;
        if (quantity <= 0) return JewelBankResult.InvalidAmount;
        var maxCap = Math.Max(1, cfg.MaxCapacity);
        return Store.Mutate(data =>
        {
            // Creates the account under the caller's spelling only when no case-insensitive match
            // exists.
            var login = EnsureAccount(data, loginName);
            var accounts = data.Accounts[login];
            // A missing jewel leaves current at 0.
            accounts.TryGetValue(cfg.Key, out var current);
            if ((long)current + quantity > maxCap) return (false, JewelBankResult.CapacityExceeded);
            accounts[cfg.Key] = current + quantity;
            AddLog(data, new JewelBankLogEntry
            {
                AtUtc = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), LoginName = loginName,
                Action = "Deposit", Detail = cfg.Key, Amount = quantity, Source = source,
            });
            return (true, JewelBankResult.Ok);
        });
    }

    /// <summary>
    /// Never creates an account, and the whole quantity must be present or nothing changes. A
    /// balance that reaches 0 is removed rather than stored as 0.
    /// </summary>
    public JewelBankResult TryWithdraw(string loginName, string jewelKey, int quantity, string source, DateTime utcNow,
        bool enqueuePending = false)
    {
        if (!Enabled) return JewelBankResult.Disabled;
        var cfg = FindByKey(jewelKey);
        if (cfg is null) return JewelBankResult.JewelNotAllowed;
        if (quantity <= 0) return JewelBankResult.InvalidAmount;
        var now = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
        return Store.Mutate(data =>
        {
            var login = NormalizeLogin(data, loginName);
            if (login is null || !data.Accounts.TryGetValue(login, out var accounts) ||
                !accounts.TryGetValue(cfg.Key, out var current) || current < quantity)
                return (false, JewelBankResult.InsufficientBalance);
            var left = current - quantity;
            if (left == 0) accounts.Remove(cfg.Key);
            else accounts[cfg.Key] = left;
            if (enqueuePending)
                data.PendingWithdrawals.Add(new JewelBankPendingWithdrawal
                {
                    Id = Guid.NewGuid().ToString("N")[..12], LoginName = loginName, JewelKey = cfg.Key,
                    Quantity = quantity, CreatedAtUtc = now,
                });
            AddLog(data, new JewelBankLogEntry { AtUtc = now, LoginName = loginName, Action = "Withdraw", Detail = cfg.Key, Amount = quantity, Source = source });
            return (true, JewelBankResult.Ok);
        });
    }

    /// <summary>
    /// Partial deliveries shrink the entry: with quantity 5, delivering 3 leaves 2, and delivering
    /// 7 removes the entry. Ids must match exactly, and an unknown id or a count of zero or less
    /// changes nothing.
    /// </summary>
    public void ConsumePending(string pendingId, int deliveredCount)
    {
        if (deliveredCount <= 0) return;
        Store.Mutate(data =>
        {
            var pending = data.PendingWithdrawals.FirstOrDefault(p => p.Id == pendingId);
            if (pending is null) return (false, false);
            pending.Quantity -= deliveredCount;
            if (pending.Quantity <= 0) data.PendingWithdrawals.Remove(pending);
            return (true, true);
        });
    }

    /// <summary>
    /// Only writes a log entry; balances are untouched.
    /// </summary>
    public void RecordClearMaster(string loginName, string characterName, int refundedPoints, string source, DateTime utcNow)
    {
        Store.Mutate(data =>
        {
            AddLog(data, new JewelBankLogEntry
            {
                AtUtc = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), LoginName = loginName,
                Action = "ClearMaster", Detail = characterName, Amount = refundedPoints, Source = source,
            });
            return (true, true);
        });
    }

    private int GetBalance(string loginName, string jewelKey)
        => Store.Read(data =>
        {
            var login = NormalizeLogin(data, loginName);
            return login is not null && data.Accounts.TryGetValue(login, out var a) && a.TryGetValue(jewelKey, out var v) ? v : 0;
        });

    /// <summary>
    /// Scans the stored logins one by one, case-insensitively, and returns the stored spelling, or
    /// null if none matches.
    /// </summary>
    private static string? NormalizeLogin(JewelBankStoreData data, string loginName)
        => data.Accounts.Keys.FirstOrDefault(k => string.Equals(k, loginName, StringComparison.OrdinalIgnoreCase));

    private static string EnsureAccount(JewelBankStoreData data, string loginName)
    {
        var key = NormalizeLogin(data, loginName);
        if (key is not null) return key;
        data.Accounts[loginName] = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        return loginName;
    }

    /// <summary>
    /// The newest entry goes first. Once the list passes 500, the oldest tail is cut, so with 501
    /// entries the one at index 500 is dropped.
    /// </summary>
    private static void AddLog(JewelBankStoreData data, JewelBankLogEntry entry)
    {
        data.Log.Insert(0, entry);
        if (data.Log.Count > 500) data.Log.RemoveRange(500, data.Log.Count - 500);
    }
}
