/*
 * Holds one item's slot, group, number, level, durability, skill and luck flags, option level and
 * excellent bits.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class BackupItemSlot
{
    public byte ItemSlot { get; set; }
    public byte Group { get; set; }
    public short Number { get; set; }
    public byte Level { get; set; }
    public double Durability { get; set; }
    public bool HasSkill { get; set; }
    public bool HasLuck { get; set; }

    public byte OptionLevel { get; set; }

    /// <summary>
    /// A single byte, so at most eight bits are available.
    /// </summary>
    public byte ExcellentBits { get; set; }
}
