/*
 * Turns admin role names into per-area permission levels and carries those levels through claims.
 * Role tokens from a comma-separated string are expanded with AdminRoles.GetEffectiveRoles, looked
 * up in BuiltInRoleGrants, and combined by MergeAdditive, which keeps the highest level for each
 * permission id. CreatePermissionClaims writes each non-None grant as an "id:number" claim, and
 * GetPermissions reads those claims back; it uses role claims only when no permission claims and
 * no empty marker are present. HasPermission then tests the resulting map against a required
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace RENVOLOR.Persistence.AdminAuth;

public sealed record AdminPermissionDefinition(string Id, string Category, string NameEn, string NameVi);

public static class AdminPermissionRegistry
{
    public const string Server = "server";
    public const string Players = "players";
    public const string Economy = "economy";
    public const string CashShop = "cashshop";
    public const string Control = "control";
    public const string Logs = "logs";
    public const string Team = "team";

    public const string PermissionClaimType = "renvolor:perm";

    public static IReadOnlyList<AdminPermissionDefinition> All { get; } =
    [
        new AdminPermissionDefinition(Server, "Operations", "Server & worlds", "Máy chủ & thế giới"),
        new AdminPermissionDefinition(Players, "Players", "Players & accounts", "Người chơi & tài khoản"),
        new AdminPermissionDefinition(Economy, "Economy", "Economy & money pages", "Kinh tế & thanh toán"),
        new AdminPermissionDefinition(CashShop, "Economy", "CashShop coin grants", "Cấp coin CashShop"),
        new AdminPermissionDefinition(Control, "System", "Server control & updates", "Điều khiển & cập nhật"),
        new AdminPermissionDefinition(Logs, "Audit", "Logs & error reports", "Nhật ký & báo lỗi"),
        new AdminPermissionDefinition(Team, "Security", "Team & permissions", "Nhóm & phân quyền")
    ];

    /// <summary>
    /// Role keys are matched case-insensitively, but permission ids are matched case-sensitively.
    /// Administrator is built from All, so any definition added there also grants Change to
    /// Administrator. A role with no entry here adds nothing in FromCsvRoles.
    /// </summary>
    public static IReadOnlyDictionary<string, IReadOnlyDictionary<string, AdminPermissionLevel>> BuiltInRoleGrants { get; } =
        new Dictionary<string, IReadOnlyDictionary<string, AdminPermissionLevel>>(StringComparer.OrdinalIgnoreCase)
        {
            [AdminRoles.Viewer] = new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal)
            {
                [Server] = AdminPermissionLevel.View,
                [Players] = AdminPermissionLevel.View,
                [Economy] = AdminPermissionLevel.View,
                [Logs] = AdminPermissionLevel.View
            },
            [AdminRoles.Operator] = new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal)
            {
                [Server] = AdminPermissionLevel.Change,
                [Players] = AdminPermissionLevel.Change,
                [Economy] = AdminPermissionLevel.View,
                [Logs] = AdminPermissionLevel.Change
            },
            [AdminRoles.Administrator] = All.ToDictionary(p => p.Id, _ => AdminPermissionLevel.Change, StringComparer.Ordinal),
            [AdminRoles.CashShop] = new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal)
            {
                [CashShop] = AdminPermissionLevel.Change
            }
        };

    /// <summary>
    /// These presets are kept apart from BuiltInRoleGrants, so FromCsvRoles does not resolve keys
    /// such as "support" or "accountant".
    /// </summary>
    public static IReadOnlyList<AdminRoleTemplate> Templates { get; } =
    [
        new AdminRoleTemplate("support", "Support", "Hỗ trợ", new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal)
        {
            [Server] = AdminPermissionLevel.View,
            [Players] = AdminPermissionLevel.Change,
            [Economy] = AdminPermissionLevel.View,
            [Logs] = AdminPermissionLevel.View
        }),
        new AdminRoleTemplate("moderator", "Moderator", "Điều hành viên", new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal)
        {
            [Server] = AdminPermissionLevel.View,
            [Players] = AdminPermissionLevel.Change,
            [Logs] = AdminPermissionLevel.View
        }),
        new AdminRoleTemplate("event-manager", "Event manager", "Quản lý sự kiện", new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal)
        {
            [Server] = AdminPermissionLevel.Change,
            [Players] = AdminPermissionLevel.View
        }),
        new AdminRoleTemplate("accountant", "Accountant", "Kế toán", new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal)
        {
            [Players] = AdminPermissionLevel.View,
            [Economy] = AdminPermissionLevel.Change,
            [CashShop] = AdminPermissionLevel.Change,
            [Logs] = AdminPermissionLevel.View
        })
    ];

    /// <summary>
    /// The order of the maps does not change the result. For example, merging Viewer with Operator
    /// gives Server Change (View loses to Change) and Economy View (View in both). An empty
    /// sequence yields an empty map.
    /// </summary>
    public static IReadOnlyDictionary<string, AdminPermissionLevel> MergeAdditive(IEnumerable<IReadOnlyDictionary<string, AdminPermissionLevel>> grantMaps)
    {
        var merged = new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal);
        foreach (var map in grantMaps)
        {
            foreach (var (id, level) in map)
            {
                // The comparison uses the enum's numeric order, so a later map can only raise a
                // level, never lower it.
                if (!merged.TryGetValue(id, out var existing) || level > existing)
                {
                    merged[id] = level;
                }
            }
        }

        return merged;
    }

    /// <summary>Expands comma-separated grouped roles into flat permission grants.</summary>
    public static IReadOnlyDictionary<string, AdminPermissionLevel> FromCsvRoles(string csvRoles)
    {
        // Null, empty, or whitespace input gives an empty map instead of reaching the split.
        if (string.IsNullOrWhiteSpace(csvRoles))
        {
            return new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal);
        }

        var grantMaps = new List<IReadOnlyDictionary<string, AdminPermissionLevel>>();
        // Blank tokens are dropped and the rest are trimmed, so " Viewer, ,Operator" yields
        // "Viewer" and "Operator".
        foreach (var token in csvRoles.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            // Every role that GetEffectiveRoles yields for a token is looked up, and names with no
            // built-in grants are skipped silently.
            foreach (var role in AdminRoles.GetEffectiveRoles(token))
            {
                if (BuiltInRoleGrants.TryGetValue(role, out var grants))
                {
                    grantMaps.Add(grants);
                }
            }
        }

        return MergeAdditive(grantMaps);
    }

    /// <summary>
    /// None grants are left out, and the claims are sorted by ordinal key, so the same map always
    /// gives the same claim sequence. Each value is the id, a colon, and the level's integer value,
    /// which is the format GetPermissions parses.
    /// </summary>
    public static IEnumerable<Claim> CreatePermissionClaims(IReadOnlyDictionary<string, AdminPermissionLevel> permissions) =>
        permissions
            .Where(kv => kv.Value != AdminPermissionLevel.None)
            .OrderBy(kv => kv.Key, StringComparer.Ordinal)
            .Select(kv => new Claim(PermissionClaimType, $"{kv.Key}:{(int)kv.Value}"));

    public static IReadOnlyDictionary<string, AdminPermissionLevel> GetPermissions(ClaimsPrincipal? principal)
    {
        // A null principal, a missing identity, or an unauthenticated identity all yield no
        // permissions.
        if (principal?.Identity?.IsAuthenticated != true)
        {
            return new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal);
        }

        var claims = principal.FindAll(PermissionClaimType).ToList();
        // When any permission claim is present, role claims are ignored entirely.
        if (claims.Count > 0)
        {
            var dict = new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal);
            foreach (var claim in claims)
            {
                // Only the first colon splits the value. A separator at 0 or -1 means an empty id
                // or no colon, and such claims, like those with a non-integer level, are skipped.
                // Repeated ids keep the highest level.
                var separator = claim.Value.IndexOf(':', StringComparison.Ordinal);
                if (separator <= 0 || !int.TryParse(claim.Value.AsSpan(separator + 1), out var level))
                {
                    continue;
                }

                var id = claim.Value[..separator];
                var parsed = (AdminPermissionLevel)level;
                if (parsed == AdminPermissionLevel.None)
                {
                    continue;
                }

                if (!dict.TryGetValue(id, out var existing) || parsed > existing)
                {
                    dict[id] = parsed;
                }
            }

            return dict;
        }

        // CreatePermissionClaims emits nothing for an all-None map, so this marker claim lets such
        // a principal stay empty instead of falling back to its roles.
        if (principal.HasClaim(c => c.Type == "renvolor:perm:empty"))
        {
            return new Dictionary<string, AdminPermissionLevel>(StringComparer.Ordinal);
        }

        // Role values are joined with commas and split again, so a single role claim that contains
        // commas becomes several tokens.
        var roles = principal.FindAll(ClaimTypes.Role).Select(c => c.Value);
        return FromCsvRoles(string.Join(',', roles));
    }

    /// <summary>
    /// This is equivalent to level &gt;= requiredLevel. An id missing from the map returns false
    /// even when requiredLevel is None.
    /// </summary>
    public static bool HasPermission(
        IReadOnlyDictionary<string, AdminPermissionLevel> permissions,
        string permissionId,
        AdminPermissionLevel requiredLevel) =>
        permissions.TryGetValue(permissionId, out var level) && !(level < requiredLevel);
}

public sealed record AdminRoleTemplate(
    string Key,
    string NameEn,
    string NameVi,
    IReadOnlyDictionary<string, AdminPermissionLevel> Grants);
