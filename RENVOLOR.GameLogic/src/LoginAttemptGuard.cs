using System.Net;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Tracks recent password mistakes in process memory so repeated guesses against one login
/// or one network address are refused for a short period.
/// </summary>
public static class LoginAttemptGuard
{
    public const int MaximumFailuresPerAccount = 5;
    public const int MaximumFailuresPerAddress = 20;
    public static readonly TimeSpan Window = TimeSpan.FromMinutes(10);
    public static readonly TimeSpan LockTime = TimeSpan.FromMinutes(10);
    private static readonly Dictionary<string, List<DateTime>> Failures = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, DateTime> Locks = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Lock gate = new();

    /// <summary>Replaceable so time windows can be tested without waiting for real ten-minute delays.</summary>
    internal static Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;

    public static bool IsLocked(string loginName, string? address)
    {
        var now = Clock();
        using (gate.EnterScope())
        {
            return Locked(Account(loginName), now) || Address(address) is { } network && Locked(network, now);
        }
    }

    /// <returns>True when this failure started a new lock window.</returns>
    public static bool RecordFailure(string loginName, string? address)
    {
        var now = Clock();
        using (gate.EnterScope())
        {
            var accountLocked = Record(Account(loginName), MaximumFailuresPerAccount, now);
            if (Address(address) is { } network)
            {
                // |= evaluates the right side every time, so the address failure is recorded even
                // when the account has just been locked; the result is true if either key started
                // a lock.
                accountLocked |= Record(network, MaximumFailuresPerAddress, now);
            }

            RemoveExpired(now);
            return accountLocked;
        }
    }

    public static void RecordSuccess(string loginName)
    {
        // Only the account count is cleared; failures counted against the address stay.
        using (gate.EnterScope()) Failures.Remove(Account(loginName));
    }

    internal static void Clear()
    {
        using (gate.EnterScope()) { Failures.Clear(); Locks.Clear(); }
    }

    /// <summary>
    /// The prefix keeps accounts and addresses apart in shared tables; with Trim and the
    /// case-insensitive comparer, " Bob" and "bob" share one count.
    /// </summary>
    private static string Account(string loginName) => "account:" + loginName.Trim();

    private static string? Address(string? value)
    {
        if (string.IsNullOrEmpty(value)) return null;

        // A bare IPv6 address contains colons itself and is kept whole; any other value has a
        // trailing port removed. Loopback addresses are not tracked.
        var host = value.Contains(':') && IPAddress.TryParse(value, out _) ? value : value.Split(':')[0];
        return IPAddress.TryParse(host, out var parsed) && IPAddress.IsLoopback(parsed) ? null : "address:" + host;
    }

    /// <summary>
    /// A lock ends once now reaches its end time.
    /// </summary>
    private static bool Locked(string key, DateTime now) => Locks.TryGetValue(key, out var until) && until > now;

    private static bool Record(string key, int limit, DateTime now)
    {
        if (!Failures.TryGetValue(key, out var attempts)) Failures[key] = attempts = [];
        attempts.RemoveAll(time => now - time > Window);
        attempts.Add(now);
        // The count includes this failure, so with a limit of 5 the fifth failure inside the
        // window starts the lock.
        if (attempts.Count < limit) return false;

        // Clearing the attempts lets counting start fresh once the lock has expired.
        Locks[key] = now + LockTime;
        attempts.Clear();
        return true;
    }

    /// <summary>
    /// Old windows and locks are meaningless after they expire, so removing them is safe. Cleanup only
    /// runs once the tables have grown large.
    /// </summary>
    private static void RemoveExpired(DateTime now)
    {
        // The limit applies to both tables combined.
        if (Failures.Count + Locks.Count < 10_000) return;
        // All() is true for an empty list, so lists emptied when a lock started are removed here
        // too.
        var expiredAttempts = Failures.Where(item => item.Value.All(time => now - time > Window)).Select(item => item.Key).ToList();
        foreach (var key in expiredAttempts) Failures.Remove(key);
        var expiredLocks = Locks.Where(item => item.Value <= now).Select(item => item.Key).ToList();
        foreach (var key in expiredLocks) Locks.Remove(key);
    }
}
