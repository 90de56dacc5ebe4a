using System;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// One VIP-account row as the staff console shows it.
/// </summary>
/// <param name="LoginName">The account the VIP row is keyed by.</param>
/// <param name="LevelId">The VIP tier.</param>
/// <param name="NameEn">English published name of the tier, or null.</param>
/// <param name="NameVi">Vietnamese published name of the tier, or null.</param>
/// <param name="UntilUtc">When the membership expires, as UTC.</param>
public sealed record VipAdminAccount(string LoginName, int LevelId, string NameEn, string NameVi, DateTime UntilUtc);
