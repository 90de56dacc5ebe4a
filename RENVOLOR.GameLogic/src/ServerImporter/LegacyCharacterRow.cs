/*
 * Holds one character row: owning account id, name, class, level, points, experience, stats,
 * money, map position and raw inventory bytes.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class LegacyCharacterRow
{
    public string AccountId { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public byte ClassNumber { get; set; }
    public int Level { get; set; }
    public int LevelUpPoints { get; set; }
    /// <summary>
    /// A long, unlike the int-typed level and stats.
    /// </summary>
    public long Experience { get; set; }
    public int Strength { get; set; }
    public int Agility { get; set; }
    public int Vitality { get; set; }
    public int Energy { get; set; }
    public int Leadership { get; set; }
    public int Money { get; set; }
    public short MapNumber { get; set; }
    public byte MapPosX { get; set; }
    public byte MapPosY { get; set; }
    /// <summary>
    /// Raw inventory bytes; defaults to an empty array rather than null.
    /// </summary>
    public byte[] InventoryBlob { get; set; } = [];
}
