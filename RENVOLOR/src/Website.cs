/*
 * Relays the public website's endpoints to a backend HTTP API. Map registers all routes through
 * Forward, ForwardPost and the two webhook handlers. Forward builds a whitelisted query string for
 * GETs, calls the API within a ten-second budget and turns any upstream failure into 503.
 * ForwardPost and the webhook handlers instead pass the upstream status back. Optional base URLs
 * decide whether the arena and s9 routes relay or give fixed fallback replies. Each relaying
 * handler links its timeout to the client's abort token, so a dropped connection also stops the
 * upstream call.
 */
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO.Compression;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.RateLimiting;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.WebSockets;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Nito.AsyncEx;
using RENVOLOR;
using Yarp.ReverseProxy;
using Yarp.ReverseProxy.Configuration;
using Yarp.ReverseProxy.Transforms;

internal static class Website
{
    /// <summary>
    /// Each registration is a method-plus-path pair, so /website/data and /website/data/s9 are
    /// separate exact routes, not prefixes. Only calls passing rateLimited: true get the
    /// per-visitor policy. ForwardPost and both webhook routes are mapped without rate limiting.
    /// </summary>
    public static void Map(WebApplication app, PortalOptions options, IHttpClientFactory clients, string? seasonNineApiBaseUrl = null, string? arenaApiBaseUrl = null)
    {
        // With an arena base URL the data comes from that API. Without one, the route still
        // answers 200 with gm set to false instead of 404.
        if (!string.IsNullOrWhiteSpace(arenaApiBaseUrl))
        {
            Forward(app, "/website/arena", "api/website/arena", options, clients, arenaApiBaseUrl, rateLimited: false);
        }
        else
        {
            app.MapGet("/website/arena", () => Results.Json(new { gm = false }));
        }
        // Without a season-nine base URL both s9 routes still exist but answer 404, unlike arena,
        // which returns a placeholder.
        if (!string.IsNullOrWhiteSpace(seasonNineApiBaseUrl))
        {
            Forward(app, "/website/market/s9", "api/website/market", options, clients, seasonNineApiBaseUrl!, rateLimited: false);
            Forward(app, "/website/data/s9", "api/website", options, clients, seasonNineApiBaseUrl!, rateLimited: false);
        }
        else
        {
            app.MapGet("/website/market/s9", () => Results.NotFound());
            app.MapGet("/website/data/s9", () => Results.NotFound());
        }
        Forward(app, "/website/server-guide", "api/website/server-guide", options, clients, rateLimited: true);
        Forward(app, "/website/tracker", "api/website/tracker", options, clients, rateLimited: true);
        Forward(app, "/website/tracker/jewels", "api/website/tracker/jewels", options, clients, rateLimited: true);
        Forward(app, "/website/tracker/pvp", "api/website/tracker/pvp", options, clients, rateLimited: true);
        Forward(app, "/website/tracker/status", "api/website/tracker/status", options, clients, rateLimited: true);
        // The serial parameter is mandatory on this route: Forward answers 400 when it is missing,
        // malformed or Guid.Empty.
        Forward(app, "/website/tracker/item", "api/website/tracker/item", options, clients, rateLimited: true, guidQueryKey: "serial");
        // Only serverId and classId reach the API. Any other query parameter the browser sends is
        // dropped.
        Forward(app, "/website/class-guide", "api/website/class-guide", options, clients, rateLimited: true, integerQueryKeys: ["serverId", "classId"]);
        Forward(app, "/website/data", "api/website", options, clients, rateLimited: false);
        Forward(app, "/website/details", "api/website/details", options, clients, rateLimited: true);
        Forward(app, "/website/missions", "api/website/missions", options, clients, rateLimited: false);
        Forward(app, "/website/timetable", "api/website/timetable", options, clients, rateLimited: false);
        Forward(app, "/website/event-guide", "api/website/event-guide", options, clients, rateLimited: true, integerQueryKeys: ["serverId"]);
        Forward(app, "/website/world-bosses", "api/website/world-bosses", options, clients, rateLimited: false);
        Forward(app, "/website/onboarding", "api/website/onboarding", options, clients, rateLimited: false);
        Forward(app, "/website/item-guide", "api/website/item-guide", options, clients, rateLimited: true, integerQueryKeys: ["serverId", "group", "page", "number", "mixPage", "mixIndex"]);
        Forward(app, "/website/guilds", "api/website/guilds", options, clients, rateLimited: false);
        Forward(app, "/website/community", "api/website/community", options, clients, rateLimited: false);
        Forward(app, "/website/top-races", "api/website/top-races", options, clients, rateLimited: false);
        Forward(app, "/website/gift-codes", "api/website/gift-codes", options, clients, rateLimited: false);
        Forward(app, "/website/lucky-number", "api/website/lucky-number", options, clients, rateLimited: false);
        Forward(app, "/website/marriage", "api/website/marriage", options, clients, rateLimited: false);
        Forward(app, "/website/resets", "api/website/resets", options, clients, rateLimited: false);
        MapStripeTestWebhook(app, options, clients);
        Forward(app, "/website/test-topup", "api/website/test-topup/catalogue", options, clients, rateLimited: true);
        Forward(app, "/website/topup-milestones", "api/website/topup-milestones", options, clients, rateLimited: false);
        Forward(app, "/website/market", "api/website/market", options, clients, rateLimited: false);
        Forward(app, "/website/escrow", "api/website/escrow", options, clients, rateLimited: false);
        Forward(app, "/website/combat-guide", "api/website/combat-guide", options, clients, rateLimited: true);
        Forward(app, "/website/build-calculator", "api/website/build-calculator", options, clients, rateLimited: false);
        // This POST shares its path with the GET above, and routing tells them apart by method.
        // The POST relays the API's status code instead of masking it as 503.
        ForwardPost(app, "/website/build-calculator", "api/website/build-calculator", options, clients);
        // contractId is escaped with Uri.EscapeDataString, so characters such as / or ? in the
        // route value stay inside a single path segment of the target URL.
        app.MapPost("/website/escrow/direct/webhook/{contractId}", async (string contractId, HttpContext context) =>
        {
            // no-store keeps browsers and intermediaries from caching the relayed answer.
            context.Response.Headers.CacheControl = "no-store";
            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted);
            // The ten-second limit is linked to RequestAborted, so either a slow API or a departed
            // client cancels the call, and the catch below turns both into 503.
            timeout.CancelAfter(TimeSpan.FromSeconds(10));
            try
            {
                using var reader = new StreamReader(context.Request.Body);
                var body = await reader.ReadToEndAsync(timeout.Token).ConfigureAwait(false);
                var target = new Uri(new Uri(options.ApiBaseUrl), "api/website/escrow/direct/webhook/" + Uri.EscapeDataString(contractId));
                using var request = new HttpRequestMessage(HttpMethod.Post, target) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
                // The three signing headers are copied only when the sender supplied them. Each is
                // added with all of its values.
                foreach (var name in new[] { "X-RENVOLOR-Signature", "X-RENVOLOR-Timestamp", "X-RENVOLOR-Nonce" })
                    if (context.Request.Headers.TryGetValue(name, out var value))
                        request.Headers.TryAddWithoutValidation(name, value.ToArray());
                using var response = await clients.CreateClient().SendAsync(request, timeout.Token).ConfigureAwait(false);
                // The status and body are passed through as they are, so the API's own error
                // answers reach the sender.
                return Results.Content(await response.Content.ReadAsStringAsync(timeout.Token).ConfigureAwait(false), "application/json", null, (int)response.StatusCode);
            }
            catch (Exception exception) when (exception is OperationCanceledException or HttpRequestException)
            {
                return Results.StatusCode(StatusCodes.Status503ServiceUnavailable);
            }
        });
        Forward(app, "/website/jewel-bank", "api/website/jewel-bank", options, clients, rateLimited: false);
        Forward(app, "/website/catchup", "api/website/catchup", options, clients, rateLimited: false);
        Forward(app, "/website/season-plan", "api/website/season-plan", options, clients, rateLimited: false);
        Forward(app, "/website/leftovers", "api/website/leftovers", options, clients, rateLimited: false);
        Forward(app, "/website/mounts", "api/website/mounts", options, clients, rateLimited: false);
        Forward(app, "/website/party-spots", "api/website/party-spots", options, clients, rateLimited: false);
        Forward(app, "/website/event-alerts", "api/website/event-alerts", options, clients, rateLimited: false);
        ForwardPost(app, "/website/event-alerts/subscribe", "api/website/event-alerts/subscribe", options, clients);
        ForwardPost(app, "/website/event-alerts/unsubscribe", "api/website/event-alerts/unsubscribe", options, clients);
        Forward(app, "/website/content", "api/website/content", options, clients, rateLimited: true);
        Forward(app, "/website/news", "api/website/news", options, clients, rateLimited: false);
        Forward(app, "/website/items", "api/website/items", options, clients, rateLimited: false);
    }

    /// <summary>
    /// Reads the whole body as text and re-sends it as UTF-8 JSON. It then mirrors the API's status
    /// code and body, so validation errors reach the browser. Only timeouts (ten seconds or a
    /// client disconnect) and connection failures become 503. No query string is forwarded.
    /// </summary>
    private static void ForwardPost(WebApplication app, string route, string apiPath, PortalOptions options, IHttpClientFactory clients)
    {
        app.MapPost(route, async (HttpContext context) =>
        {
            context.Response.Headers.CacheControl = "no-store";
            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted);
            timeout.CancelAfter(TimeSpan.FromSeconds(10));
            try
            {
                using var reader = new StreamReader(context.Request.Body);
                var body = await reader.ReadToEndAsync(timeout.Token).ConfigureAwait(false);
                var url = new Uri(new Uri(options.ApiBaseUrl), apiPath);
                using var content = new StringContent(body, Encoding.UTF8, "application/json");
                using var response = await clients.CreateClient().PostAsync(url, content, timeout.Token).ConfigureAwait(false);
                // The reply is always labelled application/json, whatever content type the API
                // sent.
                return Results.Content(await response.Content.ReadAsStringAsync(timeout.Token).ConfigureAwait(false), "application/json", null, (int)response.StatusCode);
            }
            catch (Exception exception) when (exception is OperationCanceledException or HttpRequestException)
            {
                return Results.StatusCode(StatusCodes.Status503ServiceUnavailable);
            }
        });
    }

    /// <summary>
    /// Relays a signed payment webhook. The Stripe-Signature header must be 1 to 4,096 characters
    /// and the body at most 131,072 bytes, otherwise the answer is 400. Only the upstream status
    /// code is returned, within a 20-second budget.
    /// </summary>
    private static void MapStripeTestWebhook(WebApplication app, PortalOptions options, IHttpClientFactory clients)
    {
        app.MapPost("/test-topup/stripe/webhook", async (HttpContext context) =>
        {
            var signature = context.Request.Headers["Stripe-Signature"].ToString();
            // The declared Content-Length is checked first to reject oversized bodies without
            // reading them. For chunked requests it is null, the comparison is false, and the loop
            // below enforces the same limit.
            if (signature.Length is 0 or > 4096 || context.Request.ContentLength > 131_072) return Results.BadRequest();
            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted);
            timeout.CancelAfter(TimeSpan.FromSeconds(20));
            try
            {
                using var raw = new MemoryStream();
                var chunk = new byte[4096];
                int n;
                while ((n = await context.Request.Body.ReadAsync(chunk, timeout.Token).ConfigureAwait(false)) > 0)
                {
                    // The limit is checked before writing. After 32 full 4,096-byte chunks the
                    // buffer holds exactly 131,072 bytes, and any further byte returns 400.
                    if (raw.Length + n > 131_072) return Results.BadRequest();
                    await raw.WriteAsync(chunk.AsMemory(0, n), timeout.Token).ConfigureAwait(false);
                }
                var target = new Uri(new Uri(options.ApiBaseUrl), "api/website/test-topup/stripe/webhook");
                // The body is kept as raw bytes rather than decoded text, so the exact bytes the
                // signature covers reach the API unchanged.
                using var request = new HttpRequestMessage(HttpMethod.Post, target) { Content = new ByteArrayContent(raw.ToArray()) };
                request.Headers.TryAddWithoutValidation("Stripe-Signature", signature);
                // The content type is set to JSON regardless of what the sender declared.
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                using var client = clients.CreateClient();
                using var response = await client.SendAsync(request, timeout.Token).ConfigureAwait(false);
                return Results.StatusCode((int)response.StatusCode);
            }
            catch (Exception exception) when (exception is OperationCanceledException or HttpRequestException)
            {
                return Results.StatusCode(StatusCodes.Status503ServiceUnavailable);
            }
        });
    }
    /// <summary>
    /// Maps a GET that calls apiPath on apiBaseUrl, or on options.ApiBaseUrl when that is null. The
    /// outgoing query is built only from integerQueryKeys and guidQueryKey, so every other
    /// parameter is dropped. Any non-success status, timeout or connection error becomes 503.
    /// Successful content is relayed as application/json.
    /// </summary>
    private static void Forward(
        WebApplication app,
        string route,
        string apiPath,
        PortalOptions options,
        IHttpClientFactory clients,
        string? apiBaseUrl = null,
        bool rateLimited = false,
        string? guidQueryKey = null,
        string[]? integerQueryKeys = null)
    {
        var builder = app.MapGet(route, async (HttpContext context) =>
        {
            context.Response.Headers.CacheControl = "no-store";
            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted);
            timeout.CancelAfter(TimeSpan.FromSeconds(10));
            try
            {
                var query = QueryString.Empty;
                // Each listed key is optional, but if present it must occur exactly once and parse
                // as an int, and it is re-emitted in invariant form. For example, serverId=007 is
                // forwarded as serverId=7, while serverId=1&serverId=2 or classId=abc gives 400.
                foreach (var key in integerQueryKeys ?? [])
                    if (context.Request.Query.TryGetValue(key, out var values))
                    {
                        if (values.Count != 1 || !int.TryParse(values[0], out var id))
                            return Results.BadRequest();
                        query = query.Add(key, id.ToString(CultureInfo.InvariantCulture));
                    }
                if (guidQueryKey is not null)
                {
                    var rawSerial = context.Request.Query[guidQueryKey].ToString();
                    // && binds tighter than ||, so the request fails when neither the 32-digit N
                    // form nor the hyphenated D form parsed, or when the parsed value is
                    // Guid.Empty. A missing parameter yields an empty string and fails both
                    // parses.
                    if (!Guid.TryParseExact(rawSerial, "N", out var serial) &&
                        !Guid.TryParseExact(rawSerial, "D", out serial) || serial == Guid.Empty)
                        return Results.BadRequest();
                    // The serial is normalised to the N form, so a hyphenated serial reaches the
                    // API as 32 plain hex digits.
                    query = query.Add(guidQueryKey, serial.ToString("N"));
                }
                // This is relative URI resolution against the base URL. The base needs a trailing
                // slash, or its last path segment is replaced by apiPath.
                var target = new Uri(new Uri(apiBaseUrl ?? options.ApiBaseUrl), apiPath + query.ToString());
                using var response = await clients.CreateClient().GetAsync(target, timeout.Token).ConfigureAwait(false);
                // On failure the upstream status and body are discarded, so the browser sees 503
                // even when the API answered 404 or 400.
                if (!response.IsSuccessStatusCode) return Results.StatusCode(StatusCodes.Status503ServiceUnavailable);
                return Results.Content(await response.Content.ReadAsStringAsync(timeout.Token).ConfigureAwait(false), "application/json");
            }
            catch (Exception exception) when (exception is OperationCanceledException or HttpRequestException)
            {
                return Results.StatusCode(StatusCodes.Status503ServiceUnavailable);
            }
        });
        // The policy is attached to the endpoint after mapping and is looked up by the name
        // per-visitor.
        if (rateLimited) builder.RequireRateLimiting("per-visitor");
    }
}
