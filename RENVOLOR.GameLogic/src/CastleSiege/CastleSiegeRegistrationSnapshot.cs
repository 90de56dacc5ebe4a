using System;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Represents the registration snapshot.
/// </summary>
/// <param name="GuildId">The guild id.</param>
/// <param name="GuildName">The guild name.</param>
/// <param name="Marks">The marks.</param>
/// <param name="RegistrationOrder">The registration order.</param>
/// <param name="IsGuildDeleted">A value indicating whether the guild deleted.</param>
public sealed record CastleSiegeRegistrationSnapshot(Guid GuildId, string GuildName, int Marks, int RegistrationOrder, bool IsGuildDeleted = false)
{
}
