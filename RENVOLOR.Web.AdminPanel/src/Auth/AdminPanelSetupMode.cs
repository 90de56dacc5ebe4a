using System;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Provides the setup mode of the admin panel. Ends, when the first admin user is created.
/// </summary>
public class AdminPanelSetupMode
{
    private readonly IAdminUserRepository _users;
    private readonly IApiKeyRepository _apiKeys;
    private readonly BootstrapAdminUserProvider _bootstrapUserProvider;
    private readonly ILogger<AdminPanelSetupMode> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminPanelSetupMode"/> class.
    /// </summary>
    public AdminPanelSetupMode(IAdminUserRepository users, IApiKeyRepository apiKeys, BootstrapAdminUserProvider bootstrapUserProvider, ILogger<AdminPanelSetupMode> logger)
    {
        _users = users;
        _apiKeys = apiKeys;
        _bootstrapUserProvider = bootstrapUserProvider;
        _logger = logger;
    }

    /// <summary>
    /// True, if the admin panel has no users at all and is waiting for the first one to be created.
    /// </summary>
    public async ValueTask<bool> IsActiveAsync(System.Threading.CancellationToken cancellationToken = default)
    {
        // When the provider holds a bootstrap user, setup mode is off and user storage isn't
        // queried.
        if (_bootstrapUserProvider.User is not null)
        {
            return false;
        }

        // A false result from EnsureStorageAsync counts as setup mode, so the user count is only
        // read once storage reports true.
        if (!await _users.EnsureStorageAsync(cancellationToken).ConfigureAwait(false))
        {
            return true;
        }

        return await _users.GetCountAsync(cancellationToken).ConfigureAwait(false) == 0;
    }

    /// <summary>
    /// Gets the creation date of the oldest admin user.
    /// </summary>
    public async ValueTask<DateTime?> GetFirstUserCreatedAtAsync(System.Threading.CancellationToken cancellationToken = default)
    {
        var users = await _users.GetAllAsync(cancellationToken).ConfigureAwait(false);

        // No users gives null, so callers can tell an empty panel from a real creation date.
        return users.Count == 0
            ? null
            : users.Min(user => user.CreatedAt);
    }

    /// <summary>
    /// Disables all API keys which are not disabled yet.
    /// </summary>
    public async ValueTask<int> DisableApiKeysAsync(System.Threading.CancellationToken cancellationToken = default)
    {
        var disabled = new System.Collections.Generic.List<ApiKey>();
        var apiKeys = await _apiKeys.GetAllAsync(cancellationToken).ConfigureAwait(false);

        foreach (var apiKey in apiKeys)
        {
            // Keys already disabled are skipped, so a repeat call returns 0 and logs nothing.
            if (!apiKey.IsDisabled)
            {
                apiKey.IsDisabled = true;
                // Keys are updated one at a time; an exception stops the loop with earlier keys
                // already updated and no warning logged.
                await _apiKeys.UpdateAsync(apiKey, cancellationToken).ConfigureAwait(false);
                disabled.Add(apiKey);
            }
        }

        if (disabled.Count > 0)
        {
            _logger.LogWarning(
                "The first user of the admin panel ends its setup mode. {Count} API key(s) which were created while the admin panel had no user have been disabled: {Keys}",
                disabled.Count,
                string.Join(", ", disabled.Select(apiKey => $"{apiKey.Name} ({apiKey.KeyPrefix}…)")));
        }

        return disabled.Count;
    }
}
