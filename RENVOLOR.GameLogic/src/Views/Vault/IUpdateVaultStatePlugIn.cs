namespace RENVOLOR.GameLogic.Views.Vault;

/// <summary>
/// The view which updates the lock state of the vault.
/// </summary>
public interface IUpdateVaultStatePlugIn : IViewPlugIn
{
    /// <summary>
    /// Updates the state.
    /// </summary>
    ValueTask UpdateStateAsync();
}
