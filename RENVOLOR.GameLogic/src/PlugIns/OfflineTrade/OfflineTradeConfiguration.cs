using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.OfflineTrade;

/// <summary>
/// Player-owned offline vending policy from the plugin configuration panel.
/// Merchant stores remain NPC based server services and are not configured
/// through this player-facing surface.
/// </summary>
public sealed class OfflineTradeConfiguration
{
    /// <summary>
    /// Zen charged to open a shop; the default of 0 charges nothing.
    /// </summary>
    public int OpenFeeZen { get; set; }

    public bool SafeZoneOnly { get; set; } = true;

    public bool AllowCoinCurrencies { get; set; } = true;

    /// <summary>
    /// The default of 48 hours is two days.
    /// </summary>
    public int MaxDurationHours { get; set; } = 48;

    public bool StopWhenSoldOut { get; set; } = true;

    /// <summary>
    /// Characters below this level are meant to be refused; the default is 6.
    /// </summary>
    public int MinimumLevel { get; set; } = 6;

    /// <summary>
    /// <para>Maps where offline trade is allowed.
    /// Empty for all maps.</para>
    /// </summary>
    public List<short> AllowedMapNumbers { get; set; } = new();
}
