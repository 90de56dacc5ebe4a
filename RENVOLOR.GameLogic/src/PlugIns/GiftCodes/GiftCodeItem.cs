/*
 * Holds one reward item as settable properties; each Range attribute bounds its value for
 * data-annotation validation and does not clamp the value itself.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>
/// One item in a gift code's reward.
/// </summary>
public class GiftCodeItem
{
    [Range(0, 15)]   public short Group { get; set; }
    [Range(0, 511)]  public short Number { get; set; }
    [Range(0, 15)]   public byte Level { get; set; }
    [Range(0, 255)]  public byte Durability { get; set; }
    public bool Skill { get; set; }
    public bool Luck { get; set; }
    [Range(0, 7)]    public byte OptionLevel { get; set; }
    [Range(0, 63)]   public byte ExcellentOptions { get; set; }
    /// <summary>
    /// Starts at 1. When a code is redeemed, only items with a count above zero are copied into
    /// what is owed.
    /// </summary>
    [Range(1, 50)]   public int Count { get; set; } = 1;
}
