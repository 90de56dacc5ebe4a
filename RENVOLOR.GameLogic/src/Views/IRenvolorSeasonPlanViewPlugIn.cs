namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the season plan window of the client.
/// </summary>
public interface IRenvolorSeasonPlanViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the season plan state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowSeasonPlanAsync(string json, bool requested);
}
