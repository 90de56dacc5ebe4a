namespace RENVOLOR.Web.ItemEditor;

/// <summary>
/// The kind of item storage which a <see cref="MuItemStorage"/> shows; it decides the slots of the grid.
/// </summary>
public enum StorageType
{
    /// <summary>The inventory of a character, behind the equipped slots, with its extensions.</summary>
    Inventory,

    /// <summary>The vault (warehouse) of an account.</summary>
    Vault,

    /// <summary>The storage of an NPC merchant's shop.</summary>
    ShopStorage,

    /// <summary>The personal store (stall) of a character.</summary>
    Stall,
}
