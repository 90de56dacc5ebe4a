namespace RENVOLOR.GameLogic.ServerImporter;

/// <summary>
/// One monster spawn of the older server's spawn file: the spawn group, the monster, and the
/// map area (a single spot when both corners are equal) with direction and count.
/// </summary>
public sealed class LegacySpawnEntry
{
    public int SpawnGroup { get; set; }
    public int MonsterNumber { get; set; }
    public int MapNumber { get; set; }
    public byte X1 { get; set; }
    public byte Y1 { get; set; }
    public byte X2 { get; set; }
    public byte Y2 { get; set; }
    public int Direction { get; set; }
    public int Quantity { get; set; } = 1;
}
