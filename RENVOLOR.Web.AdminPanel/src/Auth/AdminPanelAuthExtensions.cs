/*
 * Wires the panel's sign-in into ASP.NET Core. AddAdminPanelAuth registers Identity over the admin
 * user store, a policy scheme that forwards each request to the API key handler or the operator
 * cookie, the role-based policies, and the scoped services the pages use. The Use methods add the
 * middleware, and MapAdminPanelAuthEndpoints maps the JSON sign-in and sign-out calls. A sign-in
 * goes from the login endpoint through AdminLoginService to SignInAsync. Each later cookie request
 * is rechecked by ValidateCookieAsync through AdminPrincipalValidator. Requests below /api or /mcp
 * get bare 401 or 403 codes where pages get redirects.
 */
using System.Security.Claims;
using RENVOLOR.Persistence.AdminAuth;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Registers and wires the authentication and authorization of the admin panel: the operator
/// cookie, the API keys, the policies and the sign-in endpoints.
/// </summary>
/// <remarks>
/// The host registers the <see cref="IAdminUserRepository"/> and <see cref="IApiKeyRepository"/>
/// of its persistence.
/// </remarks>
public static class AdminPanelAuthExtensions
{
    /// <summary>Adds the services of the panel's sign-in and its policies.</summary>
    public static IServiceCollection AddAdminPanelAuth(this IServiceCollection services, IConfiguration configuration)
    {
        // The section is bound for injection and also read once here, because the lockout and
        // cookie settings below are fixed at registration. A missing section falls back to the
        // default options.
        services.AddOptions<AdminPanelAuthOptions>().Bind(configuration.GetSection(AdminPanelAuthOptions.SectionName));
        var authOptions = configuration.GetSection(AdminPanelAuthOptions.SectionName).Get<AdminPanelAuthOptions>() ?? new AdminPanelAuthOptions();

        services.AddHttpContextAccessor();
        // The cookie handler and the default token providers both rely on data protection.
        services.AddDataProtection();
        services.AddIdentityCore<AdminUser>(options =>
            {
                // With AllowedForNewUsers set, every account can be locked. If
                // MaxFailedAccessAttempts is 5, the fifth counted failure locks the account for
                // LockoutDuration.
                options.Lockout.MaxFailedAccessAttempts = authOptions.MaxFailedAccessAttempts;
                options.Lockout.DefaultLockoutTimeSpan = authOptions.LockoutDuration;
                options.Lockout.AllowedForNewUsers = true;
                // A password is only as long as FirstHostAccountService wants it.
                options.Password.RequiredLength = FirstHostAccountService.MinimumPasswordLength;
                // Only the length is enforced; all character class rules are off.
                options.Password.RequireDigit = false;
                options.Password.RequireLowercase = false;
                options.Password.RequireUppercase = false;
                options.Password.RequireNonAlphanumeric = false;
            })
            .AddUserStore<AdminUserStore>()
            .AddDefaultTokenProviders();

        // The selector is the default scheme. The mere presence of the API key header, even an
        // empty one, sends the request to the API key handler, and every other request goes to the
        // cookie.
        services.AddAuthentication(AdminAuthenticationDefaults.SelectorScheme)
            .AddPolicyScheme(AdminAuthenticationDefaults.SelectorScheme, "Cookie or API key", options =>
                options.ForwardDefaultSelector = context =>
                    context.Request.Headers.ContainsKey(ApiKeyAuthenticationDefaults.HeaderName)
                        ? ApiKeyAuthenticationDefaults.AuthenticationScheme
                        : AdminAuthenticationDefaults.AuthenticationScheme)
            .AddCookie(AdminAuthenticationDefaults.AuthenticationScheme, options =>
            {
                // HttpOnly keeps scripts from reading the cookie, and Strict SameSite keeps it off
                // cross-site requests. With sliding expiration, requests during a session renew
                // SessionTimeout instead of it counting from sign-in.
                options.Cookie.Name = "RENVOLOR.AdminPanel";
                options.Cookie.HttpOnly = true;
                options.Cookie.SameSite = SameSiteMode.Strict;
                options.ExpireTimeSpan = authOptions.SessionTimeout;
                options.SlidingExpiration = true;
                options.LoginPath = AdminAuthenticationDefaults.LoginPath;
                options.AccessDeniedPath = AdminAuthenticationDefaults.AccessDeniedPath;
                // Runs on each request authenticated by the cookie; see ValidateCookieAsync.
                options.Events.OnValidatePrincipal = ValidateCookieAsync;
                // API callers get status codes instead of a redirect to the login page.
                options.Events.OnRedirectToLogin = context => RedirectOrStatus(context, StatusCodes.Status401Unauthorized);
                options.Events.OnRedirectToAccessDenied = context => RedirectOrStatus(context, StatusCodes.Status403Forbidden);
            })
            .AddScheme<AuthenticationSchemeOptions, ApiKeyAuthenticationHandler>(ApiKeyAuthenticationDefaults.AuthenticationScheme, null);

        // Each policy demands an AdminAccessRequirement for one role, decided by the handler
        // registered below. The Authenticated variants also demand a signed-in user. ApiKeyViewer
        // builds its user from the API key scheme alone, so a cookie does not satisfy it.
        services.AddAuthorizationBuilder()
            .AddPolicy(AdminPolicies.Viewer, policy => policy.AddRequirements(new AdminAccessRequirement(AdminRoles.Viewer)))
            .AddPolicy(AdminPolicies.Operator, policy => policy.AddRequirements(new AdminAccessRequirement(AdminRoles.Operator)))
            .AddPolicy(AdminPolicies.Administrator, policy => policy.AddRequirements(new AdminAccessRequirement(AdminRoles.Administrator)))
            .AddPolicy(AdminPolicies.CashShop, policy => policy.AddRequirements(new AdminAccessRequirement(AdminRoles.CashShop)))
            .AddPolicy(AdminPolicies.AuthenticatedOperator, policy => policy.RequireAuthenticatedUser().AddRequirements(new AdminAccessRequirement(AdminRoles.Operator)))
            .AddPolicy(AdminPolicies.AuthenticatedCashShop, policy => policy.RequireAuthenticatedUser().AddRequirements(new AdminAccessRequirement(AdminRoles.CashShop)))
            .AddPolicy(AdminPolicies.ApiKeyViewer, policy => policy
                .AddAuthenticationSchemes(ApiKeyAuthenticationDefaults.AuthenticationScheme)
                .RequireAuthenticatedUser()
                .AddRequirements(new AdminAccessRequirement(AdminRoles.Viewer)));
        services.AddSingleton<IAuthorizationHandler, AdminAccessRequirementHandler>();

        services.AddCascadingAuthenticationState();
        // TryAdd keeps any registration the host made earlier. The hosted service below is added
        // unconditionally.
        services.TryAddSingleton<AdminUserAvailabilityService>();
        services.TryAddSingleton<BootstrapAdminUserProvider>();
        services.AddHostedService<BootstrapAdminUserInitializer>();
        services.TryAddSingleton<AdminPanelSetupMode>();
        services.TryAddSingleton<FirstHostAccountService>();
        services.TryAddScoped<AdminLoginService>();
        services.TryAddScoped<AdminPrincipalValidator>();
        services.TryAddScoped<CurrentAdminUserService>();
        services.TryAddScoped<AdminPolicyGuard>();
        services.TryAddScoped<AdminAuthenticationStateProvider>();
        // The base type resolves to the same scoped instance, so NotifySignedOut on the concrete
        // provider changes the state the components cascade.
        services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<AdminAuthenticationStateProvider>());
        return services;
    }

    /// <summary>Adds the authentication and authorization middleware.</summary>
    public static IApplicationBuilder UseAdminPanelAuth(this IApplicationBuilder app)
        => app.UseAuthentication().UseAuthorization();

    /// <summary>
    /// Lets requests below <paramref name="path"/> through only when the user fulfills the policy:
    /// others are sent to the sign-in, or refused.
    /// </summary>
    public static IApplicationBuilder UseAuthorizedPath(this IApplicationBuilder app, PathString path, string policyName)
        => app.Use(async (context, next) =>
        {
            // Whole segments are matched: "/admin" covers "/admin/users" but not "/administrator".
            // A signed-in user who fails the policy is forbidden, and an anonymous one is
            // challenged. Both go through the default selector scheme, and so through the cookie's
            // redirect or status events.
            if (context.Request.Path.StartsWithSegments(path))
            {
                var authorization = context.RequestServices.GetRequiredService<IAuthorizationService>();
                var result = await authorization.AuthorizeAsync(context.User, policyName).ConfigureAwait(false);
                if (!result.Succeeded)
                {
                    if (context.User.Identity?.IsAuthenticated == true)
                    {
                        await context.ForbidAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        await context.ChallengeAsync().ConfigureAwait(false);
                    }

                    // The pipeline ends here; later middleware never runs for the refused request.
                    return;
                }
            }

            await next(context).ConfigureAwait(false);
        });

    /// <summary>
    /// Answers a malformed request (e.g. a too large or broken body) with its status code, like
    /// 400 or 413, instead of the error page.
    /// </summary>
    public static IApplicationBuilder UseBadRequestStatus(this IApplicationBuilder app)
        => app.Use(async (context, next) =>
        {
            // The status can be set only while nothing has been sent. Once the response has
            // started, the filter no longer matches and the exception propagates. Clear drops any
            // headers already buffered.
            try
            {
                await next(context).ConfigureAwait(false);
            }
            catch (BadHttpRequestException ex) when (!context.Response.HasStarted)
            {
                context.Response.Clear();
                context.Response.StatusCode = ex.StatusCode;
            }
        });

    /// <summary>
    /// Maps the sign-in and sign-out endpoints, the API key's status and the host setup endpoints.
    /// </summary>
    public static IEndpointRouteBuilder MapAdminPanelAuthEndpoints(this IEndpointRouteBuilder endpoints)
    {
        endpoints.MapPost(AdminAuthenticationDefaults.SignInPath, async (HttpContext context, LoginRequest request, AdminLoginService loginService) =>
        {
            var result = await loginService.LoginAsync(request.LoginName, request.Password, request.Code, context.RequestAborted).ConfigureAwait(false);
            // RequiresTwoFactor answers 200 so the client can ask for the code. InvalidCredentials
            // and InvalidTwoFactorCode fall to 401, as does a success without claims.
            if (result.Status != AdminLoginStatus.Succeeded || result.Claims is null)
            {
                var code = result.Status switch
                {
                    AdminLoginStatus.RequiresTwoFactor => StatusCodes.Status200OK,
                    AdminLoginStatus.LockedOut => StatusCodes.Status423Locked,
                    AdminLoginStatus.Disabled => StatusCodes.Status403Forbidden,
                    _ => StatusCodes.Status401Unauthorized,
                };
                return Results.Json(new { status = result.Status.ToString() }, statusCode: code);
            }

            // The name and role claim types make User.Identity.Name and IsInRole read the claims
            // CreateClaims wrote. With RememberMe, the cookie is persistent across browser
            // restarts.
            var identity = new ClaimsIdentity(result.Claims, AdminAuthenticationDefaults.AuthenticationScheme, ClaimTypes.Name, ClaimTypes.Role);
            await context.SignInAsync(AdminAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity),
                new AuthenticationProperties { IsPersistent = request.RememberMe }).ConfigureAwait(false);
            // The validator gets the raw return URL and this request's own base address; whatever
            // it returns is sent back prefixed with "/".
            var returnUrl = "/" + ReturnUrlValidator.GetSafeReturnUrl(request.ReturnUrl,
                $"{context.Request.Scheme}://{context.Request.Host}{context.Request.PathBase}/");
            return Results.Json(new { status = result.Status.ToString(), returnUrl });
        }).AllowAnonymous().DisableAntiforgery();

        endpoints.MapPost(AdminAuthenticationDefaults.SignOutPath, async (HttpContext context) =>
        {
            // Removes the cookie sign-in; this also succeeds when nobody is signed in.
            await context.SignOutAsync(AdminAuthenticationDefaults.AuthenticationScheme).ConfigureAwait(false);
            return Results.Ok(new { ok = true });
        }).AllowAnonymous().DisableAntiforgery();

        // Answers only when the ApiKeyViewer policy holds, so a caller can test a key against it.
        endpoints.MapGet(ApiKeyAuthenticationDefaults.StatusPath, () => Results.Ok(new { ok = true }))
            .RequireAuthorization(AdminPolicies.ApiKeyViewer);

        endpoints.MapHostSetupEndpoints();
        return endpoints;
    }

    private static async Task ValidateCookieAsync(CookieValidatePrincipalContext context)
    {
        // A missing principal is left to the cookie handler unchanged.
        if (context.Principal is null)
        {
            return;
        }

        var validator = context.HttpContext.RequestServices.GetRequiredService<AdminPrincipalValidator>();
        if (await validator.ValidateAsync(context.Principal, context.HttpContext.RequestAborted).ConfigureAwait(false) == AdminPrincipalStatus.Invalid)
        {
            // Rejecting makes this request anonymous, and signing out deletes the cookie so the
            // browser stops sending it. Any status other than Invalid keeps the sign-in.
            context.RejectPrincipal();
            await context.HttpContext.SignOutAsync(AdminAuthenticationDefaults.AuthenticationScheme).ConfigureAwait(false);
        }
    }

    private static Task RedirectOrStatus(RedirectContext<CookieAuthenticationOptions> context, int statusCode)
    {
        // "/api/users" gets the bare status, while "/apidocs" is not an /api segment and is
        // redirected.
        if (context.Request.Path.StartsWithSegments("/api") || context.Request.Path.StartsWithSegments("/mcp"))
        {
            context.Response.StatusCode = statusCode;
        }
        else
        {
            context.Response.Redirect(context.RedirectUri);
        }

        return Task.CompletedTask;
    }

    /// <summary>The body of a sign-in request.</summary>
    public sealed record LoginRequest(string? LoginName, string? Password, string? Code = null, bool RememberMe = false, string? ReturnUrl = null);

    /// <summary>Creates the configured bootstrap administrator when the panel starts.</summary>
    private sealed class BootstrapAdminUserInitializer(BootstrapAdminUserProvider provider) : IHostedService
    {
        /// <summary>
        /// The host awaits this start, so an exception from InitializeAsync stops the host from
        /// starting.
        /// </summary>
        public async Task StartAsync(CancellationToken cancellationToken)
            => await provider.InitializeAsync(cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// There is nothing to stop.
        /// </summary>
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
