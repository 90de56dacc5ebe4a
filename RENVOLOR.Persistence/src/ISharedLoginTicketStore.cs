namespace RENVOLOR.Persistence;

/// <summary>
/// Cross-instance ticket store shared between server instances. Holds a token hash plus
/// the login name — never the raw ticket.
/// </summary>
public interface ISharedLoginTicketStore
{
    ValueTask AddAsync(string hash, string loginName, DateTimeOffset expiresAtUtc, CancellationToken cancellationToken = default);
    /// <summary>
    /// Keyed by the same hash given to AddAsync; the result is null when no entry is returned.
    /// </summary>
    ValueTask<(string LoginName, DateTimeOffset ExpiresAtUtc)?> TakeAsync(string hash, CancellationToken cancellationToken = default);
}
