using RENVOLOR.DataModel.Configuration;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Everything a mission can pay out when its owner claims it.
/// </summary>
public class MissionReward
{
    [Range(0, 2000000000)]
    public int Zen { get; set; }

    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.PURPLE;

    [Range(0, 1000000)]
    public int Coins { get; set; }

    public ICollection<MissionItemReward> Items { get; set; } = [];

    /// <summary>
    /// The coin type is ignored. Items with a count of 0 or less give nothing.
    /// </summary>
    [JsonIgnore]
    public bool IsEmpty => Zen <= 0 && Coins <= 0 && Items.All(item => item.Count <= 0);
}

/// <summary>
/// One item a mission pays out, as the game writes it: group, number, level.
/// </summary>
public class MissionItemReward
{
    [Range(0, 15)]
    public short Group { get; set; }

    [Range(0, 511)]
    public short Number { get; set; }

    [Range(0, 15)]
    public byte Level { get; set; }

    [Range(1, 50)]
    public int Count { get; set; } = 1;
}
