namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>An inactive account which the maintenance preview offers for removal.</summary>
/// <param name="AccountId">The id of the account.</param>
/// <param name="LoginName">The login name.</param>
/// <param name="RegistrationDateUtc">When the account was registered.</param>
/// <param name="CharacterCount">The number of its characters.</param>
/// <param name="VaultItemCount">The number of items in its vault.</param>
/// <param name="TotalCoins">The sum of its cash shop coins.</param>
public sealed record MaintenanceAccountCandidate(
    Guid AccountId, string LoginName, DateTime RegistrationDateUtc, int CharacterCount, int VaultItemCount, long TotalCoins);

/// <summary>One copy of an item whose id is held by more than one item.</summary>
/// <param name="ItemId">The duplicated item id.</param>
/// <param name="AccountLogin">The login name of the account holding this copy.</param>
/// <param name="LocationLabel">Where the copy lies (vault, a character's inventory, …).</param>
/// <param name="ItemSummary">A short description of the item.</param>
/// <param name="Slot">The slot of the copy in its storage.</param>
public sealed record MaintenanceDuplicateItemOccurrence(
    Guid ItemId, string AccountLogin, string LocationLabel, string ItemSummary, byte Slot);

/// <summary>A character whose experience lies outside the range of its level.</summary>
/// <param name="CharacterId">The id of the character.</param>
/// <param name="AccountLogin">The login name of its account.</param>
/// <param name="CharacterName">The name of the character.</param>
/// <param name="Level">Its level.</param>
/// <param name="CurrentExperience">Its experience now.</param>
/// <param name="FixedExperience">The experience the fix sets.</param>
/// <param name="Reason">Why the experience is wrong.</param>
public sealed record MaintenanceExperienceIssue(
    Guid CharacterId, string AccountLogin, string CharacterName, int Level, long CurrentExperience, long FixedExperience, string Reason);
