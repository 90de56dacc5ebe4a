/*
 * Lists NPC window kinds with implicit values counting from zero: None is 0, Undefined is 1.
 */
namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The NpcWindow values.
/// </summary>
public enum NpcWindow
{
    None,
    Undefined,
    Blacksmith,
    CastleSiegeControllerDialog,
    ChaosMachine,
    ItemShop,
    LegacyQuest,
    Merchant,
    VaultStorage,
}
