namespace RENVOLOR.GameLogic.Views.Vault;

/// <summary>
/// The view which shows the vault.
/// </summary>
public interface IShowVaultPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the vault.
    /// </summary>
    ValueTask ShowVaultAsync();
}
