namespace RENVOLOR.GameLogic.Views.Inventory;

/// <summary>
/// The view which updates the money of the player.
/// </summary>
public interface IUpdateMoneyPlugIn : IViewPlugIn
{
    /// <summary>
    /// Updates the money.
    /// </summary>
    ValueTask UpdateMoneyAsync();
}
