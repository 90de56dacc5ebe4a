/*
 * Exposes the admin panel over a remote MCP endpoint, guarded by API-key authentication, role
 * permissions, per-client rate limits and request-size limits. AddAdminMcp binds the options, with
 * an environment override. When MCP is enabled, it registers the access policy, the rate limiter,
 * the MCP server with read tools and (unless read-only) write tools, and filters that hide and
 * block tools per key. UseAdminMcpProtection adds transport and body checks, then authentication,
 * authorization and rate limiting for /mcp, ahead of the endpoint that MapAdminMcp maps. All three
 * methods read the same singleton AdminMcpOptions and stop early when it is disabled.
 */
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Operations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading.RateLimiting;
using System.Threading.Tasks;

namespace RENVOLOR.Web.AdminPanel.Mcp;

public static class AdminMcpExtensions
{
    /// <summary>
    /// Shared by AddPolicy here and RequireRateLimiting in MapAdminMcp, so both names must stay
    /// equal.
    /// </summary>
    private const string RateLimitPolicy = "RENVOLOR.Mcp";

    public static IServiceCollection AddAdminMcp(this IServiceCollection services, IConfiguration configuration)
    {
        AdminMcpOptions options = new();
        configuration.GetSection("AdminPanel:Mcp").Bind(options);
        bool envEnabled;
        // The environment variable overrides configuration only when it parses as a boolean
        // ("true" or "false", any case); any other value leaves the bound setting as it was.
        if (bool.TryParse(Environment.GetEnvironmentVariable("RENVOLOR_MCP_ENABLED"), out envEnabled))
        {
            options.Enabled = envEnabled;
        }
        // This check runs before the Enabled check, so a non-positive limit fails startup even
        // when MCP is off.
        if (options.MaxPanelPluginConfigurationLength < 1)
        {
            throw new ArgumentException("The panel plugin configuration size limit must be positive.", nameof(configuration));
        }
        // One instance is registered under both types, so resolving AdminWriteSettings yields
        // these MCP options.
        services.AddSingleton(options); services.AddSingleton<AdminWriteSettings>(options);
        if (!options.Enabled) { return services; }

        // MaxBulkSize must lie in 1 to 1000 inclusive; 0 or 1001 throws, as does a zero request
        // rate or body limit.
        if (options.RequestsPerMinute < 1 || options.MaxRequestBodyBytes < 1 ||
            options.MaxBulkSize is < 1 or > 1000)
        { throw new ArgumentException("MCP request and size limits must be positive.", nameof(configuration)); }
        services.AddAuthorizationBuilder()
            .AddPolicy("RENVOLOR.McpAccess", policy => policy
            .AddAuthenticationSchemes(ApiKeyAuthenticationDefaults.AuthenticationScheme)
            .RequireAuthenticatedUser()
            // This coarse filter simply blocks anonymous connection attempts;
            // tool filtering enforces RBAC.
            .RequireAssertion(context => context.User.IsInRole(AdminRoles.Viewer) ||
                context.User.IsInRole(AdminRoles.CashShop) ||
                AdminPermissionRegistry.GetPermissions(context.User).Values.Any(level => level >= AdminPermissionLevel.Read)));
        services.AddRateLimiter(rateLimiter =>
        {
            rateLimiter.RejectionStatusCode = StatusCodes.Status429TooManyRequests;
            // Retry-After is rounded up to whole seconds, so 12.3 s left becomes "13"; if the
            // lease has no retry metadata, no header is set.
            rateLimiter.OnRejected = static (context, _) =>
            {
                if (context.Lease.TryGetMetadata(MetadataName.RetryAfter, out TimeSpan delay))
                {
                    context.HttpContext.Response.Headers.RetryAfter = Math.Ceiling(delay.TotalSeconds)
                        .ToString(CultureInfo.InvariantCulture);
                }
                return ValueTask.CompletedTask;
            };
            // Each client id claim gets its own one-minute window, and requests without that claim
            // share the "anonymous" partition. With QueueLimit 0, a request past the limit is
            // rejected at once instead of waiting.
            rateLimiter.AddPolicy(RateLimitPolicy, context => RateLimitPartition.GetFixedWindowLimiter(
                context.User.FindFirst(ApiKeyAuthenticationDefaults.ClientIdClaimType)?.Value ?? "anonymous",
                _ => new FixedWindowRateLimiterOptions
                {
                    PermitLimit = options.RequestsPerMinute,
                    Window = TimeSpan.FromMinutes(1),
                    QueueLimit = 0,
                }));
        });

        // Read tool classes are always registered; the HTTP transport is stateless.
        var server = services.AddMcpServer()
            .WithHttpTransport(transport => transport.Stateless = true)
            .WithTools<AdminReadTools>()
            .WithTools<AdminOperationReadTools>()
            .WithTools<ConfigurationReadTools>()
            .WithTools<LiveGameReadTools>()
            .WithTools<PluginOperationReadTools>()
            .WithTools<VipReadTools>();
        // Write tool classes are added only when ReadOnly, inherited from AdminWriteSettings, is
        // false.
        if (!options.ReadOnly)
        {
            server.WithTools<AdminWriteTools>()
                .WithTools<ConfigurationWriteTools>()
                .WithTools<LiveGameWriteTools>()
                .WithTools<PluginOperationWriteTools>();
        }
        server.WithRequestFilters(filters =>
        {
            filters.AddListToolsFilter(static next => async (context, cancellationToken) =>
            {
                // The full catalog is produced first and then narrowed for the caller's claims.
                ListToolsResult result = await next(context, cancellationToken).ConfigureAwait(false);
                var groups = context.User?.FindFirst(AdminToolGroups.ClaimType)?.Value;
                var perms = AdminPermissionRegistry.GetPermissions(context.User);
                // A tool is listed only if both the tool-group allowlist claim and RBAC accept it.
                // A tool without a true ReadOnlyHint is judged as a write tool needing Write
                // level.
                ListToolsResult ret = new() { Tools = result.Tools.Where(t => AdminToolGroups.Allows(groups, t.Name) && IsToolPermittedByRbac(perms, t.Name, t.Annotations?.ReadOnlyHint == true)).ToArray() };
                // The cursor is carried over so paging continues over the filtered list.
                ret.NextCursor = result.NextCursor;
                return ret;
            });
            // Some compatible MCP clients still call a tool directly after a
            // stale tools/list. Keep the visible catalog filtered and also
            // enforce the same allowlist immediately before invocation.
            filters.AddCallToolFilter(static next => async (context, cancellationToken) =>
            {
                var groups = context.User?.FindFirst(AdminToolGroups.ClaimType)?.Value;
                string? toolName = context.Params?.Name;
                // A call with no tool name is rejected before any permission lookup.
                if (toolName is null || !AdminToolGroups.Allows(groups, toolName))
                { throw new ModelContextProtocol.McpException("This tool is excluded by the API key's allowlist."); }
                var perms = AdminPermissionRegistry.GetPermissions(context.User);
                // If the matched primitive is not a McpServerTool or lacks the read-only
                // annotation, the call is checked against Write level.
                bool isReadOnly = context.MatchedPrimitive is McpServerTool tool &&
                    tool.ProtocolTool.Annotations?.ReadOnlyHint == true;
                if (!IsToolPermittedByRbac(perms, toolName, isReadOnly))
                { throw new ModelContextProtocol.McpException("This tool is not permitted by the API key's role permissions."); }
                // Only McpExceptions wrapping these three exception types become error results;
                // any other failure propagates unchanged.
                try { return await next(context, cancellationToken).ConfigureAwait(false); }
                catch (ModelContextProtocol.McpException exception) when (exception.InnerException is
                    Operations.AdminOperationException or ArgumentException or Operations.ConfigurationReadConflictException)
                {
                    // An AdminOperationException keeps its own Kind, a
                    // ConfigurationReadConflictException maps to Concurrency, and an
                    // ArgumentException maps to Validation.
                    Operations.AdminOperationErrorKind kind = exception.InnerException is Operations.AdminOperationException operation
                        ? operation.Kind
                        : exception.InnerException is Operations.ConfigurationReadConflictException
                            ? Operations.AdminOperationErrorKind.Concurrency
                            : Operations.AdminOperationErrorKind.Validation;
                    // The kind goes in Meta under "renvolor/errorKind" so a client can branch on
                    // it without parsing the message text.
                    return new CallToolResult
                    {
                        IsError = true,
                        Content = [new TextContentBlock { Text = $"An error occurred invoking '{toolName}': {exception.Message}" }],
                        Meta = new JsonObject { ["renvolor/errorKind"] = kind.ToString() },
                    };
                }
            });
        });
        // Registers the MCP server's authorization filters on top of the list and call filters
        // above.
        server.AddAuthorizationFilters();
        return services;
    }

