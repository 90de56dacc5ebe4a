namespace RENVOLOR.GameLogic;

/// <summary>
/// The storages of a player between which items are moved.
/// </summary>
public enum Storages
{
    /// <summary>
    /// The inventory.
    /// </summary>
    Inventory,

    /// <summary>
    /// The chaos machine.
    /// </summary>
    ChaosMachine,

    /// <summary>
    /// The vault of the account.
    /// </summary>
    Vault,

    /// <summary>
    /// The personal store of the character (its inventory slots 204 to 235).
    /// </summary>
    PersonalStore,
}
