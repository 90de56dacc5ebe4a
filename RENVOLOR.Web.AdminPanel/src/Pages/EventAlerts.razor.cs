/*
 * Admin page for the event alerts plug-in. It loads the plug-in's stored settings and active flag,
 * edits a JSON copy of the configuration, and writes changes back through a prepare-then-confirm
 * operation. Each action that changes something first checks the administrator policy and returns
 * early when no configuration was loaded. It also reads the alert store named by the configuration
 * for VAPID keys, the subscriber count and the sent logs, and can send a test alert through the
 * plug-in's own dispatch. A shared flag chooses English or Vietnamese text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;

using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.GameLogic.PlugIns.EventAlerts;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;

namespace RENVOLOR.Web.AdminPanel.Pages
{
    [Authorize]
    [Route("/event-alerts")]
    public partial class EventAlerts : ComponentBase
    {
        #region Fields

        [Inject]
        private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

        [Inject]
        private PluginWriteOperations PluginOperations { get; set; } = null!;

        [Inject]
        private IToastService ToastService { get; set; } = null!;

        /// <summary>
        /// Checked by EnsureAdministratorAsync before every save, key regeneration and test send.
        /// </summary>
        [Inject]
        private RENVOLOR.Web.AdminPanel.Auth.AdminPolicyGuard PolicyGuard { get; set; } = null!;

        [Inject]
        private ILogger<EventAlerts> Logger { get; set; } = null!;

        /// <summary>
        /// Working copy edited by the page. It stays null until LoadAsync succeeds, and while it is
        /// null every action returns without doing anything.
        /// </summary>
        private EventAlertsConfiguration? _configuration;
        /// <summary>
        /// Active state the page wants for the plug-in. On save it is compared with the stored
        /// state to decide whether an activation change is needed.
        /// </summary>
        private bool _isActive;
        private bool _isSaving;
        private bool _isSendingTest;
        /// <summary>
        /// Starts true so the page is in its loading state before the first LoadAsync finishes.
        /// </summary>
        private bool _isLoading = true;
        private bool _isVi;
        private int _subscriberCount;
        private IReadOnlyList<EventAlertSentLog> _logs = Array.Empty<EventAlertSentLog>();

        #endregion Fields

        #region Methods

        protected override Task OnInitializedAsync()
        {
            // Vietnamese is chosen only when the current UI culture's two-letter code is "vi".
            // SetLanguage can change this later.
            _isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
            return LoadAsync();
        }

        /// <summary>
        /// Converts a UTC time to Sydney local time as text in a fixed pattern that does not depend
        /// on culture.
        /// </summary>
        private static string FormatSydney(DateTime utc)
        {
            TimeZoneInfo tz;
            // The IANA id is tried first and the Windows id second, because which one resolves
            // depends on the host. If neither is found, the time is shown in UTC.
            try
            {
                tz = TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
            }
            catch (TimeZoneNotFoundException)
            {
                try
                {
                    tz = TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
                }
                catch (TimeZoneNotFoundException)
                {
                    tz = TimeZoneInfo.Utc;
                }
            }
            // Forcing the kind to Utc makes any input count as UTC, since ConvertTimeFromUtc
            // rejects a value whose kind is Local.
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), tz)
                .ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns true only when the caller passes the administrator policy. Otherwise it shows an
        /// error toast and returns false so the calling action stops.
        /// </summary>
        private async Task<bool> EnsureAdministratorAsync()
        {
            if (await PolicyGuard.IsAuthorizedAsync("RENVOLOR.Administrator"))
            {
                return true;
            }

            ToastService.ShowError(L("The operation is not allowed for this caller.", "Bạn không có quyền thực hiện thao tác này."));
            return false;
        }

        private string L(string en, string vi) => _isVi ? vi : en;

        private void SetLanguage(bool vi) => _isVi = vi;

        private async Task RegenerateVapidKeysAsync()
        {
            if (!await EnsureAdministratorAsync())
            {
                return;
            }

            if (_configuration is null)
            {
                return;
            }

            (string Pub, string Priv) keys = EventAlertStore.Open(_configuration.FileName).RegenerateVapidKeys();
            // The new pair replaces only the keys in the working copy. The stored plug-in
            // configuration keeps the old keys until SaveAsync runs.
            _configuration.VapidPublicKey = keys.Pub;
            _configuration.VapidPrivateKey = keys.Priv;
            ToastService.ShowSuccess(L("Generated new VAPID P-256 keypair (click Save Settings to persist).", "Đã tạo cặp khóa VAPID P-256 mới (bấm Lưu Cài Đặt để áp dụng)."));
        }

        private async Task SendTestAlertAsync()
        {
            if (!await EnsureAdministratorAsync())
            {
                return;
            }

            if (_configuration is null)
            {
                return;
            }

            _isSendingTest = true;
            try
            {
                EventAlertStore store = EventAlertStore.Open(_configuration.FileName);
                // The candidate id joins "test:" with the current Unix time in seconds, and the
                // kind is fixed to "world_boss". Titles and bodies are given in both English and
                // Vietnamese.
                EventAlertCandidate candidate = new EventAlertCandidate(
                    $"test:{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}",
                    "world_boss",
                    "RENVOLOR Test Event Alert",
                    "Thử Nghiệm Thông Báo Sự Kiện",
                    "Web Push + Discord integration test notification.",
                    "Thông báo kiểm tra kết nối Web Push + Discord.");

                // Uses the same dispatch as real alerts, so the returned log reports how many
                // pushes succeeded and whether Discord was posted.
                EventAlertSentLog log = await EventAlertsPlugIn
                    .DispatchCandidateAsync(_configuration, store, candidate, Logger)
                    .ConfigureAwait(true);
                // The store is re-read after dispatch so the page shows the logs and subscriber
                // count as they stand after the test.
                _logs = store.ListLogs();
                _subscriberCount = store.ListSubscriptions().Count;
                ToastService.ShowSuccess(L(
                    $"Test sent: {log.PushSucceeded} browser(s), Discord={(log.DiscordPosted ? "OK" : "Skipped/Failed")}.",
                    $"Đã gửi thử: {log.PushSucceeded} trình duyệt, Discord={(log.DiscordPosted ? "OK" : "Bỏ qua/Lỗi")}."));
            }
            finally
            {
                // Cleared in finally so the flag resets even when dispatch throws.
                _isSendingTest = false;
            }
        }

        private async Task LoadAsync()
        {
            _isLoading = true;
            try
            {
                // The tuple's second item is the stored active flag, and its third is the stored
                // configuration, which may be null.
                var stored =
                    await RENVOLOR.Web.AdminPanel.API.PlugInSettings.ReadStoredAsync<EventAlertsConfiguration>(PersistenceContextProvider, typeof(EventAlertsPlugIn)).ConfigureAwait(true);
                bool active = stored.Item2;
                _isActive = active;
                EventAlertsConfiguration cfg = stored.Item3 ?? new EventAlertsConfiguration();
                // Serializing and deserializing gives a separate object, so form edits do not
                // touch the instance returned by the read.
                _configuration = JsonSerializer.Deserialize<EventAlertsConfiguration>(JsonSerializer.Serialize(cfg)) ?? new EventAlertsConfiguration();

                // The keys already in the configuration are passed to EnsureVapidKeys and its
                // result is written back, so from here on the working copy holds the returned
                // pair.
                EventAlertStore store = EventAlertStore.Open(_configuration.FileName);
                (string Pub, string Priv) keys = store.EnsureVapidKeys(_configuration.VapidPublicKey, _configuration.VapidPrivateKey);
                _configuration.VapidPublicKey = keys.Pub;
                _configuration.VapidPrivateKey = keys.Priv;
                _subscriberCount = store.ListSubscriptions().Count;
                _logs = store.ListLogs();
            }
            catch (Exception exception)
            {
                // Any load failure is logged and shown. Fields set before the failure keep their
                // values, and the finally block still clears _isLoading.
                Logger.LogError(exception, "Error loading Event Alerts configuration.");
                ToastService.ShowError(exception.Message);
            }
            finally
            {
                _isLoading = false;
            }
        }

        private async Task SaveAsync()
        {
            if (!await EnsureAdministratorAsync())
            {
                return;
            }

            EventAlertsConfiguration? cfg = _configuration;
            if (cfg is null)
            {
                return;
            }

            _isSaving = true;
            try
            {
                cfg.Enabled = _isActive;
                // Lead time is kept between 0 and 30 minutes, so 45 becomes 30 and -5 becomes 0.
                cfg.LeadTimeMinutes = Math.Clamp(cfg.LeadTimeMinutes, 0, 30);
                cfg.DiscordWebhookUrl = (cfg.DiscordWebhookUrl ?? string.Empty).Trim();
                // A blank subject is replaced by a default mailto subject; any other value is
                // trimmed.
                cfg.VapidSubject = string.IsNullOrWhiteSpace(cfg.VapidSubject) ? "mailto:admin@renvolor.local" : cfg.VapidSubject.Trim();

                (string Pub, string Priv) keys = EventAlertStore.Open(cfg.FileName).EnsureVapidKeys(cfg.VapidPublicKey, cfg.VapidPrivateKey);
                // Keys are ensured before serialization so the saved payload carries a key pair.
                cfg.VapidPublicKey = keys.Pub;
                cfg.VapidPrivateKey = keys.Priv;

                // The configuration goes through a plug-in configuration object to produce the
                // JSON payload. If that gives null, "{}" is used instead.
                var customDoc = new RENVOLOR.PlugIns.PlugInConfiguration();
                customDoc.SetConfiguration(cfg);
                string payloadJson = customDoc.CustomConfiguration ?? "{}";

                Guid pluginTypeId = typeof(EventAlertsPlugIn).GUID;
                // The first call is made with confirm set to false and no token. If it returns a
                // confirmation token, the same request is repeated with confirm set to true and
                // that token.
                var prep = await PluginOperations.ReplaceFromPanelAsync(pluginTypeId, cfg, payloadJson, false, null).ConfigureAwait(true);
                string? token = prep["confirmationToken"]?.GetValue<string>();
                if (token is not null)
                {
                    await PluginOperations.ReplaceFromPanelAsync(pluginTypeId, cfg, payloadJson, true, token).ConfigureAwait(true);
                }

                // The stored active state is read again after the replacement. SetActiveAsync runs
                // only when that state differs from the page's toggle, using the same
                // prepare-then-confirm pattern.
                var readStored = await RENVOLOR.Web.AdminPanel.API.PlugInSettings.ReadStoredAsync<EventAlertsConfiguration>(PersistenceContextProvider, typeof(EventAlertsPlugIn)).ConfigureAwait(true);
                bool isCurrentlyActive = readStored.Item2;
                if (isCurrentlyActive != _isActive)
                {
                    var setPrep = await PluginOperations.SetActiveAsync(pluginTypeId, _isActive, false, null).ConfigureAwait(true);
                    string? setToken = setPrep["confirmationToken"]?.GetValue<string>();
                    if (setToken is not null)
                    {
                        await PluginOperations.SetActiveAsync(pluginTypeId, _isActive, true, setToken).ConfigureAwait(true);
                    }
                }

                ToastService.ShowSuccess(L("Event alerts settings saved.", "Đã lưu cài đặt thông báo sự kiện."));
                // Reloading refreshes the working copy, keys, counts and logs from what was
                // stored.
                await LoadAsync().ConfigureAwait(true);
            }
            catch (AdminOperationException exception)
            {
                // AdminOperationException messages are shown without logging. Any other exception
                // is logged and then shown.
                ToastService.ShowError(exception.Message);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Error saving Event Alerts settings.");
                ToastService.ShowError(exception.Message);
            }
            finally
            {
                _isSaving = false;
            }
        }

        #endregion Methods
    }
}