    // RBAC: Each tool maps to one module permission and requires Read
    // (for ReadOnly tools) or Write level.
    static bool IsToolPermittedByRbac(IReadOnlyDictionary<string, AdminPermissionLevel> permissions, string toolName, bool isReadOnly)
    {
        // A key with no explicit per-permission levels is treated as having no
        // RBAC access. Missing tool metadata must never make a tool available.
        if (permissions.Count == 0) { return false; }
        // Tools not marked read-only need Write.
        AdminPermissionLevel needed = isReadOnly ? AdminPermissionLevel.Read : AdminPermissionLevel.Write;

        // Precise, most-specific-first matching so broad keywords do not shadow
        // features (e.g. market/escrow must map to economy, not server).
        string area =
            toolName.Contains("cash_shop", StringComparison.Ordinal) ||
            toolName.Contains("cashshop", StringComparison.Ordinal) ? "cashshop" :
            toolName.Contains("bank_topup", StringComparison.Ordinal) ||
            toolName.Contains("market", StringComparison.Ordinal) ||
            toolName.Contains("escrow", StringComparison.Ordinal) ||
            toolName.Contains("vip", StringComparison.Ordinal) ? "economy" :
            toolName.Contains("account", StringComparison.Ordinal) ||
            toolName.Contains("character", StringComparison.Ordinal) ||
            toolName.Contains("ban", StringComparison.Ordinal) ||
            toolName.Contains("guild", StringComparison.Ordinal) ? "players" :
            toolName.Contains("log", StringComparison.Ordinal) ||
            toolName.Contains("audit", StringComparison.Ordinal) ? "logs" :
            toolName.Contains("control", StringComparison.Ordinal) ||
            toolName.Contains("backup", StringComparison.Ordinal) ? "control" :
            toolName.Contains("team", StringComparison.Ordinal) ||
            toolName.Contains("api_key", StringComparison.Ordinal) ? "team" :
            "server";

        // The first keyword group that matches decides the area, so "cash_shop_log" maps to
        // cashshop rather than logs, "get_market_orders" maps to economy, and a name matching no
        // keyword falls back to "server".
        return AdminPermissionRegistry.HasPermission(permissions, area, needed);
    }

