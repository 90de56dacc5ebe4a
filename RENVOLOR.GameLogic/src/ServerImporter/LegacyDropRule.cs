namespace RENVOLOR.GameLogic.ServerImporter;

/// <summary>
/// Describes one drop rule: the monster, its level range and the map it applies to, the item group
/// and number, a chance and the item's properties.
/// </summary>
public sealed class LegacyDropRule
{
    public int MonsterNumber { get; set; }
    public int MonsterMinLevel { get; set; }
    public int MonsterMaxLevel { get; set; }
    public int MapNumber { get; set; }
    public byte ItemGroup { get; set; }
    public short ItemNumber { get; set; }
    public double Chance { get; set; }
    public byte MinItemLevel { get; set; }
    public bool IsExcellent { get; set; }
    public bool IsAncient { get; set; }
    public int SocketCount { get; set; }

    public int ElementalAttribute { get; set; }
    /// <summary>
    /// Each nullable member from here on is optional; null means the value was not given.
    /// </summary>
    public int? CompanionEvolutionGroup { get; set; }
    public double? GroupChance { get; set; }
    public string? RewardBagName { get; set; }
    public string? SourceName { get; set; }
    /// <summary>
    /// Optional tuple naming a box item by group, number and level.
    /// </summary>
    public (byte Group, short Number, byte Level)? BoxItem { get; set; }
    /// <summary>
    /// Optional tuple of a text file name and a byte index.
    /// </summary>
    public (string TextFile, byte Index)? EventReward { get; set; }
}
