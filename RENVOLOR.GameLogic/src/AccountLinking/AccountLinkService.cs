using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.AccountLinking;

/// <summary>
/// Reads the links of accounts to outside services (Discord, …), each read in a player context of its own.
/// </summary>
/// <param name="createContext">Creates the player context a read runs in; the service disposes it.</param>
/// <param name="logger">Notes accounts without a link; may be null.</param>
public sealed class AccountLinkService(Func<IPlayerContext> createContext, ILogger? logger)
{
    /// <summary>The link of an account under a provider (e.g. <c>discord</c>), or null when it has none.</summary>
    public async ValueTask<AccountExternalLink?> GetLinkAsync(Guid accountId, string provider, CancellationToken cancellationToken = default)
    {
        using IPlayerContext context = createContext();
        AccountExternalLink? link = await context.GetAccountExternalLinkAsync(accountId, provider, cancellationToken).ConfigureAwait(false);
        if (link is null)
        {
            logger?.LogDebug("The account {Account} has no {Provider} link.", accountId, provider);
        }

        return link;
    }
}
