namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

using System.Collections.Generic;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>A single line of a finished race: who was placed where, and the per-participant
/// part of the prize (coins, zen, items).</summary>
public sealed class TopRaceLine
{
    public int Rank { get; set; }
    public string Key { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Login { get; set; } = string.Empty;
    /// <summary>
    /// Stays -1 unless a class is set, the same as on TopRaceEntry.
    /// </summary>
    public int Class { get; set; } = -1;
    public long Value { get; set; }

    /// <summary>
    /// Coins, zen and items are one participant's share. Every winner in a place range gets the
    /// full amount; it is not split between them.
    /// </summary>
    public int Coins { get; set; }
    public CashShopCoinType CoinType { get; set; }
    public int Zen { get; set; }
    /// <summary>
    /// Starts as an empty list, so a line without items never holds null.
    /// </summary>
    public List<MissionItemReward> Items { get; set; } = new();

    /// <summary>True once the reward was delivered to this participant.</summary>
    public bool Prized { get; set; }
}
