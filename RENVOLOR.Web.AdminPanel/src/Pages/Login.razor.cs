using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Components.Layout;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// The sign-in page: sends the login name and password (and, when the account asks for it, the two-factor code) to
/// <see cref="AdminAuthenticationDefaults.SignInPath"/> through the admin auth script, shows a refusal, and returns to
/// <see cref="ReturnUrl"/> once signed in.
/// </summary>
[AllowAnonymous]
[Layout(typeof(LoginLayout))]
[Route(AdminAuthenticationDefaults.LoginPath)]
public partial class Login : ComponentBase, IAsyncDisposable
{
    /// <summary>The admin auth module (signs in); imported on the first sign-in.</summary>
    private IJSObjectReference? _authModule;

    private string _loginName = string.Empty;
    private string _password = string.Empty;
    private string? _code;
    private bool _askForCode;
    private bool _isBusy;
    private string? _refusal;

    /// <summary>
    /// Gets or sets the page to return to: the cookie's sign-in redirect sends it as <c>ReturnUrl</c>,
    /// <see cref="Components.RedirectToLogin"/> as <c>returnUrl</c>.
    /// </summary>
    [SupplyParameterFromQuery(Name = "ReturnUrl")]
    public string? ReturnUrl { get; set; }

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>Releases the admin auth module.</summary>
    public async ValueTask DisposeAsync()
    {
        if (_authModule is { } module)
        {
            _authModule = null;
            try
            {
                await module.DisposeAsync().ConfigureAwait(false);
            }
            catch (JSDisconnectedException)
            {
                // The circuit is already gone; there is nothing to release against.
            }
        }

        GC.SuppressFinalize(this);
    }

    private async Task SignInAsync()
    {
        _isBusy = true;
        _refusal = null;
        try
        {
            _authModule ??= await JsRuntime.InvokeAsync<IJSObjectReference>("import", AdminAuthenticationDefaults.AuthScriptPath);

            // The endpoint takes only a return url relative to the panel's base, without the leading slash.
            var request = new AdminPanelAuthExtensions.LoginRequest(_loginName, _password, _askForCode ? _code : null, false, ReturnUrl?.TrimStart('/'));
            var answer = await _authModule.InvokeAsync<SignInAnswer>("signIn", request);
            switch (answer.Status)
            {
                case nameof(AdminLoginStatus.Succeeded):
                    // A new load, so that the session starts with the cookie which was just set.
                    NavigationManager.NavigateTo(answer.ReturnUrl ?? string.Empty, forceLoad: true);
                    return;
                case nameof(AdminLoginStatus.RequiresTwoFactor):
                    _askForCode = true;
                    break;
                case nameof(AdminLoginStatus.InvalidTwoFactorCode):
                    _refusal = Resources.InvalidTwoFactorCode;
                    break;
                case nameof(AdminLoginStatus.LockedOut):
                    _refusal = Resources.AccountLockedOut;
                    break;
                case nameof(AdminLoginStatus.Disabled):
                    _refusal = Resources.Disabled;
                    break;
                default:
                    _refusal = Resources.InvalidCredentials;
                    break;
            }
        }
        finally
        {
            _isBusy = false;
        }
    }

    /// <summary>The answer of the sign-in endpoint.</summary>
    public sealed record SignInAnswer(string? Status, string? ReturnUrl);
}
