namespace RENVOLOR.GameLogic.Views.Vault;

/// <summary>
/// The view which shows the response to a vault lock change.
/// </summary>
public interface IShowVaultLockChangeResponse : IViewPlugIn
{
    /// <summary>
    /// Shows the result.
    /// </summary>
    /// <param name="result">The result.</param>
    ValueTask ShowResponseAsync(VaultLockChangeResult result);
}
