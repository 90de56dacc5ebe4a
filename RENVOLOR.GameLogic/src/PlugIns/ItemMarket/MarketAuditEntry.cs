/*
 * Data record for one market action, holding when it happened, who acted and with whom, which
 * listing and item, its gross, fee and net amounts, the currency and the source.
 */
namespace RENVOLOR.GameLogic.PlugIns.ItemMarket;

/// <summary>One audited market action with its amounts.</summary>
public sealed class MarketAuditEntry
{
    public DateTime AtUtc { get; set; }
    public string Action { get; set; } = string.Empty;
    public string ActorLogin { get; set; } = string.Empty;
    public string CounterpartyLogin { get; set; } = string.Empty;
    public string ListingId { get; set; } = string.Empty;
    public string ItemName { get; set; } = string.Empty;
    public int GrossAmount { get; set; }
    public int FeeAmount { get; set; }
    public int NetAmount { get; set; }
    public string Currency { get; set; } = string.Empty;
    public string Source { get; set; } = string.Empty;
}
