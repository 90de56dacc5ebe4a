/*
 * Describes a monster spawn on a map through a monster number, two X/Y points and a quantity.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class BackupSpawnEntry
{
    public short MapNumber { get; set; }
    public short MonsterNumber { get; set; }
    /// <summary>
    /// Every coordinate is a byte, so it lies between 0 and 255.
    /// </summary>
    public byte X1 { get; set; }
    public byte Y1 { get; set; }
    public byte X2 { get; set; }
    public byte Y2 { get; set; }
    public short Quantity { get; set; }
}
