namespace RENVOLOR.GameLogic.ServerImporter;

/// <summary>An NPC shop of the older server: the merchant, its map, and the items it sells.</summary>
public sealed class LegacyShopDefinition
{
    public int NpcNumber { get; set; }
    public int MapNumber { get; set; }
    public List<LegacyShopItemEntry> Items { get; set; } = [];
}

/// <summary>An item an older server's shop sells, with its options.</summary>
public sealed class LegacyShopItemEntry
{
    public byte Group { get; set; }
    public short Number { get; set; }
    public byte Level { get; set; }
    public byte Durability { get; set; }
    public bool Skill { get; set; }
    public bool Luck { get; set; }
    public byte OptionLevel { get; set; }

    /// <summary>The excellent options as bits, 0 to 63.</summary>
    public byte ExcellentBits { get; set; }

    public int ElementalAttribute { get; set; }
}
