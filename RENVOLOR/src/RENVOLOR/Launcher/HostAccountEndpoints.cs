namespace RENVOLOR.Launcher;

/// <summary>
/// Host-only passthrough for the Admin's first-account and reset setup. The
/// launcher forwards its host setup token toward the Admin. Bodies are
/// size-capped and relayed verbatim; the Admin validates them.
/// </summary>
internal static class HostAccountEndpoints
{
    /// <summary>Bounds a buffered body.</summary>
    private const int MaxBodyBytes = 8192;

    public static void Map(WebApplication app, LauncherOptions options, HttpClient http, string websiteKeyPath)
    {
        // GET is a pure read of the Admin's setup state.
        app.MapGet("/api/control/host-account", async (HttpContext ctx) =>
        {
            // Both a configured token and a host request are required. The token may come as the
            // header or as the cookie, and an unconfigured token refuses every caller.
            if (!HostOnly.HasHostToken(ctx, options.HostSetupToken))
            {
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            }

            try
            {
                using var response = await SendAsync(http, options, HttpMethod.Get, null, ctx.RequestAborted).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    // Database still starting: "cannot tell yet" is the answer.
                    return Results.Json(new { available = true, databaseReady = false, needsFirstAccount = false, adminUrl = options.AdminUrl });
                }

                // A missing field makes GetProperty throw KeyNotFoundException, which the catch
                // below turns into "available = false".
                using var body = System.Text.Json.JsonDocument.Parse(
                    await response.Content.ReadAsStringAsync(ctx.RequestAborted).ConfigureAwait(false));
                return Results.Json(new
                {
                    available = true,
                    databaseReady = body.RootElement.GetProperty("databaseReady").GetBoolean(),
                    needsFirstAccount = body.RootElement.GetProperty("needsFirstAccount").GetBoolean(),
                    adminUrl = options.AdminUrl
                });
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or System.Text.Json.JsonException or KeyNotFoundException)
            {
                // The call did not complete or its answer was unreadable: report
                // unavailable, never a fabricated "no account".
                return Results.Json(new { available = false, databaseReady = false, needsFirstAccount = false, adminUrl = options.AdminUrl });
            }
        });

        // First-account setup, like the GET, accepts the token as header or cookie.
        app.MapPost("/api/control/host-account", async (HttpContext ctx) =>
        {
            if (!HostOnly.HasHostToken(ctx, options.HostSetupToken))
            {
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            }

            // The empty kind selects the first-account path in SendAsync and the website key file
            // handling in PassOnAsync.
            return await PassOnAsync(ctx, http, options, string.Empty, websiteKeyPath).ConfigureAwait(false);
        });

        // The website's key pasted on /account.html: written unless the key file holds one the Admin accepts.
        app.MapPost("/api/control/website-key", (HttpContext ctx, WebsiteKeyRequest request) =>
        {
            if (!HostOnly.HasHostToken(ctx, options.HostSetupToken))
            {
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            }

            var outcome = WebsiteKeyFile.SaveIfMissing(websiteKeyPath, request.Key, existing => IsKeyAccepted(http, options, existing));
            return Results.Json(new { websiteConnection = outcome.ToString().ToLowerInvariant() },
                statusCode: outcome == WebsiteKeyFile.Outcome.Failed ? StatusCodes.Status400BadRequest : StatusCodes.Status200OK);
        });

