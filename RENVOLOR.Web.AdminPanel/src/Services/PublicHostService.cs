/*
 * Links game event publisher flags to Discord channel categories and builds the host's URLs.
 * DiscordPublisherOptions reads GameEventPublisherConfiguration's public properties once by
 * reflection. It then resolves display labels and reads or writes boolean flags by property name.
 * GetOptions supplies the property names for each category, for use with GetLabel, GetFlag and
 * SetFlag. HostAddresses.From derives play, control, admin and optional admin-path URLs from
 * HostSettings. The remaining records carry season state, bilingual problem texts and update-check
 * results.
 */
using RENVOLOR.Discord;
using RENVOLOR.GameLogic.PlugIns.GameEvents;
using RENVOLOR.Interfaces;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace RENVOLOR.Web.AdminPanel.Services;

internal static class DiscordPublisherOptions
{
    /// <summary>
    /// Keyed by property name, so a name not on the configuration type throws KeyNotFoundException
    /// in the methods below.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, System.Reflection.PropertyInfo> Properties =
        typeof(GameEventPublisherConfiguration).GetProperties().ToDictionary(property => property.Name);

    /// <summary>
    /// Falls back to the raw property name when the property has no Display attribute name.
    /// </summary>
    internal static string GetLabel(string name) =>
        Properties[name].GetCustomAttribute<DisplayAttribute>()?.GetName() ?? name;

    /// <summary>
    /// Categories not listed here get an empty sequence, so they show no options.
    /// </summary>
    internal static IEnumerable<string> GetOptions(DiscordChannelCategory category) => category switch
    {
        DiscordChannelCategory.PlayerEvents => new[] { nameof(GameEventPublisherConfiguration.PublishMiniGameEvents), nameof(GameEventPublisherConfiguration.PublishInvasionEvents) },
        DiscordChannelCategory.CastleSiege => new[] { nameof(GameEventPublisherConfiguration.PublishCastleSiegeEvents) },
        DiscordChannelCategory.GlobalNotice => new[] { nameof(GameEventPublisherConfiguration.PublishGlobalNotices) },
        DiscordChannelCategory.ItemDrop => new[]
        {
            nameof(GameEventPublisherConfiguration.PublishExcellentItemDrops),
            nameof(GameEventPublisherConfiguration.PublishAncientItemDrops),
            nameof(GameEventPublisherConfiguration.PublishBossKills),
            nameof(GameEventPublisherConfiguration.PublishLevelMilestones)
        },
        _ => Array.Empty<string>()
    };

    /// <summary>
    /// True only when settings exist and the property holds a boxed true; null settings read as
    /// false.
    /// </summary>
    internal static bool GetFlag(GameEventPublisherConfiguration? settings, string name) =>
        settings is not null && Properties[name].GetValue(settings) is true;

    /// <summary>
    /// Null settings make this a no-op rather than an error.
    /// </summary>
    internal static void SetFlag(GameEventPublisherConfiguration? settings, string name, bool value)
    {
        if (settings is not null)
        {
            Properties[name].SetValue(settings, value);
        }
    }
}

public sealed record HostAddresses(
    string PlayUrl,
    string ControlUrl,
    string AdminUrl,
    string PublicAddress,
    string? AdminPathUrl,
    bool AdminPathIsLocalOnly)
{
    public static HostAddresses From(HostSettings settings, string? adminPath)
    {
        ArgumentNullException.ThrowIfNull(settings);

        var publicAddress = string.IsNullOrWhiteSpace(settings.PublicAddress)
            ? "localhost"
            : settings.PublicAddress.Trim();
        var localOnly = publicAddress.Equals("localhost", StringComparison.OrdinalIgnoreCase)
            || publicAddress.StartsWith("127.", StringComparison.Ordinal)
            || publicAddress == "::1";
        var normalizedAdminPath = adminPath?.Trim().Trim('/') ?? string.Empty;

        return new HostAddresses(
            $"http://{publicAddress}:{settings.WebPort}/",
            $"http://localhost:{settings.WebPort}/control",
            $"http://127.0.0.1:{settings.AdminPort}/",
            publicAddress,
            normalizedAdminPath.Length == 0 ? null : $"http://{publicAddress}:{settings.WebPort}/{normalizedAdminPath}/",
            localOnly);
    }
}

public sealed record HostSeasonState(string Season, bool Enabled, bool Running);

public sealed record HostProblem(string TextEn, string TextVi, string Link);

public sealed record HostLatestVersion(bool Known, UpdateCheckResult? Latest);
