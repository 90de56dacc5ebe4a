using RENVOLOR.Interfaces;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>One season of RENVOLOR, reachable by its own admin Network Port.</summary>
/// <remarks><c>IsCurrent</c> is plain: it is the season this copy of the panel is pointed at.</remarks>
public sealed record SeasonPanel(string Season, string Url, bool IsCurrent);

/// <summary>The links between the admin panels of RENVOLOR's seasons.</summary>
/// <remarks>A season that is not offered has no address, so the menu can show it without a link that goes nowhere.</remarks>
public static class SeasonPanels
{
    /// <summary>The panel of each season, with the address of each one that has one.</summary>
    /// <param name="current">Which season this panel is for, or none for one not running RENVOLOR.</param>
    /// <param name="settings">The host settings this panel is running on.</param>
    /// <param name="scheme">The scheme the current request used, so a Season 9 link matches the page it sits on.</param>
    /// <param name="host">The host of the current request, so a Season 9 link matches the page it sits on.</param>
    public static IReadOnlyList<SeasonPanel> For(string? current, HostSettings settings, string scheme, string host)
    {
        // The port is always written out. With AdminPort 8080, Season 9 is at port 8081 and the
        // arena at 8082.
        string Url(int port) => $"{scheme}://{host}:{port}/";

        // A season that is off has no panel of its own to offer, except the one serving it: the setting
        // can only be changed from a panel, so that panel has to stay reachable to change it back.
        var seasonNine = settings.SeasonNineEnabled || current == "s9";
        // This follows the same rule as Season 9: the arena stays linked while it is off if this
        // very panel serves it.
        var arena = settings.ArenaEnabled || current == "arena";

        // The order s6, s9, arena is fixed. SharedSettingsUrl reads panels[0] as Season 6, whose
        // address is never null here.
        return new[]
        {
            new SeasonPanel("s6", Url(settings.AdminPort), current == "s6"),
            new SeasonPanel("s9", seasonNine ? Url(settings.AdminPort + 1) : null, current == "s9"),
            new SeasonPanel("arena", arena ? Url(settings.AdminPort + 2) : null, current == "arena")
        };
    }

    /// <summary>
    /// The panels for a panel served at base URI under an external web server mapping only the season it
    /// serves (Season 6: its base URI ends in <c>/</c>; another season: ends in <c>/s9/</c> or
    /// <c>/arena/</c>).
    /// </summary>
    /// <remarks>
    /// The sibling panels are reached through this panel's own path and root, never through the admin Network Port.
    /// </remarks>
    public static IReadOnlyList<SeasonPanel> ForWebsite(string? current, HostSettings settings, string baseUri)
    {
        ArgumentNullException.ThrowIfNull(settings);
        ArgumentNullException.ThrowIfNull(baseUri);
        // The trailing slash lets "s9/" and "arena/" be appended as path segments.
        var root = baseUri.EndsWith('/') ? baseUri : baseUri + "/";

        // Strip whichever season segment this panel's own mapping has.
        foreach (var segment in new[] { "s9/", "arena/" })
        {
            // On Season 6's panel the root is kept whole. On other panels a root ending
            // "/admin/s9/" becomes "/admin/", matched case-insensitively.
            if (current != "s6" && root.EndsWith("/" + segment, StringComparison.OrdinalIgnoreCase))
                root = root[..^segment.Length];
        }

        var seasonNine = settings.SeasonNineEnabled || current == "s9";
        var arena = settings.ArenaEnabled || current == "arena";

        return new[]
        {
            new SeasonPanel("s6", root, current == "s6"),
            new SeasonPanel("s9", seasonNine ? root + "s9/" : null, current == "s9"),
            new SeasonPanel("arena", arena ? root + "arena/" : null, current == "arena")
        };
    }

    /// <summary>Gets the panels for the panel being served now, at its base URI and current request.</summary>
    /// <remarks>With a root base URI and a request on the loopback or on one of the admin Network Ports, each season
    /// is linked at its own port; otherwise through the base URI, where each season sits on its own path.</remarks>
    public static IReadOnlyList<SeasonPanel> ForRequest(string? current, HostSettings settings, string baseUri, string requestUri)
    {
        // Both strings must be absolute URIs. A relative or malformed one throws here.
        var baseUri2 = new Uri(baseUri);
        var request = new Uri(requestUri);
        // A request on any of the three admin ports counts as direct, whatever its host.
        var fromLocalPort = request.Port == settings.AdminPort
            || request.Port == settings.AdminPort + 1
            || request.Port == settings.AdminPort + 2;

        // A base path longer than "/" means the panel is mapped under a path, and port links would
        // bypass that mapping.
        return baseUri2.AbsolutePath.Length > 1 || (!request.IsLoopback && !fromLocalPort)
            ? ForWebsite(current, settings, baseUri)
            : For(current, settings, request.Scheme, request.Host);
    }

    /// <summary>Where the season switcher's Settings entry goes: the accounts page of Season 6's panel.</summary>
    /// <remarks>On Season 6's own panel the link is relative; elsewhere it goes through Season 6's address.</remarks>
    public static string SharedSettingsUrl(IReadOnlyList<SeasonPanel> panels) =>
        panels[0].IsCurrent ? "accounts" : panels[0].Url + "accounts";
}
