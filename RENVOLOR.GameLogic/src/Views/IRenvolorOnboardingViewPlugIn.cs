namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the onboarding window of the client.
/// </summary>
public interface IRenvolorOnboardingViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the onboarding state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowOnboardingAsync(string json, bool requested);
}
