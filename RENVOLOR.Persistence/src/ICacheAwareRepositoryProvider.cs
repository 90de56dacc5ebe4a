using RENVOLOR.Persistence;

namespace RENVOLOR.Persistence;

/// <summary>
/// Repository provider with an in-memory cache whose contents are scoped to a
/// single game configuration.
/// </summary>
public interface ICacheAwareRepositoryProvider : IRepositoryProvider
{
    /// <summary>
    /// Bind (or rebind) the cache to the current GameConfiguration. Idempotent —
    /// safe to call anytime; only clears when the active id changes.
    /// </summary>
    void EnsureCachesForCurrentGameConfiguration();

    /// <summary>
    /// This method not only removes the cached objects from this instance but also removes all
    /// other objects other repository instances are also holding.
    /// </summary>
    void ResetCache();

    /// <summary>
    /// Inserts or replaces a changed instance in every cache segment that stores its entity type.
    /// </summary>
    public ValueTask UpdateCachedInstanceAsync(object changedInstance);
}