    // Remote MCP is the exposed network surface. It requires TLS (or reverse-
    // proxy-relayed HTTPS with proper forwarded headers) and bounded request
    // bodies.
    public static WebApplication UseAdminMcpProtection(this WebApplication app)
    {
        // Same singleton registered by AddAdminMcp; with MCP disabled, no middleware is added.
        AdminMcpOptions options = app.Services.GetRequiredService<AdminMcpOptions>();
        if (!options.Enabled) { return app; }
        app.Use(async (context, next) =>
        {
            // StartsWithSegments matches "/mcp" and "/mcp/..." but not "/mcpx", so other paths
            // skip every check here.
            if (context.Request.Path.StartsWithSegments("/mcp"))
            {
                // Plain HTTP is accepted only from a loopback address; a connection with no known
                // remote address counts as non-local.
                if (!context.Request.IsHttps && (context.Connection.RemoteIpAddress is null || !IPAddress.IsLoopback(context.Connection.RemoteIpAddress)))
                {
                    app.Logger.LogWarning("Rejected a non-local MCP request over HTTP. Configure HTTPS or trusted forwarded headers.");
                    context.Response.StatusCode = StatusCodes.Status403Forbidden;
                    return;
                }
                // A declared length over the limit is refused with 413 before any body is read. A
                // request without Content-Length skips this check and relies on the body-size
                // feature below.
                if (context.Request.ContentLength is > 0 and var declaredLength &&
                    declaredLength > options.MaxRequestBodyBytes)
                {
                    context.Response.StatusCode = StatusCodes.Status413PayloadTooLarge;
                    return;
                }
                IHttpMaxRequestBodySizeFeature? bodySize =
                    context.Features.Get<IHttpMaxRequestBodySizeFeature>();
                // The feature may be missing, or read-only once body reading has begun; in either
                // case no limit is set here.
                if (bodySize is { IsReadOnly: false })
                {
                    bodySize.MaxRequestBodySize = options.MaxRequestBodyBytes;
                }
            }
            await next(context).ConfigureAwait(false);
        });
        // The limiter needs the endpoint (its policy) and the API key's client (its partition), so on
        // /mcp it runs after routing and authorization and before the endpoints.
        app.UseRouting();
        // Authentication, authorization and rate limiting run only on the /mcp branch, after
        // UseRouting has selected the endpoint.
        app.UseWhen(context => context.Request.Path.StartsWithSegments("/mcp"), mcp => mcp.UseAuthentication().UseAuthorization().UseRateLimiter());
        return app;
    }

    public static WebApplication MapAdminMcp(this WebApplication app)
    {
        if (!app.Services.GetRequiredService<AdminMcpOptions>().Enabled) { return app; }
        // The endpoint needs both the McpAccess policy and the rate-limit policy named above.
        app.MapMcp("/mcp").RequireAuthorization("RENVOLOR.McpAccess").RequireRateLimiting(RateLimitPolicy);
        return app;
    }
}