        // Reset accepts the setup token only as a header, never as the cookie.
        app.MapPost("/api/control/host-account/reset", async (HttpContext ctx) =>
        {
            // A browser attaches a cookie on its own, but a header has to be set by the caller.
            // Reset therefore demands the header form.
            if (!HostOnly.IsHostRequest(ctx) ||
                !HostSetupSecret.Matches(ctx.Request.Headers["X-RENVOLOR-Host-Token"].ToString(), options.HostSetupToken))
            {
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            }

            return await PassOnAsync(ctx, http, options, "reset", websiteKeyPath).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Buffers the body (size-capped) and relays it verbatim over a fresh call
    /// to the Admin; for the first-account call the answer passes through the
    /// website key file handling.
    /// </summary>
    private static async Task<IResult> PassOnAsync(HttpContext ctx, HttpClient http, LauncherOptions options, string kind, string websiteKeyPath)
    {
        // Bytes are checked after each 1 KB chunk. A body of exactly 8192 bytes passes, while 8193
        // is refused with 413 before the rest of the body is read.
        using var buffer = new System.IO.MemoryStream();
        var chunk = new byte[1024];
        int read;
        while ((read = await ctx.Request.Body.ReadAsync(chunk.AsMemory(), ctx.RequestAborted).ConfigureAwait(false)) > 0)
        {
            buffer.Write(chunk, 0, read);
            if (buffer.Length > MaxBodyBytes)
            {
                return Results.StatusCode(StatusCodes.Status413PayloadTooLarge);
            }
        }

        try
        {
            // The body is always sent on as JSON, whatever content type the caller declared.
            using var content = new ByteArrayContent(buffer.ToArray());
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            // A non-success answer from the Admin is not an exception here. Its status and body
            // are relayed unchanged below.
            using var response = await SendAsync(http, options, HttpMethod.Post, content, ctx.RequestAborted, kind).ConfigureAwait(false);
            var text = await response.Content
                .ReadAsStringAsync(ctx.RequestAborted)
                .ConfigureAwait(false);
            if (kind != "reset")
            {
                // Only the first-account answer passes through Handle, which gets the Admin's
                // status code and a callback that probes a key. Only the returned ResponseText is used.
                text = WebsiteKeyFile.Handle(
                    websiteKeyPath,
                    text,
                    (int)response.StatusCode,
                    existing => IsKeyAccepted(http, options, existing)).ResponseText;
            }

            return Results.Content(text, "application/json", System.Text.Encoding.UTF8, (int)response.StatusCode);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            // A transport failure or timeout, including an aborted client request, becomes 503
            // "DatabaseNotReady".
            return Results.Json(new { error = "DatabaseNotReady" }, statusCode: StatusCodes.Status503ServiceUnavailable);
        }
    }

    /// <summary>
    /// Calls the Admin's setup endpoint, carrying the host setup token when
    /// one is configured.
    /// </summary>
    private static async Task<HttpResponseMessage> SendAsync(
        HttpClient http,
        LauncherOptions options,
        HttpMethod method,
        HttpContent? content,
        CancellationToken cancellationToken,
        string kind = "")
    {
        // Any kind other than "reset" targets the first-account endpoint.
        var relative = kind == "reset" ? "api/host-setup/reset-password" : "api/host-setup/first-account";
        using var request = new HttpRequestMessage(method, new Uri(new Uri(options.AdminUrl.TrimEnd('/') + "/"), relative))
        {
            Content = content
        };
        // With no token configured, the header is left out rather than sent empty.
        if (!string.IsNullOrEmpty(options.HostSetupToken))
        {
            request.Headers.TryAddWithoutValidation("X-RENVOLOR-Host-Token", options.HostSetupToken);
        }

        return await http.SendAsync(request, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Proves a key against the Admin's own auth check with a GET sent as
    /// X-Api-Key. Any failure (transport, timeout, non-success) answers false.
    /// </summary>
    private static bool IsKeyAccepted(HttpClient http, LauncherOptions options, string candidateKey)
    {
        try
        {
            using var probe = new HttpRequestMessage(
                HttpMethod.Get,
                new Uri(new Uri(options.AdminUrl.TrimEnd('/') + "/"), "api/status"));
            probe.Headers.TryAddWithoutValidation("X-Api-Key", candidateKey);
            // The call is synchronous because the callback Handle takes returns a bool, not a
            // task. It blocks the calling request while the probe runs.
            using var response = http.Send(probe);
            return response.IsSuccessStatusCode;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or InvalidOperationException)
        {
            return false;
        }
    }
}

/// <summary>The website's key, as the host pastes it.</summary>
internal sealed record WebsiteKeyRequest(string? Key);
