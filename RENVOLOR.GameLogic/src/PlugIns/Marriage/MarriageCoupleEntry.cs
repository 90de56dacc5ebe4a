/*
 * Holds one couple's flat record: an id, each partner's name and login, the shared custom title
 * and the UTC marriage time. Its strings default to empty.
 */
using System;

namespace RENVOLOR.GameLogic.PlugIns.Marriage;

/// <summary>Denormalized marriage record.</summary>
public sealed class MarriageCoupleEntry
{
    public string Id { get; set; } = string.Empty;
    public string PartnerAName { get; set; } = string.Empty;
    public string PartnerALogin { get; set; } = string.Empty;
    public string PartnerBName { get; set; } = string.Empty;
    public string PartnerBLogin { get; set; } = string.Empty;
    public string CustomTitle { get; set; } = string.Empty;
    public DateTime MarriedAtUtc { get; set; }
}
