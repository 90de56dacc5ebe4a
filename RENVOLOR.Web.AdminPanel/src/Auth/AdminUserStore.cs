/*
 * Connects ASP.NET Core Identity's user store interfaces to IAdminUserRepository. Create, update,
 * delete and the Find methods call the repository. Every getter and setter only reads or changes a
 * property of the AdminUser passed in. Authenticator keys are encrypted with a data protector when
 * set and decrypted when read. Email confirmation, the normalized email and whether lockout is
 * enabled are fixed answers and are not stored.
 */
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Identity;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// The store of ASP.NET Core Identity's <see cref="UserManager{TUser}"/> for the operator accounts,
/// on top of the provider-neutral <see cref="IAdminUserRepository"/>.
/// </summary>
public sealed class AdminUserStore :
    IUserPasswordStore<AdminUser>,
    IUserSecurityStampStore<AdminUser>,
    IUserEmailStore<AdminUser>,
    IUserLockoutStore<AdminUser>,
    IUserTwoFactorStore<AdminUser>,
    IUserAuthenticatorKeyStore<AdminUser>
{
    private readonly IAdminUserRepository _users;
    private readonly IDataProtector _authenticatorKeyProtector;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminUserStore"/> class.
    /// </summary>
    public AdminUserStore(IAdminUserRepository users, IDataProtectionProvider dataProtection)
    {
        _users = users;
        // The purpose string isolates these ciphertexts: a key protected here can only be
        // unprotected by a protector made with the same purpose string and key ring. If the string
        // is changed, Unprotect in GetAuthenticatorKeyAsync throws for keys that are already
        // stored.
        _authenticatorKeyProtector = dataProtection.CreateProtector("RENVOLOR.AdminPanel.AuthenticatorKey");
    }

    /// <inheritdoc />
    public async Task<IdentityResult> CreateAsync(AdminUser user, CancellationToken cancellationToken)
    {
        // An empty Id gets a fresh Guid before the row is added. An id that the caller already set
        // is kept as it is.
        if (user.Id == Guid.Empty)
        {
            user.Id = Guid.NewGuid();
        }

        // Success is returned once the repository call completes. Any exception the repository
        // throws reaches the caller rather than becoming a failed IdentityResult.
        await _users.AddAsync(user, cancellationToken).ConfigureAwait(false);
        return IdentityResult.Success;
    }

    /// <inheritdoc />
    public async Task<IdentityResult> UpdateAsync(AdminUser user, CancellationToken cancellationToken)
    {
        // This is the step that persists the property changes made by the setters below. Until
        // UserManager calls it, those changes exist only on the in-memory instance.
        await _users.UpdateAsync(user, cancellationToken).ConfigureAwait(false);
        return IdentityResult.Success;
    }

    /// <inheritdoc />
    public async Task<IdentityResult> DeleteAsync(AdminUser user, CancellationToken cancellationToken)
    {
        await _users.DeleteAsync(user, cancellationToken).ConfigureAwait(false);
        return IdentityResult.Success;
    }

    /// <inheritdoc />
    public async Task<AdminUser?> FindByIdAsync(string userId, CancellationToken cancellationToken)
        => Guid.TryParse(userId, out var id)
            ? await _users.GetByIdAsync(id, cancellationToken).ConfigureAwait(false)
            : null;

    /// <inheritdoc />
    public async Task<AdminUser?> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken)
        => await _users.GetByNormalizedLoginNameAsync(normalizedUserName, cancellationToken).ConfigureAwait(false);

    /// <inheritdoc />
    public async Task<AdminUser?> FindByEmailAsync(string normalizedEmail, CancellationToken cancellationToken)
        => (await _users.GetAllAsync(cancellationToken).ConfigureAwait(false))
            .FirstOrDefault(u => string.Equals(u.Email, normalizedEmail, StringComparison.OrdinalIgnoreCase));

    /// <inheritdoc />
    public Task<string> GetUserIdAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(user.Id.ToString());

    /// <inheritdoc />
    public Task<string?> GetUserNameAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult<string?>(user.LoginName);

    /// <inheritdoc />
    public Task SetUserNameAsync(AdminUser user, string? userName, CancellationToken cancellationToken)
    {
        // A null name is stored as an empty string, so this setter never leaves LoginName null.
        user.LoginName = userName ?? string.Empty;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<string?> GetNormalizedUserNameAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult<string?>(user.NormalizedLoginName);

    /// <inheritdoc />
    public Task SetNormalizedUserNameAsync(AdminUser user, string? normalizedName, CancellationToken cancellationToken)
    {
        // FindByNameAsync looks accounts up by this value, so it must be written whenever the
        // login name changes. A null value becomes an empty string.
        user.NormalizedLoginName = normalizedName ?? string.Empty;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task SetPasswordHashAsync(AdminUser user, string? passwordHash, CancellationToken cancellationToken)
    {
        // A null hash is stored as an empty string. GetPasswordHashAsync turns empty back into
        // null, and HasPasswordAsync reports false for it, so null and empty both mean "no
        // password".
        user.PasswordHash = passwordHash ?? string.Empty;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<string?> GetPasswordHashAsync(AdminUser user, CancellationToken cancellationToken)
        => Task.FromResult(string.IsNullOrEmpty(user.PasswordHash) ? null : user.PasswordHash);

    /// <inheritdoc />
    public Task<bool> HasPasswordAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(!string.IsNullOrEmpty(user.PasswordHash));

    /// <inheritdoc />
    public Task SetSecurityStampAsync(AdminUser user, string stamp, CancellationToken cancellationToken)
    {
        // AdminPrincipalValidator compares this stamp ordinally with the stamp claim of a sign-in.
        // A new stamp, once saved through UpdateAsync, therefore turns every earlier sign-in
        // Invalid.
        user.SecurityStamp = stamp;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<string?> GetSecurityStampAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult<string?>(user.SecurityStamp);

    /// <inheritdoc />
    public Task SetEmailAsync(AdminUser user, string? email, CancellationToken cancellationToken)
    {
        // The address is kept exactly as given, with no normalized copy. FindByEmailAsync loads
        // all accounts and compares case-insensitively, and GetNormalizedEmailAsync builds the
        // upper-case form on each call.
        user.Email = email;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<string?> GetEmailAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(user.Email);

    /// <summary>The address was entered by the host on its own computer, so it counts as confirmed.</summary>
    public Task<bool> GetEmailConfirmedAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(!string.IsNullOrEmpty(user.Email));

    /// <summary>The confirmation is not stored; see <see cref="GetEmailConfirmedAsync"/>.</summary>
    public Task SetEmailConfirmedAsync(AdminUser user, bool confirmed, CancellationToken cancellationToken) => Task.CompletedTask;

    /// <inheritdoc />
    public Task<string?> GetNormalizedEmailAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(user.Email?.ToUpperInvariant());

    /// <summary>Addresses are compared ignoring case, so no normalized copy is stored.</summary>
    public Task SetNormalizedEmailAsync(AdminUser user, string? normalizedEmail, CancellationToken cancellationToken) => Task.CompletedTask;

    /// <inheritdoc />
    public Task<DateTimeOffset?> GetLockoutEndDateAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(user.LockoutEnd);

    /// <inheritdoc />
    public Task SetLockoutEndDateAsync(AdminUser user, DateTimeOffset? lockoutEnd, CancellationToken cancellationToken)
    {
        // Identity treats a null or past end as not locked out. Because GetLockoutEnabledAsync
        // returns true for every account, this value alone decides lockout.
        user.LockoutEnd = lockoutEnd;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<int> IncrementAccessFailedCountAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(++user.AccessFailedCount);

    /// <inheritdoc />
    public Task ResetAccessFailedCountAsync(AdminUser user, CancellationToken cancellationToken)
    {
        // IncrementAccessFailedCountAsync pre-increments, so after this reset the next failure
        // returns 1.
        user.AccessFailedCount = 0;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<int> GetAccessFailedCountAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(user.AccessFailedCount);

    /// <summary>Every operator account can be locked out.</summary>
    public Task<bool> GetLockoutEnabledAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(true);

    /// <summary>Lockout can't be switched off for an account; see <see cref="GetLockoutEnabledAsync"/>.</summary>
    public Task SetLockoutEnabledAsync(AdminUser user, bool enabled, CancellationToken cancellationToken) => Task.CompletedTask;

    /// <inheritdoc />
    public Task SetTwoFactorEnabledAsync(AdminUser user, bool enabled, CancellationToken cancellationToken)
    {
        // Only the flag is stored here. The authenticator key itself lives separately in
        // ProtectedAuthenticatorKey.
        user.IsTwoFactorEnabled = enabled;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<bool> GetTwoFactorEnabledAsync(AdminUser user, CancellationToken cancellationToken) => Task.FromResult(user.IsTwoFactorEnabled);

    /// <inheritdoc />
    public Task SetAuthenticatorKeyAsync(AdminUser user, string key, CancellationToken cancellationToken)
    {
        // A null or empty key clears the stored value instead of protecting an empty string.
        // Otherwise only the protected form is kept, and GetAuthenticatorKeyAsync reverses it with
        // the same protector.
        user.ProtectedAuthenticatorKey = string.IsNullOrEmpty(key) ? null : _authenticatorKeyProtector.Protect(key);
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<string?> GetAuthenticatorKeyAsync(AdminUser user, CancellationToken cancellationToken)
        => Task.FromResult(string.IsNullOrEmpty(user.ProtectedAuthenticatorKey)
            ? null
            : _authenticatorKeyProtector.Unprotect(user.ProtectedAuthenticatorKey));

    /// <inheritdoc />
    public void Dispose()
    {
        // The repository is owned by the container.
    }
}
