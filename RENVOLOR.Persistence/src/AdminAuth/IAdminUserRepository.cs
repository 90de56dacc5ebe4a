namespace RENVOLOR.Persistence.AdminAuth;

/// <summary>
/// Provider-neutral persistence for admin operators.
/// </summary>
public interface IAdminUserRepository
{
    /// <summary>Ensures the provider-specific table and indexes exist.</summary>
    public ValueTask<bool> EnsureStorageAsync(CancellationToken cancellationToken = default);

    /// <summary>Number of accounts (0 means bootstrap is required).</summary>
    public ValueTask<int> GetCountAsync(CancellationToken cancellationToken = default);

    /// <summary>All accounts, ordered by login name.</summary>
    public ValueTask<IList<AdminUser>> GetAllAsync(CancellationToken cancellationToken = default);

    /// <summary>Finds an account by primary key.</summary>
    public ValueTask<AdminUser?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default);

    /// <summary>Finds an account by its case-insensitive login name key.</summary>
    public ValueTask<AdminUser?> GetByNormalizedLoginNameAsync(string normalizedLoginName, CancellationToken cancellationToken = default);

    /// <summary>Inserts an account.</summary>
    public ValueTask AddAsync(AdminUser user, CancellationToken cancellationToken = default);

    /// <summary>Updates an existing account, including role and security stamp changes.</summary>
    public ValueTask UpdateAsync(AdminUser user, CancellationToken cancellationToken = default);

    /// <summary>
    /// Atomically records a TOTP time step as consumed. Returns <see langword="true"/> only when
    /// the supplied step is accepted atomically.
    /// </summary>
    public ValueTask<bool> TryAdvanceTotpStepAsync(Guid userId, long step, CancellationToken cancellationToken = default);

    /// <summary>Deletes an account.</summary>
    public ValueTask DeleteAsync(AdminUser user, CancellationToken cancellationToken = default);

    /// <summary>
    /// Changes a user's comma-separated role list, updates the security stamp, and refuses
    /// operations that would leave no enabled administrator.
    /// </summary>
    public async ValueTask<AdminUserMutationResult> TrySetRoleAsync(Guid userId, string roles, CancellationToken cancellationToken = default)
    {
        AdminUser? user = await this.GetByIdAsync(userId, cancellationToken).ConfigureAwait(false);

        if (user == null)
        {
            return AdminUserMutationResult.NotFound;
        }

        // Both flags use the account's current IsDisabled, so a disabled account never counts as
        // an administrator. Role changes on it always skip the guard.
        bool wasEnabledAdministrator = !user.IsDisabled && AdminRoles.HasAdministrator(user.Roles);
        bool willBeEnabledAdministrator = !user.IsDisabled && AdminRoles.HasAdministrator(roles);

        // Only a change from enabled administrator to non-administrator needs the full read.
        // Granting the role, or changes between non-administrator roles, go straight to the
        // update.
        if (wasEnabledAdministrator && !willBeEnabledAdministrator)
        {
            IList<AdminUser> all = await this.GetAllAsync(cancellationToken).ConfigureAwait(false);
            // The bootstrap account is left out unless it is the user being changed, so it can
            // never be the administrator that remains. The count includes the user being changed,
            // even the bootstrap account, e.g. two enabled administrators
            // give 2 and the change is allowed; one gives 1 and it is refused.
            int enabledAdministrators = all.Count(u =>
                !u.IsDisabled && (u.Id == user.Id || u.Id != AdminRoles.BootstrapUserId) && AdminRoles.HasAdministrator(u.Roles));

            if (enabledAdministrators <= 1)
            {
                return AdminUserMutationResult.LastAdministrator;
            }
        }

        user.Roles = roles;
        // The stamp is replaced only after the guard passes, so a refused call leaves the account
        // untouched. "N" gives 32 hex digits without hyphens.
        user.SecurityStamp = Guid.NewGuid().ToString("N");
        await this.UpdateAsync(user, cancellationToken).ConfigureAwait(false);
        return AdminUserMutationResult.Succeeded;
    }

    /// <summary>
    /// Deletes an account while preserving the invariant that at least one enabled
    /// administrator exists after the deletion.
    /// </summary>
    public async ValueTask<AdminUserMutationResult> TryDeleteAsync(Guid userId, Guid? actingUserId, CancellationToken cancellationToken = default)
    {
        AdminUser? user = await this.GetByIdAsync(userId, cancellationToken).ConfigureAwait(false);

        if (user == null)
        {
            return AdminUserMutationResult.NotFound;
        }

        // Disabled or non-administrator accounts are deleted with no further checks, including
        // when the caller deletes itself.
        if (!user.IsDisabled && AdminRoles.HasAdministrator(user.Roles))
        {
            IList<AdminUser> all = await this.GetAllAsync(cancellationToken).ConfigureAwait(false);
            int enabledAdministrators = all.Count(u =>
                !u.IsDisabled && (u.Id == user.Id || u.Id != AdminRoles.BootstrapUserId) && AdminRoles.HasAdministrator(u.Roles));

            // Checked before self-deletion, so a sole administrator deleting itself gets
            // LastAdministrator rather than CannotDeleteSelf.
            if (enabledAdministrators <= 1)
            {
                return AdminUserMutationResult.LastAdministrator;
            }

            // A null actingUserId never equals userId, so this check only applies when the caller
            // is known.
            if (actingUserId == userId)
            {
                return AdminUserMutationResult.CannotDeleteSelf;
            }
        }

        await this.DeleteAsync(user, cancellationToken).ConfigureAwait(false);
        return AdminUserMutationResult.Succeeded;
    }
}
