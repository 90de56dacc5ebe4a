/*
 * Settings for the item market, each checked against the DataAnnotations limits on its property.
 * They cover the state file name, which currencies are allowed, access and listing fees, a
 * percentage fee, listing and expiry limits, the market NPC number, a safe-zone flag, banned items
 * and the audit entry cap. AllowWCoinP is the only currency switch that defaults to off.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

public sealed class MarketConfiguration
{
    [StringLength(260)]
    public string FileName { get; set; } = "renvolor-state.json";
    public bool AllowWebsite { get; set; } = true;
    public bool AllowZen { get; set; } = true;
    public bool AllowWCoinC { get; set; } = true;
    public bool AllowWCoinP { get; set; }
    public bool AllowGoblinPoints { get; set; } = true;
    /// <summary>
    /// 0 to 1,000,000; the default is 1000.
    /// </summary>
    [Range(0, 1000000)]
    public int AccessFee { get; set; } = 1000;
    [Range(0, 1000000)]
    public int BuyerAccessFee { get; set; } = 200;
    public CashShopCoinType AccessFeeCoinType { get; set; }
    /// <summary>
    /// A percentage from 0 to 50 and not a fraction, so the default 5.0 means five percent.
    /// </summary>
    [Range(0, 50)]
    public double FeePercent { get; set; } = 5.0;
    [Range(0, 100000000)]
    public int ListingZenFee { get; set; } = 10000;
    [Range(1, 50)]
    public int MaxListingsPerAccount { get; set; } = 10;
    [Range(1, 720)]
    public int ExpiryHours { get; set; } = 168;
    [Range(0, 10000)]
    public short MarketNpcNumber { get; set; } = 547;
    public bool SafeZoneOnly { get; set; } = true;
    public List<string> BannedItems { get; set; } = [];
    [Range(10, 5000)]
    public int MaxAuditEntries { get; set; } = 500;
}
