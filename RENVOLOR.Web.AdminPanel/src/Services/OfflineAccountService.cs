using RENVOLOR.GameLogic.Offline;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// An account whose character stays in the game as an offline player after its owner disconnected.
/// </summary>
/// <param name="LoginName">The login name of the account.</param>
/// <param name="CharacterName">The name of the character.</param>
/// <param name="ServerId">The id of the game server.</param>
/// <param name="GuildName">The name of the character's guild, if any.</param>
/// <param name="PartyMaster">The name of the party master, if the character is in a party.</param>
/// <param name="PartySize">The number of party members; 0 outside a party.</param>
/// <param name="StartedAt">The time (UTC) at which the offline player took over.</param>
public sealed record OfflineAccount(string LoginName, string? CharacterName, int ServerId, string? GuildName, string? PartyMaster, int PartySize, DateTime StartedAt);

/// <summary>
/// Lists the offline players of the game servers of this host, and stops one of them.
/// </summary>
public sealed class OfflineAccountService : IDataService<OfflineAccount>
{
    private readonly IServerProvider _servers;

    /// <summary>
    /// Initializes a new instance of the <see cref="OfflineAccountService"/> class.
    /// </summary>
    /// <param name="servers">The servers of this host.</param>
    public OfflineAccountService(IServerProvider servers) => _servers = servers;

    /// <inheritdoc />
    public event Action? DataChanged;

    /// <summary>
    /// Determines whether offline players can exist here: a game server of this host runs in this process.
    /// </summary>
    /// <returns><c>true</c>, if a game server's offline players can be listed.</returns>
    public bool IsOfflevelFeatureAvailable() => _servers.Servers.Any(s => s is RENVOLOR.GameLogic.IGameServerContextProvider);

    /// <inheritdoc />
    public async Task<List<OfflineAccount>> GetAsync(int offset, int count)
    {
        var rows = new List<OfflineAccount>();
        foreach (var (server, context, player) in (await OnlinePlayers.GetAsync(_servers, p => p is OfflinePlayer).ConfigureAwait(false)).Skip(offset).Take(count))
        {
            var (_, guildName) = await OnlinePlayers.GetGuildAsync(context, player).ConfigureAwait(false);
            rows.Add(new OfflineAccount(((OfflinePlayer)player).AccountLoginName, player.SelectedCharacter?.Name, server.Id, guildName, player.Party?.PartyMaster?.Name, player.Party?.PartyList.Count ?? 0, player.SessionStartedUtc));
        }

        return rows;
    }

    /// <summary>
    /// Stops the offline player of the account: it leaves the game and its progress is saved.
    /// </summary>
    /// <param name="account">The account.</param>
    public async Task StopOfflinePlayerAsync(OfflineAccount account)
    {
        if (_servers.Servers.FirstOrDefault(s => s.Id == account.ServerId) is RENVOLOR.GameLogic.IGameServerContextProvider { Context: { } context })
        {
            await context.OfflinePlayerManager.StopAsync(account.LoginName).ConfigureAwait(true);
        }

        DataChanged?.Invoke();
    }
}
