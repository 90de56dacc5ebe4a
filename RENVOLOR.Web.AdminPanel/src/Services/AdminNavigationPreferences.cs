/*
 * Keeps one user's sidebar state in memory: an ordered list of favourite routes and an expanded
 * flag for each group. Every change raises Changed so listeners can redraw.
 */
namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Per-circuit sidebar preferences: favourites and group expansion (no storage).</summary>
public sealed class AdminNavigationPreferences
{
    private readonly List<string> _favourites = [];
    private readonly Dictionary<string, bool> _groupOpen = new(StringComparer.OrdinalIgnoreCase);

    public IReadOnlyList<string> Favourites => _favourites;

    public event Action? Changed;

    public static string NormalizeRoute(string? route)
    {
        if (string.IsNullOrWhiteSpace(route))
        {
            return string.Empty;
        }

        // Example: " /Servers/?tab=2" keeps " /Servers/", trims the spaces and then the slashes to
        // get "Servers", and lower-cases it to "servers".
        return route.Split(['?', '#'])[0].Trim().Trim('/').ToLowerInvariant();
    }

    public bool IsFavourite(string? route)
    {
        var key = NormalizeRoute(route);
        return _favourites.Contains(key, StringComparer.OrdinalIgnoreCase);
    }

    public void ToggleFavourite(string? route)
    {
        var key = NormalizeRoute(route);
        // RemoveAll returning zero means the route was not a favourite, so it is appended to the
        // end of the list.
        if (_favourites.RemoveAll(r => string.Equals(r, key, StringComparison.OrdinalIgnoreCase)) == 0)
        {
            _favourites.Add(key);
        }

        Changed?.Invoke();
    }

    public bool IsGroupOpen(string groupId, bool openByDefault)
        => _groupOpen.TryGetValue(groupId, out var open) ? open : openByDefault;

    public void SetGroupOpen(string groupId, bool open)
    {
        _groupOpen[groupId] = open;
        Changed?.Invoke();
    }
}
