using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Tells whether the panel has an operator account yet. Once one exists, the answer is kept, as
/// the first-user window never opens again.
/// </summary>
public class AdminUserAvailabilityService
{
    private readonly IAdminUserRepository _users;
    private volatile bool _anyUserExists;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminUserAvailabilityService"/> class.
    /// </summary>
    public AdminUserAvailabilityService(IAdminUserRepository users)
    {
        _users = users;
    }

    /// <summary>
    /// True, if at least one operator account exists. Unavailable storage counts as no account.
    /// </summary>
    public async ValueTask<bool> AnyUserExistsAsync(CancellationToken cancellationToken = default)
    {
        if (_anyUserExists)
        {
            return true;
        }

        if (!await _users.EnsureStorageAsync(cancellationToken).ConfigureAwait(false))
        {
            return false;
        }

        _anyUserExists = await _users.GetCountAsync(cancellationToken).ConfigureAwait(false) > 0;
        return _anyUserExists;
    }

    /// <summary>Records that an account was created, which ends the first-user window at once.</summary>
    public void NotifyUserCreated() => _anyUserExists = true;
}
