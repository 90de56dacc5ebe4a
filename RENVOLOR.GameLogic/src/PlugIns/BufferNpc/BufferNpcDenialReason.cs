namespace RENVOLOR.GameLogic.PlugIns.BufferNpc;

/// <summary>
/// Names why a character is refused the buffing of the buffer NPC.
/// </summary>
public enum BufferNpcDenialReason
{
    /// <summary>
    /// None is 0, so a default-initialized reason means no denial.
    /// </summary>
    None,
    Disabled,
    NpcNotConfigured,
    LevelTooHigh,
    ResetsTooHigh,
    NotEnoughZen,
    NoValidEffects
}
