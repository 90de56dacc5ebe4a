using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlayerShopCurrencies;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Resets;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Which page edits which feature plug-in's options.
/// </summary>
/// <remarks>The Plug-ins page links each plug-in that has a page to it.</remarks>
public static class PlugInPages
{
    /// <summary>
    /// Keyed by each type's GUID. Several plug-ins share one page, so routes repeat. With the
    /// indexer form, a repeated key silently overwrites the earlier entry instead of throwing.
    /// </summary>
    private static readonly IReadOnlyDictionary<Guid, string> Routes =
        new Dictionary<Guid, string>
        {
            [typeof(GoblinPointsForPlayTimePlugIn).GUID] = "coins-currencies",
            [typeof(PlayerShopCurrenciesFeaturePlugIn).GUID] = "coins-currencies",
            [typeof(StatResetFeaturePlugIn).GUID] = "stat-reset",
            [typeof(MonsterAttributeScaler).GUID] = "monster-strength",
            [typeof(ServerAnnouncementsPlugIn).GUID] = "server-announcements",
            [typeof(MaximumConnectionsPerIpPlugIn).GUID] = "connection-limits",
            [typeof(LoginTimeoutPlugIn).GUID] = "connection-limits",
        };

    /// <summary>Every plug-in type that has a settings page, with the page's route.</summary>
    /// <remarks>The Plug-ins page reads this to show a settings page where one exists, and to show none rather than
    /// link to a page that does not exist.</remarks>
    public static IReadOnlyDictionary<Guid, string> All { get; } = Routes;

    /// <summary>The page for a plug-in type, or null if it has no settings page.</summary>
    public static string? For(Guid plugInTypeId)
    {
        // Any GUID not listed gives null rather than an exception.
        return Routes.TryGetValue(plugInTypeId, out var route) ? route : null;
    }
}
