using RENVOLOR.Interfaces;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// A bot account which plays on a game server of this host.
/// </summary>
/// <param name="LoginName">The login name of the account.</param>
/// <param name="CharacterName">The name of the character.</param>
/// <param name="ServerId">The id of the game server.</param>
/// <param name="GuildName">The name of the character's guild, if any.</param>
/// <param name="PartyMaster">The name of the party master, if the character is in a party.</param>
/// <param name="PartySize">The number of party members; 0 outside a party.</param>
/// <param name="StartedAt">The time (UTC) at which the bot entered the game.</param>
public sealed record BotAccount(string LoginName, string? CharacterName, int ServerId, string? GuildName, string? PartyMaster, int PartySize, DateTime StartedAt);

/// <summary>
/// Lists the players of bot accounts on the game servers of this host.
/// </summary>
public sealed class BotAccountService : IDataService<BotAccount>
{
    private readonly IServerProvider _servers;

    /// <summary>
    /// Initializes a new instance of the <see cref="BotAccountService"/> class.
    /// </summary>
    /// <param name="servers">The servers of this host.</param>
    public BotAccountService(IServerProvider servers) => _servers = servers;

    /// <inheritdoc />
    public event Action? DataChanged;

    /// <summary>
    /// Determines whether bots play here: a game server of this host holds a player of a bot account.
    /// </summary>
    /// <returns><c>true</c>, if there are bots to list.</returns>
    public bool IsBotFeatureAvailable() => OnlinePlayers.GetAsync(_servers, p => p.Account is { IsBot: true }).GetAwaiter().GetResult().Count > 0;

    /// <inheritdoc />
    public async Task<List<BotAccount>> GetAsync(int offset, int count)
    {
        var rows = new List<BotAccount>();
        foreach (var (server, context, player) in (await OnlinePlayers.GetAsync(_servers, p => p.Account is { IsBot: true }).ConfigureAwait(false)).Skip(offset).Take(count))
        {
            var (_, guildName) = await OnlinePlayers.GetGuildAsync(context, player).ConfigureAwait(false);
            rows.Add(new BotAccount(player.Account!.LoginName, player.SelectedCharacter?.Name, server.Id, guildName, player.Party?.PartyMaster?.Name, player.Party?.PartyList.Count ?? 0, player.SessionStartedUtc));
        }

        return rows;
    }
}
