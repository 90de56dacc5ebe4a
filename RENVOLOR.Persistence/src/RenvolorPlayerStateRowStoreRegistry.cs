namespace RENVOLOR.Persistence;

using System.Collections.Concurrent;

/// <summary>
/// Resolves and creates generic player-state row backends. A factory for database-backed stores
/// can be configured once; without one, in-memory stores are created.
/// </summary>
public static class RenvolorPlayerStateRowStoreRegistry
{
    /// <summary>
    /// Keys compare case-insensitively and are trimmed before lookup, so " Arena" and "arena" share
    /// one cached backend.
    /// </summary>
    private static readonly ConcurrentDictionary<string, IRenvolorPlayerStateRowBackend> backends =
        new(StringComparer.OrdinalIgnoreCase);

    private static Func<string, IRenvolorPlayerStateRowBackend>? postgresFactory;

    public static void ConfigurePostgresFactory(Func<string, IRenvolorPlayerStateRowBackend> factory)
    {
        // Only backends created after this call use the factory; backends already cached keep
        // their type.
        postgresFactory = factory;
    }

    /// <summary>Resets the registry for automated tests.</summary>
    public static void ResetForTests()
    {
        postgresFactory = null;
        backends.Clear();
    }

    /// <summary>Backs one named state; the backend is created once per key and cached. A blank key
    /// falls back to a new in-memory store.</summary>
    public static IRenvolorPlayerStateRowBackend GetBackend(string stateKey)
    {
        // A blank key gets a fresh, uncached store on every call, so its rows are invisible to
        // later calls and to ArchiveAll.
        if (string.IsNullOrWhiteSpace(stateKey))
        {
            return new InMemoryRenvolorPlayerStateRowBackend();
        }

        string key = stateKey.Trim();
        // GetOrAdd may run this factory more than once under contention, so a backend can be
        // created and have its schema ensured, then be discarded.
        return backends.GetOrAdd(key, static name =>
        {
            IRenvolorPlayerStateRowBackend b = postgresFactory is null
                ? new InMemoryRenvolorPlayerStateRowBackend()
                : postgresFactory(name);
            b.EnsureSchema();
            return b;
        });
    }

    /// <summary>Test/deployment hook: caches an explicit backend for the named state.</summary>
    public static void RegisterBackend(string stateKey, IRenvolorPlayerStateRowBackend backend)
    {
        backend.EnsureSchema();
        backends[stateKey.Trim()] = backend;
    }

    /// <summary>Moves every expired row in all registered stores to the archive, optionally only
    /// one feature's rows. Returns the number of archived rows.</summary>
    public static int ArchiveAll(DateTime cutoffUtc, string? feature = null)
    {
        // Distinct archives each instance once even when RegisterBackend placed it under several
        // keys.
        return backends.Values.Distinct().Sum(b => b.ArchiveExpired(cutoffUtc, feature));
    }
}
