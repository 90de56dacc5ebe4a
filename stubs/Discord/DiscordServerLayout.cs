// STAND-IN, not a Discord integration: see DiscordChannelCategory.cs. The layout is what setting up a
// server would create; the stand-in never creates it.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Discord;

/// <summary>The roles, channel categories and channels a Discord server is set up with.</summary>
public sealed class DiscordServerLayout
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
        Converters = { new JsonStringEnumConverter() },
    };

    /// <summary>Gets or sets the roles.</summary>
    public List<DiscordLayoutRole> Roles { get; set; } = new();

    /// <summary>Gets or sets the channel categories with their channels.</summary>
    public List<DiscordLayoutCategory> Categories { get; set; } = new();

    /// <summary>Gets the channels of all categories.</summary>
    [JsonIgnore]
    public IEnumerable<DiscordLayoutChannel> Channels => this.Categories.SelectMany(category => category.Channels);

    /// <summary>Gets the default layout: a staff role, and one channel per notification category.</summary>
    public static DiscordServerLayout LoadDefault() => new()
    {
        Roles = [new DiscordLayoutRole("staff", "Staff"), new DiscordLayoutRole("linked", "Linked player")],
        Categories =
        [
            new DiscordLayoutCategory
            {
                Name = "Server",
                Channels =
                [
                    new DiscordLayoutChannel { Name = "status", ShowsStatus = true },
                    new DiscordLayoutChannel { Name = "announcements", Notifications = [DiscordChannelCategory.GlobalNotice] },
                    new DiscordLayoutChannel { Name = "events", Notifications = [DiscordChannelCategory.PlayerEvents] },
                    new DiscordLayoutChannel { Name = "drops", Notifications = [DiscordChannelCategory.ItemDrop] },
                    new DiscordLayoutChannel { Name = "castle-siege", Notifications = [DiscordChannelCategory.CastleSiege] },
                ],
            },
            new DiscordLayoutCategory
            {
                Name = "Staff",
                VisibleTo = ["staff"],
                Channels = [new DiscordLayoutChannel { Name = "staff-alerts", Notifications = [DiscordChannelCategory.Staff] }],
            },
        ],
    };

    /// <summary>Loads a layout from a JSON file.</summary>
    /// <exception cref="InvalidOperationException">The file holds no layout.</exception>
    public static DiscordServerLayout Load(string path)
        => JsonSerializer.Deserialize<DiscordServerLayout>(File.ReadAllText(path), JsonOptions)
           ?? throw new InvalidOperationException("The file " + path + " holds no Discord server layout.");
}

/// <summary>A role of the layout.</summary>
/// <param name="Key">The key categories name it by.</param>
/// <param name="Name">The role name on the server.</param>
public sealed record DiscordLayoutRole(string Key, string Name);

/// <summary>A channel category of the layout.</summary>
public sealed class DiscordLayoutCategory
{
    /// <summary>Gets or sets the name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets the keys of the roles which see it; empty for everyone.</summary>
    public List<string> VisibleTo { get; set; } = new();

    /// <summary>Gets or sets the channels.</summary>
    public List<DiscordLayoutChannel> Channels { get; set; } = new();
}

/// <summary>A channel of the layout.</summary>
public sealed class DiscordLayoutChannel
{
    /// <summary>Gets or sets the name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets a value indicating whether its topic shows the server status.</summary>
    public bool ShowsStatus { get; set; }

    /// <summary>Gets or sets the notifications posted into it.</summary>
    public List<DiscordChannelCategory> Notifications { get; set; } = new();
}
