namespace RENVOLOR.GameLogic.Views.NPC;

/// <summary>
/// The result of a crafting (mix) at an NPC.
/// </summary>
public enum CraftingResult
{
    /// <summary>
    /// The crafting failed; the items got lost or downgraded.
    /// </summary>
    Failed,

    /// <summary>
    /// The crafting succeeded.
    /// </summary>
    Success,

    /// <summary>
    /// The player has not enough money to pay the crafting.
    /// </summary>
    NotEnoughMoney,

    /// <summary>
    /// The result items would not fit into the crafting storage.
    /// </summary>
    TooManyItems,

    /// <summary>
    /// The character level is too low for this crafting.
    /// </summary>
    CharacterLevelTooLow,

    /// <summary>
    /// Required items are missing.
    /// </summary>
    LackingMixItems,

    /// <summary>
    /// The placed items don't fit the crafting.
    /// </summary>
    IncorrectMixItems,

    /// <summary>
    /// The placed items are of an invalid level.
    /// </summary>
    InvalidItemLevel,

    /// <summary>
    /// The crafting is not possible at this NPC or not known.
    /// </summary>
    IncorrectMixType,
}
