using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Short-lived, <b>single-use</b> login tickets: a ticket is issued for a login
/// name and can be redeemed exactly once for that same login name before it
/// expires after <see cref="TicketLifetime"/>. Only a hash of each ticket is kept.
/// The store is in-memory; a restart invalidates outstanding tickets.
/// </summary>
public sealed class WebLoginTicketStore
{
    /// <summary>
    /// Shared process-wide instance.
    /// </summary>
    public static WebLoginTicketStore Shared { get; } = new();

    public static readonly TimeSpan TicketLifetime = TimeSpan.FromSeconds(60);
    private const int TicketRandomBytes = 24;

    private readonly ConcurrentDictionary<string, TicketEntry> _tickets = new(StringComparer.Ordinal);
    private readonly TimeProvider _time;

    public WebLoginTicketStore() : this(TimeProvider.System) { }
    public WebLoginTicketStore(TimeProvider time) => _time = time;

    /// <summary>
    /// Mints a ticket for <paramref name="loginName"/>. Returns the ticket and its expiry.
    /// </summary>
    public (string Ticket, DateTimeOffset ExpiresAtUtc) Issue(string loginName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(loginName);
        var now = _time.GetUtcNow();
        PruneExpired(now);

        // 192 bits of CSPRNG entropy, base64url-encoded so it survives
        // command-line quoting (no +,/,=).
        Span<byte> randomBytes = stackalloc byte[TicketRandomBytes];
        RandomNumberGenerator.Fill(randomBytes);
        var ticket = Convert.ToBase64String(randomBytes)
            .TrimEnd('=').Replace('+', '-').Replace('/', '_');

        // Store only the hash, so a memory dump does not reveal live tickets.
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(ticket));
        var key = Convert.ToHexString(hash);
        var expiresAt = now.Add(TicketLifetime);
        _tickets[key] = new TicketEntry(hash, loginName.Trim(), expiresAt);
        return (ticket, expiresAt);
    }

    /// <summary>
    /// Validates and CONSUMES a ticket produced by <see cref="Issue"/>. True only
    /// if it exists, is unexpired, and was issued for exactly this login name
    /// (case-insensitive). Single-use: a replayed ticket always fails.
    /// </summary>
    public bool TryRedeem(string loginName, string ticket)
    {
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrWhiteSpace(ticket))
            return false;

        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(ticket));
        var key = Convert.ToHexString(hash);

        // Remove first (single-use), then check expiry + binding on the captured entry.
        if (!_tickets.TryRemove(key, out var entry))
            return false;
        if (entry.ExpiresAtUtc <= _time.GetUtcNow())
            return false;
        if (!CryptographicOperations.FixedTimeEquals(entry.Hash, hash))
            return false;
        return string.Equals(entry.LoginName, loginName.Trim(), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Issues a ticket; when a shared store is supplied the hash is also persisted
    /// there so the ticket can be redeemed from a different process. The local map
    /// is always written.
    /// </summary>
    public async ValueTask<(string Ticket, DateTimeOffset ExpiresAtUtc)> IssueAsync(
        string loginName, RENVOLOR.Persistence.ISharedLoginTicketStore? shared,
        CancellationToken cancellationToken = default)
    {
        var issued = Issue(loginName);
        if (shared is not null)
        {
            await shared.AddAsync(HashOf(issued.Ticket), loginName.Trim(),
                issued.ExpiresAtUtc, cancellationToken).ConfigureAwait(false);
        }
        return issued;
    }

    /// <summary>
    /// Consumes a ticket from the shared store when present, else from the local
    /// map. Still single-use.
    /// </summary>
    public async ValueTask<bool> TryRedeemAsync(string loginName, string ticket,
        RENVOLOR.Persistence.ISharedLoginTicketStore? shared,
        CancellationToken cancellationToken = default)
    {
        if (shared is null)
            return TryRedeem(loginName, ticket);

        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrWhiteSpace(ticket))
            return false;

        var key = HashOf(ticket);
        _tickets.TryRemove(key, out _); // keep the local map consistent
        var taken = await shared.TakeAsync(key, cancellationToken).ConfigureAwait(false);
        return taken is { } entry
            && entry.ExpiresAtUtc > _time.GetUtcNow()
            && string.Equals(entry.LoginName, loginName.Trim(), StringComparison.OrdinalIgnoreCase);
    }

    private static string HashOf(string ticket)
        => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(ticket)));

    private void PruneExpired(DateTimeOffset now)
    {
        foreach (var pair in _tickets)
        {
            if (pair.Value.ExpiresAtUtc <= now)
                _tickets.TryRemove(pair.Key, out _);
        }
    }

    private sealed record TicketEntry(byte[] Hash, string LoginName, DateTimeOffset ExpiresAtUtc);
}
