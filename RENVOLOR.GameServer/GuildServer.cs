namespace RENVOLOR.GameServer;

using System.Collections.Concurrent;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Guild = RENVOLOR.DataModel.Entities.Guild;

/// <summary>
/// The guild server of the host: it reads the guilds from the persistence and gives each guild it meets a short
/// runtime id, which the game uses on the wire, next to its persistent id.
/// </summary>
public sealed class GuildServer : IGuildServer
{
    /// <summary>The server id of a guild member who is not online.</summary>
    private const byte OfflineServerId = 0xFF;

    private readonly IPersistenceContextProvider _persistence;
    private readonly Func<IEnumerable<IGameServerContext>> _gameServers;
    private readonly ConcurrentDictionary<Guid, uint> _idsByGuild = new();
    private readonly ConcurrentDictionary<uint, Guid> _guildsById = new();
    private readonly object _idLock = new();
    private uint _lastId;

    /// <summary>
    /// Initializes a new instance of the <see cref="GuildServer"/> class.
    /// </summary>
    /// <param name="persistence">The persistence context provider.</param>
    /// <param name="gameServers">The contexts of the running game servers, to find the members who are online.</param>
    public GuildServer(IPersistenceContextProvider persistence, Func<IEnumerable<IGameServerContext>> gameServers)
    {
        this._persistence = persistence;
        this._gameServers = gameServers;
    }

    /// <inheritdoc />
    public async ValueTask<IReadOnlyCollection<GuildListEntry>> GetGuildListAsync(uint guildId)
    {
        if (!this._guildsById.TryGetValue(guildId, out var persistentId))
        {
            return [];
        }

        using var context = this._persistence.CreateNewGuildContext();
        var names = await context.GetMemberNamesAsync(persistentId).ConfigureAwait(false);
        var servers = this._gameServers().ToList();
        var entries = new List<GuildListEntry>(names.Count);
        foreach (var (characterId, name) in names)
        {
            var member = await context.GetByIdAsync<GuildMember>(characterId).ConfigureAwait(false);
            entries.Add(new GuildListEntry
            {
                PlayerName = name,
                PlayerPosition = member?.Status ?? GuildPosition.NormalMember,
                ServerId = servers.FirstOrDefault(server => server.GetPlayerByCharacterName(name) is not null)?.Id ?? OfflineServerId,
            });
        }

        return entries;
    }

    /// <inheritdoc />
    public async ValueTask<uint> GetGuildIdAsync(Guid persistentGuildId)
    {
        if (this._idsByGuild.TryGetValue(persistentGuildId, out var id))
        {
            return id;
        }

        using var context = this._persistence.CreateNewGuildContext();
        if (await context.GetByIdAsync<Guild>(persistentGuildId).ConfigureAwait(false) is null)
        {
            return 0;
        }

        lock (this._idLock)
        {
            if (!this._idsByGuild.TryGetValue(persistentGuildId, out id))
            {
                id = ++this._lastId;
                this._guildsById[id] = persistentGuildId;
                this._idsByGuild[persistentGuildId] = id;
            }
        }

        return id;
    }

    /// <inheritdoc />
    public ValueTask<Guid?> GetPersistentGuildIdAsync(uint guildId)
        => ValueTask.FromResult(this._guildsById.TryGetValue(guildId, out var persistentId) ? persistentId : (Guid?)null);

    /// <inheritdoc />
    public async ValueTask<string?> GetPersistentGuildNameAsync(Guid persistentGuildId)
    {
        using var context = this._persistence.CreateNewGuildContext();
        var names = await context.GetPersistentGuildNamesAsync([persistentGuildId]).ConfigureAwait(false);
        return names.TryGetValue(persistentGuildId, out var name) ? name : null;
    }

    /// <inheritdoc />
    public async ValueTask IncreaseGuildScoreAsync(uint guildId, int score)
    {
        if (!this._guildsById.TryGetValue(guildId, out var persistentId))
        {
            return;
        }

        using var context = this._persistence.CreateNewGuildContext();
        if (await context.GetByIdAsync<Guild>(persistentId).ConfigureAwait(false) is { } guild)
        {
            guild.Score += score;
            await context.SaveChangesAsync().ConfigureAwait(false);
        }
    }

    /// <inheritdoc />
    public async ValueTask<uint> CreateGuildAsync(string name, Guid masterCharacterId)
    {
        Guid persistentId;
        using (var context = this._persistence.CreateNewGuildContext())
        {
            var guild = context.CreateNew<Guild>();
            (guild.Name, guild.Logo, guild.Notice) = (name, new byte[32], string.Empty);
            guild.Members.Add(CreateMember(context, masterCharacterId, GuildPosition.GuildMaster));
            persistentId = guild.Id;
            await context.SaveChangesAsync().ConfigureAwait(false);
        }

        return await this.GetGuildIdAsync(persistentId).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<bool> AddMemberAsync(uint guildId, Guid characterId)
    {
        using var context = this._persistence.CreateNewGuildContext();
        if (!this._guildsById.TryGetValue(guildId, out var persistentId)
            || await context.GetByIdAsync<Guild>(persistentId).ConfigureAwait(false) is not { } guild)
        {
            return false;
        }

        guild.Members.Add(CreateMember(context, characterId, GuildPosition.NormalMember));
        return await context.SaveChangesAsync().ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async ValueTask<bool> JoinAllianceAsync(uint guildId, uint allianceGuildId)
    {
        using var context = this._persistence.CreateNewGuildContext();
        if (!this._guildsById.TryGetValue(guildId, out var persistentId) || !this._guildsById.TryGetValue(allianceGuildId, out var alliancePersistentId)
            || await context.GetByIdAsync<Guild>(persistentId).ConfigureAwait(false) is not { } guild
            || (await context.GetAlliancesAsync(persistentId).ConfigureAwait(false)).Count > 0
            || await context.GetByIdAsync<Guild>(alliancePersistentId).ConfigureAwait(false) is not { } allianceGuild)
        {
            return false;
        }

        // The guilds of an alliance refer to its master guild; loading the other guild's alliance shows its master, if
        // that guild is a member of one.
        await context.GetAlliancesAsync(alliancePersistentId).ConfigureAwait(false);
        guild.AllianceGuild = allianceGuild.AllianceGuild ?? allianceGuild;
        return await context.SaveChangesAsync().ConfigureAwait(false);
    }

    /// <summary>Creates a member of the character's id (a member has the id of its character, which the data model doesn't show).</summary>
    private static GuildMember CreateMember(IContext context, Guid characterId, GuildPosition position)
    {
        var member = context.CreateNew<GuildMember>();
        member.GetType().GetProperty("Id")!.SetValue(member, characterId);
        member.Status = position;
        return member;
    }
}
