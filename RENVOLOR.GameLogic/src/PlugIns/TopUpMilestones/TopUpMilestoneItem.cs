/*
 * Item reward whose fields the engine copies into a gift-code item. Entries whose Quantity is
 * below one are skipped, and Quantity defaults to one.
 */
namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>An item reward of a top-up milestone step.</summary>
public sealed class TopUpMilestoneItem
{
    public short Group { get; set; }

    public short Number { get; set; }

    public byte Level { get; set; }

    public byte OptionLevel { get; set; }

    public bool WithLuck { get; set; }

    public bool WithSkill { get; set; }

    public int Quantity { get; set; } = 1;
}
