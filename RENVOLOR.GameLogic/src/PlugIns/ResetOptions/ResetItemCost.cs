namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

using System.ComponentModel.DataAnnotations;

/// <summary>
/// An item an upgrade charges: item group and number, minimum item level and count.
/// </summary>
public class ResetItemCost
{
    /// <summary>Minimum item level (0 = any).</summary>
    [Range(0, 15)]
    public byte MinimumLevel
    {
        get; set;
    }
    [Range(0, 15)]
    public short Group { get; set; } = 14;
    [Range(0, 511)]
    public short Number { get; set; } = 13;
    /// <summary>
    /// Plan building also skips any item whose count is 0 or below.
    /// </summary>
    [Range(1, 100)]
    public int Count { get; set; } = 1;
}
