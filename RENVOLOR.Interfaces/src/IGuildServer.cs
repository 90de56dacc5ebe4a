namespace RENVOLOR.Interfaces;

/// <summary>
/// The guild server, which holds the guilds of the players who are online under a
/// short runtime id, next to their persistent id.
/// </summary>
public interface IGuildServer
{
    /// <summary>Gets the members of the guild.</summary>
    ValueTask<IReadOnlyCollection<GuildListEntry>> GetGuildListAsync(uint guildId);

    /// <summary>Gets the runtime id of the guild with the persistent id; 0 if it is unknown.</summary>
    ValueTask<uint> GetGuildIdAsync(Guid persistentGuildId);

    /// <summary>Gets the persistent id of the guild with the runtime id; null if it is unknown.</summary>
    ValueTask<Guid?> GetPersistentGuildIdAsync(uint guildId);

    /// <summary>Gets the name of the guild with the persistent id; null if it is unknown.</summary>
    ValueTask<string?> GetPersistentGuildNameAsync(Guid persistentGuildId);

    /// <summary>Adds to the score of the guild.</summary>
    ValueTask IncreaseGuildScoreAsync(uint guildId, int score);

    /// <summary>Creates a guild of the name with its master; returns the runtime id of the new guild.</summary>
    ValueTask<uint> CreateGuildAsync(string name, Guid masterCharacterId);

    /// <summary>Adds the character to the guild as a normal member; false if the guild is unknown.</summary>
    ValueTask<bool> AddMemberAsync(uint guildId, Guid characterId);

    /// <summary>Lets the guild join the alliance of the other guild; false if a guild is unknown or the guild is in an alliance already.</summary>
    ValueTask<bool> JoinAllianceAsync(uint guildId, uint allianceGuildId);
}
