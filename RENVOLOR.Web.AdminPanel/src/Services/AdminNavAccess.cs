namespace RENVOLOR.Web.AdminPanel.Services;

using System.Reflection;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

/// <summary>
/// Decides which navigation entries exist in this build and which exist for the
/// acting admin, so a page an admin cannot use is not offered to them.
///
/// Some pages exist only when the panel is hosted embedded, others only in a
/// build that carries its test tools.
///
/// "Allowed" is answered by the same authorization policies the pages themselves
/// declare, through the shared <c>IAuthorizationService</c>.
/// </summary>
public static class AdminNavAccess
{
    // Built once from the component routes and their [Authorize] policies, so the
    // access check cannot drift out of step with the pages it gates.
    private static readonly Lazy<IReadOnlyDictionary<string, string?>> PolicyByRoute = new(BuildPolicyMap);
    /// <summary>
    /// Unlike PolicyByRoute, this keeps pages with no policy (as null) and keeps raw template
    /// segments, so unknown pages can be told apart from ungated ones.
    /// </summary>
    private static readonly Lazy<IReadOnlyList<(string[] Segments, string? Policy)>> RouteTemplates = new(BuildRouteTemplates);

    // Pages that only exist when the panel is hosted embedded.
    private static readonly HashSet<string>
        EmbeddedOnlyRoutes
        = new(StringComparer.OrdinalIgnoreCase) { "discord", "host-settings", "server-plan", "logging-configuration" };

    // Pages that exist only in a build that carries its test tools.
    private static readonly HashSet<string> TestToolRoutes = new(StringComparer.OrdinalIgnoreCase) { "stripe" };

    /// <summary>
    /// Whether a page exists in the current build and hosting mode, independent
    /// of who the person is.
    /// </summary>
    /// <remarks>
    /// Whether the network analyzer is available is taken as an argument rather
    /// than probed here.
    /// </remarks>
    public static bool ExistsHere(string route, bool networkAnalyzerAvailable)
    {
        // Normalized before the lookups; both route sets ignore case.
        string normalized = AdminNavigationPreferences.NormalizeRoute(route);

        // A page that cannot exist in this hosting mode is not shown at all.
        if (EmbeddedOnlyRoutes.Contains(normalized) && !AdminPanelEnvironment.IsHostingEmbedded)
        {
            return false;
        }

        if (TestToolRoutes.Contains(normalized) && !AdminPanelEnvironment.AreTestToolsAvailable)
        {
            return false;
        }

        return normalized != "network-analyzer" || networkAnalyzerAvailable;
    }

    /// <summary>
    /// Returns null both for an unknown route and for a page without a policy.
    /// </summary>
    public static string? PolicyFor(string route)
        => PolicyByRoute.Value.TryGetValue(AdminNavigationPreferences.NormalizeRoute(route), out string? policy) ? policy : null;

    /// <summary>
    /// Resolves, once, which of the distinct policies gating this app's pages the
    /// acting admin satisfies, so every menu entry can be answered from one
    /// resolution rather than re-running the authorization service per entry.
    /// </summary>
    public static async System.Threading.Tasks.Task<IReadOnlySet<string>> AllowedPoliciesAsync(
        IAuthorizationService authorization,
        System.Security.Claims.ClaimsPrincipal user)
    {
        ArgumentNullException.ThrowIfNull(authorization);
        ArgumentNullException.ThrowIfNull(user);

        HashSet<string> allowed = new(StringComparer.Ordinal);
        // Values are never null because BuildPolicyMap skips pages without a policy; Distinct
        // evaluates each shared policy only once.
        foreach (string policy in PolicyByRoute.Value.Values.Distinct(StringComparer.Ordinal))
        {
            // AuthorizeAsync with a policy name throws InvalidOperationException when that policy
            // is not registered.
            try
            {
                if ((await authorization.AuthorizeAsync(user, null, policy!).ConfigureAwait(true)).Succeeded)
                {
                    allowed.Add(policy!);
                }
            }

            catch (InvalidOperationException)
            {
                // A policy this registration does not carry is left unsatisfied.
            }
        }

        return allowed;
    }

    /// <summary>
    /// Whether a page's own policy is satisfied, given the policies resolved by
    /// <see cref="AllowedPoliciesAsync"/>. A page with no policy is not gated here.
    /// </summary>
    public static bool CanOpen(string route, IReadOnlySet<string> allowedPolicies)
    {
        string? policy = PolicyFor(route);
        // A route missing from the map is treated as ungated, whether it is unknown or has no
        // policy.
        return policy is null || allowedPolicies.Contains(policy);
    }

