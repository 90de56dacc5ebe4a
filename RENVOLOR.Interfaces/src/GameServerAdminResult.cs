namespace RENVOLOR.Interfaces;

/// <summary>
/// Outcome of a block / unblock / kick operation against an online character.
/// </summary>
public sealed record GameServerAdminResult(bool Succeeded, string? Error = null)
{
    /// <summary>
    /// Shared instance; records compare by value, so it equals any new(true).
    /// </summary>
    public static GameServerAdminResult Success { get; } = new(true);
}
