/*
 * An admin page for the Season 6 events plug-in: it loads the stored settings, lets an
 * administrator edit them, saves them back, and can start an LMS or Loren Deep round at once on
 * the running game servers. LoadAsync reads the stored options and active flag, works on a
 * JSON-made copy, turns the time lists into comma text and snapshots the event state store.
 * SaveAsync splits that text back into lists, clamps the numeric settings, replaces the
 * configuration, then switches the active flag only if it differs from what is stored. Both save
 * and the triggers use a two-step call that takes a confirmation token, and they all report
 * through the shared status message and toasts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.S6Events;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

#nullable enable

namespace RENVOLOR.Web.AdminPanel.Pages
{
    [Authorize]
    [Authorize(Policy = "RENVOLOR.Administrator")]
    [Route("/s6-events")]
    public partial class S6Events : ComponentBase
    {
        /// <summary>
        /// The copy being edited; it stays null until LoadAsync succeeds, and SaveAsync does
        /// nothing while it is null.
        /// </summary>
        private S6EventsConfiguration? _configuration;
        /// <summary>
        /// Holds the latest snapshot of the event state store; only ReloadState replaces it.
        /// </summary>
        private S6EventsState _state = new();
        /// <summary>
        /// These defaults show until LoadAsync overwrites them; on save the text is split on commas
        /// or semicolons.
        /// </summary>
        private string _lmsTimesText = "20:30";
        private string _lorenTimesText = "20:00";
        private bool _isLoading = true;
        /// <summary>
        /// The active flag the administrator wants; SaveAsync compares it with the stored flag
        /// before switching anything.
        /// </summary>
        private bool _isActive;
        private bool _isSaving;
        /// <summary>
        /// Chooses which text L returns; it starts from the UI culture and SetLanguage can change
        /// it.
        /// </summary>
        private bool _isVi;
        /// <summary>
        /// Load, save and both triggers share this message and _statusIsError, so each operation
        /// overwrites what the last one reported.
        /// </summary>
        private string? _statusMessage;
        private bool _statusIsError;

        [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;
        [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;
        [Inject] private IToastService ToastService { get; set; } = default!;
        [Inject] private IServiceProvider ServiceProvider { get; set; } = default!;
        [Inject] private ILogger<S6Events> Logger { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            // A culture such as vi-VN gives "vi", which selects Vietnamese; any other language
            // falls back to English.
            _isVi = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
                .Equals("vi", StringComparison.OrdinalIgnoreCase);
            await LoadAsync();
        }

        private string L(string en, string vi) => _isVi ? vi : en;

        /// <summary>
        /// Only flips the flag; a status message that is already shown keeps its language until a
        /// new one is set.
        /// </summary>
        private void SetLanguage(bool vi)
        {
            _isVi = vi;
        }

        private void ReloadState()
        {
            // If no configuration is loaded, or its FileName is blank, the default FileName of a
            // new configuration is used, so the state can still be read.
            var fileName = string.IsNullOrWhiteSpace(_configuration?.FileName)
                ? new S6EventsConfiguration().FileName
                : _configuration!.FileName;
            _state = S6EventsStore.Open(fileName).Snapshot();
        }

        private async Task TriggerLmsNowAsync()
        {
            try
            {
                // Only registered servers that also implement IGameServerContextProvider add a
                // context; with no registration the list is empty and is still passed to the
                // plug-in.
                var contexts = (ServiceProvider.GetService<IList<IManageableServer>>()
                        ?? new List<IManageableServer>())
                    .OfType<IGameServerContextProvider>()
                    .Select(s => s.Context)
                    .ToList();
                var response = await S6EventsPlugIn.TriggerLmsNowAsync(contexts);
                // "Ok" sets the message and shows a success toast; "AlreadyRunning" sets only the
                // page message. Any other reply is taken to mean the plug-in or feature is not
                // enabled and saved.
                switch (response)
                {
                    case "Ok":
                        _statusIsError = false;
                        _statusMessage = L("LMS registration opened! Players can now join via /lms.", "Đã mở đăng ký LMS! Người chơi có thể gõ /lms để tham gia.");
                        ToastService.ShowSuccess(_statusMessage);
                        break;
                    case "AlreadyRunning":
                        _statusIsError = true;
                        _statusMessage = L("An LMS round is already active.", "Vòng đấu LMS hiện đang diễn ra.");
                        break;
                    default:
                        _statusIsError = true;
                        _statusMessage = L("Enable Plug-in Active + Feature Enabled + LMS Enabled and click Save first.", "Hãy bật Kích Hoạt Plug-in + Bật Tính Năng + Bật LMS rồi nhấn Lưu trước.");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Unlike load and save, the exception here is shown but not logged.
                _statusIsError = true;
                _statusMessage = ex.Message;
                ToastService.ShowError(ex.Message);
            }
        }

        private async Task LoadAsync()
        {
            _isLoading = true;
            try
            {
                var stored = await PlugInSettings.ReadStoredAsync<S6EventsConfiguration>(
                    PersistenceContextProvider, typeof(S6EventsPlugIn), default);

                _isActive = stored.IsActive;
                var configuration = stored.Options ?? new S6EventsConfiguration();

                // The serialize and deserialize round trip builds a separate instance, so page
                // edits do not touch the stored Options object before Save.
                _configuration = JsonSerializer.Deserialize<S6EventsConfiguration>(
                    JsonSerializer.Serialize(configuration)) ?? new S6EventsConfiguration();

                // For example, the list ["20:30", "21:00"] becomes the text "20:30, 21:00".
                _lmsTimesText = string.Join(", ", _configuration.LmsDailyTimes);
                _lorenTimesText = string.Join(", ", _configuration.LorenDeepDailyTimes);
                ReloadState();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error loading S6Events configuration.");
                _statusIsError = true;
                _statusMessage = ex.Message;
                ToastService.ShowError(ex.Message);
            }
            finally
            {
                // Runs even when loading fails, so the page leaves its loading state.
                _isLoading = false;
            }
        }

        private async Task SaveAsync()
        {
            var cfg = _configuration;
            if (cfg == null)
            {
                return;
            }

            _isSaving = true;
            _statusMessage = null;
            _statusIsError = false;
            try
            {
                // For example, "20:30; 21:00,,22:00 " becomes ["20:30", "21:00", "22:00"]; the
                // time format is not checked here.
                cfg.LmsDailyTimes = _lmsTimesText.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
                cfg.LorenDeepDailyTimes = _lorenTimesText.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
                // The clamps change cfg in place, so the form shows the corrected values; for
                // example, a registration time of 0 becomes 1 and 30 becomes 15.
                cfg.LmsRegistrationMinutes = Math.Clamp(cfg.LmsRegistrationMinutes, 1, 15);
                cfg.LmsDurationMinutes = Math.Clamp(cfg.LmsDurationMinutes, 1, 60);
                cfg.LorenDeepDurationMinutes = Math.Clamp(cfg.LorenDeepDurationMinutes, 5, 120);
                cfg.LmsMinPlayers = Math.Clamp(cfg.LmsMinPlayers, 2, 50);
                cfg.LmsMinLevel = Math.Clamp(cfg.LmsMinLevel, 1, 1000);

                // The envelope is used only to get the serialized JSON through SetConfiguration; a
                // null result falls back to "{}".
                var envelope = new PlugInConfiguration();
                envelope.SetConfiguration(cfg);
                var configurationJson = envelope.CustomConfiguration ?? "{}";

                var id = typeof(S6EventsPlugIn).GUID;
                // The first call is unconfirmed. If its reply carries a confirmationToken, a
                // second call with confirm set to true and that token applies the change; with no
                // token, the first call is treated as enough.
                var boot1 = await PluginOperations.ReplaceFromPanelAsync(
                    id, cfg, configurationJson, false, null, cancellationToken: default);
                var token = boot1["confirmationToken"]?.GetValue<string>();
                if (token != null)
                {
                    await PluginOperations.ReplaceFromPanelAsync(id, cfg, configurationJson, true, token, cancellationToken: default);
                }

                // The settings are read again after the replace, so the active flag is switched
                // only when it really differs, using the same token step.
                var stored = await PlugInSettings.ReadStoredAsync<S6EventsConfiguration>(
                    PersistenceContextProvider, typeof(S6EventsPlugIn), default);
                if (stored.IsActive != _isActive)
                {
                    var toggle = await PluginOperations.SetActiveAsync(id, _isActive, false, null, cancellationToken: default);
                    var toggleToken = toggle["confirmationToken"]?.GetValue<string>();
                    if (toggleToken != null)
                    {
                        await PluginOperations.SetActiveAsync(id, _isActive, true, toggleToken, cancellationToken: default);
                    }
                }

                _statusMessage = L("Season 6 event settings saved.", "Đã lưu cài đặt sự kiện Season 6.");
                ToastService.ShowSuccess(_statusMessage);
            }
            catch (Exception ex)
            {
                // A failure in any step is logged, marked as an error and shown as a toast.
                Logger.LogError(ex, "Error saving S6Events configuration.");
                _statusIsError = true;
                _statusMessage = ex.Message;
                ToastService.ShowError(ex.Message);
            }
            finally
            {
                _isSaving = false;
            }
        }
        /// <summary>
        /// Works like TriggerLmsNowAsync, with the same context collection and reply handling, but
        /// it starts a Loren Deep assault.
        /// </summary>
        private async Task TriggerLorenDeepNowAsync()
        {
            try
            {
                var contexts = (ServiceProvider.GetService<IList<IManageableServer>>()
                        ?? new List<IManageableServer>())
                    .OfType<IGameServerContextProvider>()
                    .Select(s => s.Context)
                    .ToList();
                // Reply strings are handled the same way: "Ok", "AlreadyRunning", and anything
                // else as not enabled.
                var response = await S6EventsPlugIn.TriggerLorenDeepNowAsync(contexts);
                switch (response)
                {
                    case "Ok":
                        _statusIsError = false;
                        _statusMessage = L("Loren Deep assault wave 1 launched on Valley of Loren!", "Đã phát động đợt 1 Loren Deep tại Thung Lũng Loren!");
                        ToastService.ShowSuccess(_statusMessage);
                        break;
                    case "AlreadyRunning":
                        _statusIsError = true;
                        _statusMessage = L("A Loren Deep assault is already active.", "Sự kiện Loren Deep đang diễn ra.");
                        break;
                    default:
                        _statusIsError = true;
                        _statusMessage = L("Enable Plug-in Active + Feature Enabled + Loren Deep and click Save first.", "Hãy bật Plug-in + Tính Năng + Loren Deep rồi nhấn Lưu trước.");
                        break;
                }
            }
            catch (Exception ex)
            {
                _statusIsError = true;
                _statusMessage = ex.Message;
                ToastService.ShowError(ex.Message);
            }
        }
    }
}
