/*
 * Runs live-session actions against players: disconnecting an account and banning an online
 * character. Both run through the executor at operator level with an operation name and a
 * parameter object. Both find the game server holding the session through ResolveAsync, which
 * looks the login name up in the login server's snapshot and maps the owner id to a listed game
 * server. Ban also loads the account from persistence to check its state, and asks for the
 * administrator role as well when that state is outside the usual set.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using System.Text.Json.Nodes;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Session-control and player-ban operations, each audited.</summary>
public sealed class PlayerWriteOperations
{
    private readonly IServerProvider _servers;
    private readonly ILoginServer _login;
    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _configurations;
    private readonly AdminOperationExecutor _executor;

    public PlayerWriteOperations(
        IServerProvider servers,
        ILoginServer login,
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> configurations,
        AdminOperationExecutor executor)
    {
        _servers = servers;
        _login = login;
        _persistence = persistence;
        _configurations = configurations;
        _executor = executor;
    }

    [AdminOperation(RENVOLOR.Persistence.AdminAuth.AdminRole.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> DisconnectAsync(string loginName, CancellationToken cancellationToken)
    {
        return _executor.ExecuteAsync(
            RENVOLOR.Persistence.AdminAuth.AdminRoles.Operator,
            "players_disconnect",
            new { loginName },
            async _ =>
            {
                var server = await ResolveAsync(loginName).ConfigureAwait(false);
                // An account with no session gives disconnected = false instead of an error; the
                // && skips the server call when ResolveAsync returned null.
                var disconnected = server is not null && await server.DisconnectAccountAsync(loginName).ConfigureAwait(false);
                return AdminReadResult.From(new { loginName, disconnected });
            },
            cancellationToken);
    }

    /// <summary>
    /// Bans a character that is online on a game server. Accounts outside the normal states additionally require
    /// the administrator role; an offline character is rejected with a hint to use accounts_set_state.
    /// </summary>
    [AdminOperation(RENVOLOR.Persistence.AdminAuth.AdminRole.Operator, ReadOnly = false)]
    public ValueTask<JsonObject> BanAsync(string characterName, string reason, CancellationToken cancellationToken)
    {
        return _executor.ExecuteAsync(
            RENVOLOR.Persistence.AdminAuth.AdminRoles.Operator,
            "players_ban",
            new { characterName, reason },
            async _ =>
            {
                // The reason is validated before any lookup, so a rejected reason touches neither
                // persistence nor a server.
                AccountWriteOperations.ValidateReason(reason);
                var configuration = await _configurations.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
                using var context = _persistence.CreateNewPlayerContext(configuration);
                var account = await context.GetAccountByCharacterNameAsync(characterName, cancellationToken).ConfigureAwait(false)
                    ?? throw new ArgumentException("Character not found.", nameof(characterName));
                // Active, PendingPlayTestRegistration and PlayTestBanned are the usual states; any
                // other state also requires the administrator role, checked inside the already
                // running operation.
                if (account.State is not (AccountState.Active or AccountState.PendingPlayTestRegistration or AccountState.PlayTestBanned))
                {
                    await _executor.RequireAsync(RENVOLOR.Persistence.AdminAuth.AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
                }
                // The lookup uses the account's login name rather than the character name; when
                // there is no session, a Conflict is raised that points to accounts_set_state.
                var server = await ResolveAsync(account.LoginName).ConfigureAwait(false)
                    ?? throw new AdminOperationException(
                        "The character is offline. Use accounts_set_state instead.",
                        AdminOperationErrorKind.Conflict);
                var banned = await server.BanPlayerAsync(characterName).ConfigureAwait(false);
                // A false result from the server becomes a Conflict asking the caller to refresh
                // the list and retry.
                return !banned
                    ? throw new AdminOperationException(
                        "The live character could not be banned. Refresh players_list and retry.",
                        AdminOperationErrorKind.Conflict)
                    : AdminReadResult.From(new { characterName, banned = true });
            },
            cancellationToken);
    }

    private async ValueTask<IGameServer?> ResolveAsync(string loginName)
    {
        var owners = await _login.GetSnapshotAsync().ConfigureAwait(false);
        // Login names are compared case-insensitively, and the first matching snapshot entry is
        // used.
        var entry = owners.FirstOrDefault(e => string.Equals(e.Key, loginName, StringComparison.OrdinalIgnoreCase));
        // FirstOrDefault over key/value pairs yields a default pair with a null Key, which is how
        // an absent login is detected here.
        if (entry.Key is null)
        {
            return null;
        }
        // A login whose owner id matches no listed game server raises Unavailable instead of
        // returning null, so callers can tell an offline player apart from a missing server.
        // SingleOrDefault also throws if two listed servers share that id.
        return _servers.Servers.OfType<IGameServer>().SingleOrDefault(s => s.Id == entry.Value)
            ?? throw new AdminOperationException(
                "The owning game server is unavailable; no player operation was executed.",
                AdminOperationErrorKind.Unavailable);
    }
}
