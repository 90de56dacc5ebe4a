namespace RENVOLOR.GameLogic.PlugIns.AccountSafety;

/// <summary>
/// Names the risky actions which can require a vault PIN.
/// </summary>
public enum SafetyAction
{
    /// <summary>
    /// Vault is 0, so an unset action defaults to Vault.
    /// </summary>
    Vault,
    Trade,
    PersonalStore,
    ValuableItem
}
