namespace RENVOLOR.Persistence;

/// <summary>
/// The guild membership of a character.
/// </summary>
/// <param name="GuildId">The id of the guild.</param>
/// <param name="CharacterId">The id of the member character.</param>
public sealed record GuildMembership(Guid GuildId, Guid CharacterId);
