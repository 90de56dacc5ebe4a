namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the teleport npc window of the client.
/// </summary>
public interface IRenvolorTeleportNpcViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the teleport npc state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowTeleportNpcStateAsync(string json, bool requested);
}
