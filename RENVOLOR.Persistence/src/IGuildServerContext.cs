using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Persistence;

/// <summary>
/// Persistence operations required by the guild service.
/// </summary>
public interface IGuildServerContext : IContext
{
    /// <summary>
    /// Checks whether at least one guild with the given name exists in the database. Case-insensitive.
    /// </summary>
    /// <param name="name">Name of the guild.</param>
    public ValueTask<bool> GuildWithNameExistsAsync(string name);

    /// <summary>Returns the persistent guild id for an identifier-free guild name, if any.</summary>
    public ValueTask<Guid?> GetPersistentGuildIdByNameAsync(string name);

    /// <summary>
    /// Returns the names of the given persistent guild ids.
    /// </summary>
    /// <param name="guildIds">Ids of the guilds.</param>
    public ValueTask<IReadOnlyDictionary<Guid, string>> GetPersistentGuildNamesAsync(IReadOnlyCollection<Guid> guildIds);

    /// <summary>
    /// Returns the names of all members of the guild that has the given id, keyed by character id.
    /// </summary>
    /// <param name="guildId">Id of the guild.</param>
    public ValueTask<IReadOnlyDictionary<Guid, string>> GetMemberNamesAsync(Guid guildId);

    /// <summary>
    /// Returns the guild master names of the guilds in the database, keyed by id.
    /// </summary>
    /// <param name="cancellationToken">Optional token that is forwarded to the underlying database query.</param>
    public ValueTask<IReadOnlyDictionary<Guid, string>> GetGuildMasterNamesAsync(CancellationToken cancellationToken = default);

    /// <summary>Returns the guild and rank for the named member.</summary>
    public ValueTask<GuildMembership?> GetGuildMembershipAsync(string characterName);

    /// <summary>Returns the guilds allied with the given guild, if any.</summary>
    public ValueTask<IReadOnlyList<Guild>> GetAlliancesAsync(Guid guildId);

    /// <summary>Returns a page of guilds ordered by name.</summary>
    public ValueTask<IReadOnlyList<Guild>> GetGuildsOrderedByNameAsync(int skip, int count, CancellationToken cancellationToken = default);

    /// <summary>Returns a page of guilds matching the search term.</summary>
    public ValueTask<IReadOnlyList<Guild>> SearchGuildsAsync(
        string searchTerm,
        int skip,
        int count,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns the subset of the supplied guild ids that currently has at least one member whose
    /// GuildRank.IsMaster flag is set. A guild without any guild-master row
    /// is excluded from the result.
    /// </summary>
    public ValueTask<IReadOnlyCollection<Guid>> GetAllianceMasterIdsAsync(IReadOnlyCollection<Guid> guildIds);

    /// <summary>Counts guilds whose name contains the given text, ignoring case.</summary>
    public ValueTask<int> CountGuildsAsync(string text, CancellationToken cancellationToken = default);

    /// <summary>Gets the guild statistics.</summary>
    /// <param name="cancellationToken">Optional token forwarded to the underlying database queries.</param>
    public ValueTask<GuildStatistics> GetGuildStatisticsAsync(CancellationToken cancellationToken = default);
}
