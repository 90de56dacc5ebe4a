namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the top up milestones window of the client.
/// </summary>
public interface IRenvolorTopUpMilestonesViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the top up milestones state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowTopUpMilestonesAsync(string json, bool requested);
}
