namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the account safety window of the client.
/// </summary>
public interface IRenvolorAccountSafetyViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the account safety state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowAccountSafetyAsync(string json, bool requested);
}
