/*
 * Holds one monster number's attribute values, its move, attack and view ranges, and its move,
 * attack and respawn delays.
 */
namespace RENVOLOR.GameLogic.ServerImporter;

public sealed class BackupMonsterStats
{
    public short Number { get; set; }
    /// <summary>
    /// Attribute values keyed by Guid; starts as an empty dictionary.
    /// </summary>
    public Dictionary<Guid, float> Attributes { get; set; } = [];
    public byte MoveRange { get; set; }
    public byte AttackRange { get; set; }
    public short ViewRange { get; set; }
    public TimeSpan MoveDelay { get; set; }
    public TimeSpan AttackDelay { get; set; }
    public TimeSpan RespawnDelay { get; set; }
}
