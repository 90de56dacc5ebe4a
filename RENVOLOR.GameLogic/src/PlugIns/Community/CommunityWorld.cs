namespace RENVOLOR.GameLogic.PlugIns.Community;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;

/// <summary>
/// Every property has an initializer, so a property missing from the JSON keeps the default shown
/// here.
/// </summary>
public class CommunityConfiguration
{
    /// <summary>
    /// Validation caps the path at 260 characters. The default is a relative path.
    /// </summary>
    [StringLength(260)]
    public string FileName { get; set; } = "../save/community.json";

    /// <summary>
    /// The top race texts name Sydney time literally. Changing this id leaves them naming Sydney.
    /// </summary>
    [StringLength(60)]
    // see https://msdn.microsoft.com/en-us/library/system.timezoneinfo.id(v=vs.110).aspx#Anchor_3
    public string TimeZone { get; set; } = "Australia/Sydney";

    /// <summary>
    /// Gets the coin reward for the Discord community.
    /// </summary>
    public CommunityCoinReward Discord { get; set; } = new();
    /// <summary>
    /// Gets the coin reward for the Zalo community.
    /// </summary>
    public CommunityCoinReward Zalo { get; set; } = new();

    /// <summary>
    /// Gets the configuration of posts that should be shared in Zalo or Discord.
    /// </summary>
    public ICollection<CommunityEventDefinition> Events { get; set; } = new List<CommunityEventDefinition>();

    /// <summary>
    /// Gets a so-called filter for <see cref="CommunityPostKind.RareDrop"/> events.
    /// </summary>
    public CommunityDropFilter Drops { get; set; } = new();
    /// <summary>
    /// Gets the setup for posting rare drops.
    /// </summary>
    public CommunityPostSetting RareDrop { get; set; } = new() { TextEn = "{player} found {item} ({monster}, {map})!", TextVi = "{player} đã nhặt được {item} ({monster}, {map})!" };
    /// <summary>
    /// Gets the setup for posting world boss kills.
    /// </summary>
    public CommunityPostSetting WorldBossKill { get; set; } = new() { ToDiscord = false, TextEn = "{boss} was defeated! Top damage: {player}.", TextVi = "{boss} đã bị hạ gục! Sát thương cao nhất: {player}." };
    /// <summary>
    /// Gets the setup for posting guild level ups.
    /// </summary>
    public CommunityPostSetting GuildLevelUp { get; set; } = new() { TextEn = "The guild {guild} reached level {level}!", TextVi = "Bang hội {guild} đã lên cấp {level}!" };
    /// <summary>
    /// Gets the setup for a guild winning the weekly guild ladder.
    /// </summary>
    public CommunityPostSetting GuildLadderWinner { get; set; } = new() { TextEn = "Guild ladder of the week: {guild} is rank {rank} with {points} points!", TextVi = "Bảng xếp hạng bang hội của tuần: {guild} hạng {rank} với {points} điểm!" };
    /// <summary>
    /// Gets the setup for a guild winning the castle siege.
    /// </summary>
    public CommunityPostSetting CastleSiegeWinner { get; set; } = new() { ToDiscord = false, TextEn = "The guild {guild} won the castle siege!", TextVi = "Bang hội {guild} đã chiến thắng công thành chiến!" };
    /// <summary>
    /// Gets the setup for announcing a top race starting.
    /// </summary>
    public CommunityPostSetting TopRaceStarted { get; set; } = new() { TextEn = "The top race \"{race}\" has started! It ends {end} (Sydney time).", TextVi = "Đua top \"{race}\" đã bắt đầu! Kết thúc lúc {end} (giờ Sydney)." };
    /// <summary>
    /// Gets the setup for announcing top race winners.
    /// </summary>
    public CommunityPostSetting TopRaceWinner { get; set; } = new() { TextEn = "Top race \"{race}\": {player} is rank {rank} with {value}!", TextVi = "Đua top \"{race}\": {player} đạt hạng {rank} với {value}!" };

    /// <summary>
    /// Validation accepts 1 to 10, so at least one rank is always asked for.
    /// </summary>
    [Range(1, 10)]
    public int TopRaceRanksPosted { get; set; } = 3;
    /// <summary>
    /// Same 1 to 10 bounds as TopRaceRanksPosted.
    /// </summary>
    [Range(1, 10)]
    public int LadderRanksPosted { get; set; } = 3;
    /// <summary>
    /// Gets the amount of highlights to show.
    /// </summary>
    [Range(1, 100)]
    public int HighlightsShown { get; set; } = 15;
    /// <summary>
    /// Gets the cooldown for drops, in seconds.
    /// </summary>
    [Range(0, 3600)]
    public int DropCooldownSeconds { get; set; } = 30;

    /// <summary>
    /// This is computed from the settings and is not written to or read from the JSON. It is true
    /// when at least one kind's setting is Enabled.
    /// </summary>
    [JsonIgnore]
    public bool PostsAnything => Enum.GetValues<CommunityPostKind>().Any(k => Post(k).Enabled);

    /// <summary>
    /// The discard arm returns CastleSiegeWinner, so any kind not listed above, including values
    /// outside the enum, gets that setting. A new CommunityPostKind member needs its own arm here,
    /// or it silently shares the castle siege setup.
    /// </summary>
    public CommunityPostSetting Post(CommunityPostKind kind) => kind switch
    {
        CommunityPostKind.RareDrop => RareDrop,
        CommunityPostKind.WorldBossKill => WorldBossKill,
        CommunityPostKind.GuildLevelUp => GuildLevelUp,
        CommunityPostKind.GuildLadderWinner => GuildLadderWinner,
        CommunityPostKind.TopRaceStarted => TopRaceStarted,
        CommunityPostKind.TopRaceWinner => TopRaceWinner,
        _ => CastleSiegeWinner,
    };
}

/// <summary>
/// Each community has one instance. By default each grants 50 WCCoinP.
/// </summary>
public class CommunityCoinReward
{
    public bool Enabled { get; set; } = true;
    /// <summary>
    /// Zero passes validation, so a reward can stay Enabled while granting no coins.
    /// </summary>
    [Range(0, 1000000)]
    public int Coins { get; set; } = 50;
    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.WCCoinP;
}

/// <summary>
/// Which drops the community can publish.
/// </summary>
public class CommunityDropFilter
{
    /// <summary>
    /// Gets the IDs of items that always count as rare.
    /// </summary>
    public ICollection<string> Items { get; set; } = new List<string>();

    /// <summary>
    /// Gets the maps where a drop counts as rare.
    /// </summary>
    public ICollection<short> Maps { get; set; } = new List<short>();

    /// <summary>
    /// Gets the minimum item level for a drop to count as rare.
    /// </summary>
    [Range(0, 15)]
    public int MinimumLevel { get; set; } = 0;

    /// <summary>
    /// Gets a value indicating whether any drop with excellent options counts as rare.
    /// </summary>
    public bool Excellent { get; set; } = true;

    /// <summary>
    /// Gets a value indicating whether any ancient drop counts as rare.
    /// </summary>
    public bool Ancient { get; set; } = true;
}
