using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Which character of an account is in the game right now, for the website's account overview.</summary>
internal static class WebsiteAccountPresence
{
    /// <summary>
    /// Gives every character of <paramref name="account"/> and whether it is the one playing: the login
    /// server's snapshot names the game server the account is on, and that server's players name the
    /// character.
    /// </summary>
    /// <param name="account">The account.</param>
    /// <param name="snapshot">The login server's snapshot: login name to game server id.</param>
    /// <param name="servers">The running servers.</param>
    /// <param name="logger">Logs a server that could not be asked; its characters then count as offline.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public static async ValueTask<IReadOnlyDictionary<Guid, bool>> ReadAsync(
        Account account, IDictionary<string, byte> snapshot, IServerProvider servers, ILogger logger, CancellationToken cancellationToken)
    {
        var presence = account.Characters.ToDictionary(c => c.GetId(), _ => false);
        if (!snapshot.TryGetValue(account.LoginName, out var serverId))
        {
            return presence;
        }

        var context = servers.Servers.OfType<IGameServerContextProvider>()
            .Select(server => server.Context)
            .FirstOrDefault(c => c.Id == serverId);
        if (context is null)
        {
            return presence;
        }

        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            var players = await context.GetPlayersAsync().ConfigureAwait(false);
            var playing = players
                .Where(p => string.Equals(p.Account?.LoginName, account.LoginName, StringComparison.Ordinal))
                .Select(p => p.SelectedCharacter?.GetId())
                .FirstOrDefault(id => id is not null);
            if (playing is { } id && presence.ContainsKey(id))
            {
                presence[id] = true;
            }
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            logger.LogWarning(ex, "The players of game server {ServerId} could not be read.", serverId);
        }

        return presence;
    }
}
