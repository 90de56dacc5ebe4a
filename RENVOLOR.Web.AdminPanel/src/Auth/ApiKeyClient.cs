using RENVOLOR.Persistence.AdminAuth;
using System.Security.Claims;

namespace RENVOLOR.Web.AdminPanel.Auth;

public record ApiKeyClient(Guid Id, string Name, IReadOnlyList<string> Roles)
{
    /// <summary>
    /// Gibt zurück, welche Tool-Gruppen dieser Client nutzen darf.
    /// </summary>
    public string AllowedToolGroups { get; init; } = string.Empty;

    /// <summary>
    /// Effektive Rechte. Falls null, werden Rechte aus Rollen abgeleitet.
    /// </summary>
    public IReadOnlyDictionary<string, AdminPermissionLevel>? Permissions { get; init; }

    /// <summary>
    /// Lazy iterator, recomputed on each enumeration. A non-null Permissions, even an empty one,
    /// replaces role-derived permissions.
    /// </summary>
    public IEnumerable<Claim> CreateClaims()
    {
        // Interne Identifikation
        yield return new Claim(ApiKeyAuthenticationDefaults.ClientIdClaimType, Id.ToString());

        // Öffentlicher Anzeigename
        yield return new Claim(ClaimTypes.Name, Name);

        // Tool-Gruppen-Claim
        yield return new Claim(AdminToolGroups.ClaimType, AllowedToolGroups);

        // Benutzerdefinierte Claims
        yield return new Claim(ApiKeyAuthenticationDefaults.ClientNameClaimType, Name);

        // Rollen: einzelne Rollen UND synthetische Rollen emittieren.
        var emittedRoles = new HashSet<string>(Roles, StringComparer.OrdinalIgnoreCase);

        // Permissions aus den Rollen ermitteln (falls noch keine gesetzt sind)
        var perms = Permissions ?? AdminPermissionRegistry.FromCsvRoles(string.Join(',', Roles));
        // CashShop-spezifische synthetische Rollen
        if (AdminPermissionRegistry.HasPermission(perms, "cashshop", AdminPermissionLevel.Create))
        {
            emittedRoles.Add(AdminRoles.CashShop);
        }
        // Operator/Viewer synthetisch
        if (AdminPermissionRegistry.HasPermission(perms, "server", AdminPermissionLevel.Create) &&
            AdminPermissionRegistry.HasPermission(perms, "players", AdminPermissionLevel.Create))
        {
            // Operator and Viewer are both added only when the client has Create on both "server"
            // and "players".
            emittedRoles.Add(AdminRoles.Operator);
            emittedRoles.Add(AdminRoles.Viewer);
        }

        // Case-insensitive set, so a synthetic role the client already holds under any casing is
        // emitted once, keeping the first casing added.
        foreach (var role in emittedRoles)
        {
            yield return new Claim(ClaimTypes.Role, role);
        }

        // Jede Berechtigung als eigenen Claim emittieren.
        bool anyPermClaim = false;
        foreach (var pc in AdminPermissionRegistry.CreatePermissionClaims(perms))
        {
            anyPermClaim = true;
            yield return pc;
        }
        // Leerer Schlüssel-Claim, falls gar keine Permission-Claims emittiert
        if (!anyPermClaim)
        {
            // Emitted only when the registry yields no permission claims, so a client without
            // permissions still carries this one marker claim.
            yield return new Claim("renvolor:perm:empty", "1");
        }
    }
}
