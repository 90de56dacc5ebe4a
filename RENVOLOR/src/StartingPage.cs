/*
 * Provides the /starting waiting page, its JSON progress endpoint, and middleware that sends
 * entry-page visits there while a start is in progress. Describe turns a launcher snapshot into
 * StartingInfo. Error details and the log hint are filled in only for a request that carries the
 * host token. Map registers both endpoints. UseRedirect must come earlier in the pipeline than
 * whatever serves the entry pages, or it never sees those requests.
 */
using System.Text.Json.Serialization;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.RateLimiting;
using RENVOLOR.Launcher;

/// <summary>
/// Launcher state captured at one moment; Describe reads it once per progress request.
/// </summary>
internal sealed record StartupSnapshot(
    StartupStage Stage,
    int Percent,
    LaunchPhase Phase,
    string Text,
    TimeSpan Elapsed,
    bool FirstRun,
    string? Error);

/// /starting progress document read by the waiting page.
internal sealed record StartingInfo(
    int Percent,
    string Phase,
    string Text,
    bool Ready,
    bool Failed,
    bool FirstRun,
    string NextUrl,
    string? Error,
    string? LogHint,
    int ElapsedSeconds);

internal static class StartingPage
{
    public const string PagePath = "/starting";
    public const string ProgressPath = "/starting/progress";
    public const string LogHint = "save/logs";

    /// <summary>
    /// Ready and any value not listed map to "ready".
    /// </summary>
    public static string PhaseKey(LaunchPhase phase) => phase switch
    {
        LaunchPhase.Preparing => "preparing",
        LaunchPhase.CreatingDatabase => "creatingDatabase",
        LaunchPhase.StartingDatabase => "startingDatabase",
        LaunchPhase.StartingServer => "startingServer",
        LaunchPhase.WaitingPorts => "waitingPorts",
        _ => "ready"
    };

    /// Redirect visitors to /starting while a start is in progress; a failed start
    /// is not redirected.
    public static bool ShouldRedirect(StartupStage stage) => stage == StartupStage.Starting;

    /// Entry pages the redirect applies to; all other requests are never redirected.
    public static bool IsEntryPage(string? path) =>
        path == "/" || path == "/index.html" || path == "/home.html";

    public static StartingInfo Describe(StartupSnapshot snapshot, bool isHost)
    {
        // Running counts as ready just like Ready.
        var ready = snapshot.Stage is StartupStage.Ready or StartupStage.Running;
        var failed = snapshot.Stage == StartupStage.Failed;
        // Until ready, the percentage is capped at 99, so a snapshot saying 100 while starting
        // shows 99 and -3 shows 0.
        var percent = ready ? 100 : Math.Clamp(snapshot.Percent, 0, 99);
        var phase = ready ? "ready" : PhaseKey(snapshot.Phase);
        var firstRun = isHost && snapshot.FirstRun;
        // The host goes to /control on first run or after a failure. Everyone else goes to "/".
        var nextUrl = isHost && (snapshot.FirstRun || failed) ? "/control" : "/";
        // "failed" replaces the phase key, so a failed start never reports a phase.
        var status = failed ? "failed" : phase;
        // A failure while the phase is already Ready means the server stopped after starting, so
        // it gets its own text. Elapsed time is truncated to whole seconds and negative values
        // become 0, so 12.8 s gives 12.
        return new StartingInfo(
            percent,
            status,
            ready ? "RENVOLOR is ready" : failed && snapshot.Phase == LaunchPhase.Ready ? "The game server is down" : snapshot.Text,
            Ready: ready,
            Failed: failed,
            firstRun,
            nextUrl,
            isHost && failed ? snapshot.Error ?? "The start failed." : null,
            isHost && failed ? LogHint : null,
            (int)Math.Max(0, snapshot.Elapsed.TotalSeconds));
    }

    public static void Map(WebApplication app, GameLauncher launcher, string webRoot, Func<string>? expectedHostToken = null)
    {
        app.MapGet(PagePath, async (HttpContext context) =>
        {
            // The page is looked up on each request, so a missing starting.html gives 404 instead
            // of an exception.
            var waitingPage = Path.Combine(webRoot, "starting.html");
            if (!File.Exists(waitingPage)) return Results.NotFound();

            context.Response.Headers.CacheControl = "no-store";

            // frame-ancestors 'none' stops browsers from showing the page inside a frame.
            context.Response.Headers.ContentSecurityPolicy = "frame-ancestors 'none'";
            context.Response.ContentType = "text/html; charset=utf-8";

            await context.Response.SendFileAsync(waitingPage, context.RequestAborted).ConfigureAwait(false);
            // The body has already been written by SendFileAsync, so an empty result is returned.
            return Results.Empty;
        });
        // /starting/progress - rate limited by the "per-visitor" policy.
        app.MapGet(ProgressPath, (HttpContext context) =>
        {
            context.Response.Headers.CacheControl = "no-store";
            // With no token source, an empty expected token is passed.
            var isHost = HostOnly.HasHostToken(context, expectedHostToken?.Invoke() ?? string.Empty);
            return Results.Json(Describe(launcher.GetStartupSnapshot(), isHost));
        }).RequireRateLimiting("per-visitor");
    }

    public static void UseRedirect(WebApplication app, GameLauncher launcher)
    {
        app.Use(async (context, next) =>
        {
            // Only GET and HEAD are redirected; other methods always pass through. A null path is
            // not an entry page.
            if ((HttpMethods.IsGet(context.Request.Method) || HttpMethods.IsHead(context.Request.Method))
                && IsEntryPage(context.Request.Path.Value) && ShouldRedirect(launcher.Stage))
            {
                // no-store keeps browsers from caching the redirect after the start finishes.
                context.Response.Headers.CacheControl = "no-store";
                context.Response.Redirect(PagePath);
                return;
            }
            await next(context).ConfigureAwait(false);
        });
    }
}
