namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>A prize written for a range of places with the same reward (Top 2-3 …).</summary>
public class TopRacePrize
{
    /// <summary>
    /// Both ends are inclusive. For example, RankFrom 4 and RankTo 10 gives the same prize to seven
    /// places.
    /// </summary>
    [Range(1, 100)]
    public int RankFrom { get; set; } = 1;
    [Range(1, 100)]
    public int RankTo { get; set; } = 1;

    /// <summary>The shop coins given to every winner of the place range.</summary>
    [Range(0, 1_000_000)]
    public int Coins { get; set; }

    /// <summary>Which coins those are.</summary>
    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.GoldCoins;

    /// <summary>Zen for the character of every winner of the place range.</summary>
    [Range(0, 2_000_000_000)]
    public int Zen { get; set; }

    /// <summary>The items of this place range.</summary>
    public ICollection<MissionItemReward> Items { get; set; } = new List<MissionItemReward>();

    /// <summary>
    /// This is derived, so it is not written to JSON. An empty Items list counts as no items, and
    /// zero or negative amounts count as nothing.
    /// </summary>
    [JsonIgnore]
    public bool IsEmpty => Coins <= 0 && Zen <= 0
        && Items.All(i => i.Count <= 0);
}
