using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Identity;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.Shared.Components.Modal;
using RENVOLOR.Web.Shared.Components.Toast;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Lists, creates and deletes the users of the admin panel, resets their two-factor authentication and checks
/// the password or 2FA code of the acting user before Administrator changes.
/// </summary>
public sealed class AdminUserManagementService
{
    private const int TotpStepSeconds = 30;

    private readonly IAdminUserRepository _users;
    private readonly UserManager<AdminUser> _userManager;
    private readonly CurrentAdminUserService _currentUser;
    private readonly IModalService _modalService;
    private readonly IToastService _toastService;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminUserManagementService"/> class.
    /// </summary>
    /// <param name="users">The repository of the admin users.</param>
    /// <param name="userManager">The user manager, which hashes passwords and checks 2FA codes.</param>
    /// <param name="currentUser">The service which gives the signed-in user.</param>
    /// <param name="modalService">The modal service, which shows the dialogs.</param>
    /// <param name="toastService">The toast service, which shows why a user wasn't created.</param>
    public AdminUserManagementService(IAdminUserRepository users, UserManager<AdminUser> userManager, CurrentAdminUserService currentUser, IModalService modalService, IToastService toastService)
    {
        _toastService = toastService;
        _users = users;
        _userManager = userManager;
        _currentUser = currentUser;
        _modalService = modalService;
    }

    /// <summary>Gets all admin users.</summary>
    /// <returns>The users.</returns>
    public async Task<IList<AdminUser>> GetUsersAsync() => await _users.GetAllAsync().ConfigureAwait(false);

    /// <summary>
    /// Asks for the login name and password of a new user in a dialog and creates the user with the
    /// <see cref="AdminRoles.Viewer"/> role when the dialog is confirmed.
    /// </summary>
    /// <returns><c>true</c>, if the user was created.</returns>
    public async Task<bool> CreateNewInModalDialogAsync()
    {
        string loginName = string.Empty, password = string.Empty;
        RenderFragment content = builder =>
        {
            var sequence = 0;
            void Input(string label, string type, Action<string> set)
            {
                builder.OpenElement(sequence++, "label");
                builder.AddAttribute(sequence++, "class", "form-label w-100");
                builder.AddContent(sequence++, label);
                builder.OpenElement(sequence++, "input");
                builder.AddAttribute(sequence++, "class", "form-control");
                builder.AddAttribute(sequence++, "type", type);
                builder.AddAttribute(sequence++, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => set(e.Value?.ToString() ?? string.Empty)));
                builder.CloseElement();
                builder.CloseElement();
            }

            Input("Login name", "text", v => loginName = v);
            Input("Password", "password", v => password = v);
        };

        if (!await _modalService.ShowAsync("New user", content).ConfigureAwait(true))
        {
            return false;
        }

        if (string.IsNullOrWhiteSpace(loginName))
        {
            _toastService.ShowError("Enter a login name.");
            return false;
        }

        // The rule of the first host account and the password resets: 12 to 100 characters.
        if (!FirstHostAccountService.IsAllowedPassword(password))
        {
            _toastService.ShowError($"The password needs {FirstHostAccountService.MinimumPasswordLength} to {FirstHostAccountService.MaximumPasswordLength} characters.");
            return false;
        }

        var user = new AdminUser { Id = Guid.NewGuid(), LoginName = loginName.Trim(), Roles = AdminRoles.Viewer };
        var result = await _userManager.CreateAsync(user, password).ConfigureAwait(true);
        if (!result.Succeeded)
        {
            _toastService.ShowError(string.Join(" ", result.Errors.Select(e => e.Description)));
        }

        return result.Succeeded;
    }

    /// <summary>
    /// Deletes the user after a confirmation; the signed-in user and the last administrator are kept.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <returns><c>true</c>, if the user was deleted.</returns>
    public async Task<bool> DeleteAsync(AdminUser user)
    {
        RenderFragment content = builder => builder.AddContent(0, $"Delete the user '{user.LoginName}'?");
        if (!await _modalService.ShowAsync("Delete user", content).ConfigureAwait(true))
        {
            return false;
        }

        var actor = await _currentUser.GetCurrentUserAsync().ConfigureAwait(true);
        return await _users.TryDeleteAsync(user.Id, actor?.Id).ConfigureAwait(true) == AdminUserMutationResult.Succeeded;
    }

    /// <summary>
    /// Turns off the two-factor authentication of the user, so that the user sets it up again.
    /// </summary>
    /// <param name="user">The user.</param>
    public async Task ResetTwoFactorAsync(AdminUser user)
    {
        user.IsTwoFactorEnabled = false;
        user.ProtectedAuthenticatorKey = null;
        user.RecoveryCodeHashes = null;

        // A new stamp signs out the sessions of the user.
        user.SecurityStamp = Guid.NewGuid().ToString("N");
        await _users.UpdateAsync(user).ConfigureAwait(true);
    }

    /// <summary>
    /// Checks the secret of the signed-in user: a current 2FA code when the user has two-factor authentication,
    /// else the password.
    /// </summary>
    /// <param name="secret">The password or 2FA code.</param>
    /// <returns><c>true</c>, if the secret is valid.</returns>
    public async Task<bool> VerifyActorReauthAsync(string secret)
    {
        var actor = await _currentUser.GetCurrentUserAsync().ConfigureAwait(true);
        if (actor is null || string.IsNullOrWhiteSpace(secret))
        {
            return false;
        }

        if (actor.IsTwoFactorEnabled)
        {
            var code = secret.Replace(" ", string.Empty, StringComparison.Ordinal);
            var step = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / TotpStepSeconds;
            return await _userManager.VerifyTwoFactorTokenAsync(actor, _userManager.Options.Tokens.AuthenticatorTokenProvider, code).ConfigureAwait(true)
                   && await _users.TryAdvanceTotpStepAsync(actor.Id, step).ConfigureAwait(true);
        }

        return await _userManager.CheckPasswordAsync(actor, secret).ConfigureAwait(true);
    }
}
