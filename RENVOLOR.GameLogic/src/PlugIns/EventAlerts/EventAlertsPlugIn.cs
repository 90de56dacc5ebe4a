/*
 * Runs as a periodic task that, at most once every 30 seconds, builds a timetable snapshot, asks
 * EventAlertsEngine for due alerts and delivers each one. DispatchCandidateAsync ensures VAPID
 * keys exist, sends a push to every subscriber whose categories match, and drops subscriptions the
 * push service reports as gone. It then optionally posts to a Discord webhook and records one log
 * row; the engine checks that row's SentKey to skip the alert on later ticks. The player-state
 * handler does nothing, and Get locates the active instance through that interface.
 */
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.EventAlerts;

/// <summary>
/// Proactive event/boss alerts via browser Web Push (Notification Only, host-generated
/// VAPID keys) and an optional Discord channel webhook. Disabled by default.
/// 
/// Ticks every 30 seconds, reuses TimetableEngine's computed snapshot
/// (Sydney timezone) and dedups per event-occurrence via EventAlertStore.
/// </summary>
[PlugIn]
[Display(
    Name = "RENVOLOR Event Alerts (Web Push & Discord)",
    Description = "Sends browser Web Push alerts with host-generated VAPID keys and optional Discord channel posts for events/bosses (OFF by default).")]
