using System.Security.Cryptography;
using System.Text;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>The website's pre-auth read. No cache: the first opt-out must drop on the next
/// poll, and a cached <c>false</c> would outlive it by the whole interval.</summary>
public sealed class WebsiteTrackerPrivacyStore
{
    private const string Feature = "websiteTracker.optOut";
    private readonly IRenvolorPlayerStateRowBackend _backend;

    /// <summary>Opens the game's own <c>renvolor-state.json</c> sidecar. One file, one writer, one
    /// settings UI: the website must read the privacy store the game reads, not keep a second
    /// copy that the first pause silently forks.</summary>
    internal static WebsiteTrackerPrivacyStore Open()
    {
        // The state-directory setting moves this anchor's file, so the app must ask the
        // resolver rather than re-pin the default relative to its own base.
        var path = RENVOLOR.GameLogic.RenvolorStateStore.ResolveStateFilePath(
            Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json"));
        return new WebsiteTrackerPrivacyStore(RenvolorPlayerStateRowStoreRegistry.GetBackend(path));
    }

    public WebsiteTrackerPrivacyStore(IRenvolorPlayerStateRowBackend backend)
    {
        _backend = backend;
    }

    internal IReadOnlySet<string> ReadOptOuts(IEnumerable<string> logins)
    {
        // Duplicate logins collapse into one key, and no logins gives an empty set. The set holds
        // hashed keys, not logins, so callers must match against Key(login).
        var keys = logins.Select(Key).ToHashSet(StringComparer.Ordinal);

        // A prepared file read is for work awaiting disk I/O. This is a tiny, loaded,
        // synchronous map; holding its file active across the loop would delay the one pause
        // write that matters without making the answer fresher.
        if (_backend is IRenvolorPlayerStateRowQueryBackend exact)
            return keys.Where(key => exact.FindRow(Feature, key) is not null).ToHashSet(StringComparer.Ordinal);

        // Without an exact lookup, every row of the feature is loaded and filtered here.
        return _backend.LoadAll(Feature)
            .Where(row => keys.Contains(row.ScopeId))
            .Select(row => row.ScopeId)
            .ToHashSet(StringComparer.Ordinal);
    }

    /// <summary>Idempotent so a double-submitted checkbox can't wedge anything.</summary>
    public void Write(string login, bool optedOut, DateTime utcNow)
    {
        var key = Key(login);

        // Opting back in deletes the row. Only a row's presence is read, never its "true" value.
        if (optedOut)
            _backend.UpsertBatch([new RenvolorFeatureRow(Feature, key, "true", utcNow)], []);
        else
            _backend.UpsertBatch([], [(Feature, key)]);
    }

    /// <summary>
    /// Trims and upper-cases before hashing, so " alice" and "ALICE" share one key. The result is
    /// always 64 uppercase hex characters, which is why ordinal comparison is enough.
    /// </summary>
    internal static string Key(string login) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(login.Trim().ToUpperInvariant())));
}
