using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Server;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// The authentication state of a panel circuit. It takes the cookie sign-in of the request which
/// opened the circuit and checks it against the stored account every few minutes, so a disabled
/// account or a changed password ends open circuits too.
/// </summary>
public class AdminAuthenticationStateProvider : RevalidatingServerAuthenticationStateProvider
{
    private readonly IServiceScopeFactory _scopes;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminAuthenticationStateProvider"/> class.
    /// </summary>
    public AdminAuthenticationStateProvider(ILoggerFactory loggerFactory, IServiceScopeFactory scopes)
        : base(loggerFactory)
    {
        _scopes = scopes;
    }

    /// <inheritdoc />
    protected override TimeSpan RevalidationInterval => TimeSpan.FromMinutes(5);

    /// <summary>Shows the circuit as signed out at once, after the cookie was removed.</summary>
    public void NotifySignedOut()
        => SetAuthenticationState(Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()))));

    /// <inheritdoc />
    protected override async Task<bool> ValidateAuthenticationStateAsync(AuthenticationState authenticationState, CancellationToken cancellationToken)
    {
        using var scope = _scopes.CreateScope();
        var validator = scope.ServiceProvider.GetRequiredService<AdminPrincipalValidator>();
        var status = await validator.ValidateAsync(authenticationState.User, cancellationToken).ConfigureAwait(false);
        return status != AdminPrincipalStatus.Invalid;
    }
}
