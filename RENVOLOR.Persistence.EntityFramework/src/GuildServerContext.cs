/*
 * Answers the guild server's queries over guilds, guild members and characters. Member rows are
 * joined to character rows on equal ids, since a member's key is its character's id. A member's
 * guild is a shadow column named "GuildId" and is reached only through EF.Property<Guid?>.
 * Alliances are expressed by AllianceGuildId on a guild, which names the guild the alliance is
 * grouped under.
 */
namespace RENVOLOR.Persistence.EntityFramework;

using Microsoft.EntityFrameworkCore;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;

/// <summary>
/// The context of the guild server: the guilds, their members and alliances. A member has the id
/// of its character.
/// </summary>
internal class GuildServerContext : EntityFrameworkContextBase, IGuildServerContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GuildServerContext"/> class.
    /// </summary>
    /// <param name="context">The database context.</param>
    public GuildServerContext(DbContext context)
        : base(context)
    {
    }

    private IQueryable<Model.Guild> Guilds => this.Context.Set<Model.Guild>();

    /// <summary>
    /// Member rows have no CLR guild property, so every query over them reads the "GuildId" shadow
    /// column. Rows where it is null are filtered out wherever a guild id is needed.
    /// </summary>
    private IQueryable<Model.GuildMember> Members => this.Context.Set<Model.GuildMember>();

    private IQueryable<Model.Character> Characters => this.Context.Set<Model.Character>();

    /// <inheritdoc />
    public async ValueTask<bool> GuildWithNameExistsAsync(string name)
        => await this.GetPersistentGuildIdByNameAsync(name).ConfigureAwait(false) is not null;

    /// <inheritdoc />
    public async ValueTask<Guid?> GetPersistentGuildIdByNameAsync(string name)
    {
        // Both sides are lowered, so guild names match regardless of case. The Guid? projection
        // makes an unknown name come back as null, which GuildWithNameExistsAsync turns into
        // false.
        var lowerName = name.ToLower();
        return await this.Guilds.Where(g => g.Name.ToLower() == lowerName).Select(g => (Guid?)g.Id).FirstOrDefaultAsync().ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyDictionary<Guid, string>> GetPersistentGuildNamesAsync(IReadOnlyCollection<Guid> guildIds)
        => await this.Guilds.Where(g => guildIds.Contains(g.Id)).ToDictionaryAsync(g => g.Id, g => g.Name).ConfigureAwait(false);

    /// <inheritdoc />
    public async ValueTask<IReadOnlyDictionary<Guid, string>> GetMemberNamesAsync(Guid guildId)
        => await this.Members.Where(m => EF.Property<Guid?>(m, "GuildId") == guildId)
            .Join(this.Characters, m => m.Id, c => c.Id, (m, c) => new { c.Id, c.Name })
            .ToDictionaryAsync(x => x.Id, x => x.Name).ConfigureAwait(false);

    /// <inheritdoc />
    public async ValueTask<IReadOnlyDictionary<Guid, string>> GetGuildMasterNamesAsync(CancellationToken cancellationToken = default)
    {
        // The null filter in the Where runs before the projection, so the !.Value in the join
        // never meets a member without a guild.
        var masters = await this.Members.Where(m => m.Status == GuildPosition.GuildMaster && EF.Property<Guid?>(m, "GuildId") != null)
            .Join(this.Characters, m => m.Id, c => c.Id, (m, c) => new { GuildId = EF.Property<Guid?>(m, "GuildId")!.Value, c.Name })
            .ToListAsync(cancellationToken).ConfigureAwait(false);
        // DistinctBy keeps the first master per guild. A guild with two master rows therefore
        // still gives one entry, instead of ToDictionary throwing on a duplicate key. Which name
        // wins follows the order the rows came back in.
        return masters.DistinctBy(m => m.GuildId).ToDictionary(m => m.GuildId, m => m.Name);
    }

    /// <inheritdoc />
    public async ValueTask<GuildMembership> GetGuildMembershipAsync(string characterName)
    {
        // No ToLower is applied to this name, unlike the guild and friend name lookups. The inner
        // join drops characters that have no member row.
        var membership = await this.Characters.Where(c => c.Name == characterName)
            .Join(this.Members, c => c.Id, m => m.Id, (c, m) => new { GuildId = EF.Property<Guid?>(m, "GuildId"), CharacterId = c.Id })
            .FirstOrDefaultAsync().ConfigureAwait(false);
        // A character with no member row, or a member whose GuildId is null, yields null despite
        // the non-nullable return type.
        return membership?.GuildId is { } guildId ? new GuildMembership(guildId, membership.CharacterId) : null!;
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<DataModel.Entities.Guild>> GetAlliancesAsync(Guid guildId)
    {
        // The grouping id is the guild's AllianceGuildId, or the guild's own id when that is null.
        // For an unknown guild, FirstOrDefaultAsync returns Guid.Empty, which the next check
        // catches.
        var masterId = await this.Guilds.Where(g => g.Id == guildId).Select(g => g.AllianceGuildId ?? g.Id).FirstOrDefaultAsync().ConfigureAwait(false);
        if (masterId == Guid.Empty)
        {
            // An unknown guild id gives an empty list rather than an error.
            return [];
        }

        // For guild A with no AllianceGuildId and guilds B and C whose AllianceGuildId is A,
        // asking for B returns A and C, and asking for A returns B and C. A guild that nothing
        // points at and that points at nothing gets an empty list.
        return await this.Guilds.Where(g => g.Id != guildId && (g.Id == masterId || g.AllianceGuildId == masterId)).ToListAsync().ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<DataModel.Entities.Guild>> GetGuildsOrderedByNameAsync(int skip, int count, CancellationToken cancellationToken = default)
        => await this.Guilds.AsNoTracking().OrderBy(g => g.Name).Skip(skip).Take(count).ToListAsync(cancellationToken).ConfigureAwait(false);

    /// <inheritdoc />
    public async ValueTask<IReadOnlyList<DataModel.Entities.Guild>> SearchGuildsAsync(string searchTerm, int skip, int count, CancellationToken cancellationToken = default)
        => await this.Guilds.AsNoTracking().Include(g => g.RawAllianceGuild).Where(g => g.Name.ToLower().Contains(searchTerm.ToLower()))
            .OrderBy(g => g.Name).Skip(skip).Take(count).ToListAsync(cancellationToken).ConfigureAwait(false);

    /// <inheritdoc />
    public async ValueTask<IReadOnlyCollection<Guid>> GetAllianceMasterIdsAsync(IReadOnlyCollection<Guid> guildIds)
        => await this.Members.Where(m => m.Status == GuildPosition.GuildMaster && EF.Property<Guid?>(m, "GuildId") != null && guildIds.Contains(EF.Property<Guid?>(m, "GuildId")!.Value))
            .Select(m => EF.Property<Guid?>(m, "GuildId")!.Value).Distinct().ToListAsync().ConfigureAwait(false);

    /// <inheritdoc />
    public async ValueTask<int> CountGuildsAsync(string text, CancellationToken cancellationToken = default)
        => await this.Guilds.CountAsync(g => g.Name.ToLower().Contains(text.ToLower()), cancellationToken).ConfigureAwait(false);

    /// <inheritdoc />
    public async ValueTask<GuildStatistics> GetGuildStatisticsAsync(CancellationToken cancellationToken = default)
    {
        var guildCount = await this.Guilds.CountAsync(cancellationToken).ConfigureAwait(false);
        // Counts distinct non-null AllianceGuildId values. Three guilds that all point at the same
        // guild count as 1, and guilds without an AllianceGuildId add nothing.
        var allianceCount = await this.Guilds.Where(g => g.AllianceGuildId != null).Select(g => g.AllianceGuildId).Distinct().CountAsync(cancellationToken).ConfigureAwait(false);
        return new GuildStatistics(guildCount, allianceCount);
    }
}
