/*
 * Checks an operator's login name, password and optional authenticator code against the Identity
 * store, and on success turns the account into the claims a cookie sign-in is made with.
 * LoginAsync passes a fixed order of gates and returns at the first one that fails: empty input,
 * unknown name, disabled, locked out, password, then second factor. Wrong passwords and wrong
 * codes both count a failed access through the UserManager, and a success resets that count and
 * stores the login time. CreateClaims is static and uses no instance state.
 */
using System.Security.Claims;
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Checks the credentials of an operator and builds the claims of the sign-in.
/// Failed attempts count towards the lockout of the account.
/// </summary>
public class AdminLoginService
{
    /// <summary>
    /// Length of one authenticator time step: Unix seconds divided by it give the step number, e.g.
    /// 1,700,000,015 / 30 = 56,666,667.
    /// </summary>
    private const int TotpStepSeconds = 30;

    private readonly UserManager<AdminUser> _userManager;
    private readonly IAdminUserRepository _users;
    private readonly ILogger<AdminLoginService> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminLoginService"/> class.
    /// </summary>
    public AdminLoginService(UserManager<AdminUser> userManager, IAdminUserRepository users, ILogger<AdminLoginService> logger)
    {
        _userManager = userManager;
        _users = users;
        _logger = logger;
    }

    /// <summary>
    /// Builds the claims of a sign-in of the user: its id, name, security stamp, effective roles,
    /// permissions and how it proved the sign-in.
    /// </summary>
    /// <param name="user">The signed-in account.</param>
    /// <param name="multiFactor">True, if a second factor was proved.</param>
    /// <param name="allowedToolGroups">The tool groups the session is restricted to; null for none.</param>
    public static IReadOnlyList<Claim> CreateClaims(AdminUser user, bool multiFactor, string? allowedToolGroups)
    {
        // The password method claim is always present, and the mfa claim is added beside it, so a
        // two-factor sign-in carries two amr claims.
        List<Claim> claims =
        [
            new(ClaimTypes.NameIdentifier, user.Id.ToString()),
            new(ClaimTypes.Name, user.LoginName),
            new(AdminAuthenticationDefaults.SecurityStampClaimType, user.SecurityStamp),
            new(AdminAuthenticationDefaults.AuthenticationMethodClaimType, AdminAuthenticationDefaults.PasswordAuthenticationMethod),
        ];
        if (multiFactor)
        {
            claims.Add(new(AdminAuthenticationDefaults.AuthenticationMethodClaimType, AdminAuthenticationDefaults.MultiFactorAuthenticationMethod));
        }

        if (!string.IsNullOrEmpty(user.Email))
        {
            claims.Add(new(ClaimTypes.Email, user.Email));
        }

        if (allowedToolGroups is not null)
        {
            claims.Add(new(AdminToolGroups.ClaimType, allowedToolGroups));
        }

        // Roles is a comma list. " Viewer,,Operator " splits to Viewer and Operator, because empty
        // entries are dropped and whitespace is trimmed. Each entry is expanded through
        // GetEffectiveRoles, and duplicates are removed regardless of case.
        claims.AddRange(user.Roles
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .SelectMany(AdminRoles.GetEffectiveRoles)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Select(role => new Claim(ClaimTypes.Role, role)));
        claims.AddRange(AdminPermissionRegistry.CreatePermissionClaims(AdminPermissionRegistry.FromCsvRoles(user.Roles)));
        return claims;
    }

    /// <summary>
    /// Checks the login name, password and, for accounts with two-factor sign-in, the code.
    /// </summary>
    public async Task<AdminLoginResult> LoginAsync(string? loginName, string? password, string? twoFactorCode = null,
        CancellationToken cancellationToken = default)
    {
        // Blank input is refused before any lookup, so it neither reaches the store nor counts
        // towards lockout.
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrEmpty(password))
        {
            return new AdminLoginResult(AdminLoginStatus.InvalidCredentials);
        }

        var user = await _userManager.FindByNameAsync(loginName.Trim()).ConfigureAwait(false);
        if (user is null)
        {
            // An unknown name gets the same status as a wrong password, and no failure is counted
            // because there is no account.
            return new AdminLoginResult(AdminLoginStatus.InvalidCredentials);
        }

        // Disabled is checked before lockout and password, so a disabled account reports Disabled
        // even with a wrong password.
        if (user.IsDisabled)
        {
            return new AdminLoginResult(AdminLoginStatus.Disabled);
        }

        // A locked account is refused before its password is checked, so no further failures are
        // counted while the lockout lasts.
        if (await _userManager.IsLockedOutAsync(user).ConfigureAwait(false))
        {
            return new AdminLoginResult(AdminLoginStatus.LockedOut);
        }

        if (!await _userManager.CheckPasswordAsync(user, password).ConfigureAwait(false))
        {
            // The failure is counted first and the lockout state is read afterwards, so the
            // attempt that reaches the limit already answers LockedOut.
            await _userManager.AccessFailedAsync(user).ConfigureAwait(false);
            _logger.LogWarning("Failed admin sign-in of '{LoginName}'.", user.LoginName);
            return new AdminLoginResult(await _userManager.IsLockedOutAsync(user).ConfigureAwait(false)
                ? AdminLoginStatus.LockedOut
                : AdminLoginStatus.InvalidCredentials);
        }

        var multiFactor = false;
        if (user.IsTwoFactorEnabled)
        {
            // A right password without a code is not a failure: the caller is asked for the code
            // and nothing is counted.
            if (string.IsNullOrWhiteSpace(twoFactorCode))
            {
                return new AdminLoginResult(AdminLoginStatus.RequiresTwoFactor);
            }

            // Spaces and hyphens are stripped, so "123 456" and "123-456" both reach the verifier
            // as "123456".
            var code = twoFactorCode.Replace(" ", string.Empty, StringComparison.Ordinal).Replace("-", string.Empty, StringComparison.Ordinal);
            var step = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / TotpStepSeconds;
            // Both checks must pass. TryAdvanceTotpStepAsync is only called when the token
            // verifies, and it gets the current step from the server clock. A failure of either
            // check counts towards lockout.
            if (!await _userManager.VerifyTwoFactorTokenAsync(user, _userManager.Options.Tokens.AuthenticatorTokenProvider, code).ConfigureAwait(false)
                || !await _users.TryAdvanceTotpStepAsync(user.Id, step, cancellationToken).ConfigureAwait(false))
            {
                await _userManager.AccessFailedAsync(user).ConfigureAwait(false);
                return new AdminLoginResult(AdminLoginStatus.InvalidTwoFactorCode);
            }

            multiFactor = true;
        }

        // The counter is reset only after every factor has passed. The tool groups are null, so
        // this sign-in is not restricted to any tool group.
        await _userManager.ResetAccessFailedCountAsync(user).ConfigureAwait(false);
        user.LastLoginAt = DateTime.UtcNow;
        await _users.UpdateAsync(user, cancellationToken).ConfigureAwait(false);
        return new AdminLoginResult(AdminLoginStatus.Succeeded, Claims: CreateClaims(user, multiFactor, null));
    }
}
