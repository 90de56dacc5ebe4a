/*
 * Serves the public website's Web Push event alerts through three anonymous endpoints: a status
 * read, a subscribe and an unsubscribe. Each request reads the stored event alerts plug-in
 * configuration, falls back to defaults when none is stored, and then opens the subscription store
 * named by that configuration's file name. The GET and subscribe endpoints act only when the
 * plug-in is both initialized and enabled. Unsubscribe works regardless of that state.
 */
namespace RENVOLOR.Web.AdminPanel.API;

using RENVOLOR.GameLogic.PlugIns.EventAlerts;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

[ApiController]
[AllowAnonymous]
[Route("api/website/event-alerts")]
public sealed class WebsiteEventAlertsController(IPersistenceContextProvider persistence) : ControllerBase
{
    [HttpGet]
    public async Task<IActionResult> GetAsync()
    {
        // The payload reports live state such as the enabled flag and the subscription count, so
        // caches are told not to keep it.
        this.Response.Headers.CacheControl = "no-store";

        var (_, initialized, stored) =
            await PlugInSettings.ReadStoredAsync<EventAlertsConfiguration>(persistence, typeof(EventAlertsPlugIn), this.HttpContext.RequestAborted).ConfigureAwait(false);

        // Falling back to a default configuration keeps the lead time and categories filled in
        // even when nothing is stored.
        var config = stored ?? new EventAlertsConfiguration();

        // An uninitialized or disabled plug-in gets the disabled shape: no store is opened, the
        // public key is empty and the count is zero.
        if (!initialized || !config.Enabled)
        {
            return this.Ok(new
            {
                disabled = true,
                leadTimeMinutes = config.LeadTimeMinutes,
                availableCategories = WithArena(config.AvailableCategories),
                publicKey = string.Empty,
                subscriptions = 0
            });
        }

        var store = EventAlertStore.Open(config.FileName);
        // Only the public half of the pair returned by EnsureVapidKeys is sent to the browser; the
        // private half is discarded here.
        var (publicKey, _) = store.EnsureVapidKeys(config.VapidPublicKey, config.VapidPrivateKey);

        return this.Ok(new
        {
            disabled = false,
            leadTimeMinutes = config.LeadTimeMinutes,
            remindAtStart = config.RemindAtStart,
            availableCategories = WithArena(config.AvailableCategories),
            publicKey,
            subscriptions = store.ListSubscriptions().Count
        });
    }

    /// <summary>
    /// Bodies larger than 16 KiB are rejected before model binding.
    /// </summary>
    [HttpPost("subscribe")]
    [RequestSizeLimit(16 * 1024)]
    public async Task<IActionResult> SubscribeAsync([FromBody] SubscribeAlertRequest request)
    {
        var (_, initialized, stored) =
            await PlugInSettings.ReadStoredAsync<EventAlertsConfiguration>(persistence, typeof(EventAlertsPlugIn), this.HttpContext.RequestAborted).ConfigureAwait(false);

        var config = stored ?? new EventAlertsConfiguration();

        // Subscribing while alerts are off answers 503 instead of storing anything.
        if (!initialized || !config.Enabled)
        {
            return this.StatusCode(StatusCodes.Status503ServiceUnavailable, new { message = "Event alerts are currently disabled." });
        }

        // The endpoint and both Web Push keys must be non-blank; language and events are optional.
        if (request is null
            || string.IsNullOrWhiteSpace(request.Endpoint)
            || string.IsNullOrWhiteSpace(request.P256dh)
            || string.IsNullOrWhiteSpace(request.Auth))
        {
            return this.BadRequest(new { message = "Invalid Web Push subscription payload." });
        }

        var store = EventAlertStore.Open(config.FileName);

        // A missing language becomes "en" and missing events become an empty list before the
        // upsert.
        var added = store.UpsertSubscription(new EventAlertSubscription
        {
            Endpoint = request.Endpoint,
            P256dh = request.P256dh,
            Auth = request.Auth,
            Language = request.Language ?? "en",
            Events = request.Events ?? []
        });

        // A false result from UpsertSubscription is reported to the client as an endpoint that is
        // not a valid HTTPS URL.
        if (!added)
        {
            return this.BadRequest(new { message = "Push endpoint must be a valid HTTPS URL." });
        }

        return this.Ok(new { subscribed = true, subscriptions = store.ListSubscriptions().Count });
    }

    [HttpPost("unsubscribe")]
    [RequestSizeLimit(16 * 1024)]
    public async Task<IActionResult> UnsubscribeAsync([FromBody] UnsubscribeAlertRequest request)
    {
        // The initialized and enabled flags are ignored, so existing subscribers can still leave
        // while alerts are turned off.
        var (_, _, stored) =
            await PlugInSettings.ReadStoredAsync<EventAlertsConfiguration>(persistence, typeof(EventAlertsPlugIn), this.HttpContext.RequestAborted).ConfigureAwait(false);

        var config = stored ?? new EventAlertsConfiguration();

        var store = EventAlertStore.Open(config.FileName);
        // A null request passes a null endpoint. The reply is 200 either way, and existed tells
        // whether anything was removed.
        var removed = store.RemoveSubscription(request?.Endpoint);

        return this.Ok(new { unsubscribed = true, existed = removed });
    }

    /// <summary>
    /// Guarantees "arena" is offered. The same list is returned when it is already present;
    /// otherwise a new list is returned with "arena" appended. For example, ["boss"] gives ["boss",
    /// "arena"], and null gives ["arena"].
    /// </summary>
    private static List<string> WithArena(List<string>? categories)
    {
        var list = categories ?? [];
        if (list.Contains("arena"))
        {
            return list;
        }

        return [.. list, "arena"];
    }

    public sealed record SubscribeAlertRequest(
        string Endpoint,
        string P256dh,
        string Auth,
        string? Language,
        List<string>? Events);

    public sealed record UnsubscribeAlertRequest(string Endpoint);
}
