namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the jewel bank window of the client.
/// </summary>
public interface IRenvolorJewelBankViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the jewel bank state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowJewelBankAsync(string json, bool requested);
}