    /// <summary>
    /// Whether a menu entry is actually shown - the requester may open it, it
    /// exists here, and it is shown in the given season.
    /// </summary>
    public static bool IsVisible(AdminNavEntry entry, IReadOnlySet<string> allowedPolicies,
        bool networkAnalyzerAvailable, string season)
    {
        ArgumentNullException.ThrowIfNull(entry);

        // Authorization is checked first and short-circuits the existence and season checks.
        return CanOpen(entry.Route, allowedPolicies) && ExistsHere(entry.Route, networkAnalyzerAvailable)
            && entry.IsShownIn(season);
    }

    // A query string or fragment after the path is stripped, so the check
    // matches the path alone against the known route templates.
    public static bool CanOpenUrl(string url, IReadOnlySet<string> allowedPolicies)
    {
        ArgumentNullException.ThrowIfNull(allowedPolicies);

        string path = url ?? string.Empty;
        int cut = path.IndexOfAny(['?', '#']);
        if (cut >= 0)
        {
            path = path[..cut];
        }

        // A null or empty url yields zero segments, which matches only a template with no
        // segments.
        string[] segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        foreach ((string[] template, string? policy) in RouteTemplates.Value)
        {
            if (!Matches(template, segments))
            {
                continue;
            }

            // The matched page's own policy decides.
            return policy is null || allowedPolicies.Contains(policy);
        }

        // Not a page this build has.
        return false;
    }

    private static bool Matches(string[] template, string[] segments)
    {
        // Each template segment consumes exactly one path segment, so a path of a different length
        // never matches.
        if (template.Length != segments.Length)
        {
            return false;
        }

        for (int i = 0; i < template.Length; i++)
        {
            string segment = template[i];
            // A braced segment matches any single path segment, including constrained ones like
            // "{id:int}"; literal segments compare ignoring case.
            if (!(segment.StartsWith('{') && segment.EndsWith('}')) &&
                    !string.Equals(segment, segments[i], StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
        }

        return true;
    }

    private static IReadOnlyList<(string[] Segments, string? Policy)> BuildRouteTemplates()
    {
        List<(string[] Segments, string? Policy)> templates = [];
        foreach (Type type in typeof(AdminNavAccess).Assembly.GetTypes())
        {
            if (!typeof(IComponent).IsAssignableFrom(type))
            {
                continue;
            }

            // Same selection rule as BuildPolicyMap, so both lookups agree on each page's gate.
            string? policy = type.GetCustomAttributes<AuthorizeAttribute>(true)
                .Select(a => a.Policy)
                .LastOrDefault(p => !string.IsNullOrEmpty(p));

            // Routes come only from the type itself, while [Authorize] above is inherited from
            // base types.
            foreach (RouteAttribute route in type.GetCustomAttributes<RouteAttribute>(false))
            {
                string[] segments = route.Template.Split('/', StringSplitOptions.RemoveEmptyEntries);
                templates.Add((segments, policy));
            }
        }

        // Fewest parameter segments first, so a literal route such as "users/new" (0 braces) is
        // tried before "users/{id}" (1) and wins; OrderBy is stable, so ties keep reflection
        // order.
        return templates.OrderBy(t => t.Segments.Count(s => s.StartsWith('{'))).ToList();
    }

    private static IReadOnlyDictionary<string, string?> BuildPolicyMap()
    {
        Dictionary<string, string?> map = new(StringComparer.OrdinalIgnoreCase);
        foreach (Type type in typeof(AdminNavAccess).Assembly.GetTypes())
        {
            if (!typeof(IComponent).IsAssignableFrom(type))
            {
                continue;
            }

            // The last non-empty policy among the type's [Authorize] attributes
            // is taken as the page's gate.
            string? policy = type.GetCustomAttributes<AuthorizeAttribute>(true)
                .Select(a => a.Policy)
                .LastOrDefault(p => !string.IsNullOrEmpty(p));

            if (policy is null)
            {
                continue;
            }

            foreach (RouteAttribute route in type.GetCustomAttributes<RouteAttribute>(false))
            {
                // Types sharing a normalized route overwrite each other, leaving the last one
                // scanned.
                map[AdminNavigationPreferences.NormalizeRoute(route.Template)] = policy;
            }
        }

        return map;
    }
}
