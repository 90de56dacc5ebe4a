using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Identity derived by a frontend from a validated bootstrap key or an already resolved admin account.
/// Operations must receive this from authentication boundaries rather than trusting supplied role names.
/// </summary>
/// <param name="Id">Stable actor identifier, e.g. bootstrap:operations or account:42.</param>
/// <param name="Name">Human-readable actor name.</param>
/// <param name="Frontend">Authenticated channel: bootstrap, mcp, or mutating-portal.</param>
/// <param name="Roles">Roles granted by the authenticated source.</param>
public sealed record AdminActor(string Id, string Name, string Frontend, IReadOnlyList<string> Roles)
{
    /// <summary>Comma-separated MCP tool group restrictions; empty means unrestricted.</summary>
    public string AllowedToolGroups { get; init; } = string.Empty;

    /// <summary>Per-domain permission levels. Overrides role-based checks when non-empty.</summary>
    public IReadOnlyDictionary<string, AdminPermissionLevel>? Permissions { get; init; }

    /// <summary>True when this actor uses the built-in setup account (ADMIN_PASSWORD).</summary>
    public bool IsInitialSetup { get; init; }
}
