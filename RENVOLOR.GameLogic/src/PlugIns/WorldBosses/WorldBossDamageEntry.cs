namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// One contributor's total against the boss.
/// </summary>
public sealed class WorldBossDamageEntry
{
    public string CharacterId { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Login { get; set; } = string.Empty;
    public string? Party { get; set; }
    /// <summary>
    /// Summed over all entries to give each row's share on the board.
    /// </summary>
    public long Damage { get; set; }
}
