using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// An account which plays on a game server of this host.
/// </summary>
/// <param name="LoginName">The login name of the account.</param>
/// <param name="CharacterName">The name of the selected character; <c>null</c> before one is selected.</param>
/// <param name="Server">The id of the game server.</param>
/// <param name="GuildId">The id of the character's guild, if any.</param>
/// <param name="GuildName">The name of the character's guild, if any.</param>
/// <param name="PartyMaster">The name of the party master, if the character is in a party.</param>
/// <param name="PartySize">The number of party members; 0 outside a party.</param>
public sealed record LoggedInAccount(string LoginName, string? CharacterName, int Server, Guid? GuildId, string? GuildName, string? PartyMaster, int PartySize);

/// <summary>
/// Lists the accounts which play on the game servers of this host (no offline players and no bots), and
/// disconnects one of them.
/// </summary>
public sealed class LoggedInAccountService : IDataService<LoggedInAccount>
{
    private readonly IServerProvider _servers;
    private readonly AdminOperationExecutor _executor;

    /// <summary>
    /// Initializes a new instance of the <see cref="LoggedInAccountService"/> class.
    /// </summary>
    /// <param name="servers">The servers of this host.</param>
    /// <param name="executor">The executor, which checks the role of the acting admin and audits the disconnect.</param>
    public LoggedInAccountService(IServerProvider servers, AdminOperationExecutor executor)
    {
        _servers = servers;
        _executor = executor;
    }

    /// <inheritdoc />
    public event Action? DataChanged;

    /// <inheritdoc />
    public async Task<List<LoggedInAccount>> GetAsync(int offset, int count)
    {
        var rows = new List<LoggedInAccount>();
        foreach (var (server, context, player) in (await OnlinePlayers.GetAsync(_servers, IsLoggedIn).ConfigureAwait(false)).Skip(offset).Take(count))
        {
            var (guildId, guildName) = await OnlinePlayers.GetGuildAsync(context, player).ConfigureAwait(false);
            rows.Add(new LoggedInAccount(player.Account!.LoginName, player.SelectedCharacter?.Name, server.Id, guildId, guildName, player.Party?.PartyMaster?.Name, player.Party?.PartyList.Count ?? 0));
        }

        return rows;
    }

    /// <summary>
    /// Disconnects the account from its game server.
    /// </summary>
    /// <param name="account">The account.</param>
    /// <exception cref="AdminOperationException">The acting admin isn't an operator, or the account doesn't play there anymore.</exception>
    public async Task SetAccountOfflineAsync(LoggedInAccount account)
    {
        await _executor.ExecuteAsync(AdminRoles.Operator, "players_disconnect", new { account.LoginName, account.Server }, async _ =>
        {
            var entry = (await OnlinePlayers.GetAsync(_servers, p => IsLoggedIn(p) && string.Equals(p.Account!.LoginName, account.LoginName, StringComparison.OrdinalIgnoreCase)).ConfigureAwait(false))
                .FirstOrDefault(e => e.Server.Id == account.Server);
            if (entry.Player is null)
            {
                throw new AdminOperationException($"The account '{account.LoginName}' doesn't play on server {account.Server} anymore.", AdminOperationErrorKind.Conflict);
            }

            await entry.Player.DisconnectAsync().ConfigureAwait(false);
            return true;
        }, CancellationToken.None).ConfigureAwait(true);
        DataChanged?.Invoke();
    }

    private static bool IsLoggedIn(Player player) => player is not OfflinePlayer && player.Account is { IsBot: false };
}

/// <summary>
/// The players of the game servers of this host which run in this process.
/// </summary>
internal static class OnlinePlayers
{
    /// <summary>
    /// Gets the players which pass the filter, ordered by server and login name.
    /// </summary>
    /// <param name="servers">The servers of this host.</param>
    /// <param name="filter">The filter.</param>
    /// <returns>The players with their server and its game context.</returns>
    public static async Task<List<(IManageableServer Server, IGameServerContext Context, Player Player)>> GetAsync(IServerProvider servers, Func<Player, bool> filter)
    {
        var result = new List<(IManageableServer Server, IGameServerContext Context, Player Player)>();
        foreach (var server in servers.Servers.OrderBy(s => s.Id))
        {
            if (server is IGameServerContextProvider { Context: { } context })
            {
                result.AddRange((await context.GetPlayersAsync().ConfigureAwait(false))
                    .Where(filter)
                    .OrderBy(p => p.Account?.LoginName, StringComparer.OrdinalIgnoreCase)
                    .Select(p => (server, context, p)));
            }
        }

        return result;
    }

    /// <summary>
    /// Gets the guild of the player's character, as the game server's guild server knows it.
    /// </summary>
    /// <param name="context">The game server context of the player.</param>
    /// <param name="player">The player.</param>
    /// <returns>The id and name of the guild; both <c>null</c> outside a guild.</returns>
    public static async Task<(Guid? Id, string? Name)> GetGuildAsync(IGameServerContext context, Player player)
    {
        if (player.GuildStatus is not { } status
            || await context.GuildServer.GetPersistentGuildIdAsync(status.GuildId).ConfigureAwait(false) is not { } guildId)
        {
            return (null, null);
        }

        return (guildId, await context.GuildServer.GetPersistentGuildNameAsync(guildId).ConfigureAwait(false));
    }
}