[Guid("F18B3A27-4C9D-46E0-9B51-7D2C8E6A4F90")]
public sealed class EventAlertsPlugIn : IPlayerStateChangedPlugIn, IPeriodicTaskPlugIn, ISupportCustomConfiguration<EventAlertsConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>
    /// Shared by all instances unless a caller passes its own client. The 10-second timeout applies
    /// to each push and to each Discord post.
    /// </summary>
    private static readonly HttpClient SharedHttp = new() { Timeout = TimeSpan.FromSeconds(10) };

    /// <summary>
    /// ExecuteTaskAsync falls back to default settings if this was never assigned.
    /// </summary>
    public EventAlertsConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// MinValue makes the first tick run immediately.
    /// </summary>
    private DateTime _lastTickUtc = DateTime.MinValue;

    /// <summary>
    /// Returns null when the plug-in is not active.
    /// </summary>
    public static EventAlertsPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager
            .GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<EventAlertsPlugIn>()
            .FirstOrDefault();

    public object CreateDefaultConfig() => new EventAlertsConfiguration();

    /// <summary>
    /// Clears the throttle so the next ExecuteTaskAsync call runs at once.
    /// </summary>
    public void ForceStart()
    {
        _lastTickUtc = DateTime.MinValue;
    }

    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState) => ValueTask.CompletedTask;

    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        DateTime now = DateTime.UtcNow;

        // Throttles to one evaluation every 30 seconds, whatever rate the host calls this at.
        if (now - _lastTickUtc < TimeSpan.FromSeconds(30))
        {
            return;
        }

        // Stored before the enabled check, so a disabled plug-in is throttled too.
        _lastTickUtc = now;

        EventAlertsConfiguration cfg = Configuration ?? new EventAlertsConfiguration();
        if (!cfg.Enabled)
        {
            return;
        }

        // Reuse the Timetable plugin configuration.
        TimetableConfiguration timetableConfig = TimetablePlugIn.Get(gameContext)?.Configuration ?? new TimetableConfiguration();
        // The same "now" feeds the source collection, the snapshot and the engine, so all window
        // checks agree on one instant.
        List<TimetableSourceItem> extraEntries = TimetableSourceCollector.CollectFromContext(gameContext, timetableConfig, now);
        TimetableSnapshot snapshot = TimetableEngine.BuildSnapshot(timetableConfig, true, now, extraEntries, Array.Empty<FindGmWinnerEntry>(), null);

        // Cached per file, so repeated ticks reuse the loaded data.
        EventAlertStore store = EventAlertStore.Open(cfg.FileName);

        IReadOnlyList<EventAlertCandidate> candidates = EventAlertsEngine.CollectDueAlerts(cfg, store, snapshot, now);
        if (candidates.Count == 0)
        {
            return;
        }

        // Created only when at least one alert is due.
        ILogger<EventAlertsPlugIn> logger = gameContext.LoggerFactory.CreateLogger<EventAlertsPlugIn>();

        // Sequential, so each candidate is recorded before the next one is sent.
        foreach (EventAlertCandidate candidate in candidates)
        {
            await DispatchCandidateAsync(cfg, store, candidate, logger).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Dispatches one alert candidate to all matching Web Push subscribers and the
    /// optional Discord webhook, recording a single outbound history row.
    /// Optional <paramref name="httpClient"/> overload is used by tests so no network/socket is needed.
    /// </summary>
    public static async Task<EventAlertSentLog> DispatchCandidateAsync(
        EventAlertsConfiguration config,
        EventAlertStore store,
        EventAlertCandidate candidate,
        ILogger? logger = null,
        HttpClient? httpClient = null,
        CancellationToken cancellationToken = default)
    {
        HttpClient http = httpClient ?? SharedHttp;

        (string pub, string priv) = store.EnsureVapidKeys(config.VapidPublicKey, config.VapidPrivateKey);

        int okCount = 0;
        int failCount = 0;

        // Iterates a copy, so RemoveSubscription inside the loop does not disturb this
        // enumeration.
        foreach (EventAlertSubscription sub in store.ListSubscriptions())
        {
            if (!EventAlertsEngine.MatchesSubscription(sub, candidate.CategoryKey))
            {
                continue;
            }

            bool vi = string.Equals(sub.Language, "vi", StringComparison.OrdinalIgnoreCase);
            string title = vi ? candidate.TitleVi : candidate.TitleEn;
            string body = vi ? candidate.BodyVi : candidate.BodyEn;

            // The client receives title, body, category and a fixed schedule URL.
            string payload = JsonSerializer.Serialize(
                new { title, body, category = candidate.CategoryKey, url = "/home.html#schedule" });

            try
            {
                (bool ok, bool gone) result = await WebPushCrypto.SendAsync(
                    http, sub, payload, config.VapidSubject, pub, priv, cancellationToken).ConfigureAwait(false);

                if (result.ok)
                {
                    okCount++;
                }
                else
                {
                    failCount++;
                    // A "gone" result removes the subscription so later alerts skip it.
                    if (result.gone)
                    {
                        store.RemoveSubscription(sub.Endpoint);
                    }
                }
            }
            catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException or System.Security.Cryptography.CryptographicException or FormatException)
            {
                // Only these exception types count as a failed subscriber; any other exception
                // leaves this method before RecordSent runs.
                failCount++;
                logger?.LogDebug("Web Push delivery skipped/failed for subscriber batch ({Reason}).", ex.GetType().Name);
            }
        }

        bool discordOk = false;
        // Posts only when the URL is absolute and uses https; anything else is silently skipped.
        if (!string.IsNullOrWhiteSpace(config.DiscordWebhookUrl) &&
            Uri.TryCreate(config.DiscordWebhookUrl.Trim(), UriKind.Absolute, out Uri? webhook) &&
            string.Equals(webhook.Scheme, "https", StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                string content = FormatDiscordContent(config.DiscordLanguage, candidate);
                var discordBody = new { content };
                using var req = new StringContent(JsonSerializer.Serialize(discordBody), Encoding.UTF8, "application/json");
                using HttpResponseMessage response = await http.PostAsync(webhook, req, cancellationToken).ConfigureAwait(false);
                discordOk = response.IsSuccessStatusCode;
            }
            catch (Exception ex) when (ex is HttpRequestException or OperationCanceledException)
            {
                // A failed post leaves discordOk false, but the log row is still recorded.
                logger?.LogWarning("Event alert Discord webhook post failed ({Reason}).", ex.GetType().Name);
            }
        }

        var entry = new EventAlertSentLog
        {
            SentKey = candidate.SentKey,
            TitleEn = candidate.TitleEn,
            TitleVi = candidate.TitleVi,
            SentAtUtc = DateTime.UtcNow,
            PushSucceeded = okCount,
            PushFailed = failCount,
            DiscordPosted = discordOk
        };

        // Recorded even when no subscriber matched or every send failed, so the alert is marked
        // sent and is not retried.
        store.RecordSent(entry);
        return entry;
    }

    private static string FormatDiscordContent(string lang, EventAlertCandidate candidate)
    {
        // Null or unknown values fall through to the bilingual format; "EN" becomes "en" and gives
        // English only.
        string mode = (lang ?? "both").Trim().ToLowerInvariant();
        return mode switch
        {
            "en" => $"**{candidate.TitleEn}**\n{candidate.BodyEn}",
            "vi" => $"**{candidate.TitleVi}**\n{candidate.BodyVi}",
            _ => $"**{candidate.TitleEn}** / **{candidate.TitleVi}**\n{candidate.BodyEn}\n{candidate.BodyVi}"
        };
    }
}
