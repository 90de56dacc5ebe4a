using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.MountChain;

/// <summary>
/// Settings of the mount chain: the state file, the Golden Boss shard drops and the tier
/// catalogue, from the base mount up.
/// </summary>
public sealed class MountChainConfiguration
{
    /// <summary>The state file holding the accounts' shards, unlocks and owed mounts.</summary>
    [StringLength(260)]
    public string FileName { get; set; } = "renvolor-state.json";

    /// <summary>The chance in percent that a Golden Boss kill drops shards.</summary>
    [Range(0, 100)]
    public int GoldenDropChancePercent { get; set; } = 30;

    /// <summary>The shards one Golden Boss drop awards.</summary>
    [Range(1, 100)]
    public int ShardsPerGoldenBoss { get; set; } = 1;

    /// <summary>The tiers; each names the tier it is crafted from.</summary>
    public List<MountTierDefinition> Tiers { get; set; } =
    [
        new() { Id = "uniria", ItemNumber = 2, NameEn = "Uniria", NameVi = "Kỳ Lân" },
        new() { Id = "dinorant", ItemNumber = 3, PreviousTierId = "uniria", PreviousMountsRequired = 1, ShardsRequired = 5, ZenCost = 5_000_000, NameEn = "Dinorant", NameVi = "Quái Điểu" },
        new() { Id = "fenrir", ItemNumber = 37, PreviousTierId = "dinorant", PreviousMountsRequired = 1, ShardsRequired = 10, ZenCost = 20_000_000, BonusExpPercent = 5, NameEn = "Fenrir", NameVi = "Sói Tinh" },
    ];
}

/// <summary>An account's mount chain progress: shards, the tiers it unlocked and when, and its active aura.</summary>
public sealed class MountAccountState
{
    public int Shards { get; set; }

    /// <summary>Unlock times by tier id, ignoring case.</summary>
    public Dictionary<string, DateTime> Unlocked { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The tier whose aura is active; empty for none.</summary>
    public string ActiveTierId { get; set; } = string.Empty;
}

/// <summary>A mount-chain-relevant item of the bag: its slot, kind and level, and whether account safety locks it.</summary>
public sealed record MountBagItem(byte Slot, byte Group, short Number, byte Level, bool Locked);
