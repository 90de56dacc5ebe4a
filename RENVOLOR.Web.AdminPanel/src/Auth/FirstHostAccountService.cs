using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Creates the first host account on the host's own computer, without signing in.
/// </summary>
/// <remarks>
/// Creation is only allowed while setup mode is active. The first account is an administrator;
/// creating it disables the API keys of the setup mode.
/// </remarks>
public sealed class FirstHostAccountService
{
    public const int MinimumPasswordLength = 12;
    public const int MaximumPasswordLength = 100;
    private const int AttemptsPerWindow = 8;
    /// <summary>
    /// The name of the key the player website identifies itself with. It gets the operator and
    /// cash-shop roles.
    /// </summary>
    public const string WebsiteKeyName = "Website connection (created with the host account)";
    private static readonly TimeSpan Window = TimeSpan.FromMinutes(1);

    private readonly IServiceScopeFactory _scopes;
    private readonly IAdminUserRepository _users;
    private readonly IApiKeyRepository? _apiKeys;
    private readonly AdminUserAvailabilityService _availability;
    private readonly AdminPanelSetupMode _setupMode;
    private readonly ILogger<FirstHostAccountService> _logger;
    private readonly Func<DateTime> _clock;
    private readonly SemaphoreSlim _gate = new(1, 1);
    private readonly Queue<DateTime> _attempts = new();
    private readonly ConcurrentDictionary<string, (string Login, DateTimeOffset Expires)> _signInTokens
        = new(StringComparer.Ordinal);

    public FirstHostAccountService(IServiceScopeFactory scopes, IAdminUserRepository users,
        AdminUserAvailabilityService availability, AdminPanelSetupMode setupMode,
        ILogger<FirstHostAccountService> logger, Func<DateTime>? clock = null,
        IApiKeyRepository? apiKeys = null)
    {
        _scopes = scopes;
        _users = users;
        _apiKeys = apiKeys;
        _availability = availability;
        _setupMode = setupMode;
        _logger = logger;
        // The clock only drives the attempt window and must return UTC so it matches the stored
        // attempt times.
        _clock = clock ?? (() => DateTime.UtcNow);
    }

    /// <summary>
    /// Checks the email address format.
    /// </summary>
    /// <remarks>
    /// Deliberately small rather than RFC-complete: it rejects whitespace, control characters
    /// and addresses without a proper domain.
    /// </remarks>
    public static bool IsValidEmail(string? email)
    {
        if (string.IsNullOrWhiteSpace(email) || email.Length > 254
            || email.Any(c => char.IsWhiteSpace(c) || char.IsControl(c)))
        {
            return false;
        }

        var at = email.IndexOf('@', StringComparison.Ordinal);
        if (at < 1 || at != email.LastIndexOf('@') || at == email.Length - 1)
        {
            return false;
        }

        var domain = email[(at + 1)..];
        return domain.Contains('.', StringComparison.Ordinal) && !domain.StartsWith('.') && !domain.EndsWith('.');
    }

    /// <summary>Checks the length of a password: <see cref="MinimumPasswordLength"/> to <see cref="MaximumPasswordLength"/> characters.</summary>
    public static bool IsAllowedPassword(string? password) =>
        password is { Length: >= MinimumPasswordLength and <= MaximumPasswordLength };

    /// <summary>Checks the login name.</summary>
    public static bool IsValidName(string? name) =>
        name is { Length: >= 3 and <= MaximumPasswordLength } && name.Trim() == name
        && !name.Any(char.IsControl);

    /// <summary>
    /// What the host computer can do regarding the first account, for deciding what to show —
    /// without changing anything.
    /// </summary>
    public async Task<HostAccountState> GetStateAsync(CancellationToken cancellationToken = default)
    {
        // While storage is unavailable, NeedsFirstAccount is reported as false without consulting
        // setup mode.
        if (!await _users.EnsureStorageAsync(cancellationToken).ConfigureAwait(false))
        {
            return new HostAccountState(DatabaseReady: false, false);
        }

        var needsFirstAccount = await _setupMode.IsActiveAsync(cancellationToken).ConfigureAwait(false);
        return new HostAccountState(true, needsFirstAccount);
    }

