/*
 * Holds one item's slot, group, number, level, durability, skill and luck flags, option level and
 * excellent and ancient flag bytes.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class LegacyDecodedItem
{
    public byte Slot { get; set; }
    public byte Group { get; set; }
    public short Number { get; set; }
    public byte Level { get; set; }
    /// <summary>
    /// Stored here as a byte, while BackupItemSlot stores durability as a double.
    /// </summary>
    public byte Durability { get; set; }
    public bool HasSkill { get; set; }
    public bool HasLuck { get; set; }
    public byte OptionLevel { get; set; }
    public byte ExcellentFlags { get; set; }
    public byte AncientFlags { get; set; }
}
