/*
 * Plain data copies of a stored item and its options. They hold the item's group, number, level,
 * durability, skill flag, socket count and slot, plus its option entries, and have no behaviour of
 * their own.
 */
namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

public sealed class MultiVaultItemSnapshot
{
    public byte Group { get; set; }
    public short Number { get; set; }
    public byte Level { get; set; }
    public double Durability { get; set; }
    public bool HasSkill { get; set; }
    public int SocketCount { get; set; }

    public byte Slot { get; set; }

    public List<MultiVaultOptionSnapshot> Options { get; set; } = [];
}

public sealed class MultiVaultOptionSnapshot
{
    public Guid OptionId { get; set; }
    public int Level { get; set; }
    public int Index { get; set; }
}