    /// <summary>
    /// Issues a one-use sign-in token bound to the given login name.
    /// </summary>
    /// <remarks>
    /// A token can only sign into the name it was issued for and expires after three minutes.
    /// </remarks>
    public string CreateOneTimeSignInToken(string loginName)
    {
        // 32 random bytes in URL-safe Base64 without padding, which gives 43 characters.
        var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32))
            .TrimEnd('=').Replace('+', '-').Replace('/', '_');
        // The expiry uses the system clock, not the injected clock, so tests that replace the
        // clock do not affect it.
        _signInTokens[token] = (loginName.Trim(), DateTimeOffset.UtcNow.AddMinutes(3));
        return token;
    }

    /// <summary>
    /// Consumes a sign-in token once, returning whether it was valid and the account it was
    /// issued for. A token is single use and expires after a few minutes.
    /// </summary>
    public bool TryConsumeOneTimeSignInToken(string? token, out string loginName)
    {
        loginName = string.Empty;
        // The token is removed before the expiry check. An expired token is discarded too, and
        // concurrent callers cannot both consume the same token.
        if (string.IsNullOrWhiteSpace(token) || !_signInTokens.TryRemove(token.Trim(), out var entry))
        {
            return false;
        }

        if (entry.Expires <= DateTimeOffset.UtcNow)
        {
            return false;
        }

        loginName = entry.Login;
        return true;
    }

    /// <summary>Creates the first host account.</summary>
    public async Task<HostAccountStatus> CreateFirstAsync(string? name, string? email, string? password,
        string? confirmation, CancellationToken cancellationToken = default)
    {
        var result = await CreateAsync(name, email, password, confirmation, withWebsiteKey: false,
            cancellationToken).ConfigureAwait(false);
        return result.Status;
    }

    /// <summary>
    /// Creates the first host account and, in the same action, registers the player
    /// website's API key.
    /// </summary>
    /// <remarks>
    /// If the key cannot be created, the account is still created and no key is returned.
    /// </remarks>
    public Task<HostAccountCreation> CreateFirstWithWebsiteKeyAsync(string? name, string? email,
        string? password, string? confirmation, CancellationToken cancellationToken = default) =>
        CreateAsync(name, email, password, confirmation, withWebsiteKey: true, cancellationToken);

    private async Task<HostAccountCreation> CreateAsync(string? name, string? email, string? password,
        string? confirmation, bool withWebsiteKey, CancellationToken cancellationToken)
    {
        // The limit is checked before any validation, so malformed submissions also use up
        // attempts. Creation and password reset share the same eight per minute.
        if (IsRateLimited())
        {
            return new HostAccountCreation(HostAccountStatus.RateLimited);
        }

        // Trimming first means padded input passes the name check, which rejects leading or
        // trailing whitespace.
        name = name?.Trim();
        email = email?.Trim();
        if (!IsValidName(name))
        {
            return new HostAccountCreation(HostAccountStatus.InvalidName);
        }

        if (!IsValidEmail(email))
        {
            return new HostAccountCreation(HostAccountStatus.InvalidEmail);
        }

        // A null password also lands here, as WeakPassword.
        if (!IsAllowedPassword(password))
        {
            return new HostAccountCreation(HostAccountStatus.WeakPassword);
        }

        if (!string.Equals(password, confirmation, StringComparison.Ordinal))
        {
            return new HostAccountCreation(HostAccountStatus.PasswordsDiffer);
        }

        // Creation and reset run one at a time. Two submissions therefore cannot both see setup
        // mode as active and both create an account. Input is checked before waiting so invalid
        // input does not hold the gate.
        await _gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            if (!await _users.EnsureStorageAsync(cancellationToken).ConfigureAwait(false))
            {
                return new HostAccountCreation(HostAccountStatus.DatabaseNotReady);
            }

            // Both conditions are decided again inside the lock: the account may have arrived
            // between reading the page and submitting it.
            if (!await _setupMode.IsActiveAsync(cancellationToken).ConfigureAwait(false))
            {
                return new HostAccountCreation(HostAccountStatus.NotAllowed);
            }

            // UserManager is resolved from its own scope, which is disposed when this method
            // returns.
            using var scope = _scopes.CreateScope();
            var userManager = scope.ServiceProvider.GetRequiredService<UserManager<AdminUser>>();
            var user = new AdminUser
            {
                LoginName = name!,
                Email = email!,
                Roles = AdminRoles.Administrator
            };

            // Identity's own user validators still apply here and can fail with codes that only the
            // log shows.
            var created = await userManager.CreateAsync(user, password!).ConfigureAwait(false);
            if (!created.Succeeded)
            {
                _logger.LogWarning("The first host account could not be created: {Errors}",
                    string.Join(' ', created.Errors.Select(e => e.Code)));
                return new HostAccountCreation(HostAccountStatus.Failed);
            }

            _availability.NotifyUserCreated();

            // The API keys of the setup mode must not stay usable once a user exists.
            var disabledKeys = await _setupMode.DisableApiKeysAsync(cancellationToken).ConfigureAwait(false);
            _logger.LogInformation(
                "The first host account '{LoginName}' was created ({DisabledKeys} API key(s) of the setup mode disabled).",
                name, disabledKeys);

            // The key is created only after the account exists. If the key fails, the result is
            // still Done, with no key.
            var websiteKey = withWebsiteKey ? await TryCreateWebsiteKeyAsync(cancellationToken).ConfigureAwait(false) : null;
            return new HostAccountCreation(HostAccountStatus.Done, websiteKey);
        }
        finally
        {
            _gate.Release();
        }
    }

    /// <summary>
    /// Registers the player website's key in the same step the account is created by.
    /// </summary>
    private async Task<string?> TryCreateWebsiteKeyAsync(CancellationToken cancellationToken)
    {
        // Without a key repository no website key is ever created, and that is not treated as an
        // error.
        if (_apiKeys is null)
        {
            return null;
        }

        try
        {
            var key = ApiKeyGenerator.GenerateKey();
            await _apiKeys.AddAsync(new ApiKey
            {
                Id = Guid.NewGuid(),
                Name = WebsiteKeyName,
                KeyHash = ApiKeyGenerator.Hash(key),
                KeyPrefix = ApiKeyGenerator.GetVisiblePrefix(key),
                Roles = AdminRoles.Operator + "," + AdminRoles.CashShop,
            }, cancellationToken).ConfigureAwait(false);
            _logger.LogInformation("The API key of the player website was created with the host account.");
            return key;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _logger.LogWarning(ex, "The API key of the player website could not be created with the host account.");
            return null;
        }
    }

    /// <summary>
    /// Resets the password of an administrator, on the host computer. Requires nothing signed in.
    /// </summary>
    public async Task<HostAccountStatus> ResetPasswordAsync(string? name, string? password, string? confirmation,
        CancellationToken cancellationToken = default)
    {
        if (IsRateLimited())
        {
            return HostAccountStatus.RateLimited;
        }

        if (!IsAllowedPassword(password))
        {
            return HostAccountStatus.WeakPassword;
        }

        if (!string.Equals(password, confirmation, StringComparison.Ordinal))
        {
            return HostAccountStatus.PasswordsDiffer;
        }

        await _gate.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            if (!await _users.EnsureStorageAsync(cancellationToken).ConfigureAwait(false))
            {
                return HostAccountStatus.DatabaseNotReady;
            }

            // Only enabled accounts whose comma-separated roles include Administrator, ignoring
            // case and surrounding spaces, can be reset.
            var admins = (await _users.GetAllAsync(cancellationToken).ConfigureAwait(false))
                .Where(u => !u.IsDisabled
                    && u.Roles.Split(',', StringSplitOptions.TrimEntries).Contains(AdminRoles.Administrator, StringComparer.OrdinalIgnoreCase))
                .ToList();
            // A blank name selects the only administrator. With none or several, or an unknown
            // name, the result is NotAllowed.
            var target = string.IsNullOrWhiteSpace(name)
                ? (admins.Count == 1 ? admins[0] : null)
                : admins.FirstOrDefault(u => string.Equals(u.LoginName, name.Trim(), StringComparison.OrdinalIgnoreCase));
            if (target is null)
            {
                return HostAccountStatus.NotAllowed;
            }

            using var scope = _scopes.CreateScope();
            var userManager = scope.ServiceProvider.GetRequiredService<UserManager<AdminUser>>();
            // The reset token is generated and used at once, so the new password goes through
            // Identity's password validation.
            var token = await userManager.GeneratePasswordResetTokenAsync(target).ConfigureAwait(false);
            var reset = await userManager.ResetPasswordAsync(target, token, password!).ConfigureAwait(false);
            if (!reset.Succeeded)
            {
                _logger.LogWarning("The host account password could not be reset: {Errors}",
                    string.Join(' ', reset.Errors.Select(e => e.Code)));
                return HostAccountStatus.Failed;
            }

            // Failures accumulated while the password was unknown must not keep the account
            // locked out.
            await userManager.SetLockoutEndDateAsync(target, null).ConfigureAwait(false);
            await userManager.ResetAccessFailedCountAsync(target).ConfigureAwait(false);
            _logger.LogWarning("The password of the host account '{LoginName}' was reset with the command on the host computer.",
                target.LoginName);
            return HostAccountStatus.Done;
        }
        finally
        {
            _gate.Release();
        }
    }

    private bool IsRateLimited()
    {
        lock (_attempts)
        {
            var now = _clock();
            // Drops attempts older than the one-minute window. The comparison is strict, so an
            // attempt exactly 60 seconds old still counts. Example: eight attempts between
            // 12:00:00 and 12:00:10 block a ninth at 12:00:30. The next is allowed once the
            // 12:00:00 entry is more than a minute old.
            while (_attempts.Count > 0 && now - _attempts.Peek() > Window)
            {
                _attempts.Dequeue();
            }

            // A refused attempt is not enqueued, so repeated refusals do not push the window
            // further out.
            if (_attempts.Count >= AttemptsPerWindow)
            {
                return true;
            }

            _attempts.Enqueue(now);
            return false;
        }
    }
}
